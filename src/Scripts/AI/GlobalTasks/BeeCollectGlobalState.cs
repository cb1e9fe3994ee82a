/*
 * Runs a collector bee's work loop from a list of commands that GetNewCommands builds around the
 * bee's hive. For water, the loop is gather water, then deposit. For flowers, it is gather from a
 * flower, then pollinate a young flower if one exists, then deposit. If nothing is found, the list
 * holds one FACTORY command at the hive. Update watches the state machine's current sub-state and
 * acts in two ways: when a move finishes it starts the matching action, and when a sub-state is
 * done it advances to the next command, wrapping around. Every 10 to 12 seconds it checks the
 * remembered targets through weak references and rebuilds the list when they are used up or gone.
 */
using System;
using System.Collections.Generic;
/// <summary>
/// The Global state for the Collector Bee
/// </summary>
class BeeCollectGlobalState : BasicGlobalState
{
    /// <summary>
    /// Enter uses this value as it is. Each later reset in Update adds Random.value times 2, so
    /// rechecks fall between 10 and 12 seconds apart.
    /// </summary>
    public const float BEE_RECHECK_TASKS_TIMER = 10.0f;
    private List<BeeCommand> mCommands;
    /// <summary>
    /// Holds an index into mCommands, -1 while the bee is leaving the hive (command handling is
    /// skipped), or -2 when the list is empty (Update does nothing).
    /// </summary>
    private int mCurrentCommand;
    /// <summary>
    /// Only Water selects the water branch of GetNewCommands; every other value takes the flower
    /// branch.
    /// </summary>
    private BeeDanceType mDanceType;
    /// <summary>
    /// Holds the gather target (water, flower, or the hive for FACTORY). It is weak so the recheck
    /// can tell when the entity no longer exists.
    /// </summary>
    private WeakReference mTarget1;
    /// <summary>
    /// Holds the young flower to pollinate, or null when none was found.
    /// </summary>
    private WeakReference mTarget2;
    private float mRecheckTimer;

    /// <summary>
    /// Call to launch the default constructor
    /// </summary>
    private BeeCollectGlobalState()
    {
        this.mCommands = new List<BeeCommand>();
        this.mCurrentCommand = 0;
        this.mDanceType = BeeDanceType.COUNT;
        this.mTarget1 = new WeakReference(null);
        this.mTarget2 = new WeakReference(null);
        this.mRecheckTimer = 0.0f;
    }

    /// <summary>
    /// A constructor that accepts a dance type
    /// </summary>
    /// <param name="type">The dance type to correspond to the commands set</param>
    public BeeCollectGlobalState(BeeDanceType type)
    {
        this.mCommands = new List<BeeCommand>();
        this.mCurrentCommand = 0;
        this.mDanceType = type;
        this.mTarget1 = new WeakReference(null);
        this.mTarget2 = new WeakReference(null);
        this.mRecheckTimer = 0.0f;
    }

    /// <summary>
    /// A constructor that takes a Map Entity, a State Machine and the Dance Type
    /// </summary>
    /// <param name="entity">The entity associated with the global state</param>
    /// <param name="state">The state machine that this global state should work on</param>
    /// <param name="type">The type of dance that this global task should corresponse to</param>
    public BeeCollectGlobalState( MapEntity entity, StateMachine state, BeeDanceType type)
        : base(entity, state)
    {
        this.mCommands = new List<BeeCommand>();
        this.mCurrentCommand = 0;
        this.mDanceType = type;
        this.mTarget1 = new WeakReference(null);
        this.mTarget2 = new WeakReference(null);
        this.mRecheckTimer = 0.0f;
    }

    /// <summary>
    /// Handles any first time set up for the state, called when it is first execured on
    /// </summary>
    public override void Enter()
    {
        // Builds the command list right away, so the first recheck comes a full timer period
        // later.
        this.GetNewCommands();
        this.mRecheckTimer = BeeCollectGlobalState.BEE_RECHECK_TASKS_TIMER;
    }

