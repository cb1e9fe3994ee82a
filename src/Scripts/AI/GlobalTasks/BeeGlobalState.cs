using System;
using System.Collections.Generic;

/// <summary>
/// The Global state for the Normal Bee
/// </summary>
class BeeGlobalState : BasicGlobalState
{
    /// <summary>
    /// The same list and index rules as BeeCollectGlobalState apply, but the list is given from
    /// outside and never replanned here.
    /// </summary>
    private List<BeeCommand> mCommands;
    /// <summary>
    /// -1 means the bee is leaving the hive, and -2 means there are no commands, so Update does
    /// nothing.
    /// </summary>
    private int mCurrentCommand;

    /// <summary>
    /// The default constructor that calls the BasicGlobalState's constructor
    /// </summary>
    public BeeGlobalState()
    {
        this.mCommands = new List<BeeCommand>();
        this.mCurrentCommand = 0;
    }

    /// <summary>
    /// A constructor that accepts a list ofr commands
    /// </summary>
    /// <param name="commands">The list of commanands to use in this state</param>
    public BeeGlobalState(List<BeeCommand> commands)
    {
        // The caller's list is stored by reference, not copied, so later changes to it show up
        // here.
        this.mCommands = commands;
        this.mCurrentCommand = 0;
    }

    /// <summary>
    /// A constructor that takes a Map Entity, a State Machine and the space where the commands will be used
    /// </summary>
    /// <param name="entity">The entity associated with the global state</param>
    /// <param name="state">The state machine that this global state should work on</param>
    /// <param name="commands">The list of commands to have this state work with</param>
    public BeeGlobalState(MapEntity entity, StateMachine state, List<BeeCommand> commands)
        : base(entity, state)
    {
        this.mCommands = commands;
        this.mCurrentCommand = 0;
    }

    /// <summary>
    /// Handles any first time set up for the state, called when it is first execured on
    /// </summary>
    public override void Enter()
    {
        // An empty list idles the state for good, because nothing here moves the index away from
        // -2.
        if (this.mCommands.Count <= 0)
        {
            this.mCurrentCommand = -2;
        }
        else if (this.mCommands[0]. mTarget != null)
        {
            Bee bee = this.Entity as Bee;
            if (bee.IsInHive == true)
            {
                // A bee already in the hive with a FACTORY first command stays inside and heals
                // instead of leaving.
                if (this.mCommands[0].mType == BeeCommandTypes.FACTORY)
                {
                    BeeFactoryState factoryState = new BeeFactoryState();
                    // BeeFactoryState's constructor takes no entity, so the entity is assigned
                    // here.
                    factoryState.Entity = this.Entity;
                    this.StateMachine.ChangeCurrentState(factoryState);
                }
                else
                {
                    BeeHiveTransition hiveTransition = new BeeHiveTransition(this.Entity, bee.BeeHive.GetAccessNode(), false);
                    this.StateMachine.ChangeCurrentState(hiveTransition);
                    // After the exit transition, -1 plus 1 gives 0, so the first command runs.
                    this.mCurrentCommand = -1;
                }
            }
            else
            {
                 MoveState moveState = new MoveState(this.Entity, this.mCommands[0].mTarget.GetAccessNode());
                 this.StateMachine.ChangeCurrentState(moveState);
            }
        }   
    }

