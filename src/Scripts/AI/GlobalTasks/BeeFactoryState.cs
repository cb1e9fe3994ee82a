using UnityEngine;
/// <summary>
/// The state where the bee robot heals in the hive factor
/// </summary>
public class BeeFactoryState : BasicState
{
    /// <summary>
    /// Seconds accumulated toward the next heal.
    /// </summary>
    private float mHealthBreak;
    public BeeFactoryState()
    {
        this.mHealthBreak = 0.0f;
    }

    /// <summary>
    /// Handles any first time set up for the state, called when it is first execured on
    /// </summary>
    public override void Enter()
    {
        Bee bee = this.Entity as Bee;
        if (bee != null)
        {
            Hive hive = bee.BeeHive;
            if (hive != null)
            {
                // Every increment here is paired with the decrement in Exit, so the hive's count
                // tracks the bees currently in this state.
                hive.IncrementFacotryBees();
            }
        }
    }

    /// <summary>
    /// Handles updating this state, healing the bee once for each second
    /// </summary>
    /// <param name="elapsed">The amount of time since the last update</param>
    public override void Update( float elapsed)
    {
        if (this.mIsDone == true)
        {
            return;
        }

        // A bee whose health is already at MaxHealth keeps ticking without gaining anything until
        // the state is replaced.
        this.mHealthBreak += elapsed;
        if (this.mHealthBreak >= 1.0f)
        {
            this.mHealthBreak -= 1.0f;  // So its not perfect 1 second, its 1 second or a bit more, so when multiple bees come in here at different times, its somewhat staggered, sicne they come in at different points in time, but they otherwise would all update togeher at 1 specific point
            Bee bee = this.Entity as Bee;
            if (bee != null && bee.Health < bee.MaxHealth)
            {
                // Heals 10 health per whole second while health is below MaxHealth.
                bee.Health += 10;
            }
        }
    }

    /// <summary>
    /// Handles any last time cleanup, called after the last time the state is updated
    /// </summary>
    public override void Exit()
    {
        Bee bee = this.Entity as Bee;
        if (bee != null)
        {
            Hive hive = bee.BeeHive;
            if (hive != null)
            {
                hive.DecrementFactoryBees();
            }
        }
    }
};
