using UnityEngine;
using System;
using System.Collections.Generic;


// hive stores an army of bees.  bees replenish resources to the hive
// to repenish it's resources, or to attack player defined targets,
// it's efficiency is reliant upon the health of the queen bee.
// the hive also has a health bar, and receives hurt from attackers.  once it's
// health is depleted the invasive creature may access the hive and steal the
// hives resources
public class Hive : MapEntity
{
	///////// CONSTANTS
	public const float QUEEN_SWARM_CHANCE = 1.0f; // once a colony has a queen (1)
	/// <summary>
	/// Multiplied by Size in AddHoneyDrops to cap the number of bars, so a size 3 hive holds at
	/// most 9 bars and any overflow past that is not kept.
	/// </summary>
	public const int MAX_HONEY_BARS = 3;          // max number of honey bars per growth level
	/// <summary>
	/// A bar counts as full at this many drops: AddHoneyDrops spills the excess into a new bar,
	/// CollectHoneyBars only takes bars at or above it, and AddBeeFood tops the bottom bar up to
	/// it.
	/// </summary>
	public const int HONEY_DROPS_PER_JAR = 20;    // number of honey drops required for harvesting a jar
	public const float PROPOLIS_RATE = 1.0f;      // base rate of production of propolis (oz) / per bee.
	public const float ROYAL_JELLY_RATE = 5.0f;   // base number of royal jelly (oz) / per bee.
	public const float HONEY_RATE = 1.0f;         // base number of honey per cycle / per 50 bee.  50 can gather 1 oz of pollen or 1 oz of nectar per cycle (outside of pesty weather)
	public const float WATER_RATE = 10.0f;         // base number of water used per bee

	/// <summary>
	/// Health fraction below which RemoveHiveHealth marks the hive breached, and at or above which
	/// AddHiveHealth clears the flag; with a max of 100, health 79 is breached and 80 is not.
	/// </summary>
	public const float HIVE_BREACH_LIMIT = .80f;
	/// <summary>
	/// Value that Reinforce writes into mReinforcement; RemoveHiveHealth spends it point for point
	/// before any damage reaches Health.
	/// </summary>
	public const float HIVE_REINFORCEMENT_MAX = 10f;

	public const int MAX_NUM_GROUPS = 12;
	/// <summary>
	/// Used in CalculateSwarmChance as bees per size level: the hive has room for Size * 10 bees
	/// before crowding adds to the swarm chance.
	/// </summary>
	public const int FACTORY_GROUP = 10;
	public const int GUARD_GROUP = 11;
	
	/// <summary>
	/// Swarm chance at or above which SignalSwarmImminent turns the imminent-swarm alert on, and
	/// below which it turns the alert off.
	/// </summary>
	public const float SWARM_IMMINENT_ALERT = .4f;
	
	/// <summary>
	/// Number of lit cells that complete a dance; OnBeeDanceClicked calls ProcessBeeDance when this
	/// many cells are lit.
	/// </summary>
	public const int BEE_DANCE_SIZE = 5;
	public const float BEE_DANCE_PAUSE = 1f; // how many seconds to wait before approving/disapproving bee dance, and clearing the grid
	
	/// <summary>
	/// Indexed by mHiveData.mColor, so the order must match the values OnColorButtonClicked stores
	/// and the icon styles ShowGui picks for indexes 0 to 7.
	/// </summary>
	public static readonly Color[] HIVE_COLORS = new Color[] {
		new Color(.5f, .31f, .0f),		// brown
		new Color(.89f, .89f, .89f),   // white
		new Color(.8f, .2f, .0f),		// red
		new Color(.11f, .35f, .13f),	// green
		new Color(.004f, .2f, .8f),     // blue
		new Color(1, 1, 0),     // yellow
		new Color(0, .8f, 1.0f),     // lightblue
		new Color(1f, .6f, 0)     // orange
	};

	/// <summary>
	/// Typed view of the same object as the base mData; Awake and SaveDataSet set both so they
	/// never point at different data.
	/// </summary>
	protected HiveSaveData mHiveData;

	/// <summary>
	/// Running count kept apart from mBees. Only the worker and guard add and remove methods change
	/// it, and it never drops below zero. CalculateSwarmChance, SignalSwarm and GetEmptyHive read
	/// it through TotalNumBees.
	/// </summary>
	private int mTotalNumberOfBees;
	
	private MHGuiLoader mGuiObject;
	/// <summary>
	/// Set when health falls under HIVE_BREACH_LIMIT and cleared when health climbs back to that
	/// limit.
	/// </summary>
	private bool mHiveBreached;
	/// <summary>
	/// Non-null while a critter is inside; its type decides which critter alert shows and whether
	/// mite strips reduce damage.
	/// </summary>
	public Critter mInvadingCritter;
	/// <summary>
	/// Power-ups measured in seasons. They are held on the component rather than in mHiveData and
	/// ticked every frame in Update.
	/// </summary>
	private List<ApplicationProduct> mTempPowerUps;

	#region Alert Variables
	/// <summary>
	/// The alerts below are handed in from outside through their properties and may be null; every
	/// update checks for null first.
	/// </summary>
	private HealthBar mHealthBar;
	private Alert mLowWaterAlert;
	private Alert mColdAlert;
	private Alert mBeetleAlert;
	private Alert mMiteAlert;
	private Alert mSwarmIminiteAlert;
	private Alert mSwarmInProgressAlert;
	private Alert mBearAlert;
	private Alert mPossomAlert;
	private Alert mWorkerCreatedAlert;
	private Alert mGuardCreatedAlert;
	private Alert mRacoonAlert;
	private Alert mHoneyAlert;
	#endregion

	private bool mIsSwarming; // is the bee colony refusing to work and swarming/temper flaunting?
	private float mSwarmTime; // how long the colony has been swarming
	
	/// <summary>
	/// While true, ShowGui disables the reinforce, repair, clean and collect buttons.
	/// </summary>
	private bool mIsUnderAttack;
	/// <summary>
	/// Seconds left before the clean button is enabled again; set to 15 when a clean is queued and
	/// counted down in Update.
	/// </summary>
	private float mCleanTimeout;

	#region BEE DANCE
	/// <summary>
	/// Numbers of the grid cells lit so far, in click order; cleared by ShowBeeDance and checked
	/// once it holds BEE_DANCE_SIZE entries.
	/// </summary>
	private List<int> mBeeDanceItems;
	/// <summary>
	/// The menu the dance was drawn for (WorkerBee, GuardBee, Flower, Attack or Guard);
	/// ProcessBeeDance replaces it with the accepted result.
	/// </summary>
	private BeeDanceType mBeeDanceCurrent;
	private int mBeeDanceBee; // the index of the specific bee that the dance is targeting
	/// <summary>
	/// While true, Update waits until mBeeDanceWaitingTime and then acts on mBeeDanceWaiitingGood.
	/// </summary>
	private bool mBeeDanceWaitingForResponse;
	/// <summary>
	/// Deadline in real time, compared against Time.realtimeSinceStartup.
	/// </summary>
	private float mBeeDanceWaitingTime;
	private bool mBeeDanceWaiitingGood;
	#endregion
	
	#region Hive Details GUI Functions
	/// <summary>
	/// Resets the runtime-only state: the bee count, the breach flag, the invader, the temporary
	/// power-ups, the dance grid and the clean timeout.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		mHiveData = new HiveSaveData();
		mData = mHiveData; // important to do this here, since the parent awake sets the parent save data
		
		mTotalNumberOfBees = 0;

		mHiveBreached = false;
		mInvadingCritter = null;
		mTempPowerUps = new List<ApplicationProduct>();
		mBeeDanceItems = new List<int>();
		mBeeDanceWaitingForResponse = false;
		
