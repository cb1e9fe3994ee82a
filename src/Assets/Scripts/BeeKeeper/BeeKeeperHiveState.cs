/*
 * Runs the timed hive jobs: collecting propolis or honey, repairing, reinforcing and upgrading.
 * Enter picks a progress rate for the job type. Update adds rate times elapsed each frame, and
 * once progress reaches 1 the job's effect is applied. Repair repeats once per unit of progress
 * until health is full. Any attack on the hive or invasion of it ends the job, and Exit posts a
 * "+N" notification when something was gained and hides the progress bar.
 */
using UnityEngine;

public class BeeKeeperHiveState : BasicState
{
    /// <summary>
    /// Rates are progress per second toward 1. HPColRate 0.5 takes 2 seconds, ReinforceRate 0.2
    /// takes 5 seconds, and RepairRate 1.0 restores one health point per second.
    /// </summary>
    public const float CollectRate = 6.0f;
    public const float HPColRate = 0.5f;
    public const float UpgradeRate = 0.2f;
    public const int UpgradeCost = 150;
    public const float RepairRate = 1.0f;
    public const float ReinforceRate = 0.2f;
    
    public Hive mTarget;
    public float mCollectAvailable;
    /// <summary>
    /// The amount shown in the Exit notification: propolis taken, honey bars collected, or health
    /// points repaired.
    /// </summary>
    private int mTotalCollected;
    private BeeKeeperCommandType mType;
    private float mCollectRate;

    // This constructor is not meant to be called.
    private BeeKeeperHiveState()
    {
        Debug.LogError( "[BeeCollect::BeeCollect()][The private constructor that should never be called has been called, FIX IT!!!]" );
        Debug.Break();
        mTarget = null;
        mCollectAvailable = 0.0f;
        mTotalCollected = 0;
        mType = BeeKeeperCommandType.bkc_COUNT;
        mCollectRate = 0.0f;
    }

    public BeeKeeperHiveState( MapEntity entity, Hive target, BeeKeeperCommandType type )
        : base( entity )
    {
        mTarget = target;
        mTotalCollected = 0;
        mType = type;
        mCollectRate = 0.0f;
    }

    public override void Enter()
    {
        mCollectAvailable = 0.0f;

        if( mType == BeeKeeperCommandType.bkc_Hive_Upgrade )
        {
            mCollectRate = UpgradeRate;
        }
        else if( mType == BeeKeeperCommandType.bkc_Hive_Collect_Porp || mType == BeeKeeperCommandType.bkc_Hive_Collect_Honey )
        {
            mCollectRate = HPColRate;
        }
        else if( mType == BeeKeeperCommandType.bkc_Repair_Hive )
        {
            mCollectRate = RepairRate;
        }
        else if( mType == BeeKeeperCommandType.bkc_Reinforce_Hive )
        {
            // Reinforcing needs at least 1000 propolis up front. Without it the job ends at once
            // and no progress bar is shown. The 1000 is only deducted when the job completes.
            if( Player.GetInstance().Propolis < 1000 )
            {
                mIsDone = true;
            }

            mCollectRate = ReinforceRate;
        }
        else
        {
            mCollectRate = CollectRate;
        }

        if( !mIsDone )
        {
            BeeKeeper bk = Entity as BeeKeeper;
            bk.Progress.ShowConstant = true;
            bk.Progress.UpdateTexture( 0.0f, 1.0f );
        }
    }

