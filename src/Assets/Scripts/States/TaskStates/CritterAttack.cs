/*
 * Holds a critter on a hive and damages the hive once per countdown. Enter moves the critter to
 * the hive's node and reports the attack. Each time the delay runs out, Update removes the
 * critter's hive damage and shows the amount lost. Once health reaches zero, it ends the invasion
 * and destroys the critter.
 */
using UnityEngine;
using System;

public class CritterAttack : BasicState
{	
	private Hive mTarget;
	private float mAttackDelay;
	
	private int numAttacks;
	
	public CritterAttack (MapEntity entity, Hive target): base(entity)
	{
		mTarget = target;
		numAttacks = 0;
	}

	public override void Enter ()
	{
		mAttackDelay = Critter.ATTACK_DELAY;
		Entity.SetPositionAndNode(mTarget.CurrentNode);

		// Any critter that is not a beetle is counted as a mite attack.
		SeasonalStats attackStat = SeasonalStats.SS_NUMBER;
		if ((Entity as Critter).Type == CritterType.CT_BEETLE)
		{
			attackStat = SeasonalStats.SS_NUM_BEETLE_ATTACKS;
		}
		else
		{
			attackStat = SeasonalStats.SS_NUM_MITE_ATTACKS;
		}

		mTarget.HiveAttack(attackStat);
	}
	
	public override void Update (float elapsed)
	{	
		if (IsDone)
			return;
		
		string notificationString = string.Empty;
		float tempRemove = 0;
		mAttackDelay -= Time.deltaTime;
		if (mAttackDelay <= 0.0F)
		{
			// Only the first wait uses Critter.ATTACK_DELAY; later hits come one second apart.
			mAttackDelay = 1.0F;
			if (mTarget)
			{
				Critter critter = Entity as Critter;
				if (!critter)
					return;
				
				++(numAttacks);
				tempRemove = mTarget.RemoveHiveHealth(critter.HiveDamage);
				if (tempRemove > 0.0f)
				{
					notificationString += "-" + tempRemove;
				}
				
				if (notificationString != string.Empty)
				{
					mTarget.AddNotification(notificationString, Color.red, AlertType.AT_COUNT);
				}
				
				if (mTarget.Health <= 0.0f)
				{
					mIsDone = true;
					mTarget.HiveInvasionCleaned();

					MonoBehaviour.Destroy(Entity.gameObject);
				}
			}
		}
	}
	
	public override void Exit ()
	{	}
}
