using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cycles a wasp through its command list, moving to each command's target in turn and wrapping
/// after the last one.
/// </summary>
class WaspGlobalState : BasicGlobalState
{
    public const float BEE_DEFEND_COOLDOWN = 0.5f;

    List<BeeCommand> mCommands;
    int mCurrentCommand;

    /// <summary>
    /// default constructor for extended use.
    /// </summary>
    public WaspGlobalState()
    {
        mCommands = new List<BeeCommand>();
        mCurrentCommand = 0;
    }

    /// <summary>
    /// Constructor for additional targets to be added.
    /// </summary>
    /// <param name="commands">The commands to run through.</param>
    public WaspGlobalState(List<BeeCommand> commands)
    {
        mCommands = commands;
        mCurrentCommand = 0;
    }

    /// <summary>
    /// use this constructor for the initial startup of the Hive Guard State.
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="state"></param>
    /// <param name="commands"></param>
    public WaspGlobalState(MapEntity entity, StateMachine state, List<BeeCommand> commands)
        : base(entity, state)
    {
        mCommands = commands;
        mCurrentCommand = 0;
    }

    /// <summary>
    /// called when the hive guard state is active.
    /// </summary>
    override public void Enter()
    {
        if (mCommands.Count <= 0)
        {
            // -1 means there are no commands, so Update and Attacking do nothing.
            mCurrentCommand = -1;
        }
        else if (mCommands[0].mTarget != null)
        {
            // Enter starts on command 0 directly, so the first advance in Update goes to command
            // 1.
            MoveState ms = new MoveState(Entity, mCommands[0].mTarget.CurrentNode);
            StateMachine.ChangeCurrentState(ms);
        }
    }

    /// <summary>
    /// This should be called every frame.
    /// </summary>
    /// <param name="elapsed"></param>
    override public void Update(float elapsed)
    {
        if (mCurrentCommand > -1)
        {
            // check current state.
            BasicState currentState = StateMachine.CurrentState;
            if (currentState == null || currentState.IsDone)
            {
                // increment the command...
                mCurrentCommand++;
                // Wraps the index. With 3 commands, index 3 becomes 0.
                while (mCurrentCommand >= mCommands.Count)
                {
                    mCurrentCommand -= mCommands.Count;
                }

                // A command with no target leaves the finished state in place, so the next frame
                // advances past it.
                if (mCommands[mCurrentCommand].mTarget != null)
                {
                    // move to the next command.
                    currentState = new MoveState(Entity, mCommands[mCurrentCommand].mTarget.CurrentNode);
                    StateMachine.ChangeCurrentState(currentState);
                }
            }
        }
    }

    /// <summary>
    /// Called when the hive guard state no longer the active state.
    /// </summary>
    override public void Exit()
    {
    }

    /// <summary>
    /// This is a public variable for the command list for this Global state.
    /// </summary>
    public List<BeeCommand> Commands
    {
        get
        {
            return mCommands;
        }
        set
        {
            mCommands = value;
        }
    }

    /// <summary>
    /// This value is true if the wasp is attacking, false otherwise.
    /// </summary>
    public bool Attacking
    {
        get
        {
            // The -1 check comes first so the list is never indexed with it.
            return mCurrentCommand > -1 && mCommands[mCurrentCommand].mType == BeeCommandTypes.ATTACK;
        }
    }

    /// <summary>
    /// go to the target and then attack it.
    /// </summary>
    /// <param name="target"></param>
    public void Attack(MapEntity target)
    {
        // Attack and Defend replace the current state directly. When that state finishes, Update
        // moves on to the next command.
        BeeAttack ba = new BeeAttack(Entity, target);
        StateMachine.ChangeCurrentState(ba);
    }

    /// <summary>
    /// go to the target and then defend it.
    /// </summary>
    /// <param name="target"></param>
    public void Defend(MapEntity target)
    {
        StateMachine.ChangeCurrentState(new BeeDefend(Entity, target));
    }
    
}
