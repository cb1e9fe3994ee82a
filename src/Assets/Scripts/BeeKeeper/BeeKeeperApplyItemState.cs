using System;
using UnityEngine;

/// <summary>
/// This is a class for using any item on a hive.  It gets the item from product manager,
/// and applies it to the hive.  if the item is a poweup then it will take care of registering it with the hive.
/// </summary>
public class BeeKeeperApplyItemState : BasicState
{
    Hive mTarget;
    Product mItem;
    float mApplicationTime;

        /// <summary>
    /// construct the state.  with all the new-age bs
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="target"></param>
    /// <param name="productID"></param>
    public BeeKeeperApplyItemState(MapEntity entity, Hive target, int productID)
        : base(entity)
    {
        mTarget = target;
        // Enter ends the state at once if no product comes back for this ID.
        mItem = ProductManager.Instance.GetApplicationProduct(productID);
    }

    override public void Enter()
    {
        // well lets only do this if there is something to bzzzzzzzzutt.
        if (mItem == null)
        {
            mIsDone = true;
            return;
        }
        
        // The progress bar is shown only for items that take time. Zero-time items apply on the
        // first Update.
        if( mItem.SetupTime > 0f )
        {
            BeeKeeper expBK = (Entity as BeeKeeper);
			expBK.Progress.ShowConstant = true;
            expBK.Progress.UpdateTexture( 0f, 1f );
        }
        mApplicationTime = 0f;
    }

    override public void Update(float elapsed)
    {
        if (mIsDone) return;
        
        mApplicationTime += elapsed;
        if( mItem.SetupTime > 0f )
        {
            BeeKeeper expBK = (Entity as BeeKeeper);
		    expBK.Progress.UpdateTexture( mApplicationTime, mItem.SetupTime );
        }
        
        if (mApplicationTime >= mItem.SetupTime)
        {
            // These product IDs also bump a seasonal metric. Every item is then added to the hive
            // as a powerup.
            if (mItem.ProductID == 5 || mItem.ProductID == 6)
            {
                Metrics.GetInstance().IncrementMetricCount(SeasonalStats.SS_NUM_BEETLE_REPELLANT_USED);
            }
            else if( mItem.ProductID == 13 )
            {
                Metrics.GetInstance().IncrementMetricCount(SeasonalStats.SS_NUM_BEES_FEED);
            }
            else if( mItem.ProductID == 16 )
            {
                Metrics.GetInstance().IncrementMetricCount(SeasonalStats.SS_NUM_HIVES_WRAPPED);
            }
            mTarget.AddPowerup(mItem as ApplicationProduct); //just shove it in here. the powerups will take care off it?
            mIsDone = true;
        }
    }
    
    override public void Exit()
    {
        BeeKeeper expBK = (Entity as BeeKeeper);
		// Exit hides the bar even when it was never shown.
		expBK.Progress.ShowConstant = false;
    }

}
