/*
 * Runs a wild animal's raid on a hive: walk to a node beside the hive, attack it, then walk back
 * to the starting node and be destroyed. Each Update it looks at the state machine's current state
 * and, when that state reports IsDone, swaps in the next phase's state. mCurrentAnimalState holds
 * the phase, and COUNT means there is no raid or the raid has finished. The hive's animal attack
 * alert is set in Enter and cleared when the retreat begins or when the animal is destroyed.
 */
using System;
using UnityEngine;

class WildAnimalGlobalState:BasicGlobalState
{
    private Hive mHiveToAttack;
    private WildAnimalState mCurrentAnimalState;
    private GridNode mStartingNode;
    
    public WildAnimalGlobalState()
    {
        mHiveToAttack = null;
    }
    
    public WildAnimalGlobalState(MapEntity entity, StateMachine state):
        base(entity, state)
    {
        mHiveToAttack = null;
        // COUNT makes Update return at once, so an animal built without a hive stays idle.
        mCurrentAnimalState = WildAnimalState.COUNT;
        // Every retreat walks back to the node the animal stood on when this state was built.
        mStartingNode = entity.CurrentNode;
    }
    
    public WildAnimalGlobalState(MapEntity entity, StateMachine state, Hive hiveToAttack):
        base(entity, state)
    {
        mHiveToAttack = hiveToAttack;
        mCurrentAnimalState = WildAnimalState.MOVE_TO_TARGET;
        mStartingNode = entity.CurrentNode;
    }
    
    public override void Enter ()
    {
        if(null == mHiveToAttack)
        {
            return;
        }
        mCurrentAnimalState = WildAnimalState.MOVE_TO_TARGET;
        // The move ends at the hive node's south-east neighbour, not on the hive node itself.
        MoveState moveState = new MoveState(Entity, mHiveToAttack.CurrentNode.GetFriend(GridFriendDir.SOUTH_EAST));
        StateMachine.ChangeCurrentState(moveState);
        mHiveToAttack.UpdateAnimalAttackAlert(Entity as WildAnimal);
    }
    
    public override void Update (float elapsed)
    {
        if(WildAnimalState.COUNT == mCurrentAnimalState)
        {
            return;
        }
        BasicState currentState = StateMachine.CurrentState;
        // If health drops to zero or below during the approach, the move is cancelled and the
        // animal heads home.
        if((WildAnimalState.MOVE_TO_TARGET == mCurrentAnimalState)
           && (currentState is MoveState)
           && (0 >= (Entity as WildAnimal).Health))
        {
            mCurrentAnimalState = WildAnimalState.RETREAT;
            (currentState as MoveState).Cancel(false, true);
            StateMachine.ChangeCurrentState(new MoveState(Entity, mStartingNode));
            // Re-read so the IsDone check below sees the new retreat move instead of the cancelled
            // one.
            currentState = StateMachine.CurrentState;
            mHiveToAttack.UpdateAnimalAttackAlert(null);
        }
        if(null != currentState
        && currentState.IsDone == true)
        {
            switch(mCurrentAnimalState)
            {
                case WildAnimalState.MOVE_TO_TARGET:
                    mCurrentAnimalState = WildAnimalState.ATTACK_HIVE;
                    StateMachine.ChangeCurrentState(new WildAnimalAttackState(Entity, mHiveToAttack));
                    break;
                case WildAnimalState.ATTACK_HIVE:
                    mCurrentAnimalState = WildAnimalState.RETREAT;
                    StateMachine.ChangeCurrentState(new MoveState(Entity, mStartingNode));
                    mHiveToAttack.UpdateAnimalAttackAlert(null);
                    break;
                case WildAnimalState.RETREAT:
                    // Only an animal whose health is at or below zero counts as defeated; one that
                    // retreats after a finished attack is not counted.
                    if (0 >= (Entity as WildAnimal).Health)
                    {
                        Metrics.GetInstance().IncrementMetricCount(GameStats.GS_NUM_ANIMALS_DEFEATED);
                    }
                    // The phase is set to COUNT before the destroy so that any later Update
                    // returns early.
                    mCurrentAnimalState = WildAnimalState.COUNT;
                    UnityEngine.Object.Destroy(Entity.gameObject);
                    mHiveToAttack.UpdateAnimalAttackAlert(null);
                    break;
                default:
                    break;
            }
        }
    }
    
    public override void Exit ()
    {
    }

    /// <summary>
    /// Forces the retreat phase from any phase. When the move home finishes, the RETREAT case in
    /// Update destroys the animal.
    /// </summary>
    public void Retreat()
    {
        mCurrentAnimalState = WildAnimalState.RETREAT;
        StateMachine.ChangeCurrentState(new MoveState(Entity, mStartingNode));
    }

    public bool IsRetreating()
    {
        return mCurrentAnimalState == WildAnimalState.RETREAT;
    }
}
