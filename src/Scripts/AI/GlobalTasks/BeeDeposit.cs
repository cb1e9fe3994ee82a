using System;
using UnityEngine;

/// <summary>
/// The state where the bee robot goes and deposits them flower nector and pollen or water at the hive
/// </summary>
public class BeeDeposit : BasicState
{
    private const float GUARD_PAUSE_TIME = 0.5f;
    /// <summary>
    /// Units moved into the hive per second. The fractional remainder carries between updates, as
    /// in BeeCollectHoney.
    /// </summary>
    public const float DepositRate = 4.0f;

    private MapEntity mTarget;
    public float mDepositAvailable;
    public int mTotalNectorDeposited;
    public int mTotalPollenDeposited;
    public int mTotalWaterDeposited;
    private float mPauseLength;

    /// <summary>
    /// The private constructor to be removed
    /// </summary>
    private BeeDeposit()
    {
        Debug.LogError("[BeeDeposit::BeeDeposit()][The private constructor that should never be called has been called, FIX IT!!!]");
        Debug.Break();
        this.mTarget = null;
        this.mDepositAvailable = 0.0f;
        mTotalNectorDeposited = 0;
        mTotalPollenDeposited = 0;
        mTotalWaterDeposited = 0;
    }

    /// <summary>
    /// A constructor that takes the bee and the target
    /// </summary>
    /// <param name="entity">The entity beining updated by this state</param>
    /// <param name="target">The object for the bee to deposit goods on</param>
    public BeeDeposit(MapEntity entity, MapEntity target)
        : base(entity)
    {
        this.mTarget = target;
        this.mDepositAvailable = 0.0f;
        mTotalNectorDeposited = 0;
        mTotalPollenDeposited = 0;
        mTotalWaterDeposited = 0;
    }

    /// <summary>
    /// Handles any first time set up for the state, called when it is first execured on
    /// </summary>
    public override void Enter()
    {
        this.mDepositAvailable = 0.0f;
        this.mPauseLength = 0.0f;
    }

