/*
 * Counts down the build time of one bee ordered at a hive and then creates it. Enter picks the
 * time and bee type from the command. When the countdown in Update reaches zero, it creates the
 * bee through the InGame component on the Main Camera object and places it on the hive's node. It
 * then registers the bee with the hive, counts it in Metrics and, for guards and workers, shows a
 * notification and plays a sound.
 */
using UnityEngine;
using System;

public class HiveCreateBeeState : BasicState
{
	public const float QUEEN_MAKE_TIME = 60.0F, GUARD_MAKE_TIME = 30.0F, WORKER_MAKE_TIME = 15.0F;
	public const int QUEEN_MAKE_COST_POLLEN = 150, QUEEN_MAKE_COST_NECTOR = 150, QUEEN_MAKE_COST_ROYAL_JELLY = 400;
	public const int GUARD_MAKE_COST_POLLEN = 75, GUARD_MAKE_COST_NECTOR = 75, GUARD_MAKE_COST_ROYAL_JELLY = 15;
	public const int WORKER_MAKE_COST_POLLEN = 50, WORKER_MAKE_COST_NECTOR = 50, WORKER_MAKE_COST_ROYAL_JELLY = 15;
	#region Super Bad Programming Techniques
	private HiveCommandType mType;
	private BeeType mBeeType;
	private float mSpawnTimeRemaining;
	private HiveCreateBeeState()
	{
		Debug.LogError("[BeeCollect::BeeCollect()][The private constructor that should never be called has been called, FIX IT!!!]");
		Debug.Break();
		mType = HiveCommandType.hct_COUNT;
	}
	#endregion
	public HiveCreateBeeState(MapEntity entity, HiveCommandType type) : base(entity)
	{
		mType = type;
	}
	
	public override void Enter ()
	{
		// Only the three create commands set a time; with any other type the countdown stays at
		// zero and the first Update ends the state.
		switch (mType) {
		case HiveCommandType.hct_Create_Bee_Guard: mSpawnTimeRemaining = GUARD_MAKE_TIME; mBeeType = BeeType.GUARD; break;
		case HiveCommandType.hct_Create_Bee_Queen: mSpawnTimeRemaining = QUEEN_MAKE_TIME; mBeeType = BeeType.QUEEN_REGULAR; break;
		case HiveCommandType.hct_Create_Bee_Worker: mSpawnTimeRemaining = WORKER_MAKE_TIME; mBeeType = BeeType.WORKER; break;
		}
	}

	public override void Update (float elapsed)
	{
		if (mIsDone)
			return;
		
		// A worker given an elapsed of 0.5 on each call reaches 0 and finishes on the 30th call.
		mSpawnTimeRemaining -= elapsed;
		if (mSpawnTimeRemaining <= 0.0F) {
			// Set before the lookups below, so a missing hive, camera object or InGame component
			// ends the state without making a bee, and the bee is not tried again.
			mIsDone = true;
			
			Hive hive = Entity as Hive;
			if (!hive)
				return;
			
			GameObject cameraObject = GameObject.Find("Main Camera");
			if (cameraObject == null)
				return;

			InGame inGame = cameraObject.GetComponent<InGame>();
			if (inGame == null)
				return;

			Metrics.GetInstance().IncrementMetricCount(GameStats.GS_NUM_BEES_MADE);
			Bee newBee;
			if (mBeeType == BeeType.GUARD)
			{
				Metrics.GetInstance().IncrementMetricCount(SeasonalStats.SS_NUM_GUARD_BEES_MADE);
				newBee = inGame.CreateBeeGuard(new BeeSaveData(), hive);
			}
			else if (mBeeType == BeeType.QUEEN_REGULAR)
			{
				Metrics.GetInstance().IncrementMetricCount(SeasonalStats.SS_NUM_QUEEN_BEES_MADE);
				newBee = inGame.CreateBeeQueen(new BeeSaveData(), BeeType.QUEEN_REGULAR);
			}
			else
			{
				Metrics.GetInstance().IncrementMetricCount(SeasonalStats.SS_NUM_WORKER_BEES_MADE);
				newBee = inGame.CreateBeeWorker(new BeeSaveData(), hive);
			}
			
			newBee.SetPositionAndNode(hive.CurrentNode);
			
			if (newBee.Type != BeeType.QUEEN_REGULAR)
			{
				newBee.GetComponent<SphereCollider>().isTrigger = false; // turn off the flag so we can boop!
			}
			
			newBee.BeeHive = hive;

			if (mBeeType == BeeType.GUARD)
			{
				hive.AddGuardBee(newBee);
				Entity.AddNotification("+1 ", Color.green, AlertType.AT_GUARD_CREATED);
			}
			else if (mBeeType == BeeType.QUEEN_REGULAR)
			{
				hive.AddQueenBee(newBee);
			}
			else if (mBeeType == BeeType.WORKER)
			{
				hive.AddWorkerBee(newBee);
				Entity.AddNotification("+1 ", Color.green, AlertType.AT_WORKER_CREATED);
				
				// A new worker is given a global state that holds one FACTORY command aimed at its
				// hive.
				System.Collections.Generic.List<BeeCommand> commands = new System.Collections.Generic.List<BeeCommand>();
				commands.Add(new BeeCommand(hive, BeeCommandTypes.FACTORY));
				BeeGlobalState state = new BeeGlobalState(commands);
				newBee.SetGlobalState(state);
			}


			// Queens are registered without a notification or a sound.
			if (mBeeType == BeeType.GUARD || mBeeType == BeeType.WORKER)
			{
				AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mBeeCreated);
			}
		}
	}
	
	public override void Exit ()
	{	}
	
	public BeeType BeeType { get { return mBeeType; } }
}
