/*
 * Handles a bee that has seen an attack dance. It picks one target of the dance's kind from the
 * scene and builds a command list: ATTACK that target, then return to the hive (FACTORY for
 * workers, IDLE_AT_HIVE for others). Update cycles through that list. When a move finishes it
 * starts the command's action; when a hive transition finishes it puts the entity into a factory
 * or idle state; when the current state is done or missing it advances to the next command,
 * leaving the hive first if the bee is inside. Unless the bee is swarming, it re-checks the target
 * every ten to twelve seconds and rebuilds the commands if the target is gone or dead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class BeeAttackGlobalState : BasicGlobalState
{
    /// <summary>
    /// Base seconds between target checks; Update adds up to 2 random extra seconds.
    /// </summary>
    public const float BEE_RECHECK_TASKS_TIMER = 10.0f;
    List<BeeCommand> mCommands;
    int mCurrentCommand;
    BeeDanceType mDanceType;
    WeakReference mTarget1;
    float mRecheckTimer;
	
    private BeeAttackGlobalState()
    :base()
    {
        mCommands = new List<BeeCommand>();
        mCurrentCommand = 0;
        mDanceType = BeeDanceType.COUNT;
        mTarget1 = new WeakReference(null);
        mRecheckTimer = 0.0f;
    }
    
    public BeeAttackGlobalState(BeeDanceType type)
    :base()
    {
        mCommands = new List<BeeCommand>();
        mCurrentCommand = 0;
        mDanceType = type;
        mTarget1 = new WeakReference(null);
        mRecheckTimer = 0.0f;
    }
    
    public BeeAttackGlobalState(MapEntity entity, StateMachine state, BeeDanceType type)
    :base(entity, state)
	{
        mCommands = new List<BeeCommand>();
        mCurrentCommand = 0;
        mDanceType = type;
        mTarget1 = new WeakReference(null);
        mRecheckTimer = 0.0f;
	}
    
    public override void Enter ()
    {
        GetNewCommands();
        // Set after GetNewCommands so the first re-check comes a full period later.
        mRecheckTimer = BEE_RECHECK_TASKS_TIMER;
    }
    
    public override void Update (float elapsed)
    {
        mRecheckTimer -= elapsed;
        if(mRecheckTimer <= 0.0f && !(StateMachine.CurrentState is BeeSwarm))
        {
            // Random.value lies in [0,1], so the next check comes 10 to 12 seconds later.
            mRecheckTimer = BEE_RECHECK_TASKS_TIMER + UnityEngine.Random.value*2;
            if(mDanceType == BeeDanceType.Attack_Animal)
            {
                WildAnimal targetAnimal = mTarget1.Target as WildAnimal;
                // The commands are rebuilt if the weak target has been collected, is not a
                // WildAnimal, or has health at or below zero.
                if( !(mTarget1.IsAlive)
                    || (targetAnimal == null)
                    || targetAnimal.Health <= 0)
                {
                    GetNewCommands();
                }
            }
            else if(mDanceType == BeeDanceType.Attack_Bee || mDanceType == BeeDanceType.Attack_Wasp)
            {
                Bee targetBee = mTarget1.Target as Bee;
                if( !(mTarget1.IsAlive)
                    || (targetBee == null)
                    || targetBee.Health <= 0)
                {
                    GetNewCommands();
                }
            }
        }
        // An index of -2 or lower makes Update skip all command handling.
        if(mCurrentCommand <= -2)
        {
            return;
        }
        BasicState nextState = StateMachine.CurrentState;
        // Index -1 means the bee is still leaving the hive. Handling is skipped until the exit
        // transition is done; the ++ below then turns -1 into 0, so the first command runs.
        if(null != nextState && mCurrentCommand != -1)
        {
            if(nextState is MoveState)
            {
                // nextState is set to the new state in each branch so the IsDone check below sees
                // a fresh state and does not advance the index.
                if ((nextState as MoveState).Finished)
                {
                    switch(mCommands[mCurrentCommand].mType)
                    {
                        case BeeCommandTypes.ATTACK:
                            BeeAttack beeAttack = new BeeAttack(Entity, mCommands[mCurrentCommand].mTarget);
                            StateMachine.ChangeCurrentState(beeAttack);
                            nextState = beeAttack;
                            break;
                        case BeeCommandTypes.FACTORY:
                        case BeeCommandTypes.IDLE_AT_HIVE:
                            // The transition goes into the target's node with true; exits from the
                            // hive pass false.
                            BeeHiveTransition transition = new BeeHiveTransition(Entity, mCommands[mCurrentCommand].mTarget.CurrentNode, true);
                            StateMachine.ChangeCurrentState(transition);
                            nextState = transition;
                            break;
                        case BeeCommandTypes.GATHER_FLOWER:
                        case BeeCommandTypes.GATHER_WATER:
                        case BeeCommandTypes.POLLENATE_FLOWER:
                        case BeeCommandTypes.POLLENATE_CROP:
                        case BeeCommandTypes.DEPOSIT_GOODS:
                        case BeeCommandTypes.SCOUT:
                        default:
                            // do nothing
                            break;
                    }
                }
            }
            else if(nextState is BeeHiveTransition && nextState.IsDone)
            {
                if(mCommands[mCurrentCommand].mType == BeeCommandTypes.FACTORY)
                {
                    BeeFactoryState factoryState = new BeeFactoryState();
                    // The factory and idle states are set through Entity.SetCurrentState, not
                    // through this machine's ChangeCurrentState.
                    Entity.SetCurrentState(factoryState);
                    nextState = factoryState;
                }
                else if(mCommands[mCurrentCommand].mType == BeeCommandTypes.IDLE_AT_HIVE)
                {
                    BeeIdleAtHiveState idleState = new BeeIdleAtHiveState();
                    Entity.SetCurrentState(idleState);
                    nextState = idleState;
                }
            }
            else if(nextState.IsDone)
            {
                if(nextState is BeeDefend)
                {
                    // When a defence started by Defend ends, the state from before it is restored.
                    nextState = this.StateMachine.PerviousState;
                    StateMachine.ChangeCurrentState(nextState);
                }
            }
        }
        
        if(nextState == null || nextState.IsDone)
        {
            // A bee still inside the hive first transitions out to the access node; the command
            // index is not advanced this frame.
            if((Entity as Bee).IsInHive)
            {
                BeeHiveTransition stateToTransition = new BeeHiveTransition(Entity, (Entity as Bee).BeeHive.GetAccessNode(), false);
                StateMachine.ChangeCurrentState(stateToTransition);
                return;
            }
            
            ++mCurrentCommand;
            
            // The index wraps around, so with 2 commands index 2 becomes 0. GetNewCommands always
            // leaves at least one command.
            while(mCurrentCommand >= mCommands.Count)
            {
                mCurrentCommand = mCurrentCommand - mCommands.Count;
            }
            // A command with a target starts a move to its access node. A targetless SCOUT starts
            // BeeScout. Any other targetless command leaves the state unchanged.
            if(null != mCommands[mCurrentCommand].mTarget)
            {
                nextState = new MoveState(Entity, mCommands[mCurrentCommand].mTarget.GetAccessNode());
				StateMachine.ChangeCurrentState(nextState);
            }
            else if(mCommands[mCurrentCommand].mType == BeeCommandTypes.SCOUT)
            {
                nextState = new BeeScout(Entity);
                StateMachine.ChangeCurrentState(nextState);
            }
        }
    }
    
    public override void Exit ()
    {
    }
    
    public List<BeeCommand> Commands
    {
        get{return mCommands;}
        set{mCommands = value;}
    }

    public bool Attacking
    {
        // True only while the machine's current state is a BeeAttack.
        get {return StateMachine.CurrentState is BeeAttack;}
    }
    
    private void GetNewCommands()
    {
        // Targets and commands are cleared first, so a dance with no match falls through to the
        // empty-list case below.
        mCommands = new List<BeeCommand>();
        mTarget1 = new WeakReference(null);
        Bee bee = Entity as Bee;
        Hive hive = bee.BeeHive;
        
        // get target
        if(mDanceType == BeeDanceType.Attack_Animal)
        {
            // Only the first tagged object that has a WildAnimal component is used, because of the
            // break after it.
            GameObject[] WildAnimalObjects = GameObject.FindGameObjectsWithTag("WildAnimal");
            foreach(GameObject go in WildAnimalObjects)
            {
                WildAnimal animal = go.GetComponent<WildAnimal>();
                if(animal != null)
                {
                    mTarget1 = new WeakReference(animal);
                    mCommands.Add(new BeeCommand(animal, BeeCommandTypes.ATTACK));
                    if(bee.Type == BeeType.WORKER)
                    {
                        mCommands.Add(new BeeCommand(hive, BeeCommandTypes.FACTORY));
                    }
                    else
                    {
                        mCommands.Add(new BeeCommand(hive, BeeCommandTypes.IDLE_AT_HIVE));
                    }
                    break;
                }
            }
        }
        else if(mDanceType == BeeDanceType.Attack_Bee)
        {
            GameObject[] WildBees = GameObject.FindGameObjectsWithTag("Bee");
            foreach(GameObject go in WildBees)
            {
                Bee wildBee = go.GetComponent<Bee>();
                if(wildBee != null)
                {
                    // Among objects tagged "Bee", only those named "Wild_Bee" are targets.
                    if(wildBee.name == "Wild_Bee")
                    {
                        mTarget1 = new WeakReference(wildBee);
                        mCommands.Add(new BeeCommand(wildBee, BeeCommandTypes.ATTACK));
                        if(bee.Type == BeeType.WORKER)
                        {
                            mCommands.Add(new BeeCommand(hive, BeeCommandTypes.FACTORY));
                        }
                        else
                        {
                            mCommands.Add(new BeeCommand(hive, BeeCommandTypes.IDLE_AT_HIVE));
                        }
                        break;
                    }
                }
            }
        }
        else if(mDanceType == BeeDanceType.Attack_Wasp)
        {
            GameObject[] Wasps = GameObject.FindGameObjectsWithTag("Wasp");
            foreach(GameObject go in Wasps)
            {
                // Wasps are read through the Bee component.
                Bee wasp = go.GetComponent<Bee>();
                if(wasp != null)
                {
                    mTarget1 = new WeakReference(wasp);
                    mCommands.Add(new BeeCommand(wasp, BeeCommandTypes.ATTACK));
                    if(bee.Type == BeeType.WORKER)
                    {
                        mCommands.Add(new BeeCommand(hive, BeeCommandTypes.FACTORY));
                    }
                    else
                    {
                        mCommands.Add(new BeeCommand(hive, BeeCommandTypes.IDLE_AT_HIVE));
                    }
                    break;
                }
            }
        }
        
        mCurrentCommand = 0;
        
        // With no target, the only command is the return to the hive. The current state is cleared
        // unless the bee is already in the matching factory or idle state, so a bee already at
        // work keeps that work.
        if(mCommands.Count <= 0)
        {
            if(bee.Type == BeeType.WORKER)
            {
                mCommands.Add(new BeeCommand(hive, BeeCommandTypes.FACTORY));
                if(!(this.StateMachine.CurrentState is BeeFactoryState))
                    StateMachine.ChangeCurrentState(null);
            }
            else
            {
                mCommands.Add(new BeeCommand(hive, BeeCommandTypes.IDLE_AT_HIVE));

                if (!(this.StateMachine.CurrentState is BeeIdleAtHiveState))
                    StateMachine.ChangeCurrentState(null);
            }
        }
        else
        {
            // With a target found, the current state is cleared so the block below starts the
            // first command.
            StateMachine.ChangeCurrentState(null);
        }
        
        // This runs only if the current state was cleared. If the bee is inside the hive it leaves
        // first and the index is set to -1 so Update waits for the exit; otherwise it moves to the
        // first command's access node.
        if(mCommands[0].mTarget != null && null == StateMachine.CurrentState)
        {
            if((Entity as Bee).IsInHive)
            {
                BeeHiveTransition stateToTransition = new BeeHiveTransition(Entity, (Entity as Bee).BeeHive.GetAccessNode(), false);
                StateMachine.ChangeCurrentState(stateToTransition);
                mCurrentCommand = -1;
            }
            else
            {
                MoveState moveState = new MoveState(Entity, mCommands[0].mTarget.GetAccessNode());
                StateMachine.ChangeCurrentState(moveState);
            }
        }
    }
    
    /// <summary>
    /// Update restores the previous state once the BeeDefend reports IsDone.
    /// </summary>
    public void Defend(MapEntity target)
    {
        StateMachine.ChangeCurrentState(new BeeDefend(Entity, target));
    }
}