    /// <summary>
    /// Updates this state, checking the commands to see if we need to switch sub states
    /// </summary>
    /// <param name="elapsed">The amount of time since the last update</param>
    public override void Update(float elapsed)
    {
        this.mRecheckTimer -= elapsed;
        // While the bee swarms, the timer keeps counting below zero, so the recheck runs on the
        // first update after the swarm ends.
        if( this.mRecheckTimer <= 0.0f && !(this.StateMachine.CurrentState is BeeSwarm))
        {
            this.mRecheckTimer = BeeCollectGlobalState.BEE_RECHECK_TASKS_TIMER + UnityEngine.Random.value * 2.0f;
            if( this.mDanceType == BeeDanceType.Water)
            {
                // With no water found, mTarget1 holds the hive, so this cast gives null and the
                // list is rebuilt at every recheck.
                Water water = this.mTarget1.Target as Water;
                if( this.mTarget1.IsAlive == false || water == null || water.WaterAmount <= 0.0f)
                {
                    this.GetNewCommands();
                }
            }
            else if (this.mDanceType == BeeDanceType.Flower_Buckwheat ||
                this.mDanceType == BeeDanceType.Flower_Clover ||
                this.mDanceType == BeeDanceType.Flower_Tupelo)
            {
                Flower target1 = this.mTarget1.Target as Flower;
                Flower target2 = this.mTarget2.Target as Flower;
                // The list is rebuilt when the gather flower has no nectar left, or when the
                // pollination flower is gone or no longer YOUNG. With no young flower found,
                // mTarget2 wraps null, so IsAlive is false and this rebuild also happens at every
                // recheck.
                if ( this.mTarget1.IsAlive == false || target1 == null || target1.Nector <= 0.0f)
                {
                    this.GetNewCommands();
                }
                else
                {
                    if( this.mTarget2.IsAlive == false || target2 == null || target2.State != FlowerState.YOUNG)
                    {
                        this.GetNewCommands();
                    }
                }
            }
        }

        // At -2 there are no commands, so the bee keeps whatever sub-state it has.
        if( this.mCurrentCommand > -2)
        {
            BasicState currentSubState = this.StateMachine.CurrentState;

            // At -1, mCommands cannot be indexed, so only the completion check below runs.
            if (currentSubState != null && this.mCurrentCommand != -1)
            {
                MoveState moveState = currentSubState as MoveState;
                if (moveState != null)
                {
                    if (moveState.Finished == true)
                    {
                        // A finished move means the bee has reached the command's target, so the
                        // action for that command type starts.
                        switch (this.mCommands[this.mCurrentCommand].mType)
                        {
                            case BeeCommandTypes.GATHER_FLOWER:
                            case BeeCommandTypes.GATHER_WATER:
                                {
                                    BeeCollect collectState = new BeeCollect(this.Entity, this.mCommands[this.mCurrentCommand].mTarget);
                                    this.StateMachine.ChangeCurrentState(collectState);
                                    currentSubState = collectState;
                                }
                                break;
                            case BeeCommandTypes.DEPOSIT_GOODS:
                                {
                                    // Enters the hive at the target's current node. The true flag
                                    // differs from the false used for the exit transitions at the
                                    // hive access node.
                                    BeeHiveTransition transitionHive = new BeeHiveTransition(this.Entity, this.mCommands[this.mCurrentCommand].mTarget.CurrentNode, true);
                                    this.StateMachine.ChangeCurrentState(transitionHive);
                                    currentSubState = transitionHive;
                                }                            
                                break;
                            case BeeCommandTypes.POLLENATE_FLOWER:
                                {
                                    BeePollinate pollinateState = new BeePollinate(this.Entity, this.mCommands[this.mCurrentCommand].mTarget);
                                    this.StateMachine.ChangeCurrentState(pollinateState);
                                    currentSubState = pollinateState;
                                }
                                break;
                            case BeeCommandTypes.FACTORY:
                                {
                                    BeeFactoryState factoryState = new BeeFactoryState();
                                    // Unlike the other cases, the factory state is set through the
                                    // entity rather than through this state machine.
                                    this.Entity.SetCurrentState(factoryState);
                                    currentSubState = factoryState;
                                }
                        		break;
                            default:
                                break;      
                        }
                    }
                }
                else if (currentSubState is BeeHiveTransition && currentSubState.IsDone == true)
                {
                    // Only a DEPOSIT_GOODS command turns a completed hive transition into
                    // depositing. Otherwise the done transition falls through to the advance
                    // below.
                    if (this.mCommands[this.mCurrentCommand].mType == BeeCommandTypes.DEPOSIT_GOODS)
                    {
                        BeeDeposit depositState = new BeeDeposit(this.Entity, this.mCommands[this.mCurrentCommand].mTarget);
                        this.StateMachine.ChangeCurrentState(depositState);
                        currentSubState = depositState;
                    }
                }
				else if (currentSubState.IsDone == true && currentSubState is BeeDefend)
				{
					// A finished defence hands control back to the sub-state that was running
					// before it, and the command index is left unchanged.
					currentSubState = this.StateMachine.PerviousState;
					this.StateMachine.ChangeCurrentState(currentSubState);
				}
            }

            // A null or done sub-state moves the loop on. A bee inside the hive first leaves
            // through the access node with the index at -1, and the next completion then advances
            // -1 to 0.
            if (currentSubState == null || currentSubState.IsDone == true)
            {
				Bee bee = this.Entity as Bee;
				if (bee.IsInHive == true)
				{
					BeeHiveTransition transitionHiveFix = new BeeHiveTransition(this.Entity, bee.BeeHive.GetAccessNode(), false);
					this.StateMachine.ChangeCurrentState(transitionHiveFix);
					this.mCurrentCommand = -1;
				}
				else
				{
	                this.mCurrentCommand += 1;
	                // Wraps past the end. For example, with 3 commands, index 2 becomes 3 and then
	                // 0, so the list repeats.
	                while (this.mCurrentCommand >= this.mCommands.Count)
	                {
	                    this.mCurrentCommand -= this.mCommands.Count;
	                }

	                // A command with no target that is not SCOUT starts nothing, so the old done
	                // sub-state stays and the next update advances again.
	                if (this.mCommands[this.mCurrentCommand].mTarget != null)
	                {
	                    currentSubState = new MoveState(this.Entity, this.mCommands[this.mCurrentCommand].mTarget.GetAccessNode());
	                    this.StateMachine.ChangeCurrentState(currentSubState);
	                }else if (this.mCommands[this.mCurrentCommand].mType == BeeCommandTypes.SCOUT)
	                {
	                    currentSubState = new BeeScout(this.Entity);
	                    this.StateMachine.ChangeCurrentState(currentSubState);
	                }
				}
            }
        }
    }

