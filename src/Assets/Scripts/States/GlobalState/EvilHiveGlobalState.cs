using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Defines the global state of a wild hive: every so often it sends one of its wild bees
/// to attack the closest player hive. The bee flies home to heal when the attack is over,
/// and is sent out again on a later attack.
/// </summary>
public class EvilHiveGlobalState : BasicGlobalState
{
	public const float WILD_BEE_ATTACK_TIME = 60.0F; // seconds between two attacks
	public const int MAX_WILD_BEES = 3;              // most wild bees a wild hive has
	
	private float mAttackTimer;
	
	public EvilHiveGlobalState (MapEntity entity, StateMachine state) : base(entity, state)
	{
	}
	
	public override void Enter ()
	{
		mAttackTimer = WILD_BEE_ATTACK_TIME;
	}

	public override void Update (float elapsed)
	{
		Hive hive = Entity as Hive;
		if (hive == null)
		{
			Debug.LogError("[EvilHiveGlobalState::Update(float)][The entity is null, or it is not a hive!!!]");
			return;
		}
		
		mAttackTimer -= elapsed;
		if (mAttackTimer > 0.0F)
		{
			return;
		}
		mAttackTimer += WILD_BEE_ATTACK_TIME;
		
		if (hive.Health <= 0.0F)
		{
			return;
		}
		
		Hive target = World.GetInstance().GetClosestGoodHive(hive);
		if (target == null)
		{
			return;
		}
		
		// a wild bee resting at home goes first, else the hive makes a new one
		Bee attacker = null;
		int numWildBees = 0;
		foreach (Bee bee in hive.GetAllBees(false))
		{
			if (bee.Type != BeeType.WILD_BEE)
			{
				continue;
			}
			++numWildBees;
			if (attacker == null && bee.IsInHive && bee.SaveData.mStateMachine.CurrentState is BeeFactoryState)
			{
				attacker = bee;
			}
		}
		
		if (attacker == null && numWildBees < MAX_WILD_BEES)
		{
			attacker = CreateWildBee(hive);
		}
		
		if (attacker == null)
		{
			return;
		}
		
		// attack the player's hive, then fly home
		List<BeeCommand> commands = new List<BeeCommand>();
		commands.Add(new BeeCommand(target, BeeCommandTypes.ATTACK));
		commands.Add(new BeeCommand(hive, BeeCommandTypes.FACTORY));
		attacker.SetCurrentState(null);
		attacker.SetGlobalState(new BeeGlobalState(attacker, attacker.SaveData.mStateMachine, commands));
	}
	
	public override void Exit ()
	{	}
	
	private Bee CreateWildBee(Hive hive)
	{
		InGame game = Camera.main.GetComponent<InGame>();
		if (game == null)
		{
			return null;
		}
		
		Bee bee = game.CreateBeeWild(new BeeSaveData(), hive);
		if (bee == null)
		{
			return null;
		}
		
		// the wild bee code paths know a wild bee by its name and type
		bee.name = "Wild_Bee";
		bee.Type = BeeType.WILD_BEE;
		hive.AddWorkerBee(bee);
		bee.SetPositionAndNode(hive.CurrentNode);
		return bee;
	}
}
