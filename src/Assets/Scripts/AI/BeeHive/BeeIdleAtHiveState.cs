using UnityEngine;

/// <summary>
/// bees state for when its idling in the hive.
/// </summary>
public class BeeIdleAtHiveState : BasicState
{
    public const float HEALTH_DELAY = 1f;
    public const float HEALTH_AMOUNT = 10.0f;

    float mHealthBreak;

    public BeeIdleAtHiveState()
    {

    }

    /// <summary>
    /// Called when the state becomes active.
    /// </summary>
    override public void Enter()
    {
        // Reset on every entry so a partial timer from an earlier visit does not carry over.
        mHealthBreak = 0.0f;
    }

    /// <summary>
    /// called when the state is the active state.  If idling is done then state switching should occur.
    /// </summary>
    /// <param name="elapsed"></param>
    override public void Update(float elapsed)
    {
        if (mIsDone) return;

        mHealthBreak += elapsed;
        if (mHealthBreak >= HEALTH_DELAY)
        {
            // Subtract rather than reset so leftover time carries over. For example, 1.3 s leaves
            // 0.3 s toward the next tick.
            mHealthBreak -= HEALTH_DELAY;
            Bee expBee = (Entity as Bee);
            // Heals HEALTH_AMOUNT once per HEALTH_DELAY seconds while Health is below MaxHealth.
            if (expBee.Health < expBee.MaxHealth)
            {
                expBee.Health += HEALTH_AMOUNT;
            }
        }
    }

    //called when changing states.
    override public void Exit()
    {
    }
}