		mIsUnderAttack = false;
		mCleanTimeout = 0f;
	}
	
	// Use this for initialization
	private void Start()
	{
		// Sets the GUI skin from the save data and builds the menu loader once; ShowGui and the
		// dance screens reuse that loader.
		MHGUI.Skin = mData.mGuiSkin;
		
		// initialize the cell gui
		mGuiObject = new MHGuiLoader("HiveMenu2", this);
		
		mSwarmTime = 0;
	}
	
	/// <summary>
	/// Runs when new save data is assigned. The base stores the data in mData, and this override
	/// casts it back into mHiveData. Data of the wrong type is logged, Debug.Break pauses the
	/// editor, and mHiveData is left null. A hive loaded without a global state gets one by type:
	/// HiveGlobalState for the player, EvilHiveGlobalState for wasp and wild hives, and none for
	/// other types.
	/// </summary>
	protected override void SaveDataSet()
	{
		// call the base then convert the data
		base.SaveDataSet();
		
		mHiveData = mData as HiveSaveData;
		if (mHiveData == null)
		{
			Debug.LogError("[Hive::SaveDataSet()][You have set improper data to a hive, it can not be converted to HiveSaveData or is null]", this);
			Debug.Break();
		}
		else
		{
			// do the global state required to function right
			if (mHiveData.mStateMachine.GlobalState == null)
			{
				if (Type == HiveType.ht_Player)
				{
					HiveGlobalState mHiveGlobalState = new HiveGlobalState(this, mHiveData.mStateMachine);
					SetGlobalState(mHiveGlobalState);
				}
				else if (Type == HiveType.ht_WaspHive || Type == HiveType.ht_WildHive)
				{
					EvilHiveGlobalState mEvilHiveGlobalState = new EvilHiveGlobalState(this, mHiveData.mStateMachine);
					SetGlobalState(mEvilHiveGlobalState);
				}
			}
		}
	} // end SaveDataSet

	// let external objects/bees know the hives hive entrance
	public override GridNode GetAccessNode() 
	{ 
		// Bees and the beekeeper head for the entrance node worked out in OnCurrentNodeChanged;
		// when there is none, the base access node is used.
		if (mHiveData.mHiveEntranceNode == null)
		{
			return base.GetAccessNode();
		}
		else
		{
			return mHiveData.mHiveEntranceNode;
		}
	}

	// calculate the new hive entrance when our node changes
	protected override void OnCurrentNodeChanged() 
	{
		// Clearing the node also clears the entrance, so GetAccessNode falls back to the base
		// node.
		if (mData.mCurNode == null)
		{
			mHiveData.mHiveEntranceNode = null;
			return;
		}
		
		// find the front of the structure
		Grid groundGrid = GameObject.Find("Ground").GetComponent<Grid>();
		// Grid positions are row * Depth + column, and the entrance is two columns back and one
		// row on. With Depth 10 and position 34 (row 3, column 4), the entrance is node 4 * 10 + 2
		// = 42.
		int xPos = (mHiveData.mCurNode.GridPosition % groundGrid.Depth) - 2;
		int yPos = (mHiveData.mCurNode.GridPosition / groundGrid.Depth ) + 1;
		// A hive in column 0 or 1 would give a negative column, so it has no entrance.
		mHiveData.mHiveEntranceNode = (xPos < 0) ? null : groundGrid.GetNode((yPos * groundGrid.Depth) + xPos);
    } // end OnCurrentNodeChanged
	
    /// <summary>
    /// True while any reinforcement is left to absorb damage.
    /// </summary>
    public bool IsReinforced()
    {
	    return mHiveData.mReinforcement > 0;
    } // end IsReinforced
    
    /// <summary>
    /// Sets the full amount rather than adding to it, so reinforcing twice gives no more than once.
    /// </summary>
    public void Reinforce()
    {
	    mHiveData.mReinforcement = HIVE_REINFORCEMENT_MAX;
    } // end Reinforce
    
    public float ReinforcedAmount()
    {
	    return mHiveData.mReinforcement;
    } // end ReinforcedAmount
    
	/// <summary>
	/// The active queen's health over her max. It is written whenever a queen is set, promoted or
	/// damaged, and GenerateHoney scales its output by it.
	/// </summary>
	public float HiveEfficiency { get { return mHiveData.mHiveEfficiency; } set { mHiveData.mHiveEfficiency = value; } }
	public HiveSaveData Data { get { return mHiveData; } }
	public HiveType Type { get { return mHiveData.mType; } set { mHiveData.mType = value; } }

	/// <summary>
	/// Assigning health refreshes the health bar and keeps the bar on screen while health is below
	/// max. The graphic is redrawn only when the old or new value is at or below zero, since
	/// SetHiveGraphic turns a dead player hive black and restores its colour on recovery.
	/// </summary>
	public float Health
	{
		set
		{
			bool updateGraphic = false;
			if (value <= 0 || mHiveData.mHiveHealth <= 0)
			{
				updateGraphic = true;
			}
			mHiveData.mHiveHealth = value;
			if (mHealthBar != null)
			{
				mHealthBar.UpdateTexture(mHiveData.mHiveHealth, mHiveData.mMaxHiveHealth);
				mHealthBar.ShowConstant = mHiveData.mHiveHealth < mHiveData.mMaxHiveHealth;
			}
			
			if (updateGraphic)
			{
				SetHiveGraphic();
			}
		}
		get { return mHiveData.mHiveHealth; }
	}

	/// <summary>
	/// Changing the max only refreshes the bar; the hive graphic does not depend on it.
	/// </summary>
	public float MaxHealth
	{
		set 
		{ 
			mHiveData.mMaxHiveHealth = value;
			if ( mHealthBar != null )
			{
				mHealthBar.UpdateTexture(mHiveData.mHiveHealth, mHiveData.mMaxHiveHealth);
				mHealthBar.ShowConstant = mHiveData.mHiveHealth < mHiveData.mMaxHiveHealth;
			}
		}
		get { return mHiveData.mMaxHiveHealth; }
	}
	
	/// <summary>
	/// Cleared by Update after BeeSwarm.SWARM_TIME; while it is set, SignalSwarmImminent and
	/// TryToSwarm return at once.
	/// </summary>
	public bool IsSwarming { get { return mIsSwarming; } set { mIsSwarming = value; } }
	public bool IsUnderAttack { get { return mIsUnderAttack; } set { mIsUnderAttack = value; } }

	public bool Breached
	{
		get { return mHiveBreached; }
	}

	/// <summary>
	/// Adds up the queen's share, crowding and water shortage into mHiveSwarmChance, then updates
	/// the imminent alert. Example: a full-health queen adds 0; 35 bees in a size 3 hive add (35 -
	/// 30) * 0.1 = 0.5; 15 water adds 0.5. The chance is 1.0, so TryToSwarm will swarm for certain.
	/// </summary>
	public void CalculateSwarmChance()
	{
		// get the different factors of the swarm chance
		float mSwarmChance = 0f;
		
		// queen chance
		mSwarmChance += GetQueenSwarmChance();

		// less room - 10% chance of swarming per 100 bees overflow
		float mRoomLeft = ((TotalNumBees - (Size * FACTORY_GROUP)) * 0.1f);
		// Fewer bees than the room allows would give a negative share, so crowding never lowers
		// the chance.
		if (mRoomLeft < 0) { mRoomLeft = 0; }
		mSwarmChance += mRoomLeft;
		
		// water  - not enough water triggers crop deaths
		if (mHiveData.mWater <= 0)
		{
			// Water levels map to fixed additions: none adds 1.0, up to 10 adds 0.75, up to 20
			// adds 0.5, up to 25 adds 0.3, and more adds nothing.
			mSwarmChance += 1.0f;
		}
		else if ( mHiveData.mWater <= 10 )
		{
			mSwarmChance += 0.75f;
		}
		else if ( mHiveData.mWater <= 20 )
		{
			mSwarmChance += 0.5f;
		}
		else if ( mHiveData.mWater <= 25 )
		{
			mSwarmChance += 0.3f;
		}
		
		// Stored in the save data, so TryToSwarm, which runs separately, reads the latest value.
		mHiveData.mHiveSwarmChance = mSwarmChance;
		SignalSwarmImminent();
	} // end CalculateSwarmChance

	/// <summary>
	/// Maps the active queen's health fraction to a share of the swarm chance. No queen, or a dead
	/// one, counts as 0 health and returns 1, which alone forces a swarm. The steps as written:
	/// full health gives 0, from 0.9 gives 0.1, from 0.8 gives 0.05, then 0.05 more per tenth lost
	/// down to 0.4 at 0.1, 0.5 from 0.01, and 1 below that. A queen at 65% returns 0.15.
	/// </summary>
	private	float GetQueenSwarmChance()
	{
		float queenHealth = 0f;
		if (mHiveData.mQueenBee != null && mHiveData.mQueenBee.Health > 0)
		{
			queenHealth = mHiveData.mQueenBee.Health / mHiveData.mQueenBee.MaxHealth;
		}

		if (queenHealth >= 1)
		{
			return 0f;
		}
		if (queenHealth >= 0.9f)
		{
			return 0.1f;
		}
		if (queenHealth >= 0.8f)
		{
			return 0.05f;
		}
		if (queenHealth >= 0.7f)
		{
			return 0.1f;
		}
		if (queenHealth >= 0.6f)
		{
			return 0.15f;
		}
		if (queenHealth >= 0.5f)
		{
			return 0.2f;
		}
		if (queenHealth >= 0.4f)
		{
			return 0.25f;
		}
		if (queenHealth >= 0.3f)
		{
			return 0.3f;
		}
		if (queenHealth >= 0.2f)
		{
			return 0.35f;
		}
		if (queenHealth >= 0.1f)
		{
			return 0.4f;
		}
		if (queenHealth >= 0.01f)
		{
			return 0.5f;
		}
		
		return 1f;
	}
	
	/// <summary>
	/// Does nothing during a swarm. Otherwise it flips the imminent alert only when the alert's
	/// state must change, so an alert already in the right state is left alone.
	/// </summary>
	private void SignalSwarmImminent()
	{
		if (mIsSwarming)
		{
			return;
		}
		
		if (mHiveData.mHiveSwarmChance < SWARM_IMMINENT_ALERT && mSwarmIminiteAlert != null && mSwarmIminiteAlert.ShowConstant)
		{
			mSwarmIminiteAlert.ShowConstant = false;
		}
		else if (mHiveData.mHiveSwarmChance >= SWARM_IMMINENT_ALERT && mSwarmIminiteAlert != null && mSwarmIminiteAlert.ShowConstant == false)
		{
			mSwarmIminiteAlert.ShowConstant = true;
		}
	} // end SignalSwarmImminent

	/// <summary>
	/// A chance of 1 or more swarms at once. Otherwise a uniform roll swarms when it lands above 1
	/// - chance; with a chance of 0.3, any roll over 0.7 swarms, which is about 30% of calls.
	/// </summary>
	public void TryToSwarm()
	{
		// if we are swarming don't swarm again
		if (mIsSwarming)
		{
			return;
		}
		
		if (mHiveData.mHiveSwarmChance >= 1.0f)
		{
			SignalSwarm();
		}
		else
		{
			// generate a random number between 0 and 1
			float num = UnityEngine.Random.Range(0.0f, 1.0f);

			// if it's with the percentile break off and create a new hive
			if (num > (1 - mHiveData.mHiveSwarmChance))
			{
				SignalSwarm();
			}
		}
	} // end TryToSwarm

	/// <summary>
	/// Puts every non-queen bee into BeeSwarm in groups the size of the hive level; the first bee
	/// of each group leads and the rest follow it. With 23 bees and Size 5, bees 0 to 19 form four
	/// groups led by bees 0, 5, 10 and 15, and bees 20 to 22 form a fifth group led by bee 20. The
	/// in-progress alert shows for BeeSwarm.SWARM_TIME, and Update clears mIsSwarming after the
	/// same time.
	/// </summary>
	private void SignalSwarm()
	{
		// ALGORITHM:
		// current number of bees
		// divide bees by factory size to get number of groups of factory bees
		// assemble groups until remainder is low
		// add extra bees to existing group if remainder is high

		// generate number of factory bee groups
		int numBees = TotalNumBees;
		int factoryGroupSize = this.Size;
		int numFactoryGroups = numBees / factoryGroupSize;
		int i = 0;
		int j = 0;
		// Index i in this list has to line up with TotalNumBees, because the loops run up to that
		// count rather than the list length.
		List<Bee> mBees = GetAllBees(false); // retrieve the bees
		Bee lastSwamedBee = null;
		
		// signal the swarm notice
		mSwarmInProgressAlert.ShowTemp(BeeSwarm.SWARM_TIME);
		// Set before the bees are assigned, so SignalSwarmImminent and TryToSwarm leave the hive
		// alone while the swarm runs.
		mIsSwarming = true;
		
		// loop through and assemble factory groups
		for (j = 0; j < numFactoryGroups; j++)
		{
			for (i = j * factoryGroupSize; i < (j + 1) * factoryGroupSize; i++)
			{
				if (i == j * factoryGroupSize)
				{
					mBees[i].SetCurrentState(new BeeSwarm(mBees[i], this));
					lastSwamedBee = mBees[i];
				}
				else
				{
					mBees[i].SetCurrentState(new BeeSwarm(mBees[i], this, lastSwamedBee));
				}
				mBees[i].IsSwarming = true;
			}
		}
		
		// take care of the remainder - we'll attach it to the last set of bees created
		int remainder = numBees - (numFactoryGroups * factoryGroupSize);
		// The remainder bees form one more group, led by the first of them.
		for (i = numBees - remainder; i < numBees; i++)
		{
			if (i == numBees - remainder)
			{
				mBees[i].SetCurrentState(new BeeSwarm(mBees[i], this));
				lastSwamedBee = mBees[i];
			}
			else
			{
				mBees[i].SetCurrentState(new BeeSwarm(mBees[i], this, lastSwamedBee));
			}
			mBees[i].IsSwarming = true;
		}
	} // end SignalSwarm


	/// <summary>
	/// Heals, then clamps health to MaxHealth through the Health setter. Reaching HIVE_BREACH_LIMIT
	/// of max clears the breach. The graphic is redrawn when health started at zero.
	/// </summary>
	public void AddHiveHealth(float amount)
	{
		bool updateGraphic = false;
		if (Health == 0 || (amount < 0 && Math.Abs(amount) >= Health))
		{
			updateGraphic = true;
		}
		
		Health += amount;
		if (Health > MaxHealth)
		{
			Health = MaxHealth;
		}
		if (Health / MaxHealth >= HIVE_BREACH_LIMIT)
		{
			mHiveBreached = false;
		}

		if (mHealthBar != null)
		{
			mHealthBar.UpdateTexture(mHiveData.mHiveHealth, mHiveData.mMaxHiveHealth);
			mHealthBar.ShowConstant = mHiveData.mHiveHealth < mHiveData.mMaxHiveHealth;
		}
		
		if (updateGraphic)
		{
			SetHiveGraphic();
		}
	}

	/// <summary>
	/// Applies damage in three steps and returns the amount that actually came off Health. First,
	/// during a mite invasion, a temporary strip with ID 3 or 4 scales the damage by 1 -
	/// TimeExisted / Life. Next, reinforcement soaks it up: with 10 reinforcement and 15 damage,
	/// reinforcement ends at -5 and 5 reaches health. Last, health is clamped at zero.
	/// </summary>
	public float RemoveHiveHealth(float amount)
	{
		bool updateGraphic = false;
		if (Health == 0 || (amount < 0 && Math.Abs(amount) >= Health))
		{
			updateGraphic = true;
		}
		
		// lower damage calculation
		if (mInvadingCritter && mInvadingCritter.Type == CritterType.CT_MITE)
		{
			ApplicationProduct miteStrip = mTempPowerUps.Find(delegate(ApplicationProduct powerup) { return (powerup.ProductID == 3 || powerup.ProductID == 4); });
			// With Life 10 and TimeExisted 4, 40% of the damage is taken off, so 10 damage becomes
			// 6.
			if (miteStrip != null)
			{
				// we do a flat percentage reduction
				amount -= (miteStrip.TimeExisted / miteStrip.Life) * amount;
			}
		}
		
		// The reported damage starts as the amount after the strip and before reinforcement, and
		// it is lowered only when health bottoms out.
		float realDamageAmount = amount;
		if ( mHiveData.mReinforcement > 0 )
		{
			mHiveData.mReinforcement -= amount;
			if ( mHiveData.mReinforcement <= 0 )
			{
				// Only the part that went past the reinforcement carries on to health.
				// Reinforcement is left negative here, which IsReinforced reads as none.
				amount = mHiveData.mReinforcement * -1;
			}
			else
			{	
				amount = 0;
			}
		}
		
		Health -= amount;
		if (Health < 0)
		{
			// Health is negative at this point, so adding it leaves the part that health could
			// absorb: 5 damage against 3 health gives -2, and 5 + -2 = 3.
			realDamageAmount = amount + Health;
			Health = 0;
		}
		// Any hit that leaves health under HIVE_BREACH_LIMIT of max breaches the hive.
		if (Health / MaxHealth < HIVE_BREACH_LIMIT)
		{
			mHiveBreached = true;
		}

		// The floating damage number is shown only when the main camera carries the in-game
		// controller.
		InGame ingameCamController = Camera.main.GetComponent<InGame>();
		if (ingameCamController)
		{
			AddNotification("-" + realDamageAmount, Color.red, AlertType.AT_COUNT);
		}
		
		
		if (mHealthBar != null)
		{
			mHealthBar.UpdateTexture(mHiveData.mHiveHealth, mHiveData.mMaxHiveHealth);
			mHealthBar.ShowConstant = mHiveData.mHiveHealth < mHiveData.mMaxHiveHealth;
		}
		
		if (updateGraphic)
		{
			SetHiveGraphic();
		}
		
		return realDamageAmount;
	}

	/// <summary>
	/// Takes health off the active queen, recomputes efficiency from her new health and refreshes
	/// the swarm chance. If her health drops below zero, she is clamped and removed, and the first
	/// spare queen, if any, takes over. Returns the damage she actually took; with no queen,
	/// nothing changes and 0 is returned.
	/// </summary>
	public float DamageQueen(float amount)
	{
		if (mHiveData.mQueenBee == null)
		{
			return 0f;
		}
		
		float realDamageAmount = amount;
		Bee queen = mHiveData.mQueenBee;
		if (queen == null)
		{
			return 0f;
		}
		
		queen.Health -= amount;
		mHiveData.mHiveEfficiency = queen.Health / queen.MaxHealth;
		if (queen.Health < 0)
		{
			// Same clamp as RemoveHiveHealth: 8 damage to a queen at 5 leaves -3, and 5 is
			// reported.
			realDamageAmount = amount + queen.Health;
			queen.Health = 0;
			RemoveActiveQueenBee();
		}

		CalculateSwarmChance();
		
		InGame ingameCamController = Camera.main.GetComponent<InGame>();
		if (ingameCamController)
		{
			AddNotification("Queen Damage: -" + realDamageAmount, Color.red, AlertType.AT_COUNT);
		}
		
		return realDamageAmount;
	}

	/// <summary>
	/// One ounce per cycle plus one per factory bee, so 4 factory bees give 5. The stock stays in
	/// the hive until CollectPropolis moves it to the player.
	/// </summary>
	public void GeneratePropolis()
	{
		// generate it based on the number of factory bees, and level of the hive
		mHiveData.mPropolis += 1 + mHiveData.mNumFactoryBees;
	}
	
	/// <summary>
	/// Same formula as propolis, but the jelly goes straight to the player instead of the hive.
	/// </summary>
	public void GenerateRoyalJelly()
	{
		// generate it based on the number of factory bees, and level of the hive
		Player.GetInstance().AddRoyalJelly(1 + mHiveData.mNumFactoryBees);
	}
	
	/// <summary>
	/// Turns matched honey pollen and nectar into honey drops, one flower slot at a time. Each
	/// slot's share is (1 + factory bees) * efficiency. A slot with less than its share of either
	/// resource gives up its smaller stock and drops out, and what it could not use is split again,
	/// in whole units, over the slots still open. Example with 3 factory bees at full efficiency:
	/// the budget is 12 and the share is 3. Slot 0 has 1 nectar and 5 pollen, so it gives 1. The
	/// other slots give 3 each, leaving 2. Then 2 / 3 rounds down to 0 and the loop ends.
	/// </summary>
	public void GenerateHoney()
	{
		int numFactoryBees = 1 + mHiveData.mNumFactoryBees;
		if (numFactoryBees <= 0) { return; }
		
		// generate it based on the number of factory bees, and level of the hive
		float leftOver = numFactoryBees * (int)ResourceType.COUNT * HiveEfficiency;
		float splitAmount = numFactoryBees * HiveEfficiency;
		
		int numFlowerUsed = (int)ResourceType.COUNT;
		// The initialiser has four entries, so the language requires ResourceType.COUNT to be 4.
		bool[] flowerUsed = new bool[(int)ResourceType.COUNT] { true, true, true, true };
		
		do
		{
			for (int i = 0; i < (int)ResourceType.COUNT; ++i)
			{
				if (!flowerUsed[i]) { continue; }
				
				// A slot short of either resource is used up: both stocks drop by the smaller one,
				// so they stay paired.
				if (mHiveData.mHoneyNectorRecived[i] < splitAmount || mHiveData.mHoneyPollenRecived[i] < splitAmount)
				{
					float flowerExtracted = 0f;
					if (mHiveData.mHoneyNectorRecived[i] < mHiveData.mHoneyPollenRecived[i])
					{
						flowerExtracted = mHiveData.mHoneyNectorRecived[i];
					}
					else
					{
						flowerExtracted = mHiveData.mHoneyPollenRecived[i];
					}
					
					// Slot i serves as both a ResourceType index and a FlowerType value, so the
					// slot numbers are read as flower types.
					AddHoneyDrops((FlowerType) i, flowerExtracted);
					mHiveData.mHoneyNectorRecived[i] -= flowerExtracted;
					mHiveData.mHoneyPollenRecived[i] -= flowerExtracted;
					
					leftOver -= flowerExtracted;
					numFlowerUsed -= 1;
					flowerUsed[i] = false;
				}
				else
				{
					AddHoneyDrops((FlowerType) i, splitAmount);
					mHiveData.mHoneyNectorRecived[i] -= splitAmount;
					mHiveData.mHoneyPollenRecived[i] -= splitAmount;
					
					leftOver -= splitAmount;
				}
			}
			
			// get the leftover and split it evenly over the left over flowers
			if (numFlowerUsed > 0)
			{
				// The cast drops fractions, so a leftover smaller than the number of open slots
				// ends the loop.
				splitAmount = ((int) (leftOver / numFlowerUsed));		
			}
		}
		while (leftOver > 0f && numFlowerUsed > 0 && splitAmount > 0f);
	}
	
	/// <summary>
	/// Records the current temperature first, so the cold alert updates even when no water is used.
	/// No water is used in winter or when the weather water is over 85. Example: size 2 with 15
	/// bees uses (20 + 15) * 0.1667 = 5.83; weather water above 70 multiplies that by 0.9, giving
	/// 5.25; a temperature above 90 then multiplies by 1.1, giving 5.78. The Water setter clamps
	/// the result at 0, and the swarm chance is recalculated.
	/// </summary>
	public void UseWater()
	{
		
		Weather curWeather = World.GetInstance().WorldWeather;
		Tempreture = curWeather.CurrentTemp;
		if (curWeather.CurrentWater > 85 || World.GetInstance().CurrentSeason == Season.WINTER)
		{
			return;
		}
		
		float waterUsed = (mHiveData.mSize * 10) + mHiveData.mBees.Count;
		waterUsed *= .1667f;
		if (curWeather.CurrentWater > 70)
		{
			waterUsed *= .9f;
		}
		if (curWeather.CurrentTemp > 90)
		{
			waterUsed *= 1.1f;
		}
		else if (curWeather.CurrentTemp < 65)
		{
			waterUsed *= .9f;
		}
		
		// lower water as we use it
		this.Water = this.Water - waterUsed;
		CalculateSwarmChance();
	}

	/// <summary>
	/// Moves the whole stock to the player and empties the hive's stock.
	/// </summary>
	public void CollectPropolis()
	{
		// put the propolis in the player's possesion and clear the hive's stock
		Player.GetInstance().Propolis += mHiveData.mPropolis;
		mHiveData.mPropolis = 0;
	}
	
	/// <summary>
	/// A signed change with no lower bound; negative amounts subtract.
	/// </summary>
	public void AdjustPropolis(int amount)
    { 
	    mHiveData.mPropolis += amount;
    } // end AdjustPropolis
	
	public int Propolis
    { 
            get { return mHiveData.mPropolis; }
    }

	/// <summary>
	/// The hive level. The setter caps it at 5, with no lower cap; UpgradeHive adds one, and
	/// SetHiveGraphic, GetNumTroops, MaxWater and the honey bar cap all depend on it.
	/// </summary>
	public int Size
	{
		get { return mHiveData.mSize; }
		set 
		{
			if (value > 5)
			{
				mHiveData.mSize = 5;
			}
			else
			{
				mHiveData.mSize = value;
			}
		}
	}

	public float GetPollenRecived(FlowerType type)
	{
		return mHiveData.mPollenRecived[(int)type];
	}

    /// <summary>
    /// Truncates each slot before summing, so 2.6 + 2.6 counts as 4, not 5. AddCommand compares bee
    /// costs against this total.
    /// </summary>
    public int GetTotalPollenInt()
    {
            int returnValue = 0;
            for (int i = 0; i < (int)ResourceType.COUNT; ++i)
            {
                    returnValue += (int) mHiveData.mPollenRecived[i];
            }
            return returnValue;
    }

    /// <summary>
    /// Removes a whole amount spread across the flower slots. In the first pass each slot gives up
    /// amount / COUNT; a slot that cannot cover its part is zeroed and the shortfall is carried on.
    /// In the second pass the carry and the division remainder are taken from the slots in order.
    /// Example with slots 1, 5, 5, 5 and amount 10: each share is 2, slot 0 gives 1 and carries 1,
    /// so 3 remains, and the other slots drop to 3. The second pass takes 3 from slot 1, for 10 in
    /// all. If the slots hold less than asked, they are emptied and the rest is dropped.
    /// </summary>
    public void RemoveFromTotalPollen(int amount)
    {
	    if (amount <= 0) { return; }
	    
	    int amountLeft = amount;
	    // Amounts smaller than the slot count skip the even split and come only from the second
	    // pass.
	    if (amount >= (int)ResourceType.COUNT)
	    {
		    int evenDispenseAmount = amount / (int)ResourceType.COUNT;	
		    amountLeft = amount % (int)ResourceType.COUNT;
    		
		    for (int i = 0; i < (int)ResourceType.COUNT; ++i)
		    {
			    if (mHiveData.mPollenRecived[i] < evenDispenseAmount)
			    {
				    // The carry uses the truncated stock but the slot is zeroed completely, so a
				    // fractional part is removed without being counted.
				    amountLeft = amountLeft + (evenDispenseAmount - (int) mHiveData.mPollenRecived[i]);
				    mHiveData.mPollenRecived[i] = 0;
			    }
			    else
			    {
				    mHiveData.mPollenRecived[i] -= evenDispenseAmount;
			    }
		    }
	    }
	    
	    // don't do needless loop
	    if (amountLeft <= 0) { return; }
	    
	    for (int i = 0; i < (int)ResourceType.COUNT && amountLeft > 0; ++i)
	    {
		    if (mHiveData.mPollenRecived[i] < amountLeft)
		    {
			    amountLeft -= (int) mHiveData.mPollenRecived[i];
			    mHiveData.mPollenRecived[i] = 0;
		    }
		    else
		    {
			    mHiveData.mPollenRecived[i] -= amountLeft;
			    amountLeft = 0;
		    }
	    }
    } // end RemoveFromTotalPollen

	public void SetPollenRecived(FlowerType type, float amount)
	{
		mHiveData.mPollenRecived[(int)type] = amount;
	}

	/// <summary>
	/// Metrics receive the amount truncated to an integer. When no metrics instance exists, only
	/// the stock changes.
	/// </summary>
	public void AddPollenRecived(FlowerType type, float amount)
	{
		mHiveData.mPollenRecived[(int)type] += amount;	
		
		Metrics achievement = Metrics.GetInstance();
        if (achievement != null)
        {
               achievement.AddToMetricCount(SeasonalStats.SS_POLLEN_COLLECTED, (int)amount);
        }
	}

	public float GetNectarRecived(FlowerType type)
	{
		return mHiveData.mNectarRecived[(int)type];
	}

    /// <summary>
    /// Truncates each slot, as GetTotalPollenInt does.
    /// </summary>
    public int GetTotalNectarInt()
    {
            int returnValue = 0;
            for (int i = 0; i < (int)ResourceType.COUNT; ++i)
            {
                    returnValue += (int)mHiveData.mNectarRecived[i];
            }
            return returnValue;
    }

	/// <summary>
	/// Same two-pass removal as RemoveFromTotalPollen, applied to the nectar slots.
	/// </summary>
	public void RemoveFromTotalNectar(int amount)
	{
		if (amount <= 0) { return; }
		
	    int amountLeft = amount;
	    if (amount >= (int)ResourceType.COUNT)
	    {
		    int evenDispenseAmount = amount / (int)ResourceType.COUNT;	
		    amountLeft = amount % (int)ResourceType.COUNT;
    		
		    for (int i = 0; i < (int)ResourceType.COUNT; ++i)
		    {
			    if (mHiveData.mNectarRecived[i] < evenDispenseAmount)
			    {
				    amountLeft = amountLeft + (evenDispenseAmount - (int) mHiveData.mNectarRecived[i]);
				    mHiveData.mNectarRecived[i] = 0;
			    }
			    else
			    {
				    mHiveData.mNectarRecived[i] -= evenDispenseAmount;
			    }
		    }
	    }
	    
	    // don't do needless loop
	    if (amountLeft <= 0) { return; }
	    
	    for (int i = 0; i < (int)ResourceType.COUNT && amountLeft > 0; ++i)
	    {
		    if (mHiveData.mNectarRecived[i] < amountLeft)
		    {
			    amountLeft -= (int) mHiveData.mNectarRecived[i];
			    mHiveData.mNectarRecived[i] = 0;
		    }
		    else
		    {
			    mHiveData.mNectarRecived[i] -= amountLeft;
			    amountLeft = 0;
		    }
	    }
	} // end RemoveFromTotalNectar

	public void SetNectarRecived(FlowerType type, float amount)
	{
		mHiveData.mNectarRecived[(int)type] = amount;
	}

	public void AddNectarRecived(FlowerType type, float amount)
	{
		mHiveData.mNectarRecived[(int)type] += amount;
	}

	/// <summary>
	/// The honey pollen and nectar pools are separate from the plain ones: GenerateHoney draws only
	/// on these, while AddCommand takes bee costs from the plain ones.
	/// </summary>
	public void AddHoneyPollenRecived(FlowerType type, float amount)
	{
		mHiveData.mHoneyPollenRecived[(int)type] += amount;
	}

	/// <summary>
	/// Only nectar arriving in this pool counts toward the nectar metric.
	/// </summary>
	public void AddHoneyNectorRecived(FlowerType type, float amount)
	{
		mHiveData.mHoneyNectorRecived[(int)type] += amount;
		
		Metrics achievement = Metrics.GetInstance();
        if (achievement != null)
        {
               achievement.AddToMetricCount(SeasonalStats.SS_NECTOR_COLLECTED, (int)amount);
        }
	}

    // On the world dome we have the lake which is our water source
    public float Water
    {
        // Clamped to the range 0 to MaxWater; every assignment refreshes the low-water alert.
        set
        {
            float maxWater = this.MaxWater;
            if (value < 0)
            {
                mHiveData.mWater = 0;
            }
            else if (value > maxWater)
            {
                mHiveData.mWater = maxWater;
            }
            else
            {
                mHiveData.mWater = value;
            }

            UpdateLowWaterAlert();
        }
        get { return mHiveData.mWater; }
    }

    /// <summary>
    /// The metric records the amount passed in, even when the clamp keeps part of it out of the
    /// hive.
    /// </summary>
    public void AddToHiveWater(float amount)
    {
        this.Water = mHiveData.mWater + amount;

        Metrics achievement = Metrics.GetInstance();
        if (achievement != null)
        {
            achievement.AddToMetricCount(SeasonalStats.SS_WATER_COLLECTED, (int)amount);
        }
    } // end AddToHiveWater

	/// <summary>
	/// 100 plus 100 per level, so a size 2 hive holds 300.
	/// </summary>
	public float MaxWater
	{
		get { return 100 + (100 * mHiveData.mSize); }
	}

	/// <summary>
	/// Every assignment re-evaluates the cold alert.
	/// </summary>
	public float Tempreture { 
		set
		{
			mHiveData.mTemperature = value;
			
			UpdateColdAlert();
		}
		get { return mHiveData.mTemperature; }
	}

	/// <summary>
	/// Counts bar objects, whether full or partial.
	/// </summary>
	public int GetNumberHoneyBars()
	{
		return mHiveData.mHoney.Count;
	}

	public HiveHoney GetHoney(int loc)
	{
		if (loc < 0 || loc >= mHiveData.mHoney.Count)
		{
			return null;
		}
		return mHiveData.mHoney[loc];
	}

	/// <summary>
	/// Appends an empty bar at the top of the stack, which is the bar AddHoneyDrops fills next.
	/// </summary>
	public HiveHoney AddHoney()
	{
		HiveHoney mHoneyBar = new HiveHoney();
		mHiveData.mHoney.Add(mHoneyBar);
		return mHoneyBar;
	}
	
	/// <summary>
	/// Fills the last bar. Drops that push it past HONEY_DROPS_PER_JAR go into a new bar while the
	/// hive has fewer than MAX_HONEY_BARS * Size bars; otherwise they are not kept. Example: a bar
	/// at 18 taking 5 clover gets 2, and the new bar starts with 3. An empty hive first gets a bar,
	/// so there is always one to fill.
	/// </summary>
	public void AddHoneyDrops(FlowerType type, float amount)
	{
		if (mHiveData.mHoney.Count <= 0)
		{
			mHiveData.mHoney.Add(new HiveHoney());
		}
		
		HiveHoney curHoneyBar = mHiveData.mHoney[mHiveData.mHoney.Count - 1];
		float newBarTotal = curHoneyBar.TotalBarHoneyDrops() + amount - HONEY_DROPS_PER_JAR;
		
		if (newBarTotal > 0)
		{
			amount -= newBarTotal;	
			if (GetNumberHoneyBars() < (Hive.MAX_HONEY_BARS * Size))
			{
				// add a new bar
				HiveHoney newHoneyJar = AddHoney();
				// The new bar takes the whole excess, even when that is more than one jar.
				newHoneyJar.mAmounts[(int) type] += newBarTotal;
			}
		}
		
		curHoneyBar.mAmounts[(int) type] += amount;
		
		UpdateHoneyAlert();
	}

	/// <summary>
	/// Removes drops from the newest bar back to the oldest. Within a bar it goes through the
	/// flower slots in order, and each slot gives the smaller of its stock and what is still owed.
	/// Example: owing 5 from a bar holding 2 and 4 in two slots takes 2, then 3, leaving 1 in the
	/// bar. Emptied bars are deleted. Returns the total removed, which is less than asked when the
	/// hive runs dry.
	/// </summary>
	public float RemoveHoneyDrops(float amount)
	{
		int mHoneyCount = GetNumberHoneyBars();
		HiveHoney curHoneyBar;
		float amountNotRemoved = 0;
		float amountRemoved = 0f;

        if (mHoneyCount == 0)
        {
            return 0f;
        }

		do
		{
			mHoneyCount--;
			curHoneyBar = mHiveData.mHoney[mHoneyCount];
			for (int i = 0; i < curHoneyBar.mAmounts.Length; ++i )
			{
				if ( curHoneyBar.mAmounts[i] == 0 ) { continue; }
				// A positive value means this slot cannot cover the rest; after the clamp, it is
				// the part still owed.
				amountNotRemoved = amount - curHoneyBar.mAmounts[i];
				if ( amountNotRemoved < 0 ) 
				{ 
					amountNotRemoved = 0; 
				}
				
				amount = amount - amountNotRemoved;
				curHoneyBar.mAmounts[i] -= amount;

				amountRemoved += amount;
				
				if ( amountNotRemoved <= 0 ) { break; }
				amount = amountNotRemoved;
			}
			
			// kill the bar if it's empty
			if (curHoneyBar.TotalBarHoneyDrops() == 0)
			{
				RemoveHoneyBar(mHoneyCount);
			}
		}
		while(amountNotRemoved > 0 && GetNumberHoneyBars() > 0);

		UpdateHoneyAlert();

		return amountRemoved;
	} // end RemoveHoneyDrops

    /// <summary>
    /// Turns each full bar into a player jar and returns how many jars were made. The scan starts
    /// at index 1, so the bottom bar is never collected. After RemoveAt, the next bar shifts down,
    /// and stepping i back keeps it from being skipped.
    /// </summary>
    public int CollectHoneyBars()
    {
            int returnValue = 0;
            for (int i = 1; i < GetNumberHoneyBars(); ++i)
            {
                    HiveHoney mHoneyJar = GetHoney(i);
                    if (mHoneyJar != null && mHoneyJar.TotalBarHoneyDrops() >= Hive.HONEY_DROPS_PER_JAR)
                    {
                            ++returnValue;
                            Player.GetInstance().AddHoneyJar(mHoneyJar.HoneyType());
                            this.RemoveHoneyBar(i);
                            Metrics.GetInstance().IncrementMetricCount(SeasonalStats.SS_HONEY_COLLECTED);

                            --i;
                    }
            }

            return returnValue;
    }

	/// <summary>
	/// Out-of-range indexes are ignored.
	/// </summary>
	public void RemoveHoneyBar(int index)
	{
		if (index < 0 || index >= GetNumberHoneyBars())
		{
			return;
		}
		mHiveData.mHoney.RemoveAt(index);
	}

	public float HiveTotalHoneyDrops()
	{
		float totalHoneyCount = 0;
		foreach ( HiveHoney mHoneyBar in mHiveData.mHoney )
		{
			totalHoneyCount = totalHoneyCount + mHoneyBar.TotalBarHoneyDrops();
		}

		return totalHoneyCount;
	}

    /// <summary>
    /// Takes whole drops from the oldest bar on. The first bar holding enough covers the rest and
    /// ends the call; otherwise each bar is drained and its drops counted off. Bars are emptied in
    /// place, not removed, and the honey alert is refreshed only when the loop runs past every bar.
    /// </summary>
    public void StealHoneyDrops(int amount)
    {
        foreach (HiveHoney hBar in mHiveData.mHoney)
        {
            if (hBar.TotalBarHoneyDrops() >= amount)
            {
                hBar.RemoveFromTotalHoney(amount);
                return;
            }

            amount -= (int)hBar.TotalBarHoneyDrops();
            hBar.RemoveFromTotalHoney((int)hBar.TotalBarHoneyDrops());
        }

        UpdateHoneyAlert();
    } // end StealHoneyDrops

	/// <summary>
	/// Queues a command on the hive's player global state. Bee-creation orders are costed first:
	/// pollen and nectar must be on hand in this hive, and royal jelly with the player. A shortfall
	/// in any of them marks it -1, and the order is dropped without a message. When all three are
	/// met, they are deducted before queuing. Other command types go straight through.
	/// </summary>
	public void AddCommand(HiveCommandType type)
	{
		// currently only takes on approve/disapprove role for creating bees
		if (type == HiveCommandType.hct_Create_Bee_Guard || type == HiveCommandType.hct_Create_Bee_Queen || type == HiveCommandType.hct_Create_Bee_Worker)
		{
			// check to see if the player has the resources available to make the new bee
			Player mPlayer = Player.GetInstance();

			int mPollenRequired = -1;
			int mNectarRequired = -1;
			int mJellyRequired = -1;
			switch (type)
			{
			case HiveCommandType.hct_Create_Bee_Guard:
				mPollenRequired = HiveCreateBeeState.GUARD_MAKE_COST_POLLEN;
				mNectarRequired = HiveCreateBeeState.GUARD_MAKE_COST_NECTOR;
				mJellyRequired = HiveCreateBeeState.GUARD_MAKE_COST_ROYAL_JELLY;
				break;
			case HiveCommandType.hct_Create_Bee_Queen:
				mPollenRequired = HiveCreateBeeState.QUEEN_MAKE_COST_POLLEN;
				mNectarRequired = HiveCreateBeeState.QUEEN_MAKE_COST_NECTOR;
				mJellyRequired = HiveCreateBeeState.QUEEN_MAKE_COST_ROYAL_JELLY;
				break;
			case HiveCommandType.hct_Create_Bee_Worker:
				mPollenRequired = HiveCreateBeeState.WORKER_MAKE_COST_POLLEN;
				mNectarRequired = HiveCreateBeeState.WORKER_MAKE_COST_NECTOR;
				mJellyRequired = HiveCreateBeeState.WORKER_MAKE_COST_ROYAL_JELLY;
				break;
			}

			if (GetTotalNectarInt() < mNectarRequired)
			{
				mNectarRequired = -1;
			}
			if (GetTotalPollenInt() < mPollenRequired)
			{
				mPollenRequired = -1;
			}
			if (mPlayer.RoyalJelly < mJellyRequired)
			{
				mJellyRequired = -1;
			}

			if (mPollenRequired == -1 || mNectarRequired == -1 || mJellyRequired == -1)
			{
				return;
			}

			// take off the amounts
			mPlayer.RoyalJelly -= mJellyRequired; 
			RemoveFromTotalNectar(mNectarRequired);
			RemoveFromTotalPollen(mPollenRequired);
		}
		
		// Wasp and wild hives hold an EvilHiveGlobalState, so this cast yields null for them and
		// the command is ignored.
		HiveGlobalState mHiveGlobalState = mHiveData.mStateMachine.GlobalState as HiveGlobalState;
		if (mHiveGlobalState != null)
		{
			mHiveGlobalState.AddCommand(type);
		}
	}

	/// <summary>
	/// Non-player hives get only a black minimap icon. For the player, only the child hive_N
	/// matching Size stays active, all its renderers are reset to white, and its Cube.008 part
	/// takes the hive colour, or black once health is zero. The minimap icon gets the same colour.
	/// </summary>
	public void SetHiveGraphic()
	{
		if ( Type != HiveType.ht_Player )
		{
			SetMinimapIconColor(Color.black);
			return;
		}
		
		Color mHiveColor = HIVE_COLORS[mHiveData.mColor];
		if (mHiveData.mHiveHealth <= 0)
		{
			mHiveColor = Color.black;
		}

		string mName;
		bool mVis;
		for ( int i = 1; i <= 5; ++i )
		{
			mName = "hive_" + i;
			mVis = (i == Size);
			Transform mChild = this.transform.FindChild(mName);
			if (mChild)
			{
				mChild.gameObject.SetActiveRecursively(mVis);
				for (int j = 0; j < mChild.GetChildCount(); ++j)
				{
					if (mChild.GetChild(j).renderer != null)
					{
						mChild.GetChild(j).renderer.material.color = Color.white;
					}
				}
			}
			
			// Every level uses the same part name.
			switch (i)
			{
				case 1: mName += "/Cube.008"; break;
				case 2: mName += "/Cube.008"; break;
				case 3: mName += "/Cube.008"; break;
				case 4: mName += "/Cube.008"; break;
				case 5: mName += "/Cube.008"; break;
			}

			mChild = this.transform.FindChild(mName);
			if (mChild)
			{
				mChild.renderer.material.color = mHiveColor;
			}
		}

		SetMinimapIconColor(mHiveColor);
	} // end SetHiveGraphic
	
	/// <summary>
	/// Goes through the Size setter, so upgrading past 5 has no effect.
	/// </summary>
	public void UpgradeHive()
	{
		Size++;
	} // end UpgradeHive

	/// <summary>
	/// True while an invader is recorded.
	/// </summary>
	public bool HiveInvaded { get { return mInvadingCritter != null; } }

	/// <summary>
	/// Replaces any current invader and refreshes the beetle and mite alerts.
	/// </summary>
	public void HiveInvasion(Critter invadingCritter)
    {
	    mInvadingCritter = invadingCritter;
	    
	    UpdateCritterAlert();
    } // end HiveInvasion
    
    /// <summary>
    /// Destroys the invader's game object as well as forgetting it; with no invader, the call does
    /// nothing.
    /// </summary>
    public void HiveInvasionCleaned()
    {
	    if (mInvadingCritter == null)
	    {
		    return;
	    }
	    
	    Destroy(mInvadingCritter.gameObject);
	    mInvadingCritter = null;
	    
	    UpdateCritterAlert();
    } // end HiveInvasionCleaned
	
	/// <summary>
	/// Kills the workers, the guards and every queen, both spares and the active one. It then
	/// unregisters the hive from the world and destroys the hive object.
	/// </summary>
	public void DestroyHive()
	{
		KillAllWorkerBees();
		KillAllGuardBees();
		KillAllQueenBees();
		World.GetInstance().RemoveHive(this);
		GameObject.Destroy(this.transform.gameObject, 0.0f);
	} // end DestroyHive

    /// <summary>
    /// Pops a floating warning 500 units along the ray through the centre of the screen, but only
    /// when the main camera has the in-game controller.
    /// </summary>
    public void HiveAttack(SeasonalStats type)
    {
            InGame ingameCamController = Camera.main.GetComponent<InGame>();
            if (ingameCamController)
            {
                    Vector3 popOffPoint = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f)).GetPoint(500.0f);
                    ingameCamController.MakeFloatingText("Hive Under Attack!", popOffPoint, Color.red);
            }
    }
    #endregion

    #region Power Up Functions

	/// <summary>
	/// A power-up with ID 13 is consumed at once by AddBeeFood and never stored. Other power-ups
	/// are copied: season-measured ones go to the temporary list ticked in Update, and the rest go
	/// to the saved list aged in EndofSeasonUpdate.
	/// </summary>
	public void AddPowerup(ApplicationProduct powerUp)
    {
	    if (powerUp.ProductID == 13)
	    {
		    AddBeeFood();
		    return;
	    }
	    
		ApplicationProduct mPop = new ApplicationProduct(powerUp);
		powerUp.HiveReference = this;
		if (powerUp.TimeMeasurement == DurationMeasurement.DM_SEASONS)
		{
			mTempPowerUps.Add(mPop);
		}
		else
		{
			mHiveData.mPowerups.Add(mPop);
		}
    } // end AddPowerUp
    
    /// <summary>
    /// Tops the bottom bar up to exactly one jar with clover, creating the bar if the hive has
    /// none. A bar already holding 20 gains nothing.
    /// </summary>
    private void AddBeeFood()
    {
	    // easy functions
	    HiveHoney mBottom = GetHoney(0);
	    if (mBottom == null) { mBottom = AddHoney(); }
	    float mRemainingAmount = HONEY_DROPS_PER_JAR - mBottom.TotalBarHoneyDrops();
	    mBottom.mAmounts[(int) FlowerType.CLOVER] += mRemainingAmount;
    }

	/// <summary>
	/// Looks only in the saved list, for IDs 5 or 6.
	/// </summary>
	public bool HasBeetleStrip()
	{
		return (mHiveData.mPowerups.Exists(delegate(ApplicationProduct ap) { return (ap.ProductID == 5 || ap.ProductID == 6); }));
	}

	#region Mite Strip
	
	/// <summary>
	/// True when a temporary power-up with ID 3 is inactive, which Update sets when it expires;
	/// only ID 3 is checked here.
	/// </summary>
	public bool NeedsMiteStripRemoved()
	{
		ApplicationProduct mAction = mTempPowerUps.Find(delegate(ApplicationProduct powerup) { return (powerup.ProductID == 3 && !powerup.Active); });
		if (mAction != null)
		{
			return true;
		}
		
		return false;
	}
	
	public ApplicationProduct GetMiteStripToRemove()
	{
		return mTempPowerUps.Find(delegate(ApplicationProduct powerup) { return (powerup.ProductID == 3 && !powerup.Active); });
	}

	/// <summary>
	/// Drops the strip from the temporary list. The mite invasion itself is cleared in Update when
	/// the strip expires, not here.
	/// </summary>
	public void RemoveToxicMiteStrip(ApplicationProduct miteStrip)
	{
		mTempPowerUps.Remove(miteStrip);
		
        InGame ingameCamController = Camera.mainCamera.GetComponent<InGame>();
		if (ingameCamController)
		{
			AddNotification("Mite Strip Removed", Color.green, AlertType.AT_COUNT);
		}
	}
	#endregion

	/// <summary>
	/// Ages every saved power-up by one season. When there are two queens, the healthier one stays,
	/// and a tie keeps the active queen; losing the active queen promotes the spare through
	/// RemoveActiveQueenBee. Finally every bee is pulled into the hive, scaled down and placed on
	/// the hive's node.
	/// </summary>
	public void EndofSeasonUpdate()
	{
		for (int i = 0; i < mHiveData.mPowerups.Count; ++i)
		{
			ApplicationProduct iPU = mHiveData.mPowerups[i];
			iPU.TimeExisted++;
		}
		
		// kill the queen with the least amount of health in it
		if (NumberOfQueens == 2)
		{
			// The first queen-type bee in the list is taken as the spare.
			Bee mSpareQueen = null;
			foreach (Bee bee in mHiveData.mBees)
			{
				if (bee.Type == BeeType.QUEEN_REGULAR || bee.Type == BeeType.QUEEN_ECONOMY || bee.Type == BeeType.QUEEN_AFRICAN)
				{
					mSpareQueen = bee;
					break;
				}
			}
			
			if (mHiveData.mQueenBee.Health >= mSpareQueen.Health)
			{
				// kill the spare queen
				RemoveSpareQueen(mSpareQueen, true);
			}
			else
			{
				RemoveActiveQueenBee();
			}
		}
		
		// put all the bees inside the hive
		foreach (Bee bee in mHiveData.mBees)
		{
			bee.IsInHive = true;
			bee.Scale = Bee.BEE_IN_HIVE_SCALE;
			bee.SetPositionAndNode(CurrentNode);
		}
	}
    #endregion
    
    #region Bee Management GUI Functions
    
    /// <summary>
    /// Clamps at zero, so removing more bees than were counted leaves 0.
    /// </summary>
    private void UpdateTotalNumBees(int amount)
    {
	    mTotalNumberOfBees = mTotalNumberOfBees + amount;
	    if (mTotalNumberOfBees <= 0)
	    {
		    mTotalNumberOfBees = 0;
	    }
    }
    
    public int TotalNumBees
    {
	    get { return mTotalNumberOfBees; }
    }
    
    /// <summary>
    /// Counts the active queen plus spare QUEEN_REGULAR bees only, while NumberOfQueens also counts
    /// the African and economy types.
    /// </summary>
    public int TotalQueenBees
    {
	    get
	    {
		    int numQueens = 0;
		    
		    if (mHiveData.mQueenBee != null)
		    {
				++numQueens;	    
		    }
		    
			foreach (Bee bee in mHiveData.mBees)
			{
				if (bee.Type == BeeType.QUEEN_REGULAR)
				{
					++numQueens;
				}
			}

			return numQueens;
		}
    }
    
    /// <summary>
	/// get all bees, regular, guard and queens
	/// </summary>
	/// <param name="includeQueens">wether to include queen's in the list</param>
	/// <returns></returns>
	public List<Bee> GetAllBees(bool includeQueens)
	{
		// Spare queens are filtered out unless asked for. With includeQueens, the active queen is
		// added last, which adds a null entry when the hive has no active queen.
		List<Bee> theBees = new List<Bee>();
		foreach (Bee bee in mHiveData.mBees)
		{
			if ((bee.Type == BeeType.QUEEN_AFRICAN ||
			     bee.Type == BeeType.QUEEN_ECONOMY ||
			     bee.Type == BeeType.QUEEN_REGULAR) && !includeQueens)
			{
				continue;
			}
			
			theBees.Add(bee);
		}
		
		if (includeQueens)
		{
			theBees.Add(mHiveData.mQueenBee);
		}

		return theBees;
	}
	
	/// <summary>
	/// The factory bee count feeds the propolis, royal jelly and honey formulas.
	/// </summary>
	public void IncrementFacotryBees()
	{
		mHiveData.mNumFactoryBees++;
	}
	
	/// <summary>
	/// Clamped at zero.
	/// </summary>
	public void DecrementFactoryBees()
	{
		mHiveData.mNumFactoryBees--;
		if (mHiveData.mNumFactoryBees < 0)
		{
			mHiveData.mNumFactoryBees = 0;
		}
	}

	#region worker bee facade
	/// <summary>
	/// Removes wild bees as well as workers. After RemoveAt, stepping i back keeps the shifted next
	/// bee from being skipped. The running bee count is not changed.
	/// </summary>
	private void KillAllWorkerBees()
	{
		for (int i = 0; i < mHiveData.mBees.Count; ++i)
		{
			if (mHiveData.mBees[i].Type == BeeType.WORKER || mHiveData.mBees[i].Type == BeeType.WILD_BEE)
			{
				mHiveData.mBees[i].gameObject.active = false;
				GameObject.Destroy(mHiveData.mBees[i].gameObject, 0.0f);
				mHiveData.mBees.RemoveAt(i);
				i--;
			}
		}
	}
	
	public List<Bee> GetWorkerBees()
	{
		return mHiveData.mBees.FindAll(delegate(Bee bee) {return (bee.Type == BeeType.WORKER);});
	}

	public int GetNumWorkerBees()
	{
		return mHiveData.mBees.FindAll(delegate(Bee bee) {return (bee.Type == BeeType.WORKER);}).Count;
	}

	/// <summary>
	/// Indexes the whole bee list, not just the workers, so the bee returned can be of any type.
	/// </summary>
	public Bee GetWorkerBee(int loc)
	{
		if (loc < 0 || loc >= mHiveData.mBees.Count)
		{
			return null;
		}

		return mHiveData.mBees[loc];
	}

	/// <summary>
	/// Counts the bee, files it and links it back to this hive. It then colours the bee's minimap
	/// icon and particles with the hive colour, or black for non-player hives.
	/// </summary>
	public void AddWorkerBee(Bee bee)
	{
		UpdateTotalNumBees(1);
		mHiveData.mBees.Add(bee);
		bee.BeeHive = this;

		// change the ID color of the marker
		bee.SetMinimapIconColor(Type == HiveType.ht_Player ? HIVE_COLORS[mHiveData.mColor] : Color.black);

		// change the ParticleSystem Color
		BeeParticleSystem system = bee.GetComponent<BeeParticleSystem>();
		if (system)
		{
			system.mColor = Type == HiveType.ht_Player ? HIVE_COLORS[mHiveData.mColor] : Color.black;
		}
	}

	/// <summary>
	/// Counts the workers before removing them, so the running total drops by the same number.
	/// Unlike KillAllWorkerBees, this leaves the game objects alone and keeps wild bees.
	/// </summary>
	public void RemoveAllWorkerBees()
	{
		int totalDeleting = GetNumWorkerBees();
		UpdateTotalNumBees(-totalDeleting);
		mHiveData.mBees.RemoveAll(delegate(Bee bee) {return (bee.Type == BeeType.WORKER);});
	}

	/// <summary>
	/// Decrements the count only when the index is valid.
	/// </summary>
	public void RemoveWorkerBee(int loc)
	{
		if (loc < 0 || loc >= mHiveData.mBees.Count)
		{
			return;
		}
		UpdateTotalNumBees(-1);
		mHiveData.mBees.RemoveAt(loc);
	}

	/// <summary>
	/// The count drops only if the bee was actually in the list, so removing the same bee twice
	/// lowers the count once.
	/// </summary>
	public void RemoveWorkerBee(Bee bee)
	{
		if (mHiveData.mBees.Remove(bee)) { UpdateTotalNumBees(-1); }
	}
	#endregion

	#region guard bee facade
	/// <summary>
	/// Destroys each guard's object first, then removes all guards from the list; the running count
	/// is left as it is.
	/// </summary>
	private void KillAllGuardBees()
	{
		foreach (Bee bee in mHiveData.mBees)
		{
			if (bee.Type == BeeType.GUARD)
			{
				bee.gameObject.active = false;
				GameObject.Destroy(bee.gameObject, 0.0f);
			}
		}
		
		mHiveData.mBees.RemoveAll(delegate(Bee gb) { return (gb.Type == BeeType.GUARD); });
	}
	
	public List<Bee> GetGuardBees()
	{
		return mHiveData.mBees.FindAll(delegate(Bee bee) {return (bee.Type == BeeType.GUARD);});
	}

	public int GetNumGuardBees()
	{
		return mHiveData.mBees.FindAll(delegate(Bee bee) {return (bee.Type == BeeType.GUARD);}).Count;
	}

	/// <summary>
	/// Same as GetWorkerBee: returns the bee of any type at that index.
	/// </summary>
	public Bee GetGuardBee(int loc)
	{
		if (loc < 0 || loc >= mHiveData.mBees.Count)
		{
			return null;
		}

		return mHiveData.mBees[loc];
	}

	/// <summary>
	/// Unlike AddWorkerBee, this always uses the hive colour, even for non-player hives.
	/// </summary>
	public void AddGuardBee(Bee bee)
	{
		UpdateTotalNumBees(1);
		mHiveData.mBees.Add(bee);
		bee.BeeHive = this;

		// change the ID color of the marker
		bee.SetMinimapIconColor(HIVE_COLORS[mHiveData.mColor]);

		// change the ParticleSystem Color
		BeeParticleSystem system = bee.GetComponent<BeeParticleSystem>();
		if (system)
		{
			system.mColor = HIVE_COLORS[mHiveData.mColor];
		}
	}

	public void RemoveAllGuardBees()
	{
		UpdateTotalNumBees(-mHiveData.mBees.FindAll(delegate(Bee bee) {return (bee.Type == BeeType.GUARD);}).Count);
		mHiveData.mBees.RemoveAll(delegate(Bee gb) { return (gb.Type == BeeType.GUARD); });
	}
	
	public void RemoveGuardBee(int loc)
	{
		if (loc < 0 || loc >= mHiveData.mBees.Count)
		{
			return;
		}
		UpdateTotalNumBees(-1);
		mHiveData.mBees.RemoveAt(loc);
	}

	public void RemoveGuardBee(Bee bee)
	{
		if (mHiveData.mBees.Remove(bee)) { UpdateTotalNumBees(-1); }
	}
	#endregion

	#region Queen Bee facade
	/// <summary>
	/// Points the active queen at a bee in the list without removing her from the list, and sets
	/// efficiency from her health.
	/// </summary>
	public void SetQueenBee(int index)
	{
		if (index < 0 || index >= mHiveData.mBees.Count)
		{
			return;
		}
	
		Bee queenBee = mHiveData.mBees[index];
		mHiveData.mQueenBee = queenBee;
		mHiveData.mHiveEfficiency = (queenBee.Health / queenBee.MaxHealth);
	}

	/// <summary>
	/// A null queen throws when Health is read; the catch leaves mQueenBee null and efficiency at
	/// 0.
	/// </summary>
	public void SetQueenBee(Bee queenBee)
	{
		try{
			mHiveData.mQueenBee = queenBee;
			mHiveData.mHiveEfficiency = (queenBee.Health / queenBee.MaxHealth);
		}
		catch (System.Exception)
		{
			mHiveData.mHiveEfficiency = 0.0f;
		}
	}
	
	/// <summary>
	/// Counts the active queen plus every spare of any queen type.
	/// </summary>
	public int NumberOfQueens
	{
		get 
		{
			int mNumQueens = 0;
			if (mHiveData.mQueenBee != null)
			{
				mNumQueens = 1;
			}
			
			mNumQueens = mNumQueens + mHiveData.mBees.FindAll(delegate(Bee bee) {return (bee.Type == BeeType.QUEEN_AFRICAN ||
			     																			  bee.Type == BeeType.QUEEN_ECONOMY ||
			     																			  bee.Type == BeeType.QUEEN_REGULAR);}).Count;

			return mNumQueens;
		}
	}
	
	// any queen bee that is not the active
	private void KillAllQueenBees()
	{
		// Removes and destroys all spare queens, then destroys and clears the active one.
		Bee mBee = null;
		for (int i = 0; i < mHiveData.mBees.Count; ++i)
		{
			mBee = mHiveData.mBees[i];
			if (mBee)
			{
				if (mBee.Type == BeeType.QUEEN_REGULAR || mBee.Type == BeeType.QUEEN_ECONOMY || mBee.Type == BeeType.QUEEN_AFRICAN)
				{
					GameObject.Destroy (mBee.gameObject, 0.0f);
					mHiveData.mBees.Remove(mBee);
					// Remove shifts the list, so i steps back to recheck the same index.
					--i;
				}
			}
		}
		
		if (mHiveData.mQueenBee != null)
		{
			GameObject.Destroy(mHiveData.mQueenBee.transform.gameObject, 0.0f);
		}
		mHiveData.mQueenBee = null;
	}
	
	/// <summary>
	/// The first queen becomes active and sets efficiency; any later queen waits in the bee list as
	/// a spare. Neither case changes the running bee count.
	/// </summary>
	public void AddQueenBee(Bee queenBee)
	{
		if (mHiveData.mQueenBee == null)
		{
			mHiveData.mQueenBee = queenBee;
			mHiveData.mHiveEfficiency = (queenBee.Health / queenBee.MaxHealth);
		}
		else
		{
			mHiveData.mBees.Add(queenBee);
		}
		
		queenBee.BeeHive = this;
	}
	
	/// <summary>
	/// Expects an active queen. It records her death, destroys her and promotes the first spare of
	/// any queen type, moving that spare out of the bee list. With no spare, the hive is left
	/// queenless and efficiency keeps its last value.
	/// </summary>
	public void RemoveActiveQueenBee()
	{
		Metrics.GetInstance().IncrementMetricCount(SeasonalStats.SS_NUM_QUEEN_BEES_DIED);
		
		GameObject.Destroy(mHiveData.mQueenBee.gameObject);
		mHiveData.mQueenBee = null;
		
		// find any bees that are a queen and put it in the hive
		Bee mNewQueen = mHiveData.mBees.Find(delegate(Bee bee) {return (bee.Type == BeeType.QUEEN_AFRICAN ||
		     																bee.Type == BeeType.QUEEN_ECONOMY ||
		     																bee.Type == BeeType.QUEEN_REGULAR);});
		if (mNewQueen == null)
		{
			return;
		}
		
		mHiveData.mBees.Remove(mNewQueen);
		mHiveData.mQueenBee = mNewQueen;
		mHiveData.mHiveEfficiency = (mNewQueen.Health / mNewQueen.MaxHealth);
	}

	/// <summary>
	/// With destoryQueen false, the bee leaves the list but her game object survives.
	/// </summary>
	public void RemoveSpareQueen(Bee queenBee, bool destoryQueen)
	{
		if (destoryQueen)
		{
			GameObject.Destroy(queenBee.gameObject);
		}
		mHiveData.mBees.Remove(queenBee);
	}

	/// <summary>
	/// Returns the first spare queen, or null.
	/// </summary>
	public Bee GetInactiveQueen()
	{
		Bee mQueen = mHiveData.mBees.Find(delegate(Bee bee) {return (bee.Type == BeeType.QUEEN_AFRICAN ||
		                                                             bee.Type == BeeType.QUEEN_ECONOMY ||
		                                                             bee.Type == BeeType.QUEEN_REGULAR);});
		return mQueen;
	}
	
	// a hive of the player's with no queen and no bees, where a split can go
	private Hive GetEmptyHive()
	{
		// Used both to enable the split button and to pick the target hive of a split.
		return World.GetInstance().GetPlayerHives().Find(delegate(Hive hive) { return !hive.HasQueenBee() && hive.TotalNumBees == 0; });
	}
	
	public bool HasQueenBee()
	{
		return mHiveData.mQueenBee != null;
	}
	#endregion

	// calculates the number of bees that can be requested
	// for now it's going to start at a minimum of 3 - one
	// guard, two workers.
	public static int GetNumTroops(int hiveSize)
	{
		// Open bee slots per level: 3, 4, 5 and 6 for levels 1 to 4, and 8 at level 5; any other
		// value gets 3. ShowGui uses this to decide which of the eight bee buttons can take a new
		// bee.
		switch (hiveSize) {
			case 1: return 3;
			case 2: return 4;
			case 3: return 5;
			case 4: return 6;
			case 5: return 8;
			default: return 3;
		} // end switch
	} // end GetNumTroops
	
	/// <summary>
	/// Lists the bees still to come, in order: the bee the hive is making now, then its queued
	/// create commands, then the bees the beekeeper is bringing to this hive. ShowGui lays them
	/// into the empty bee buttons in this order.
	/// </summary>
	public List<BeeType> GetListBeesInContruction()
	{
		List<BeeType> mResults = new List<BeeType>();

		HiveGlobalState mHiveGlobalState = mData.mStateMachine.GlobalState as HiveGlobalState;
		HiveCreateBeeState mCrateBeeState = mData.mStateMachine.CurrentState as HiveCreateBeeState;
		
		if (mCrateBeeState != null)
		{
			mResults.Add(mCrateBeeState.BeeType);
		}
		
		if (mHiveGlobalState != null)
		{
			HiveCommandType[] mCommands = mHiveGlobalState.Commands();
			foreach(HiveCommandType command in mCommands)
			{
				switch (command)
				{
				case HiveCommandType.hct_Create_Bee_Guard:
					mResults.Add(BeeType.GUARD);
					break;
				case HiveCommandType.hct_Create_Bee_Queen:
					mResults.Add(BeeType.QUEEN_REGULAR);
					break;
				case HiveCommandType.hct_Create_Bee_Worker:
					mResults.Add(BeeType.WORKER);
					break;
				}
			}
		}
		
		// check the bee keeper
		GameObject beeKeeperObject = GameObject.FindGameObjectWithTag("BeeKeeper");
		BeeKeeper beeKeep = beeKeeperObject.GetComponent<BeeKeeper>();
		
		mResults.AddRange (beeKeep.GetListBeesInContructionForHive(this));
		
		return mResults;
	} // end GetListBeesInContruction
    #endregion

    #region UPDATE FUNCTION	

	/// <summary>
	/// Runs each frame. It settles a finished dance wait, counts down the clean timeout, ends a
	/// swarm after BeeSwarm.SWARM_TIME and ages the temporary power-ups.
	/// </summary>
	public override void Update()
	{
		base.Update();
		
		// realtimeSinceStartup is not scaled by Time.timeScale, so the dance wait still ends if
		// the game clock is stopped while the menu is open.
		if (mBeeDanceWaitingForResponse && mBeeDanceWaitingTime <= Time.realtimeSinceStartup)
		{
			mBeeDanceWaitingForResponse = false;
			if (mBeeDanceWaiitingGood)
			{
				UseNewDance();
			}
			else
			{
				ResetBeeGrid();
			}
		}
		
		// update the timout
		if (mCleanTimeout > 0)
		{
			mCleanTimeout -= Time.deltaTime;
		}

        // manage the swarm
        if (IsSwarming)
        {
                mSwarmTime = mSwarmTime + Time.deltaTime;
                if (mSwarmTime >= BeeSwarm.SWARM_TIME)
                {
                        mSwarmTime = 0;
                        this.IsSwarming = false;
                }
        }
        
        ApplicationProduct iAction;
		// An expired power-up is deactivated. If a mite invasion is under way and the expired item
		// has ID 3 or 4, the invasion ends. Only self-removing entries leave the list; the others
		// stay in it, inactive.
		for (int i = 0; i < mTempPowerUps.Count; ++i)
		{
			if (mTempPowerUps[i].TimeMeasurement == DurationMeasurement.DM_SEASONS)
			{
				// increment time
				mTempPowerUps[i].Update();

				// destory if needed
				iAction = mTempPowerUps[i];
				if (iAction.Expired)
				{
					iAction.Active = false;
					
					if (HiveInvaded && mInvadingCritter.Type == CritterType.CT_MITE)
					{
						if (iAction.ProductID == 3 || iAction.ProductID == 4)
						{
							HiveInvasionCleaned();
						}
					}
					
					// trash if needed - sometimes you need to hot swap them
					if (iAction.SelfRemoving)
					{
						mTempPowerUps.RemoveAt(i);
						// Steps back so the entry shifted into slot i is not skipped.
						i--;
					}

				}
			}
		}
	}
	
	#endregion
	
	#region Input Functions
    /// <summary>
    /// The GUI is closed only when the health bar is pinned on, as a click on the hive or any
    /// health below max leaves it.
    /// </summary>
    public void OnLostFocus()
    {
	    if (mHealthBar.ShowConstant)
	    {
		    ShowGui(false);
	    }
    }
	
	public override void OnMouseUp()
	{
		base.OnMouseUp();
	}
	
	/// <summary>
	/// Nothing opens unless the selection manager grants focus. Player hives open the hive menu;
	/// other hives only pin their health bar.
	/// </summary>
	public override void OnMouseUpAsButton()
	{
		if (Type == HiveType.ht_Player)
		{
			if (SelectionManager.GetInstance().TakeFocus(this))
			{
				base.OnMouseUpAsButton();
				mHealthBar.ShowConstant = true;
				ShowGui(true);
			}
		}
		else 
		{
			if (SelectionManager.GetInstance().TakeFocus(this))
			{
				mHealthBar.ShowConstant = true;
			}
		}
	}

	#endregion
	
	#region Health Bar
	/// <summary>
	/// Assigning a bar draws the current health on it at once.
	/// </summary>
	public HealthBar HealthBar
	{
		get { return mHealthBar; }
		set
		{
			mHealthBar = value;
			if (mHealthBar != null)
			{
				mHealthBar.UpdateTexture(mHiveData.mHiveHealth, mHiveData.mMaxHiveHealth);
			}
		}
	}
	#endregion	
	
	#region Hive Options Click Functions
	/// <summary>
	/// Opening pauses the game, makes the selection modal and fills the base menu from the current
	/// state; closing undoes each of these steps. Bar widths are fractions of 119 GUI units scaled
	/// by the screen ratio, so 50 of 100 health fills 59.5 units times the ratio.
	/// </summary>
	public void ShowGui(bool visible)
	{
		if (visible == true)
		{	
			InGame.PauseGame();
			SelectionManager.GetInstance().Modal = true;
			MHGUI.Skin = mHiveData.mGuiSkin;

			// the look of queen bee button is the same regardless of state,
			// but the look of the
			// bee button depends on the state they are currently
			// in, and the type of hive we have
			
			MHGuiMenu mMenu = null;
			if (mGuiObject.FindMenu("BaseMenu", ref mMenu))
			{
				mMenu.SetVisible(true, false);
				
				// set the hive health bar color
				MHGuiMenuElement mHiveHealthColor = null;
				if (mMenu.FindElement("HiveHealthColor", ref mHiveHealthColor))
				{
					mHiveHealthColor.Width = (mHiveData.mHiveHealth / mHiveData.mMaxHiveHealth) * (119 * MHGUI.ScreenWidthRatio);
				}
				
				// set the hive ID Icon
				MHGuiMenuElement mHiveIcon = null;
				if (mMenu.FindElement("HiveIcon", ref mHiveIcon))
				{
					switch (mHiveData.mColor)
					{
					case 0:
						mHiveIcon.Style = "HiveIconBrown";
						break;
					case 1:
						mHiveIcon.Style = "HiveIconWhite";
						break;
					case 2:
						mHiveIcon.Style = "HiveIconRed";
						break;
					case 3:
						mHiveIcon.Style = "HiveIconGreen";
						break;
					case 4:
						mHiveIcon.Style = "HiveIconBlue";
						break;
                    case 5:
                        mHiveIcon.Style = "HiveIconYellow";
                        break;
                    case 6:
                        mHiveIcon.Style = "HiveIconLightBlue";
                        break;
                    case 7:
                        mHiveIcon.Style = "HiveIconOrange";
                        break;
					}
					mHiveIcon.Text = mHiveIcon.Style.Substring("HiveIcon".Length); // the icon's colour
				}
				
				// set the Queen bee button that toggles the bee menu
				MHGuiMenuElement mQueen = null;
				if (mMenu.FindElement("QueenImage", ref mQueen))
				{
					if (mHiveData.mQueenBee == null)
					{
						mQueen.ToolTip = string.Empty;
						mQueen.Style = "BeeButtonDisabled";
					}
					else
					{
						// A current state on the hive's state machine is read as a bee being made.
						if (mHiveData.mStateMachine.CurrentState != null)
						{
							mQueen.ToolTip = "Making your bee!";
							mQueen.Style = "QueenBeeNoHighliteOn";
						}
						else
						{
							mQueen.ToolTip = string.Empty;
							mQueen.Style = "QueenBeeNoHighlite";
						}
					}
				}
				
				// set the queen bee health
				MHGuiMenuElement mQueenBeeHealth = null;
				if (mMenu.FindElement("QueenHealthColor", ref mQueenBeeHealth))
				{
					if (mHiveData.mQueenBee != null)
					{
						mQueenBeeHealth.Width = (mHiveData.mQueenBee.Health / mHiveData.mQueenBee.MaxHealth) * (119 * MHGUI.ScreenWidthRatio);
					}
					else
					{
						mQueenBeeHealth.Width = 0;
					}
				}
				
				// set hive power
				MHGuiMenuElement mHivePower = null;
				if (mMenu.FindElement("HiveSizeColor", ref mHivePower))
				{
					// Each level fills a fifth of the bar, so level 5 fills it completely.
					mHivePower.Width = ((mHiveData.mSize * 0.2f) * (119 * MHGUI.ScreenWidthRatio));
				}

				// set the water amount - this is a percentage of the max
				MHGuiMenuElement mWaterAmount = null;
				if (mMenu.FindElement("WaterColor", ref mWaterAmount))
				{
					mWaterAmount.Width = (mHiveData.mWater / MaxWater) * (119 * MHGUI.ScreenWidthRatio);
				}
				
				MHGuiMenuElement mHoneyElement = null;
				if (mMenu.FindElement("HoneyBorder", ref mHoneyElement))
				{
					// The newest bar counts as filling rather than filled, so the label shows one
					// less than the bar count.
					int filledBars = mHiveData.mHoney.Count - 1;
					if (filledBars < 0)
					{
						filledBars = 0;
					}
					mHoneyElement.Text = "Honey Filled:  " + filledBars;
				}

				// set the honey amount, we only show the first bar since it's
				// the only bar that can be filled <20.
				mHoneyElement = null;
				// The width follows the first partial bar found from the bottom; with no partial
				// bar, it stays at zero.
				if (mMenu.FindElement("HoneyColor", ref mHoneyElement))
				{
					mHoneyElement.Width = 0;
					
					float iTotalHoney;
					foreach (HiveHoney mHoneyBar in mHiveData.mHoney)
					{
						iTotalHoney = mHoneyBar.TotalBarHoneyDrops();
						if (iTotalHoney > 0 && iTotalHoney < HONEY_DROPS_PER_JAR)
						{
							mHoneyElement.Width = (mHoneyBar.TotalBarHoneyDrops() / HONEY_DROPS_PER_JAR) * (119 * MHGUI.ScreenWidthRatio);
							break;
						}
					}
				}
				
				mHoneyElement = null;
				if (mMenu.FindElement("PollenAmount", ref mHoneyElement))
				{
					mHoneyElement.Text = this.GetTotalPollenInt() + " oz.";
				}
				
				mHoneyElement = null;
				if (mMenu.FindElement("NectarAmount", ref mHoneyElement))
				{
					mHoneyElement.Text = this.GetTotalNectarInt() + " oz.";
				}
				
				mHoneyElement = null;
				if (mMenu.FindElement("PropolisAmount", ref mHoneyElement))
				{
					mHoneyElement.Text = mHiveData.mPropolis + " oz.";
				}
				
				mHoneyElement = null;
				if (mMenu.FindElement("ReinforceHiveButton", ref mHoneyElement))
				{
					// The 1000 propolis is checked against the player's stock, not the hive's.
					mHoneyElement.SetEnabled(Player.GetInstance().Propolis >= 1000 && !IsUnderAttack);
				}
				
				mHoneyElement = null;
				if (mMenu.FindElement("RepairHiveButton", ref mHoneyElement))
				{
					mHoneyElement.SetEnabled(this.Health < this.MaxHealth && !IsUnderAttack);
				}
				
				mHoneyElement = null;
				if (mMenu.FindElement("CleanHiveButton", ref mHoneyElement))
				{
					mHoneyElement.SetEnabled(mCleanTimeout <= 0 && !IsUnderAttack);
				}
				
				mHoneyElement = null;
				if (mMenu.FindElement("CollectFromHiveButton", ref mHoneyElement))
				{
					// Needs more than two bars, the same threshold that raises the honey alert.
					mHoneyElement.SetEnabled(!IsUnderAttack && mHiveData.mHoney.Count > 2 );
				}
				
				mHoneyElement = null;
				if (mMenu.FindElement("RemoveMiteStripButton", ref mHoneyElement))
				{
					mHoneyElement.SetEnabled(NeedsMiteStripRemoved());
				}
				
				mHoneyElement = null;
				if (mMenu.FindElement("SplitHiveButton", ref mHoneyElement))
				{
					mHoneyElement.SetEnabled(GetInactiveQueen() != null && GetEmptyHive() != null);
				}
				
				// The eight bee buttons are filled in order: one per bee in the list by index,
				// then one per bee under construction, then empty slots up to GetNumTroops for
				// this size, then disabled slots. A size 2 hive with two bees and one on the way
				// shows two bees, one spawning, one empty and four disabled.
				List<BeeType> mBeesInContruction = GetListBeesInContruction();
				int constructCount = 0;
				
				// set all the bee buttons image
				for (int i = 0; i < 8; ++i)
				{
					MHGuiMenuElement mButtonElement = null;				
					if (mMenu.FindElement("BeeButton" + (i+1), ref mButtonElement))
					{
						// Enabled by default; only the disabled-slot case below turns it off.
						mButtonElement.SetEnabled(true);
							
						if (mHiveData.mBees.Count > i)
						{
							if (mHiveData.mBees[i].Type == BeeType.GUARD)
							{
								// A guard still in the hive-guard global state shows as idle; any
								// other state shows it as in use.
								if (mHiveData.mBees[i].SaveData.mStateMachine.GlobalState is BeeHiveGuardsGlobalState)
								{
									mButtonElement.Style = "BeeGuardButton";
								}
								else
								{
									mButtonElement.Style = "BeeGuardInUseButton";
								}
								
								mButtonElement.Text = mHiveData.mBees[i].BeeTask;
								mButtonElement.ToolTip = "Command your Guard Bee";
							}
							else if (mHiveData.mBees[i].Type == BeeType.WORKER)
							{
								// A worker in BeeFactoryState shows as idle; any other state shows
								// it as in use.
								if (mHiveData.mBees[i].SaveData.mStateMachine.CurrentState is BeeFactoryState)
								{
									mButtonElement.Style = "BeeWorkerButton";
								}
								else
								{
									mButtonElement.Style = "BeeWorkerInUseButton";
								}
								
								mButtonElement.Text = mHiveData.mBees[i].BeeTask;
								mButtonElement.ToolTip = "Command your Worker Bee";
							}
							else if (mHiveData.mBees[i].Type == BeeType.QUEEN_REGULAR)
							{
								mButtonElement.Style = "BeeQueenImage";
								mButtonElement.Text = string.Empty;
								mButtonElement.ToolTip = "Your new Queen Bee";
							}
							else
							{
								// Any other bee type, including wild bees and the African and
								// economy queens, shows as a disabled slot.
								mButtonElement.ToolTip = string.Empty;
								mButtonElement.Text = "Buy a\nSuper\nin the\nShop";
								mButtonElement.Style = "BeeButtonDisabled";
							}
						}
	                    else
	                    {
							// A construction entry of a type other than the three listed still
							// uses up a slot but keeps the button's previous look.
							if (mBeesInContruction.Count > constructCount)
							{
								if (mBeesInContruction[constructCount] == BeeType.GUARD)
								{
									mButtonElement.Style = "BeeGuardSpawningButton";
									mButtonElement.ToolTip = "Making new Guard Bee";
									mButtonElement.Text = string.Empty;
								}
								else if (mBeesInContruction[constructCount] == BeeType.WORKER)
								{
									mButtonElement.Style = "BeeWorkerSpawningButton";
									mButtonElement.ToolTip = "Making new Worker Bee";
									mButtonElement.Text = string.Empty;
								}
								else if (mBeesInContruction[constructCount] == BeeType.QUEEN_REGULAR)
								{
									mButtonElement.Style = "BeeQueenSpawning";
									mButtonElement.ToolTip = "Making new Queen Bee";
									mButtonElement.Text = string.Empty;
								}
								++constructCount;
							}
							else if (GetNumTroops(mHiveData.mSize) > i)
							{
								mButtonElement.Style = "BeeButtonEmpty";
								mButtonElement.Text = string.Empty;
								mButtonElement.ToolTip = mHiveData.mQueenBee == null ? "Need a Queen bee to make bees." : "Make a Bee";
							}
							else
							{
								mButtonElement.ToolTip = string.Empty;
								mButtonElement.SetEnabled(false);
								mButtonElement.Text = "Buy a\nSuper\nin the\nShop";
								mButtonElement.Style = "BeeButtonDisabled";
							}
						}
					}
				}
			}
		}
		else
		{
			mHealthBar.ShowConstant = false;
			mGuiObject.SetVisible(false, true);
			SelectionManager.GetInstance().Release();
			SelectionManager.GetInstance().Modal = false;
			InGame.ResumeGame();
		}
	}
	
	public void OnCloseClicked(MHGuiMenuElement element)
	{
		ShowGui(false);
	}
	
	/// <summary>
	/// Dispatches on the clicked button's style, which ShowGui set from the bee in that slot.
	/// Clicks do nothing in winter.
	/// </summary>
	public void OnBeeButtonClicked(MHGuiMenuElement element)
	{
		MHGUI.Skin = mHiveData.mGuiSkin;
		
		if (World.GetInstance().CurrentSeason == Season.WINTER)
		{
			return;
		}
		
		if (element.Style == "BeeButtonDisabled")
		{
			// do nothing
		}
		else if (element.Style == "BeeButtonEmpty")
		{
			// A queen is needed to make bees; without one, the empty slot does nothing.
			if (mHiveData.mQueenBee == null)
			{
				return;
			}
			
			mGuiObject.SetVisible(false, true);
			MHGuiMenu mMenu = null;
			if (mGuiObject.FindMenu("BeeCreateMenu", ref mMenu))
			{
				mMenu.SetVisible(true, false);
				
				// In the first year, unless the demo flag is set, the guard option is hidden until
				// summer.
				if (InGame.DemoClicked == false && World.GetInstance().Year == 1)
				{
					element = null;
					if (World.GetInstance().CurrentSeason < Season.SUMMER && mMenu.FindElement("CreateGuardButton", ref element))
					{
						element.SetVisible(false);
					}
				}
			}
		}
		else if (element.Style == "BeeGuardButton" || element.Style == "BeeGuardInUseButton")
		{
			// Button names end in their 1-based slot number, so BeeButton3 targets mBees[2], the
			// same bee ShowGui drew there.
			mBeeDanceBee = int.Parse(element.Name.Substring("BeeButton".Length)) - 1;
			ShowBeeDance(BeeDanceType.GuardBee);
		}
		else if (element.Style == "BeeWorkerButton" || element.Style == "BeeWorkerInUseButton")
		{
			mBeeDanceBee = int.Parse(element.Name.Substring("BeeButton".Length)) - 1;
			ShowBeeDance(BeeDanceType.WorkerBee);
		}
		else if (element.Style == "BeeQueenImage")
		{
			// do nothing
		}
	}
	
	/// <summary>
	/// Maps the button name to a create command; an unknown name leaves hct_COUNT, and nothing is
	/// queued. The GUI closes in both cases, except in winter, when the click is ignored and the
	/// menu stays open.
	/// </summary>
	public void OnBeeCreateClicked(MHGuiMenuElement element)
	{
		HiveCommandType mType = HiveCommandType.hct_COUNT;
		if (World.GetInstance().CurrentSeason == Season.WINTER)
		{
			return;
		}
		
		if (element.Name == "CreateWorkerButton")
		{
			mType = HiveCommandType.hct_Create_Bee_Worker;
		}
		else if (element.Name == "CreateGuardButton")
		{
			mType = HiveCommandType.hct_Create_Bee_Guard;
		}
		else if (element.Name == "CreateQueenButton")
		{
			mType = HiveCommandType.hct_Create_Bee_Queen;
		}
		
		if (mType != HiveCommandType.hct_COUNT)
		{
			AddCommand(mType);
		}
		
		ShowGui(false);
	}
	#endregion
	
	#region Bee Patterns GUI Functions

	/// <summary>
	/// Fills the eight option buttons for a dance menu and clears the 19-cell grid. COUNT keeps the
	/// current menu and matches no case, so the options and the label stay as they were and only
	/// the grid is cleared; ResetBeeGrid relies on this.
	/// </summary>
	private void ShowBeeDance(BeeDanceType type)
	{
		if (type != BeeDanceType.COUNT)
		{
			mBeeDanceCurrent = type;
		}
		
		mGuiObject.SetVisible(false, true);
		MHGuiMenu mMenu = null;
		if (mGuiObject.FindMenu("BeeDanceMenu", ref mMenu))
		{
			mMenu.SetVisible(true, false);
		}
		
		MHGuiMenuElement mMenuBachground = null;
		MHGuiMenuElement mImgButton1 = null;
		MHGuiMenuElement mImgButton2 = null;
		MHGuiMenuElement mImgButton3 = null;
		MHGuiMenuElement mImgButton4 = null;
		MHGuiMenuElement mImgButton5 = null;
		MHGuiMenuElement mImgButton6 = null;
		MHGuiMenuElement mImgButton7 = null;
		MHGuiMenuElement mImgButton8 = null;
		
		// set labels
		if (mGuiObject.FindElement("BeeDanceMenuBackground", ref mMenuBachground))
		{
			if (type == BeeDanceType.GuardBee)
			{
				mMenuBachground.Text = "Guard";
			}
			else if (type == BeeDanceType.WorkerBee)
			{
				mMenuBachground.Text = "Worker";
			}
		}
		
		// get all the individual buttons
		if (!mGuiObject.FindElement("BeeDance1", ref mImgButton1) ||
		    !mGuiObject.FindElement("BeeDance2", ref mImgButton2) ||
		    !mGuiObject.FindElement("BeeDance3", ref mImgButton3) ||
		    !mGuiObject.FindElement("BeeDance4", ref mImgButton4) ||
		    !mGuiObject.FindElement("BeeDance5", ref mImgButton5) ||
		    !mGuiObject.FindElement("BeeDance6", ref mImgButton6) ||
		    !mGuiObject.FindElement("BeeDance7", ref mImgButton7) ||
		    !mGuiObject.FindElement("BeeDance8", ref mImgButton8))
		{
			// If any of the eight option buttons is missing, nothing is filled and the grid is not
			// cleared.
			return;			
		}
		
		int mYear = World.GetInstance().Year;
		Season mSeason = World.GetInstance().CurrentSeason;
		
		// set the buttons
		switch (type)
		{
		case BeeDanceType.Attack:
			mImgButton1.Style = "BeeButtonEmpty"; mImgButton1.Text = string.Empty; mImgButton1.ToolTip = string.Empty;
			mImgButton2.Style = "BeeButtonEmpty"; mImgButton2.Text = string.Empty; mImgButton2.ToolTip = string.Empty;
			mImgButton3.Style = "BeeDanceAttackBee"; mImgButton3.Text = DanceOption("Bee", BeeDanceType.Attack_Bee); mImgButton3.ToolTip = "Attack a Wild Bee";
			// Options unlock with game time: animal attacks from the first fall, and wasps from
			// the second year.
			if (mYear == 1 && mSeason < Season.FALL)
			{
				mImgButton4.Style = "BeeButtonEmpty"; mImgButton4.Text = string.Empty; mImgButton4.ToolTip = string.Empty;				
			}
			else
			{
				mImgButton4.Style = "BeeDanceAttackAnimal"; mImgButton4.Text = DanceOption("Animal", BeeDanceType.Attack_Animal); mImgButton4.ToolTip = "Attack an Animal";
			}

			if (mYear == 1)
			{
				mImgButton5.Style = "BeeButtonEmpty"; mImgButton5.Text = string.Empty; mImgButton5.ToolTip = string.Empty;
			}
			else
			{
				mImgButton5.Style = "BeeDanceAttackWasp"; mImgButton5.Text = DanceOption("Wasp", BeeDanceType.Attack_Wasp); mImgButton5.ToolTip = "Attack a Wasp";
			}
			
			mImgButton6.Style = "BeeButtonEmpty"; mImgButton6.Text = string.Empty; mImgButton6.ToolTip = string.Empty;
			mImgButton7.Style = "BeeButtonEmpty"; mImgButton7.Text = string.Empty; mImgButton7.ToolTip = string.Empty;
			mImgButton8.Style = "BeeButtonEmpty"; mImgButton8.Text = string.Empty; mImgButton8.ToolTip = string.Empty;
			break;
		case BeeDanceType.Flower:
			mImgButton1.Style = "BeeButtonEmpty"; mImgButton1.Text = string.Empty; mImgButton1.ToolTip = string.Empty;
			mImgButton2.Style = "BeeButtonEmpty"; mImgButton2.Text = string.Empty; mImgButton2.ToolTip = string.Empty;
			mImgButton3.Style = "BeeDanceClover"; mImgButton3.Text = DanceOption("Clover", BeeDanceType.Flower_Clover); mImgButton3.ToolTip = "Collect Clovers";
			mImgButton4.Style = "BeeDanceBuckwheat"; mImgButton4.Text = DanceOption("Buckwheat", BeeDanceType.Flower_Buckwheat); mImgButton4.ToolTip = "Collect Buckwheat";
			// Tupelo becomes available from the second year.
			if (mYear == 1)
			{
				mImgButton5.Style = "BeeButtonEmpty"; mImgButton5.Text = string.Empty; mImgButton5.ToolTip = string.Empty;				
			}
			else
			{
				mImgButton5.Style = "BeeDanceTupelo"; mImgButton5.Text = DanceOption("Tupelo", BeeDanceType.Flower_Tupelo); mImgButton5.ToolTip = "Collect Tupelo";
			}
			
			mImgButton6.Style = "BeeButtonEmpty"; mImgButton6.Text = string.Empty; mImgButton6.ToolTip = string.Empty;
			mImgButton7.Style = "BeeButtonEmpty"; mImgButton7.Text = string.Empty; mImgButton7.ToolTip = string.Empty;
			mImgButton8.Style = "BeeButtonEmpty"; mImgButton8.Text = string.Empty; mImgButton8.ToolTip = string.Empty;
			break;
		case BeeDanceType.Guard:
			// Each Guard option is offered only when that list slot holds a WORKER bee.
			if (mHiveData.mBees.Count > 0 && mHiveData.mBees[0].Type == BeeType.WORKER)
			{
				mImgButton1.Style = "BeeDanceGuard1"; mImgButton1.Text = DanceOption("Bee 1", BeeDanceType.Guard_1); mImgButton1.ToolTip = "Guard Bee 1";				
			}
			else
			{
				mImgButton1.Style = "BeeButtonEmpty"; mImgButton1.Text = string.Empty; mImgButton1.ToolTip = string.Empty;								
			}
			
			if (mHiveData.mBees.Count > 1 && mHiveData.mBees[1].Type == BeeType.WORKER)
			{
				mImgButton2.Style = "BeeDanceGuard2"; mImgButton2.Text = DanceOption("Bee 2", BeeDanceType.Guard_2); mImgButton2.ToolTip = "Guard Bee 2";				
			}
			else
			{
				mImgButton2.Style = "BeeButtonEmpty"; mImgButton2.Text = string.Empty; mImgButton2.ToolTip = string.Empty;								
			}
			
			if (mHiveData.mBees.Count > 2 && mHiveData.mBees[2].Type == BeeType.WORKER)
			{
				mImgButton3.Style = "BeeDanceGuard3"; mImgButton3.Text = DanceOption("Bee 3", BeeDanceType.Guard_3); mImgButton3.ToolTip = "Guard Bee 3";				
			}
			else
			{
				mImgButton3.Style = "BeeButtonEmpty"; mImgButton3.Text = string.Empty; mImgButton3.ToolTip = string.Empty;								
			}
			
			if (mHiveData.mBees.Count > 3 && mHiveData.mBees[3].Type == BeeType.WORKER)
			{
				mImgButton4.Style = "BeeDanceGuard4"; mImgButton4.Text = DanceOption("Bee 4", BeeDanceType.Guard_4); mImgButton4.ToolTip = "Guard Bee 4";				
			}
			else
			{
				mImgButton4.Style = "BeeButtonEmpty"; mImgButton4.Text = string.Empty; mImgButton4.ToolTip = string.Empty;								
			}
			
			if (mHiveData.mBees.Count > 4 && mHiveData.mBees[4].Type == BeeType.WORKER)
			{
				mImgButton5.Style = "BeeDanceGuard5"; mImgButton5.Text = DanceOption("Bee 5", BeeDanceType.Guard_5); mImgButton5.ToolTip = "Guard Bee 5";				
			}
			else
			{
				mImgButton5.Style = "BeeButtonEmpty"; mImgButton5.Text = string.Empty; mImgButton5.ToolTip = string.Empty;								
			}
			
			if (mHiveData.mBees.Count > 5 && mHiveData.mBees[5].Type == BeeType.WORKER)
			{
				mImgButton6.Style = "BeeDanceGuard6"; mImgButton6.Text = DanceOption("Bee 6", BeeDanceType.Guard_6); mImgButton6.ToolTip = "Guard Bee 6";				
			}
			else
			{
				mImgButton6.Style = "BeeButtonEmpty"; mImgButton6.Text = string.Empty; mImgButton6.ToolTip = string.Empty;								
			}
			
			if (mHiveData.mBees.Count > 6 && mHiveData.mBees[6].Type == BeeType.WORKER)
			{
				mImgButton7.Style = "BeeDanceGuard7"; mImgButton7.Text = DanceOption("Bee 7", BeeDanceType.Guard_7); mImgButton7.ToolTip = "Guard Bee 7";				
			}
			else
			{
				mImgButton7.Style = "BeeButtonEmpty"; mImgButton7.Text = string.Empty; mImgButton7.ToolTip = string.Empty;								
			}
			
			if (mHiveData.mBees.Count > 7 && mHiveData.mBees[7].Type == BeeType.WORKER)
			{
				mImgButton8.Style = "BeeDanceGuard8"; mImgButton8.Text = DanceOption("Bee 8", BeeDanceType.Guard_8); mImgButton8.ToolTip = "Guard Bee 8";				
			}
			else
			{
				mImgButton8.Style = "BeeButtonEmpty"; mImgButton8.Text = string.Empty; mImgButton8.ToolTip = string.Empty;								
			}
			break;
		case BeeDanceType.GuardBee:
			mImgButton1.Style = "BeeButtonEmpty"; mImgButton1.Text = string.Empty; mImgButton1.ToolTip = string.Empty;
			mImgButton2.Style = "BeeButtonEmpty"; mImgButton2.Text = string.Empty; mImgButton2.ToolTip = string.Empty;
			mImgButton3.Style = "BeeDanceGuard"; mImgButton3.Text = DanceOption("Guard", BeeDanceType.Guard); mImgButton3.ToolTip = "Guard a Bee";
			mImgButton4.Style = "BeeDanceAttack"; mImgButton4.Text = DanceOption("Attack", BeeDanceType.Attack); mImgButton4.ToolTip = "Attack Something";
			// A guard already in its hive-guard state gets no Return option.
			if (mHiveData.mBees[mBeeDanceBee].SaveData.mStateMachine.GlobalState is BeeHiveGuardsGlobalState)
			{
				mImgButton5.Style = "BeeButtonEmpty"; mImgButton5.Text = string.Empty; mImgButton5.ToolTip = string.Empty;
			}
			else
			{
				mImgButton5.Style = "BeeDanceReturn"; mImgButton5.Text = DanceOption("Return", BeeDanceType.Return); mImgButton5.ToolTip = "Return to Hive";
			}
			mImgButton6.Style = "BeeButtonEmpty"; mImgButton6.Text = string.Empty; mImgButton6.ToolTip = string.Empty;
			mImgButton7.Style = "BeeButtonEmpty"; mImgButton7.Text = string.Empty; mImgButton7.ToolTip = string.Empty;
			mImgButton8.Style = "BeeButtonEmpty"; mImgButton8.Text = string.Empty; mImgButton8.ToolTip = string.Empty;
			break;
		case BeeDanceType.WorkerBee:
			mImgButton1.Style = "BeeButtonEmpty"; mImgButton1.Text = string.Empty; mImgButton1.ToolTip = string.Empty;
			mImgButton2.Style = "BeeButtonEmpty"; mImgButton2.Text = string.Empty; mImgButton2.ToolTip = string.Empty;
			mImgButton3.Style = "BeeDanceFlower"; mImgButton3.Text = DanceOption("Flower", BeeDanceType.Flower); mImgButton3.ToolTip = "Collect from Flowers";
			mImgButton4.Style = "BeeDanceWater"; mImgButton4.Text = DanceOption("Water", BeeDanceType.Water); mImgButton4.ToolTip = "Collect Water";
			
			// Workers can attack from the first summer on.
			if (mYear == 1 && mSeason < Season.SUMMER)
			{
				mImgButton5.Style = "BeeButtonEmpty"; mImgButton5.Text = string.Empty; mImgButton5.ToolTip = string.Empty;								
			}
			else
			{
				mImgButton5.Style = "BeeDanceAttack"; mImgButton5.Text = DanceOption("Attack", BeeDanceType.Attack); mImgButton5.ToolTip = "Attack Something";
			}
			
			// A worker already in the factory state gets no Return option.
			if (mHiveData.mBees[mBeeDanceBee].SaveData.mStateMachine.CurrentState is BeeFactoryState)
			{
				mImgButton6.Style = "BeeButtonEmpty"; mImgButton6.Text = string.Empty; mImgButton6.ToolTip = string.Empty;
			}
			else
			{
				mImgButton6.Style = "BeeDanceReturn"; mImgButton6.Text = DanceOption("Return", BeeDanceType.Return); mImgButton6.ToolTip = "Return to Hive";
			}
			mImgButton7.Style = "BeeButtonEmpty"; mImgButton7.Text = string.Empty; mImgButton7.ToolTip = string.Empty;
			mImgButton8.Style = "BeeButtonEmpty"; mImgButton8.Text = string.Empty; mImgButton8.ToolTip = string.Empty;
			break;
		}
		
		mImgButton1 = null;
		if (mGuiObject.FindElement("DanceBack", ref mImgButton1))
		{
			mImgButton1.Style = "DanceBackOff";
		}
		
		// Clearing the recorded cells here lets a new dance start after every redraw.
		mBeeDanceItems.Clear();
		for (int i = 1; i < 20; ++i)
		{
			mImgButton1 = null;
			if (mGuiObject.FindElement("DanceButton" + i, ref mImgButton1))
			{
				mImgButton1.Style = "BeeDanceOffIcon";
				mImgButton1.Text = string.Empty;
			}
		}
	} // end ShowBeeDance
	
	// an option's text: its name over the cells of its dance, which the option's picture shows
	private static string DanceOption(string name, BeeDanceType type)
	{
		return name + "\n" + BeeDanceManager.Instance.GetDanceCells(type);
	}
	
	/// <summary>
	/// Lights an unlit cell and records its number, parsed from the element name after DanceButton.
	/// Lit cells ignore clicks, so a dance cannot repeat a cell. The cell that brings the count to
	/// BEE_DANCE_SIZE triggers ProcessBeeDance.
	/// </summary>
	public void OnBeeDanceClicked(MHGuiMenuElement element)
	{
		if (element.Style == "BeeDanceOffIcon")
		{
			mBeeDanceItems.Add(int.Parse(element.Name.Substring("DanceButton".Length)));
			MHGUI.Skin = mHiveData.mGuiSkin;
			element.Style = "BeeDanceOnIcon";
			element.Text = "*"; // lit

			if (mBeeDanceItems.Count == Hive.BEE_DANCE_SIZE)
			{
				ProcessBeeDance();
			}
		}
	} // end OnBeeDanceClicked
	
	public void OnBeeDanceEnter(MHGuiMenuElement element)
	{
	} // end OnBeeDanceEnter
	
	/// <summary>
	/// Checks the pattern, decides whether the result is allowed from the current menu, and sets a
	/// one-second wait that Update resolves. An allowed result replaces mBeeDanceCurrent at once,
	/// lights the back button and plays the good sound. Any other result plays the bad sound, and
	/// the grid resets after the wait.
	/// </summary>
	public void ProcessBeeDance()
	{
		BeeDanceType mReturnResult = BeeDanceManager.Instance.CheckDance(mBeeDanceItems);
		
		bool mGoodResult = false;
		switch(mBeeDanceCurrent)
		{
		case BeeDanceType.WorkerBee:
			if (mReturnResult == BeeDanceType.Scout ||
			    mReturnResult == BeeDanceType.Attack ||
			    mReturnResult == BeeDanceType.Flower ||
			    mReturnResult == BeeDanceType.Return ||
			    mReturnResult == BeeDanceType.Water)
			{
				mGoodResult = true;
			}
			break;
		case BeeDanceType.GuardBee:
			if (mReturnResult == BeeDanceType.Scout ||
			    mReturnResult == BeeDanceType.Attack ||
			    mReturnResult == BeeDanceType.Guard ||
			    mReturnResult == BeeDanceType.Return)
			{
				mGoodResult = true;
			}
			break;
		case BeeDanceType.Guard:
			if (mReturnResult == BeeDanceType.Guard_1 ||
			    mReturnResult == BeeDanceType.Guard_2 ||
			    mReturnResult == BeeDanceType.Guard_3 ||
			    mReturnResult == BeeDanceType.Guard_4 ||
			    mReturnResult == BeeDanceType.Guard_5 ||
			    mReturnResult == BeeDanceType.Guard_6 ||
			    mReturnResult == BeeDanceType.Guard_7 ||
			    mReturnResult == BeeDanceType.Guard_8)
			{
				// A Guard result is mapped back to its option button and accepted only if that
				// button was drawn as a real option, so a pattern for an empty slot is refused.
				string mButtonName = string.Empty;
				if (mReturnResult == BeeDanceType.Guard_1)
				{
					mButtonName = "BeeDance1";
				}
				if (mReturnResult == BeeDanceType.Guard_2)
				{
					mButtonName = "BeeDance2";
				}
				if (mReturnResult == BeeDanceType.Guard_3)
				{
					mButtonName = "BeeDance3";
				}
				if (mReturnResult == BeeDanceType.Guard_4)
				{
					mButtonName = "BeeDance4";
				}
				if (mReturnResult == BeeDanceType.Guard_5)
				{
					mButtonName = "BeeDance5";
				}
				if (mReturnResult == BeeDanceType.Guard_6)
				{
					mButtonName = "BeeDance6";
				}
				if (mReturnResult == BeeDanceType.Guard_7)
				{
					mButtonName = "BeeDance7";
				}
				if (mReturnResult == BeeDanceType.Guard_8)
				{
					mButtonName = "BeeDance8";
				}
				
				MHGuiMenuElement mGuardedElement = null;
				if (mGuiObject.FindElement(mButtonName, ref mGuardedElement))
				{
					// just an extra check
					if (mGuardedElement.Style != "BeeButtonEmpty")
					{
						mGoodResult = true;
					}
				}
			}
			break;
		case BeeDanceType.Flower:
			if (mReturnResult == BeeDanceType.Flower_Clover ||
			    mReturnResult == BeeDanceType.Flower_Buckwheat ||
			    mReturnResult == BeeDanceType.Flower_Tupelo)
			{
				mGoodResult = true;
			}
			break;
		case BeeDanceType.Attack:
			if (mReturnResult == BeeDanceType.Attack_Animal ||
			    mReturnResult == BeeDanceType.Attack_Bee ||
			    mReturnResult == BeeDanceType.Attack_Wasp)
			{
				mGoodResult = true;
			}
			break;
		}
		
		mBeeDanceWaitingForResponse = true;
		mBeeDanceWaitingTime = Time.realtimeSinceStartup + BEE_DANCE_PAUSE;
		mBeeDanceWaiitingGood = mGoodResult;
		if (mGoodResult)
		{
			mBeeDanceCurrent = mReturnResult;
			MHGuiMenuElement mBackButton = null;
			if (mGuiObject.FindElement("DanceBack", ref mBackButton))
			{
				mBackButton.Style = "DanceBackOn";
			}
			
			// play good sound
			AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mBeeDanceGood);
		}
		else
		{
			// play bad sound
			AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mBeeDanceBad);
		}
	} // end ProcessBeeDance
	
	/// <summary>
	/// Redraws the current menu with a cleared grid.
	/// </summary>
	public void ResetBeeGrid()
	{
		ShowBeeDance(BeeDanceType.COUNT);
	} // end ResetBeeGrid
	
	public void OnClearBeeDance(MHGuiMenuElement elem)
	{
		ResetBeeGrid();
	}
	
	/// <summary>
	/// Acts on the accepted dance. Menu results (Attack, Flower, Guard) open their sub-menu. Final
	/// results give the selected bee, mBees[mBeeDanceBee], a task label and a new global state
	/// after clearing its current state, then close the GUI.
	/// </summary>
	public void UseNewDance()
	{
		// In the first year without the demo flag, a Flower dance in spring becomes Clover, and a
		// Scout dance in summer becomes a wild bee attack.
		if (InGame.DemoClicked == false && World.GetInstance().Year == 1)
		{
			switch (World.GetInstance().CurrentSeason)
			{
				case Season.SPRING:
					// force a clover dance
					if (mBeeDanceCurrent == BeeDanceType.Flower) { mBeeDanceCurrent = BeeDanceType.Flower_Clover; }
					break;
				case Season.SUMMER:
					// force a wild bee attack
					if (mBeeDanceCurrent == BeeDanceType.Scout) { mBeeDanceCurrent = BeeDanceType.Attack_Bee; }
					break;
			}
		}
		
		switch (mBeeDanceCurrent)
		{
		case BeeDanceType.Attack:
		case BeeDanceType.Flower:
		case BeeDanceType.Guard:
			ShowBeeDance(mBeeDanceCurrent);
			break;
		case BeeDanceType.Scout:
			Bee mSingleBee = mHiveData.mBees[mBeeDanceBee];
			mSingleBee.BeeTask = "Scout";
			List<BeeCommand> mCommands = new List<BeeCommand>();
			mCommands.Add(new BeeCommand(null, BeeCommandTypes.SCOUT));
			BeeGlobalState mScoutGlobalState = new BeeGlobalState(mCommands);
			mSingleBee.SetCurrentState(null);
			mSingleBee.SetGlobalState(mScoutGlobalState);
			ShowGui(false);
			break;
		case BeeDanceType.Return:
			Bee mReturnBee = mHiveData.mBees[mBeeDanceBee];
			mReturnBee.BeeTask = string.Empty;
			// A guard returns to the hive-guard global state; any other bee is ordered back to
			// factory work in this hive.
			if (mReturnBee.Type == BeeType.GUARD)
			{
				BeeHiveGuardsGlobalState mGlobalGuardState = new BeeHiveGuardsGlobalState(this);
				mReturnBee.SetCurrentState(null);
				mReturnBee.SetGlobalState(mGlobalGuardState);
			}
			else
			{
				List<BeeCommand> mCommandReturn = new List<BeeCommand>();
				mCommandReturn.Add(new BeeCommand(this, BeeCommandTypes.FACTORY));
				BeeGlobalState mScoutGlobalStateReturn = new BeeGlobalState(mCommandReturn);
				mReturnBee.SetCurrentState(null);
				mReturnBee.SetGlobalState(mScoutGlobalStateReturn);
			}
			ShowGui(false);
			break;
		case BeeDanceType.Guard_1:
		case BeeDanceType.Guard_2:
		case BeeDanceType.Guard_3:
		case BeeDanceType.Guard_4:
		case BeeDanceType.Guard_5:
		case BeeDanceType.Guard_6:
		case BeeDanceType.Guard_7:
		case BeeDanceType.Guard_8:
			Bee mBeeGuard = null;
			string mTask = string.Empty;
			// Guard_N targets mBees[N - 1]. If the list is too short, no order is given, but the
			// GUI still closes.
			if (mBeeDanceCurrent == BeeDanceType.Guard_1 && mHiveData.mBees.Count > 0)
			{
				mTask = "Guard 1";
				mBeeGuard = mHiveData.mBees[0];
			}
			else if (mBeeDanceCurrent == BeeDanceType.Guard_2 && mHiveData.mBees.Count > 1)
			{
				mTask = "Guard 2";
				mBeeGuard = mHiveData.mBees[1];
			}
			else if (mBeeDanceCurrent == BeeDanceType.Guard_3 && mHiveData.mBees.Count > 2)
			{
				mTask = "Guard 3";
				mBeeGuard = mHiveData.mBees[2];
			}
			else if (mBeeDanceCurrent == BeeDanceType.Guard_4 && mHiveData.mBees.Count > 3)
			{
				mTask = "Guard 4";
				mBeeGuard = mHiveData.mBees[3];
			}
			else if (mBeeDanceCurrent == BeeDanceType.Guard_5 && mHiveData.mBees.Count > 4)
			{
				mTask = "Guard 5";
				mBeeGuard = mHiveData.mBees[4];
			}
			else if (mBeeDanceCurrent == BeeDanceType.Guard_6 && mHiveData.mBees.Count > 5)
			{
				mTask = "Guard 6";
				mBeeGuard = mHiveData.mBees[5];
			}
			else if (mBeeDanceCurrent == BeeDanceType.Guard_7 && mHiveData.mBees.Count > 6)
			{
				mTask = "Guard 7";
				mBeeGuard = mHiveData.mBees[6];
			}
			else if (mBeeDanceCurrent == BeeDanceType.Guard_8 && mHiveData.mBees.Count > 7)
			{
				mTask = "Guard 8";
				mBeeGuard = mHiveData.mBees[7];
			}
			
			if (mBeeGuard != null)
			{
				Metrics.GetInstance().IncrementMetricCount(SeasonalStats.SS_NUM_GUARD_DANCE_USED);
				
				Bee mGuardSender = mHiveData.mBees[mBeeDanceBee];
				mGuardSender.BeeTask = mTask;
				BeeGuardGlobalState mGuardState = new BeeGuardGlobalState(mBeeGuard);
				mGuardSender.SetCurrentState(null);
				mGuardSender.SetGlobalState(mGuardState);
			}
			ShowGui(false);
			break;
		case BeeDanceType.Attack_Animal:
		case BeeDanceType.Attack_Bee:
		case BeeDanceType.Attack_Wasp:
			// The attack state receives the dance type itself, which carries the kind of target.
			Bee mBeeAttack = mHiveData.mBees[mBeeDanceBee];
			if (mBeeDanceCurrent == BeeDanceType.Attack_Animal)
			{
				mBeeAttack.BeeTask = "Animal";
			}
			else if (mBeeDanceCurrent == BeeDanceType.Attack_Bee)
			{
				mBeeAttack.BeeTask = "Wild Bee";
			}
			else
			{
				mBeeAttack.BeeTask = "Wasp";
			}
			
			BeeAttackGlobalState mAttackState = new BeeAttackGlobalState(mBeeDanceCurrent);
			mBeeAttack.SetCurrentState(null);
			mBeeAttack.SetGlobalState(mAttackState);
			ShowGui(false);
			break;
		case BeeDanceType.Flower_Clover:
		case BeeDanceType.Flower_Buckwheat:
		case BeeDanceType.Flower_Tupelo:
		case BeeDanceType.Water:
			// Water shares the collect state with the flowers; the dance type tells the state what
			// to gather.
			Bee mSingleBeeFlower = mHiveData.mBees[mBeeDanceBee];
			if (mBeeDanceCurrent == BeeDanceType.Flower_Buckwheat)
			{
				mSingleBeeFlower.BeeTask = "Buckwheat";
				Metrics.GetInstance().IncrementMetricCount(SeasonalStats.SS_NUM_BUCKWHEAT_DANCE_USED);
			}
			else if (mBeeDanceCurrent == BeeDanceType.Flower_Clover)
			{
				mSingleBeeFlower.BeeTask = "Clover";
			}
			else if (mBeeDanceCurrent == BeeDanceType.Water)
			{
				mSingleBeeFlower.BeeTask = "Water";
			}
			else
			{
				mSingleBeeFlower.BeeTask = "Tupelo";
			}
			BeeCollectGlobalState mCollectState = new BeeCollectGlobalState(mBeeDanceCurrent);
			mSingleBeeFlower.SetCurrentState(null);
			mSingleBeeFlower.SetGlobalState(mCollectState);
			ShowGui(false);
			break;
		}
	}
	#endregion
	
	#region BeeKeeper
	/// <summary>
	/// Closes the GUI first, which resumes the game, then queues beekeeper work at the hive
	/// entrance according to the button name.
	/// </summary>
	public void OnBeekeeperTaskClicked(MHGuiMenuElement element)
	{
		OnCloseClicked(element);
		
		BeeKeeper mBeeKeeper = GameObject.Find("bee_keeper").GetComponent<BeeKeeper>();
		if (element.Name == "CleanHiveButton")
		{
			mBeeKeeper.AddCommand(BeeKeeperCommandType.bkc_Hive_Clean, this, GetAccessNode());
			// Starts the 15-second lockout that ShowGui checks before enabling the clean button.
			mCleanTimeout = 15;
		}
		else if (element.Name == "ReinforceHiveButton")
		{
			mBeeKeeper.AddCommand(BeeKeeperCommandType.bkc_Reinforce_Hive, this, GetAccessNode());
		}
		else if (element.Name == "CollectFromHiveButton")
		{
			mBeeKeeper.AddCommand(BeeKeeperCommandType.bkc_Hive_Collect_Honey, this, GetAccessNode());
			mBeeKeeper.AddCommand(BeeKeeperCommandType.bkc_Hive_Collect_Porp, this, GetAccessNode());
		}
		else if (element.Name == "RepairHiveButton")
		{
			mBeeKeeper.AddCommand(BeeKeeperCommandType.bkc_Repair_Hive, this, GetAccessNode());
		}
		else if (element.Name == "RemoveMiteStripButton")
		{
			mBeeKeeper.AddCommand(BeeKeeperCommandType.bkc_Remove_Mite_Strip, this, GetAccessNode());
		}
		else if (element.Name == "SplitHiveButton" && GetInactiveQueen() != null && GetEmptyHive() != null)
		{
			// the spare queen and half the workers go to an empty hive
			List<Bee> mSplitBees = GetWorkerBees().GetRange(0, GetNumWorkerBees() / 2);
			// The first half of the workers, rounded down (5 workers send 2), goes with the spare
			// queen to the first empty player hive found.
			mSplitBees.Add(GetInactiveQueen());
			mBeeKeeper.GatherBeesToTransfer(this, mSplitBees);
			mBeeKeeper.DeliverBees(GetEmptyHive(), mSplitBees);
		}
	}
	#endregion
	
	#region Setting Hive ID
	/// <summary>
	/// Stores the colour index that matches HIVE_COLORS, along with the icon style, then repaints
	/// the hive and every bee's minimap icon and particles. Without a HiveIcon element, the click
	/// changes nothing. An unknown button name keeps the old colour but still repaints.
	/// </summary>
	public void OnColorButtonClicked(MHGuiMenuElement element)
	{
		MHGuiMenuElement mHiveId = null;
		if (!mGuiObject.FindElement("HiveIcon", ref mHiveId))
		{
			return;
		}
		
		switch (element.Name)
		{
		case "ColorButtonYellow":
			mHiveData.mColor = 5;
			mHiveId.Style = "HiveIconYellow";
			break;
		case "ColorButtonRed":
			mHiveData.mColor = 2;
			mHiveId.Style = "HiveIconRed";
			break;
		case "ColorButtonBlue":
			mHiveData.mColor = 4;
			mHiveId.Style = "HiveIconBlue";
			break;
		case "ColorButtonGreen":
			mHiveData.mColor = 3;
			mHiveId.Style = "HiveIconGreen";
			break;
		case "ColorButtonBrown":
			mHiveData.mColor = 0;
			mHiveId.Style = "HiveIconBrown";
			break;
		case "ColorButtonWhite":
			mHiveData.mColor = 1;
			mHiveId.Style = "HiveIconWhite";
			break;
        case "ColorButtonOrange":
            mHiveData.mColor = 7;
            mHiveId.Style = "HiveIconOrange";
            break;
        case "ColorButtonLightBlue":
            mHiveData.mColor = 6;
            mHiveId.Style = "HiveIconLightBlue";
            break;
        } // end switch
		mHiveId.Text = mHiveId.Style.Substring("HiveIcon".Length); // the icon's colour
		
		SetHiveGraphic();
		
		// change the bee id icons too
		foreach(Bee bee in mHiveData.mBees)
		{
			bee.SetMinimapIconColor(HIVE_COLORS[mHiveData.mColor]);

			// change the ParticleSystem Color
			BeeParticleSystem system = bee.GetComponent<BeeParticleSystem>();
			if (system)
			{
				system.mColor = HIVE_COLORS[mHiveData.mColor];
			}
		}
	} // end OnColorButtonClicked
	#endregion
	
	#region Alerts
	
	////// LOW WATER ALERT /////
	#region Low Water Alert
	public Alert LowWaterAlert
	{
		get { return mLowWaterAlert; }
		set
		{
			mLowWaterAlert = value;
			UpdateLowWaterAlert();
		}
	}

	/// <summary>
	/// Shown below 25 water, except in winter, when the hive uses none.
	/// </summary>
	public void UpdateLowWaterAlert()
	{
		if ( mLowWaterAlert != null )
		{
			mLowWaterAlert.ShowConstant = (Water < 25 && !(World.GetInstance().CurrentSeason == Season.WINTER));
		}
	}
	#endregion
	
	////// HONEY ALERT /////
	#region Honey Alert
	public Alert HoneyAlert
	{
		get { return mHoneyAlert; }
		set
		{
			mHoneyAlert = value;
			UpdateHoneyAlert();
		}
	}
	
	/// <summary>
	/// Shown once there are more than two bars, the same threshold as the collect button.
	/// </summary>
	public void UpdateHoneyAlert()
    {
	    if (mHoneyAlert != null)
	    {
		    mHoneyAlert.ShowConstant = mHiveData.mHoney.Count > 2;
	    }
    } // end UpdateHoneyAlert
    #endregion
    
	////// COLD ALERT /////
	#region Cold Alert
	public Alert ColdAlert
	{
		get { return mColdAlert; }
		set
		{
			// Assigning the alert does not refresh it; the next Tempreture assignment does.
			mColdAlert = value;
		}
	}

	/// <summary>
	/// Shown below 40 degrees.
	/// </summary>
	public void UpdateColdAlert()
	{
		if (mColdAlert != null)
		{
			mColdAlert.ShowConstant = Tempreture < 40;
		}
	}
	#endregion

	////// CRITTER ALERTS //////
	#region Beetle Alert
	public Alert BeetleAlert
	{
		get { return mBeetleAlert; }
		set
		{
			mBeetleAlert = value;
            UpdateCritterAlert();
		}
	}
	#endregion	
	
	////// NEW BEE COMPLETE ALERT /////
	public Alert GuardCreatedAlert
	{
		get { return mGuardCreatedAlert; }
		set
		{
			mGuardCreatedAlert = value;
			UpdateGuardCreatedAlert();
		}
	}
	
	public Alert WorkerCreatedAlert
	{
		get { return mWorkerCreatedAlert; }
		set
		{
			mWorkerCreatedAlert = value;
			UpdateWorkerCreatedAlert();
		}
	}

	#region Mite Alert
	public Alert MiteAlert
	{
		get { return mMiteAlert; }
		set
		{
			mMiteAlert = value;
            UpdateCritterAlert();
		}
	}
	#endregion

    /// <summary>
    /// Any invader that is not a beetle counts as a mite; with no invader, both alerts are hidden.
    /// </summary>
    public void UpdateCritterAlert()
    {
	    bool mShowBeetle = false;
	    bool mShowMite = false;
	    
	    if (mInvadingCritter != null)
	    {
		    if (mInvadingCritter.Type == CritterType.CT_BEETLE)
		    {
			    mShowBeetle = true;
		    }
		    else
		    {
			    mShowMite = true;
		    }
	    }
	    
	    if (mBeetleAlert != null)
	    {
		    mBeetleAlert.ShowConstant = mShowBeetle;
	    }
	    if (mMiteAlert != null)
	    {
		    mMiteAlert.ShowConstant = mShowMite;
	    }
    } // end UpdateCritterAlert
	
	/// <summary>
	/// Only ever hides the alert; WorkerCreatedAlert behaves the same way.
	/// </summary>
	public void UpdateGuardCreatedAlert()
	{
		if ( mGuardCreatedAlert != null )
		{
			mGuardCreatedAlert.ShowConstant = false;
		}
	}
	
	public void UpdateWorkerCreatedAlert()
	{
		if ( mWorkerCreatedAlert != null )
		{
			mWorkerCreatedAlert.ShowConstant = false;
		}
	}

	#region Swarm Alert
	public Alert SwarmIminiteAlert
	{
		get { return mSwarmIminiteAlert; }
		set
		{
			mSwarmIminiteAlert = value;
            UpdateSwarmIminite();
		}
	}
	
	/// <summary>
	/// Hides the alert on assignment; SignalSwarmImminent shows it later as the swarm chance
	/// changes.
	/// </summary>
	public void UpdateSwarmIminite()
	{
		if ( mSwarmIminiteAlert != null )
		{
			mSwarmIminiteAlert.ShowConstant = false;
		}
	}


	public Alert SwarmInProgressAlert
	{
		get { return mSwarmInProgressAlert; }
		set
		{
			mSwarmInProgressAlert = value;
            UpdateSwarmInProgress();
		}
	}

	/// <summary>
	/// Hides the alert on assignment; SignalSwarm shows it for the length of a swarm.
	/// </summary>
	public void UpdateSwarmInProgress()
	{
		if ( mSwarmInProgressAlert != null )
		{
			mSwarmInProgressAlert.ShowConstant = false;
		}
	}	
	#endregion
	
	////// WILD ANIMAL ALERTS /////
	#region Bear Alert
	public Alert BearAlert
	{ 
		get { return mBearAlert; }
		set
		{
			mBearAlert = value;
		}
	}
	
	public Alert PossomAlert
	{ 
		get { return mPossomAlert; }
		set
		{
			mPossomAlert = value;
		}
	}
	
	public Alert RacoonAlert
	{ 
		get { return mRacoonAlert; }
		set
		{
			mRacoonAlert = value;
		}
	}
	
	/// <summary>
	/// Shows only the alert for the given animal's kind: bear, possum, or raccoon for any other
	/// type. Null hides all three.
	/// </summary>
	public void UpdateAnimalAttackAlert(WildAnimal animal)
    {
	    // enable/disable
	    bool mShowBear = false;
	    bool mShowPossom = false;
	    bool mShowRacoon = false;
	    if (animal != null)
	    {
		    if (animal.Type == WildAnimalType.WAT_BEAR)
		    {
			    mShowBear = true;
		    }
		    else if (animal.Type == WildAnimalType.WAT_POSSUM)
		    {
			    mShowPossom = true;
		    }
		    else
		    {
			    mShowRacoon = true;
		    }
	    }
	    
	    // update the permenant bears
	    if (mBearAlert != null)
	    {
		    mBearAlert.ShowConstant = mShowBear;
	    }
	    if (mPossomAlert != null)
	    {
		    mPossomAlert.ShowConstant = mShowPossom;
	    }
	    if (mRacoonAlert != null)
	    {
		    mRacoonAlert.ShowConstant = mShowRacoon;
	    }
    } // end UpdateAnimalAttackAlert
    #endregion
    #endregion
}
