/*
 * A bee flies straight at a target and then, once per second of frame time, rolls against its
 * HitRate to damage that target. The target may be a bee, a wild animal or a hive, and each type
 * is damaged through its own call. The state ends when the target's health reaches zero, when the
 * attacker has died or gone, or when the target is null. Move runs only until the bee first
 * reaches the target's position.
 */
using System;
using UnityEngine;

public class BeeAttack : BasicState 
{
	private MapEntity mTarget;
	private float mAttackRate;
	private bool mNeedToMove;
	
	public BeeAttack(MapEntity entity, MapEntity target):
		base(entity)
	{
		mTarget = target;
		mNeedToMove = true;
	}
	
	public override void Enter()
	{
		mAttackRate = 0.0f;
		mNeedToMove = true;
		Bee bee = Entity as Bee;
		
		if(null != bee && null != bee.AttackAlert)
		{
			// The alert is shown only for bees named "Wild_Bee" or tagged "Wasp".
			if(bee.name == "Wild_Bee" || bee.tag == "Wasp")
			{
				bee.AttackAlert.ShowTemp(2.0f);
			}
		}
	}
	
	public override void Update(float elapsed)
	{	
		if(true == mIsDone)
		{
			return;
		}
		
		if(null == Entity as Bee)
		{
			mIsDone = true;
			return;
		}
		
		if((Entity as Bee).Health <= 0.0f)
		{
			mIsDone = true;
			return;
		}
		
		if(null == mTarget)
		{
			mIsDone = true;
			return;
		}
		if(true == mNeedToMove)
		{
			Move(Time.deltaTime);
		}
		
		mAttackRate += Time.deltaTime;
		// One roll per second of accumulated time. With HitRate 0.5, about half of the rolls land.
		if(mAttackRate >= 1.0f)
		{
			mAttackRate = 0.0f;
			
			float probChance = UnityEngine.Random.Range(0.0f, 1.0f);
			if(probChance < (Entity as Bee).HitRate)
			{
				// Damage is 2 per hit, or 3 for an AGGRESSIVE bee.
				int amtDamage = 2;
				if((Entity as Bee).Style == BeeStyle.AGGRESSIVE)
				{
					amtDamage += 1;
				}
				
				Bee attackedBee = mTarget as Bee;
				WildAnimal attackedWildAnimal = mTarget as WildAnimal;
				Hive attackedHive = mTarget as Hive;
				
				if(attackedBee)
				{
					attackedBee.DamageBee(amtDamage);
					if(attackedBee.Health <= 0.0f)
					{
						mIsDone = true;
					}
				}
				else if(attackedWildAnimal)
				{
					attackedWildAnimal.Health = attackedWildAnimal.Health - amtDamage;
					if(attackedWildAnimal.Health <= 0.0f)
					{
						// The animal's health is clamped at 0 so it never stays negative.
						attackedWildAnimal.Health = 0;
						mIsDone = true;
					}
				}
				else if(attackedHive)
				{
					attackedHive.RemoveHiveHealth(amtDamage);
					if(attackedHive.Health <= 0)
					{
						mIsDone = true;
					}
				}
				// update the 'being attack counter thingy' that shows that a bee is being attacked
				// put a damage indication over the enemy bee
				if(null != (Entity as Bee).AttackAlert)
				{
					(Entity as Bee).AttackAlert.ShowTemp(0.25f);
				}
				// The red damage number is posted on every successful roll, whichever type the
				// target is.
				mTarget.AddNotification("-" + amtDamage, Color.red, AlertType.AT_COUNT);
			}
		}
	}
	
	
	private void Move(float elapsed)
	{
		float fAmountToMove = Entity.Velocity * elapsed;
		// Both branches set fAmountToMove to 0, so the loop body runs once per call.
		while(fAmountToMove > 0)
		{
			Vector3 destToTravel = mTarget.transform.position - Entity.transform.position;
			Vector3 checkDist = destToTravel; 
			checkDist.Normalize();
			checkDist *= fAmountToMove;
			
			Entity.transform.LookAt(mTarget.transform);
			
			// If this step would reach or pass the target, the bee snaps onto it and mNeedToMove
			// stays false for the rest of this state, so it no longer follows a moving target.
			if(destToTravel.magnitude <= checkDist.magnitude)
			{
				fAmountToMove -= destToTravel.magnitude;
				Entity.transform.position = mTarget.transform.position;
				fAmountToMove = 0;
				mNeedToMove = false;
			}
			else
			{
				Entity.transform.position += checkDist;
				fAmountToMove = 0;
			}
		}
	}
	
	public override void Exit()
	{
	}
}
