using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The state where the bee attacks some bee until it kills it
/// </summary>
public class BeeDefend : BasicState
{
    private float mAttackRate;
    /// <summary>
    /// Extra bees to fight, added by guards through AddTarget. GetTarget takes the first entry that
    /// is a Bee.
    /// </summary>
    private List<MapEntity> mTargets;
    private MapEntity mCurrentTarget;

    /// <summary>
    /// The default constructor for the attack state
    /// </summary>
    /// <param name="entity">The bee that is defending</param>
    public BeeDefend(MapEntity entity) : base(entity)
    {
        mTargets = new List<MapEntity>();
        this.mAttackRate = 0.0f;
    }

    /// <summary>
    /// A second constructor for the attack state
    /// </summary>
    /// <param name="entity">The bee that is defending</param>
    /// <param name="target">The bee that will be attacked</param>
    public BeeDefend(MapEntity entity, MapEntity target) : base(entity)
    {
        mTargets = new List<MapEntity>();
        this.mCurrentTarget = target;
        this.mAttackRate = 0.0f;
    }

    /// <summary>
    /// Handles any first time set up for the state
    /// </summary>
    public override void Enter()
    {
    }

    /// <summary>
    /// Handles any updates for the state
    /// </summary>
    public override void Update(float elapsed)
    {
		if( (this.Entity as Bee) == null)
		{
			this.mIsDone = true;	
		}
		
		if( (this.Entity as Bee).Health <= 0)
		{
			this.mIsDone = true;	
		}
        // Time.deltaTime is used here, not elapsed. Resetting to 0 drops any overshoot, so attacks
        // happen at most once per second.
        this.mAttackRate += Time.deltaTime;
        if (this.mAttackRate >= 1.0f)  // So bees don't do damage faster then every second
        {
            this.mAttackRate = 0.0f;
            // When the current target is not a Bee, take the next queued one, or finish if there
            // is none.
            Bee currentBeeTarget = this.mCurrentTarget as Bee;
            if (currentBeeTarget == null)
            {
                currentBeeTarget = this.GetTarget();
                if (currentBeeTarget == null)
                {
                    // We no longer have nay targets available
                    this.mTargets = null;
                    this.mIsDone = true;
                    return;
                }
            }
            // A hit lands when the roll is below HitRate. For example, a HitRate of 0.3 makes
            // about 3 in 10 attacks land.
            float roll = UnityEngine.Random.Range(0.0f, 1.0f);
            if (roll < (this.Entity as Bee).HitRate)   // Then we have hit the bee
            {
                // Damage the target bee
                currentBeeTarget.DamageBee(2);
                currentBeeTarget.AddNotification("-2", Color.white, AlertType.AT_COUNT);

                // A killed target is replaced at once by the next queued bee. With none left, the
                // state finishes.
                if (currentBeeTarget.Health <= 0)
                {
                    currentBeeTarget = this.GetTarget();
                    if (currentBeeTarget == null)
                    {
                        // We no longer have nay targets available
                        this.mTargets = null;
                        this.mIsDone = true;
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles any last time cleanup
    /// </summary>
    public override void Exit()
    {
        (this.Entity as Bee).IsDefending = false;
    }

	/// <summary>
	/// A simnple funcion to get the next neigbour bee to attack and defned against
	/// </summary>
	/// <returns>The next bee to perform the defense against</returns>
    private Bee GetTarget()
    {
        // Entries that are not Bees are skipped but stay in the list.
        this.mCurrentTarget = null;
        Bee returnTarget = null;
        if (this.mTargets == null)
        {
            this.mIsDone = true;
            return null;
        }
        for (int i = 0; i < this.mTargets.Count; ++i)
        {
            returnTarget = this.mTargets[i] as Bee;
            if (returnTarget)
            {
                this.mCurrentTarget = this.mTargets[i];
                this.mTargets.RemoveAt(i);
                return returnTarget;
            }
        }
        // This is null when no entry was a Bee, because any successful cast has already returned.
        return returnTarget;
    }

	/// <summary>
	/// A simple funcion to add a new target to the list of neighboring bees to defend against
	/// </summary>
	/// <param name="target">The new bee to defend against</param>
    public void AddTarget(MapEntity target)
    {
        this.mTargets.Add(target);
    }

	/// <summary>
	/// Getter for the current bee targeted
	/// </summary>
    public MapEntity CurrentTarget
    {
        get { return this.mCurrentTarget; }
    }
};
