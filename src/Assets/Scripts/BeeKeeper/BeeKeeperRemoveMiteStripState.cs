/*
 * Removes one toxic mite strip from a hive as a timed job. Enter asks the hive for the strip to
 * remove and ends at once if there is none. Otherwise it runs for that strip's SetupTime with a
 * progress bar and then removes that same strip.
 */
using UnityEngine;

public class BeeKeeperRemoveMiteStripState : BasicState
{
    Hive mTarget;
    float mRemovalTime;
    float mTotalRemovalTime;
    ApplicationProduct mMiteStrip;

    public BeeKeeperRemoveMiteStripState( MapEntity entity, Hive target )
        : base( entity )
    {
        mTarget = target;
    }

    public override void Enter()
    {
        mMiteStrip = mTarget.GetMiteStripToRemove();
        if( mMiteStrip == null )
        {
            mIsDone = true;
            return;
        }
        BeeKeeper bk = Entity as BeeKeeper;
        bk.Progress.ShowConstant = true;
        bk.Progress.UpdateTexture( 0.0f, 1.0f );
        mTotalRemovalTime = mMiteStrip.SetupTime;
        mRemovalTime = 0.0f;
    }

    public override void Update( float elapsed )
    {
        if( mIsDone )
        {
            return;
        }

        // The bar is filled by elapsed seconds against the strip's SetupTime, so it reaches full
        // exactly when the strip comes off.
        mRemovalTime += elapsed;
        BeeKeeper bk = Entity as BeeKeeper;
        bk.Progress.UpdateTexture( mRemovalTime, mTotalRemovalTime );

        if( mRemovalTime >= mTotalRemovalTime )
        {
            mTarget.RemoveToxicMiteStrip( mMiteStrip );
            mIsDone = true;
        }
    }

    public override void Exit()
    {
        mTarget = null;
        mMiteStrip = null;
        BeeKeeper bk = Entity as BeeKeeper;
        bk.Progress.ShowConstant = false;
    }
}