    /// <summary>
    /// Handles any last time cleanup, called after the last time the state is updated
    /// </summary>
    public override void Exit()
    {
    }

    /// <summary>
    /// The list of commands that this state should be working on
    /// </summary>
    public List<BeeCommand> Commands
    {
        get { return this.mCommands; }
        set { this.mCommands = value; }
    }

    /// <summary>
    /// If the bee is attacking
    /// </summary>
    public Boolean Attacking
    {
        get
        {
            // True only while the current sub-state is a BeeAttack.
            return (this.StateMachine.CurrentState is BeeAttack);
        }
    }

    /// <summary>
    /// A funtion to set up sub state information for find new targets for this bee
    /// </summary>
    private void GetNewCommands()
    {
        // Discards the old list and targets, so a rebuild always starts from command 0.
        this.mCommands = new List<BeeCommand>();
        this.mTarget1 = new WeakReference(null);
        this.mTarget2 = new WeakReference(null);
        this.mCurrentCommand = 0;
        World world = World.GetInstance();
        Hive hive = (this.Entity as Bee).BeeHive;
        if (this.mDanceType == BeeDanceType.Water)
        {
            Water water = world.GetClosesWater(hive);
            if (water == null)
            {
                // With no water, the hive becomes the recheck target and the only command is
                // FACTORY.
                this.mTarget1 = new WeakReference(hive);
                this.mCommands.Add(new BeeCommand(hive, BeeCommandTypes.FACTORY));
            }
            else
            {
                this.mTarget1 = new WeakReference(water);
                this.mCommands.Add(new BeeCommand(water, BeeCommandTypes.GATHER_WATER));
                this.mCommands.Add(new BeeCommand(hive, BeeCommandTypes.DEPOSIT_GOODS));
                this.StateMachine.ChangeCurrentState(null);
            }
        }
        else
        {
            // Maps the dance to a flower type. If no NORMAL flower of that type is found, the
            // search is repeated with FlowerType.COUNT.
            FlowerType type = FlowerType.COUNT;
            if (this.mDanceType == BeeDanceType.Flower_Buckwheat)
            {
                type = FlowerType.BUCKWHEAT;
            }
            else if (this.mDanceType == BeeDanceType.Flower_Clover)
            {
                type = FlowerType.CLOVER;
            }
            else if (this.mDanceType == BeeDanceType.Flower_Tupelo)
            {
                type = FlowerType.TUPELO;
            }
            Flower flower1 = world.GetClosestFlower(hive, type, FlowerState.NORMAL);
            if (flower1 == null)
            {
                flower1 = world.GetClosestFlower(hive, FlowerType.COUNT, FlowerState.NORMAL);
            }
            if (flower1 == null)
            {
                this.mTarget1 = new WeakReference(hive);
                this.mCommands.Add(new BeeCommand(hive, BeeCommandTypes.FACTORY));
            }
            else
            {
                this.mTarget1 = new WeakReference(flower1);
                this.mCommands.Add(new BeeCommand(flower1, BeeCommandTypes.GATHER_FLOWER));

                // The young flower is looked up the same way, with a repeat using
                // FlowerType.COUNT, and is optional. Without it the list is gather then deposit.
                Flower flower2 = world.GetClosestFlower(hive, type, FlowerState.YOUNG);
                if (flower2 == null)
                {
                    flower2 = world.GetClosestFlower(hive, FlowerType.COUNT, FlowerState.YOUNG);
                }
                if (flower2 != null)
                {
                    this.mTarget2 = new WeakReference(flower2);
                    this.mCommands.Add(new BeeCommand(flower2, BeeCommandTypes.POLLENATE_FLOWER));
                }

                // Deposit always comes last, so the loop order is gather, pollinate if present,
                // deposit.
                this.mCommands.Add(new BeeCommand(hive, BeeCommandTypes.DEPOSIT_GOODS));
            }
        }

        //Reset
        this.mCurrentCommand = 0;
        // Clears the sub-state left from the old list before a new one is started below.
        this.StateMachine.ChangeCurrentState(null);

        //If no commands, set the current state to -2, or idle
        if (this.mCommands.Count <= 0)
        {
            this.mCurrentCommand = -2;
        }
        else if (this.mCommands[0].mTarget != null) //If the first command has a target then either move to it, or go into the hive to begin this command
        {
            Bee bee = this.Entity as Bee;
            // A bee in the hive must leave first, so the index becomes -1. When the transition is
            // done, Update advances to index 0 and moves there.
            if (bee.IsInHive == true)
            {
                BeeHiveTransition hiveTransition = new BeeHiveTransition(this.Entity, bee.BeeHive.GetAccessNode(), false);
                this.StateMachine.ChangeCurrentState(hiveTransition);
                this.mCurrentCommand = -1;
            }
            else
            {
                // Otherwise the bee moves straight to the first target, and the index stays at 0
                // so the finished move triggers command 0's action.
                MoveState moveState = new MoveState(this.Entity, this.mCommands[0].mTarget.GetAccessNode());
                this.StateMachine.ChangeCurrentState(moveState);
            }
        }
    }

	/// <summary>
	/// A simple funcion to set the target the bee should defend
	/// </summary>
	/// <param name="target">The entity being attacked</param>
	public void Defend(MapEntity target)
	{
		// Replaces the current sub-state. Once the defence is done, Update restores the state that
		// was running before it.
		BeeDefend defendState = new BeeDefend(this.Entity, target);
		this.StateMachine.ChangeCurrentState(defendState);
	}
};