     public override void Update( float elapsed )
    {
        if( mIsDone )
        {
            return;
        }

        if( mTarget.IsUnderAttack || mTarget.HiveInvaded )
        {
            mIsDone = true;
            return;
        }

        BeeKeeper bk = Entity as BeeKeeper;
        if( bk == null )
        {
            return;
        }

        // This is Unity's implicit bool on an object, so the block is skipped if the hive has been
        // destroyed.
        if( mTarget )
        {
            mCollectAvailable += mCollectRate * elapsed;

            // During a repair the bar shows the hive's health against its maximum rather than the
            // job's progress.
            if( mType == BeeKeeperCommandType.bkc_Repair_Hive )
            {
                bk.Progress.UpdateTexture( mTarget.Health, mTarget.MaxHealth );
            }
            else
            {
                bk.Progress.UpdateTexture( mCollectAvailable, 1.0f );
            }

            if( mCollectAvailable >= 1.0f )
            {
                switch( mType )
                {
                    case BeeKeeperCommandType.bkc_Hive_Collect_Porp:
                    // All the hive's propolis is taken at once. With none available the total
                    // stays 0 and Exit shows no notification.
                    if( mTarget.Propolis > 0 )
                    {
                        mTotalCollected = mTarget.Propolis;
                        mTarget.AdjustPropolis( -mTotalCollected );
                        Player.GetInstance().Propolis += mTotalCollected;
                        Metrics.GetInstance().AddToMetricCount( GameStats.GS_AMOUNT_PROPOLIS_COLLECTED, mTotalCollected );
                    }

                        mIsDone = true;
                        break;

                    // Each full unit of progress repairs one health point and restarts progress.
                    // For example, health 40 of 50 takes about 10 seconds at RepairRate 1.0 and
                    // shows "+10".
                    case BeeKeeperCommandType.bkc_Repair_Hive:
                        mTotalCollected++;
                        mCollectAvailable = 0.0f;
                        mTarget.AddHiveHealth( 1.0f );
                        if(mTarget.Health >= mTarget.MaxHealth)
                        {
                            mIsDone = true;
                        }
                        break;

                    case BeeKeeperCommandType.bkc_Hive_Collect_Honey:
                        // The number of honey bars returned by the hive becomes the amount shown.
                        mTotalCollected = mTarget.CollectHoneyBars();
                        mIsDone = true;
                        break;

                    case BeeKeeperCommandType.bkc_Reinforce_Hive:
                       Player.GetInstance().Propolis = Player.GetInstance().Propolis -  1000;
                        mTarget.Reinforce();
                        mIsDone = true;
                        break;

                    case BeeKeeperCommandType.bkc_Hive_Upgrade:
                        mTarget.UpgradeHive();
                        mTarget.SetHiveGraphic();
                        mIsDone = true;
                        break;

                    default:
                        break;
                }
            }
        }
    }

    public override void Exit()
    {
        // The notification is posted only when a "Main Camera" object with an InGame component
        // exists and the total is above zero. Honey is shown green with a sound, propolis green,
        // and anything else, such as repair, yellow.
        GameObject camera = GameObject.Find( "Main Camera" );
        if( camera )
        {
            InGame ig = camera.GetComponent<InGame>();
            if( ig )
            {
                Vector3 pos = mTarget.Position;
                pos.y = mTarget.collider.bounds.max.y;
                string message = string.Empty;

                if( mTotalCollected > 0 )
                {
                    message += "+" + mTotalCollected;

                    if( mType == BeeKeeperCommandType.bkc_Hive_Collect_Honey )
                    {
                        mTarget.AddNotification( message, Color.green, AlertType.AT_HONEY_COLLECTED );
                        AudioManager.GetInstance().PlaySound( AudioManager.GetInstance().mBeeCreated );
                    }
                    else if( mType == BeeKeeperCommandType.bkc_Hive_Collect_Porp )
                    {
                        mTarget.AddNotification( message, Color.green, AlertType.AT_PROPOLIS_COLLECTED );
                    }
                    else
                    {
                        mTarget.AddNotification( message, Color.yellow, AlertType.AT_COUNT );
                    }
                }
            }
        }

        BeeKeeper bk = Entity as BeeKeeper;
        bk.Progress.ShowConstant = false;

        // Cleared on exit, so Target returns null once the job has ended.
        mTarget = null;
    }

    public Hive Target
    {
        get
        {
            return mTarget;
        }
    }
}