    /// <summary>
    /// Updates this state, checking the commands to see if we need to switch sub states
    /// </summary>
    /// <param name="elapsed">The amount of time since the last update</param>
    public override void Update(float elapsed)
    {
        if (this.mCurrentCommand > -2)
        {
            BasicState currentSubState = this.StateMachine.CurrentState;

            if (currentSubState != null && this.mCurrentCommand != -1)
            {
                MoveState moveState = currentSubState as MoveState;
                if (moveState != null)
                {
                    if (moveState.Finished == true)
                    {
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
                            case BeeCommandTypes.GATHER_HONEY:
                                {
                                   BeeCollectHoney collectHState = new BeeCollectHoney(this.Entity, this.mCommands[this.mCurrentCommand].mTarget);
                                   this.StateMachine.ChangeCurrentState(collectHState);
                                   currentSubState = collectHState;
                                }
                                break;
                            case BeeCommandTypes.DEPOSIT_GOODS:
                            // Both deposit and factory start by entering the hive at the target's
                            // node. The type then decides what follows once the transition is
                            // done.
                            case BeeCommandTypes.FACTORY:
                                {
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
                            // No action state is started, so the finished move stays current.
                            case BeeCommandTypes.POLLENATE_CROP:
                                break;
                            case BeeCommandTypes.ATTACK:
                                {
                                    BeeAttack attackState = new BeeAttack(this.Entity, this.mCommands[this.mCurrentCommand].mTarget);
                                    this.StateMachine.ChangeCurrentState(attackState);
                                    currentSubState = attackState;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
                else if (currentSubState is BeeHiveTransition && currentSubState.IsDone == true)
                {
                    // A finished hive transition leads to deposit or factory only for those
                    // command types.
                    if (this.mCommands[this.mCurrentCommand].mType == BeeCommandTypes.DEPOSIT_GOODS)
                    {
                        BeeDeposit depositState = new BeeDeposit(this.Entity, this.mCommands[this.mCurrentCommand].mTarget);
                        this.StateMachine.ChangeCurrentState(depositState);
                        currentSubState = depositState;
                    }
                    else if (this.mCommands[this.mCurrentCommand].mType == BeeCommandTypes.FACTORY)
                    {
                        BeeFactoryState factoryState = new BeeFactoryState();
                        this.Entity.SetCurrentState(factoryState);
                        currentSubState = factoryState;
                    }
                }
            }

            // An empty or finished sub state moves on to the next command. A bee still in the hive
            // leaves first.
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
                    // Wrap the index so the command list loops. With 2 commands, index 2 becomes
                    // 0.
                    while (this.mCurrentCommand >= this.mCommands.Count)
                    {
                        this.mCurrentCommand -= this.mCommands.Count;
                    }

                    if (this.mCommands[this.mCurrentCommand].mTarget != null)
                    {
                        currentSubState = new MoveState(this.Entity, this.mCommands[this.mCurrentCommand].mTarget.GetAccessNode());
                        this.StateMachine.ChangeCurrentState(currentSubState);
                    }
                    else if (this.mCommands[this.mCurrentCommand].mType == BeeCommandTypes.SCOUT)
                    {
                        currentSubState = new BeeScout(this.Entity);
                        this.StateMachine.ChangeCurrentState(currentSubState);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles any last time cleanup
    /// </summary>
    public override void Exit()
    {
    }

    /// <summary>
    /// A method to get and set the list of commands that this state should be working on
    /// </summary>
    public List<BeeCommand> Commands
    {
        get { return this.mCommands; }
        set { this.mCommands = value; }
    }

    /// <summary>
    /// If the bee is currently attacking a target
    /// </summary>
    public Boolean Attacking
    {
        get
        {
            // True only while BeeAttack is the current sub state.
            return (this.StateMachine.CurrentState is BeeAttack);
        }
    }

    /// <summary>
    /// A simple funcion to set the target the bee should attack
    /// </summary>
    /// <param name="target">The entity to attack</param>
    public void Attack(MapEntity target)
    {
        // This replaces whatever sub state is running. Once the attack is done, Update moves on to
        // the next command.
        BeeAttack attackState = new BeeAttack(this.Entity, target);
        this.StateMachine.ChangeCurrentState(attackState);
    }

	/// <summary>
	/// A simple funcion to set the target the bee should defend
	/// </summary>
	/// <param name="target">The entity being attacked</param>
	public void Defend(MapEntity target)
	{
		BeeDefend defend = new BeeDefend(this.Entity, target);
		this.StateMachine.ChangeCurrentState(defend);
	}
};
