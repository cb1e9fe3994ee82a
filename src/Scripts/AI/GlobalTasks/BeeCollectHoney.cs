using UnityEngine;

/// <summary>
/// The state where the bee robot goes and collects honey from the hive
/// </summary>
public class BeeCollectHoney : BasicState
{
    private const float GUARD_PAUSE_TIME = 0.5f;
    /// <summary>
    /// Honey drops taken per second. The fractional part carries over, so at 4 per second with 0.1
    /// s frames the total goes 0.4, 0.8, 1.2: one drop is taken and 0.2 is kept.
    /// </summary>
    public const float CollectRate = 4.0f;
    
    public MapEntity mTarget;
    public float mCollectAvailable;
    private int mTotalCollected;
    

    /// <summary>
    /// The private constructor to be removed
    /// </summary>
    private BeeCollectHoney()
    {
        Debug.LogError("[BeeCollectHoney::BeeCollectHoney()][The private constructor that should never be called has been called, FIX IT!!!]");
        Debug.Break();
        this.mTarget = null;
        this.mCollectAvailable = 0.0f;
        mTotalCollected = 0;
    }
    
    /// <summary>
    /// A constructor that takes the bee and the hive to collect honey from
    /// </summary>
    public BeeCollectHoney(MapEntity entity, MapEntity target)
        : base(entity)
    {
        this.mTarget = target;
        mTotalCollected = 0;
    }

    /// <summary>
    /// Handles any first time set up for the state
    /// </summary>
    public override void Enter()
    {
        this.mCollectAvailable = 0.0f;
    }

    /// <summary>
    /// Handles updating this state, taking honey from the hive into the bee
    /// </summary>
    public override void Update( float elapsed)
    {
        if (this.mIsDone == true)
        {
            return;
        }
        // A missing or destroyed target fails this test, and nothing is collected.
        if (this.mTarget)
        {
            Bee bee = this.Entity as Bee;
            if (!bee)
            {
                return;
            }
            this.mCollectAvailable += (BeeCollectHoney.CollectRate * elapsed);
            if (this.mCollectAvailable < 1.0f)
            {
                return;
            }

            // The amount taken is limited both by the whole drops accumulated and by the bee's
            // free space.
            float depositAmount = bee.GetAvailableSpace();
            float collectAmount = (int)(this.mCollectAvailable);
            this.mCollectAvailable -= collectAmount;
            if (depositAmount > collectAmount)
            {
                depositAmount = collectAmount;
            }

            Hive hive = this.mTarget as Hive;
            if (hive)
            {
                //Take as many honey drops from the hive as the bee can carry
                float hiveAmount = hive.HiveTotalHoneyDrops();
                // The hive holds less than the bee can take, so take everything it has. Setting
                // hiveAmount to 0 then ends the state below.
                if (hiveAmount < depositAmount)
                {
                    // Honey is stored in the bee through its water store.
                    bee.AddWater(hiveAmount);
                    hive.StealHoneyDrops( (int)hiveAmount );
                    mTotalCollected += (int)hiveAmount;
                    depositAmount -= hiveAmount;
					hiveAmount = 0;
                }
                else
                {
                    bee.AddWater(depositAmount);
                    hive.StealHoneyDrops((int)depositAmount);
                    mTotalCollected += (int)depositAmount;
                    depositAmount = 0.0f;
                }
                // The state finishes when the bee is full or the hive has run out.
                if (bee.GetAvailableSpace() <= 0 || hiveAmount <= 0.0f)
                {
                    this.mIsDone = true;
                }
                return;
            }
        }
    }

    /// <summary>
    /// Handles any last time cleanup
    /// </summary>
    public override void Exit()
    {
        // Notify that we have collected Honey
        GameObject go = GameObject.Find("Main Camera");
        if (go)
        {
            InGame dg = go.GetComponent<InGame>();
            if (dg)
            {
                Vector3 pos = mTarget.Position;
                pos.y = mTarget.collider.bounds.max.y; // place the text over the entity
                string message = string.Empty;

                // Nothing collected leaves the message empty, but a notification is still added.
                if (mTotalCollected > 0)
                {
                    message += "-" + mTotalCollected;
                }
                mTarget.AddNotification(message, Color.red, AlertType.AT_HONEY_COLLECTED);
            }
        }

        this.mTarget = null;
    }

    /// <summary>
    /// Gets the target of this collection
    /// </summary>
    public MapEntity Target
    {
        get { return this.mTarget; }
    }
};
