/*
 * A wild animal attacks a hive. Enter records a seasonal metric for the animal's type and marks
 * the hive as under attack. Update, once per accumulated second, damages the hive and, once the
 * hive is breached, steals honey, posting red notifications. The state ends when the animal's
 * health is zero or below, the hive's health is zero or below, stolen honey reaches a non-zero
 * HoneyMaximum, or the hive has had no honey bars for LOITER_TIME. Exit clears the hive's
 * under-attack flag and alert.
 */
using System;
using UnityEngine;

public class WildAnimalAttackState:BasicState
{
    private const float LOITER_TIME = 1f;
    private float mElapsed;
    private float mAttackTimer;
    private Hive mTarget;
    private float mAmountHoneyStolen;
    private float mLoiterTimer;

    private WildAnimalAttackState()
    {
        mElapsed = 0.0f;
        mAttackTimer = 0.0f;
        mAmountHoneyStolen = 0.0f;
        mLoiterTimer = 0.0f;
    }

    public WildAnimalAttackState(MapEntity entity, Hive target):
        base(entity)
    {
        mTarget = target;
        mAttackTimer = 0.0f;
        mAmountHoneyStolen = 0.0f;
    }
    
    public override void Enter()
    {
        // Types not listed in GetMetricType map to SS_NUMBER.
        SeasonalStats metricTypeStats = GetMetricType((Entity as WildAnimal).Type);
        mTarget.HiveAttack(metricTypeStats);
        mTarget.IsUnderAttack = true;
        mElapsed = 0.0f;
        mAttackTimer = 0.0f;
        mAmountHoneyStolen = 0.0f;
        mLoiterTimer = 0.0f;
    }
    
    public override void Update (float elapsed)
    {
        string notificationText = string.Empty;
        float amtHoneyDamage = 0.0f;
        float amountHoneyStolen = 0.0f;

        if(true == IsDone)
        {
            return;
        }

        if(0 >= (Entity as WildAnimal).Health)
        {
            mIsDone = true;
            return;
        }

        if(null != mTarget)
        {
            WildAnimal attackingAnimal = Entity as WildAnimal;
            if(null == attackingAnimal)
            {
                return;
            }
            mElapsed += elapsed;
            mAttackTimer += elapsed;
            // mAttackTimer is reset to 0 after each tick, so any time past one second is dropped,
            // not carried over.
            if(mAttackTimer >= 1.0f)
            {
                amtHoneyDamage = mTarget.RemoveHiveHealth(attackingAnimal.HiveDamage);
                if(amtHoneyDamage > 0)
                {
                    notificationText = "Hive Damage -" + amtHoneyDamage;
                    mTarget.AddNotification(notificationText, Color.red, AlertType.AT_COUNT);
                    notificationText = string.Empty;
                }

                if(true == mTarget.Breached)
                {
                    amountHoneyStolen = mTarget.RemoveHoneyDrops(attackingAnimal.HoneyDamage);
                    if(amountHoneyStolen > 0)
                    {
                        notificationText = " Honey Stolen -" + amountHoneyStolen;
                        mAmountHoneyStolen += amountHoneyStolen;
                        mTarget.AddNotification(notificationText, Color.red, AlertType.AT_COUNT);
                        notificationText = string.Empty;
                    }
                    if(mTarget.GetNumberHoneyBars() <= 0)
                    {
                        // Each tick adds at least 1 second, so with LOITER_TIME 1 the first tick
                        // that finds no honey bars ends the state; for example 1.02 reaches 1.
                        mLoiterTimer += mAttackTimer;
                        if(mLoiterTimer >= LOITER_TIME)
                        {
                            mIsDone = true;
                        }
                    }
                    else if(mLoiterTimer > 0.0 && mTarget.GetNumberHoneyBars() > 0)
                    {
                        mLoiterTimer = 0.0f;
                    }
                }
               mAttackTimer = 0.0f;
            }

            // if we hit honeyMax, start to retreat
            if(   (0 >= mTarget.Health)
               || (mAmountHoneyStolen >= attackingAnimal.HoneyMaximum && 0 != attackingAnimal.HoneyMaximum))
            {
                mIsDone = true;
            }

            // The honey graphic follows the running total every frame, not only on ticks.
            attackingAnimal.UpdateHoneyGraphic(mAmountHoneyStolen);
        }
    }
    
    public override void Exit ()
    {
        mTarget.IsUnderAttack = false;
        mTarget.UpdateAnimalAttackAlert(null);
    }

    public static SeasonalStats GetMetricType(WildAnimalType type)
    {
        switch(type)
        {
            case WildAnimalType.WAT_BEAR:
                return SeasonalStats.SS_NUM_WILD_BEAR_ATTACKS;
            case WildAnimalType.WAT_POSSUM:
                return SeasonalStats.SS_NUM_POSSUM_ATTACKS;
            case WildAnimalType.WAT_RACCOON:
                return SeasonalStats.SS_NUM_RACCOON_ATTACKS;
            default:
                break;
        }
        return SeasonalStats.SS_NUMBER;
    }
}
