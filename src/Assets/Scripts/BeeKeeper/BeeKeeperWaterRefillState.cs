/*
 * Refills a water source as a fixed 5-second job with a progress bar. When the time is up, the
 * source's WaterAmount is reset to its StartWaterAmount. If no target is given, Enter logs an
 * error and ends the job, though the bar is still shown and is then hidden on Exit.
 */
using UnityEngine;

public class BeeKeeperWaterRefillState : BasicState
{
    /// <summary>
    /// Despite its name this is a duration in seconds; mCleanRate builds up elapsed seconds and is
    /// compared against it.
    /// </summary>
    private const float CLEAN_RATE = 5.0f;
    Water mTarget;
    private float mCleanRate;

    public BeeKeeperWaterRefillState( MapEntity entity, Water target )
        : base( entity )
    {
        mTarget = target;
    }

    public override void Enter()
    {
        if( mTarget == null )
        {
            Debug.LogError( "No Hive Selected, exiting state." );
            mIsDone = true;
        }
        BeeKeeper bee = Entity as BeeKeeper;
        bee.Progress.ShowConstant = true;
        bee.Progress.UpdateTexture( 0.0f, 1.0f );
        mCleanRate = 0.0f;
    }

    public override void Update( float elapsed )
    {
        if( mIsDone )
        {
            return;
        }

        mCleanRate += elapsed;
        BeeKeeper bee = Entity as BeeKeeper;
        bee.Progress.UpdateTexture( mCleanRate, CLEAN_RATE );

        if( mCleanRate >= CLEAN_RATE )
        {
            mTarget.WaterAmount = mTarget.StartWaterAmount;
            mIsDone = true;
        }
    }

    public override void Exit()
    {
        BeeKeeper bee = Entity as BeeKeeper;
        bee.Progress.ShowConstant = false;
    }
}
