/*
 * Makes a bee hand half of the pollen it carries to a target, spread over several frames at a
 * fixed rate. Enter works out the half to give and resets the counters. Update moves whole units
 * of pollen out of the bee and, when the target is tagged "Flower", records them on that flower.
 * Exit posts a notification with the total given. Guard bees and bees already marked as pollinated
 * give nothing; they finish after a short pause.
 */
using System;
using UnityEngine;

/// <summary>
/// This is the state that causes the bees to do the take pollen to the flower / beehive.
/// This changes the state of the bees.
/// </summary>
public class BeePollinate : BasicState
{
    private const float GUARD_PAUSE_TIME = 0.5f;
    public const float PollinateRate = 4.0f;

    MapEntity mTarget;
    float mHalfPollen;
    float mRemainingPollenToGrab;
    float mPollenRateAvailable;
    float mPauseLength;
    int mTotalDeposit;
    
    /// <summary>
    /// Never called.
    /// </summary>
    private BeePollinate()
    {
        // should never be called.
        Debug.LogError("[BeeDeposit::BeeDeposit()][The private constructor that should never be called has been called, FIX IT!!!]");
        Debug.Break();
        mTarget = null;
        mHalfPollen = 0.0f;
        mRemainingPollenToGrab = 0.0f;
        mPollenRateAvailable = 0.0f;
    }

    public BeePollinate(MapEntity entity, MapEntity target)
        : base(entity)
    {
        mTarget = target;
        mHalfPollen = 0.0f;
        mRemainingPollenToGrab = 0.0f;
        mPollenRateAvailable = 0.0f;
    }

    //called when the sub machine becomes active.
    override public void Enter()
    {
        Bee expBee = (Entity as Bee);
        if (expBee != null)
        {
            // The total is cut to a whole number before halving, so a bee holding 7.6 pollen gives
            // 3.5.
            mHalfPollen = (int)expBee.GetTitalPollen() * 0.5f;
            mRemainingPollenToGrab = mHalfPollen;
        }
        mPollenRateAvailable = 0.0f;
        mPauseLength = 0.0f;
        mTotalDeposit = 0;
    }

    //called on every frame.    
    override public void Update(float elapsed)
    {
        if (mTarget)
        {
            Bee expBee = (Entity as Bee);
            if (!expBee)
                return;

            // This pause counts Time.deltaTime, not the elapsed value that Update is given.
            if (expBee.Type == BeeType.GUARD || expBee.AlreadyPollinated)
            {
                mPauseLength += Time.deltaTime;
                if (mPauseLength >= GUARD_PAUSE_TIME)
                {
                    mIsDone = true;
                }
                return;
            }
            // Rate builds up across frames, and only whole units are spent. At 4 per second with
            // 0.1 s frames, the totals are 0.4, 0.8 and 1.2, so one unit moves on the third frame
            // and 0.2 carries over.
            mPollenRateAvailable += PollinateRate * elapsed;
            float amount = mRemainingPollenToGrab;
            float rate = (int)mPollenRateAvailable;
            mPollenRateAvailable -= rate;

            // The amount for this frame is capped at both the whole units earned and the pollen
            // still owed.
            if (amount > rate)
                amount = rate;

            if (mTarget)
            {
                int j = 0;
                float value = 0.0f;
                FlowerType flower_type = FlowerType.COUNT;
                // Flower types are drained in enum order, each emptied before the next is touched,
                // until this frame's amount is spent.
                for (j = 0; j < (int)FlowerType.COUNT && amount > 0.0f; j++)
                {
                    flower_type = (FlowerType)j;
                    value = expBee.GetPollen(flower_type);
                    if (value > 0)
                    {
                        // A type holding less than the amount is emptied completely, and the rest
                        // carries on to the next type.
                        if (value < amount)
                        {
                            if (mTarget.tag == "Flower")
                            {
                                (mTarget as Flower).AddPollenRecived(flower_type, value);
                            }
                            expBee.SetPollen(flower_type, 0);
                            mTotalDeposit += (int)value;
                            amount -= value;
                            mRemainingPollenToGrab -= value;
                        }
                        else
                        {
                            if (mTarget.tag == "Flower")
                            {
                                (mTarget as Flower).AddPollenRecived(flower_type, amount);
                            }
                            expBee.SetPollen(flower_type, value - amount);
                            mRemainingPollenToGrab -= amount;
                            mTotalDeposit += (int)amount;
                            amount = 0.0f;
                        }
                    }
                }

                if (mRemainingPollenToGrab <= 0)
                {
                    mIsDone = true;
                    // Once this flag is set, any later pollinate state on this bee only pauses and
                    // then ends.
                    expBee.AlreadyPollinated = true;
                }
            }
        }
    }

    //on exit the state.
    override public void Exit()
    {
        InGame controller = (Camera.main.GetComponent<InGame>());
        if (controller)
        {
            Vector3 local = mTarget.Position;
            local.y = mTarget.collider.bounds.max.y;
            string str = string.Empty;

            if (mTotalDeposit > 0)
            {
                str = str + "+" + mTotalDeposit.ToString();
            }

            // Only worker bees post the yellow pollen notification.
            if ((Entity as Bee).Type == BeeType.WORKER)
            {
                mTarget.AddNotification(str, Color.yellow, AlertType.AT_COLLECT_POLLEN);
            }
        }
        // After exit, Target returns null.
        mTarget = null;
    }

    public MapEntity Target
    {
        get
        {
            return mTarget;
        }
    }
}
