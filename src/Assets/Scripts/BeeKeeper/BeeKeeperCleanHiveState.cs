using System;
using UnityEngine;

/// <summary>
/// class for the bee keeper cleaning the hive.  Doesnt take much. just wait till within range and hit a button!
/// </summary>
public class BeeKeeperCleanHiveState : BasicState
{
    /// <summary>
    /// Seconds needed to clean, so the progress bar runs from 0 to 5.
    /// </summary>
    private const float CLEAN_RATE = 5f;

    Hive mTarget;
    float mCleanRate;

    /// <summary>
    /// construct the state.  with all the new-age bs
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="target"></param>
    public BeeKeeperCleanHiveState(MapEntity entity, Hive target)
        : base(entity)
    {
        mTarget = target;
    }

    override public void Enter()
    {
        // start cleaning.
        if (mTarget == null)
        {
            Debug.LogError("No Hive Selected, exiting state.");
            mIsDone = true;
        }
        // The bar is shown even when no hive is set. Update returns at once because the state is
        // already done.
        mCleanRate = 0.0f;
        BeeKeeper expBK = (Entity as BeeKeeper);
		expBK.Progress.ShowConstant = true;
        expBK.Progress.UpdateTexture( 0f, 1f );
    }

    override public void Update(float elapsed)
    {
        if (mIsDone) return;

        // An attack on the hive cancels cleaning, and HiveInvasionCleaned is not called.
        if (mTarget.IsUnderAttack)
        {
            mIsDone = true;
            return;
        }

        mCleanRate += elapsed;

        BeeKeeper expBK = (Entity as BeeKeeper);
        expBK.Progress.UpdateTexture(mCleanRate, CLEAN_RATE);

        if (mCleanRate >= CLEAN_RATE)
        {
            mTarget.HiveInvasionCleaned();
            Metrics.GetInstance().IncrementMetricCount(SeasonalStats.SS_NUM_TIMES_HIVE_CLEANED);
            mIsDone = true;
        }
    }

    override public void Exit()
    {
        BeeKeeper expBK = (Entity as BeeKeeper);
		expBK.Progress.ShowConstant = false;
    }
}
