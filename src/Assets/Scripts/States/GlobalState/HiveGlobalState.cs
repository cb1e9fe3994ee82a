/*
 * Runs a hive on each tick. Royal jelly, propolis and honey timers run at a rate scaled by the
 * hive's efficiency, and a water timer runs at a fixed rate. Queued bee orders start one at a time
 * as the state machine's current state. HiveCommand pairs a command type with a target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// defines a command for the hive to do
/// </summary>
public class HiveCommand
{
	public HiveCommandType mType;
	public MapEntity mTarget;
	
	public HiveCommand()
	{
		mTarget = null;
		mType = HiveCommandType.hct_COUNT;
	}
	public HiveCommand(MapEntity target, HiveCommandType type)
	{
		mTarget = target;
		mType = type;
	}
}

/// <summary>
/// Defines the global state that a hive can have
/// </summary>
public class HiveGlobalState : BasicGlobalState
{
	private float mRoyalJellyTimer;
	private float mPropolisTimer;
	private float mHoneyTimer;
	private float mWaterTimer;
	
	/// <summary>
	/// Only command types are queued, in arrival order.
	/// </summary>
	private Queue<HiveCommandType> mCommands;
	
	public HiveGlobalState ()
	{
		mCommands = new Queue<HiveCommandType>();
	}
	public HiveGlobalState (StateMachine state) : base(state)
	{
		mCommands = new Queue<HiveCommandType>();
	}
	public HiveGlobalState (MapEntity entity, StateMachine state) : base(entity, state)
	{
		mCommands = new Queue<HiveCommandType>();
	}
	
	public override void Enter ()
	{
		mRoyalJellyTimer = 5.0F;
		mPropolisTimer = 1.0F;
		mHoneyTimer = 1.0F;
		mWaterTimer = 10.0F;
	}

	public override void Update (float elapsed)
	{
		Hive hive = Entity as Hive;
		if (hive == null)
		{
			Debug.LogError("[HiveGlobalState::Update(float)][The entity is null, or it is not a hive!!!]");
			return;
		}

		// With an efficiency of 2, the five second royal jelly timer fires after 2.5 seconds of
		// elapsed time; at 0 the three production timers never run down.
		float reductionAmount = elapsed * (int) hive.HiveEfficiency;
		float waterRedutionAmount = elapsed;
			
		mRoyalJellyTimer -= reductionAmount;
		mPropolisTimer -= reductionAmount;
		mHoneyTimer -= reductionAmount;
		mWaterTimer -= waterRedutionAmount;
		
		if (mRoyalJellyTimer <= 0.0F)
		{
			// Adding the period keeps any overshoot, so -0.3 becomes 4.7; at most one batch is
			// made per Update however large elapsed is.
			mRoyalJellyTimer += 5.0F;
			hive.GenerateRoyalJelly();
		}

		if (mPropolisTimer <= 0.0F)
		{
			mPropolisTimer += 1.0F;
			hive.GeneratePropolis();
		}
		
		if (mHoneyTimer <= 0.0F)
		{
			mHoneyTimer += 1.0F;
			hive.GenerateHoney();
		}
		
		if (mWaterTimer <= 0.0F)
		{
			// Water resets to a full 10 seconds and drops any overshoot.
			mWaterTimer = 10.0F;
			hive.UseWater();
		}
			
		
		BasicState currentState = this.StateMachine.CurrentState;
		if (mCommands.Count > 0 && (currentState == null || currentState.IsDone))
		{
			switch (mCommands.Peek())
			{
			case HiveCommandType.hct_Create_Bee_Worker:
			case HiveCommandType.hct_Create_Bee_Guard:
			case HiveCommandType.hct_Create_Bee_Queen:
				HiveCreateBeeState createState = new HiveCreateBeeState(Entity, mCommands.Peek());
				this.StateMachine.ChangeCurrentState(createState);
				break;
			}
			// The front command is removed even when it is not a create type, so such commands are
			// dropped without effect.
			mCommands.Dequeue();
		}
		else
		{
			// Reached when the queue is empty or the current state is still busy; a finished state
			// is cleared only in the first case.
			if (currentState != null && currentState.IsDone == true)
				Entity.SetCurrentState(null);
		}
	}
	
	public override void Exit ()
	{	}

	public void AddCommand(HiveCommandType type)
	{
		mCommands.Enqueue(type);
	}
	
	public HiveCommandType[] Commands()
	{
		return mCommands.ToArray();
	}
}