    /// <summary>
    /// Handles updating this state, moving the bee's goods into the hive
    /// </summary>
    /// <param name="elapsed">The amount of time since the last update</param>
    public override void Update( float elapsed)
    {
        if (this.mIsDone == true)
        {
            return;
        }

        if (this.mTarget)
        {
            Bee bee = this.Entity as Bee;
            if (!bee)
            {
                return;
            }

            Hive hive = this.mTarget as Hive;
            if (hive)
            {
                // Being at the hive restores full health and clears AlreadyPollinated on every
                // update, guards included.
                bee.Health = bee.MaxHealth;
                bee.AlreadyPollinated = false;
            }

            //check for guard bee
            if (bee.Type == BeeType.GUARD)
            {
                this.mPauseLength += Time.deltaTime;
                if (this.mPauseLength >= BeeDeposit.GUARD_PAUSE_TIME)
                {
                    this.mIsDone = true;
                }
                return;
            }

            this.mDepositAvailable += (BeeDeposit.DepositRate * elapsed);
            if (this.mDepositAvailable < 1.0f)
            {
                return;
            }

            // This is the load currently carried: the maximum minus the free space.
            float depositAmount = Bee.BeeMaxResources - bee.GetAvailableSpace(); // Amount the bee is carrying

            // Only whole units move. At 4 per second with a 0.3 s frame, 1.2 becomes 1 unit moved
            // and 0.2 kept.
            float depositMax = (int)(this.mDepositAvailable);
            this.mDepositAvailable -= (depositMax);

            if (depositAmount > depositMax)
            {
                depositAmount = depositMax;
            }

            if( hive)
            {
                // Now move the bee's nector and pollen into the hive
                int i = 0;
                float amount = 0;
                FlowerType type = FlowerType.COUNT;
                // Types are visited in index order, nectar before pollen for each type. Water is
                // only moved if budget is left after all types.
                for (i = 0; i < (int)FlowerType.COUNT && depositAmount > 0.0f; ++i)
                {
                    type = (FlowerType)i;
                    amount = bee.GetNector(type);
                    if (amount > 0.0f)
                    {
                        // A stock smaller than the budget is moved entirely. Otherwise the budget
                        // is used up and the remainder stays on the bee.
                        if (amount < depositAmount)
                        {
                            hive.AddNectarRecived(type, amount);
                            bee.SetNector( type, 0.0f);
                            depositAmount -= amount;
                            mTotalNectorDeposited += (int)amount;
                            hive.AddHoneyNectorRecived(type, amount);
                            
                        }
                        else
                        {
                            hive.AddHoneyNectorRecived(type, depositAmount);
                            hive.AddNectarRecived(type, depositAmount);
                            bee.SetNector(type, amount - depositAmount);
                            mTotalNectorDeposited += (int)depositAmount;
                            depositAmount = 0.0f;
                        }
                    }

                    if (depositAmount <= 0.0f) // We have deposited as much as we can this update
                    {
                        break;  // So stop checking stuff and get out of here
                    }

                    amount = bee.GetPollen(type);
                    if (amount > 0.0f)
                    {
                        if (amount < depositAmount)
                        {
                            hive.AddPollenRecived(type, amount);
                            bee.SetPollen(type, 0.0f);
                            depositAmount -= amount;
                            mTotalPollenDeposited += (int)amount;
                            hive.AddHoneyPollenRecived(type, amount);
                        }
                        else
                        {
                            hive.AddHoneyPollenRecived(type, depositAmount);
                            float addition = (amount - depositAmount);
                            if (hive)
                            {
                                hive.AddPollenRecived(type, depositAmount);
                            }
                            bee.SetPollen(type, addition);
                            mTotalPollenDeposited += (int)depositAmount;
                            depositAmount = 0.0f;
                        }
                    }
                }

                // For example, with a budget of 2 and 0.5 nectar carried, 1.5 is left here for
                // water.
                if (depositAmount > 0.0f) // We have not used up this update's deposit on nectar and pollen, now deposit water
                {
                    amount = bee.GetWater();
                    if (amount > 0.0f)
                    {
                        if (amount < depositAmount)
                        {
                            hive.AddToHiveWater(amount);
                            bee.SetWater(0.0f);
                            depositAmount -= amount;
                            mTotalWaterDeposited += (int)amount;
                        }
                        else
                        {
                            hive.AddToHiveWater(depositAmount);
                            bee.SetWater(amount- depositAmount);
                            mTotalWaterDeposited += (int)depositAmount;
                            depositAmount = 0.0f;
                        }
                    }
                }

                // The state finishes only once the bee is completely empty.
                if (bee.GetAvailableSpace() >= Bee.BeeMaxResources)
                {
                    this.mIsDone = true;
                }
            }
        }
    }

    /// <summary>
    /// Handles any last time cleanup, called after the last time the state is updated
    /// </summary>
    public override void Exit()
    {
        GameObject go = GameObject.Find("Main Camera");
        if( go)
        {
            InGame dg = go.GetComponent<InGame>();
            if( dg)
            {
                // Only workers show notifications. Each kind of good gets its own "+N" message.
                if ((Entity as Bee).Type == BeeType.WORKER)
                {
                    string messages = string.Empty;

                    if (mTotalNectorDeposited > 0)
                    {
                        messages = "+" + mTotalNectorDeposited;
                        mTarget.AddNotification(messages, Color.green, AlertType.AT_COLLECT_NECTAR);
                    }
                    if (mTotalPollenDeposited > 0)
                    {
                        messages = "+" + mTotalPollenDeposited;
                        mTarget.AddNotification(messages, Color.green, AlertType.AT_COLLECT_POLLEN);
                    }
                    if (mTotalWaterDeposited > 0)
                    {
                        messages = "+" + mTotalWaterDeposited;
                        mTarget.AddNotification(messages, Color.green, AlertType.AT_COLLECT_WATER);
                    }
                }
            }
        }
        this.mTarget = null;
    }

    /// <summary>
    /// A getter function to get the target of this state
    /// </summary>
    public MapEntity Target
    {
        get { return this.mTarget; }
    }
};
