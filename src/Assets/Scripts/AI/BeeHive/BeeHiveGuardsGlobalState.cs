using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Global state that works through a queue of weakly held targets. Index 0 is always the current
/// target, and the home hive is queued last to bring the bee back.
/// </summary>
class BeeHiveGuardsGlobalState : BasicGlobalState
{
    public const int BEE_NORMAL_COLLIDER_RADIOUS = 30;
    public const int BEE_HIVE_GUARD_COLLIDER_RADIOUS = 120;

    Hive mHive;
    /// <summary>
    /// Weak references keep this list from holding destroyed targets alive. Every read checks
    /// IsAlive before it uses Target.
    /// </summary>
    List<WeakReference> mTargets;

    /// <summary>
    /// default constructor for extended use.
    /// </summary>
    public BeeHiveGuardsGlobalState()
    {
        mHive = null;
        mTargets = new List<WeakReference>();
    }

    /// <summary>
    /// Constructor for additional targets to be added.
    /// </summary>
    /// <param name="hive">The home hive.</param>
    public BeeHiveGuardsGlobalState( Hive hive )
    {
        mHive = hive;
        mTargets = new List<WeakReference>();
    }

    /// <summary>
    /// use this constructor for the initial startup of the Hive Guard State.
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="state"></param>
    /// <param name="hive"></param>
    public BeeHiveGuardsGlobalState( MapEntity entity, StateMachine state, Hive hive )
        : base( entity, state )
    {
        mHive = hive;
        mTargets = new List<WeakReference>();
    }

    /// <summary>
    /// called when the hive guard state is active.
    /// </summary>
    override public void Enter()
    {
        // Make the collider larger.
        Bee expBee = (Entity as Bee);
        SphereCollider beeCollider = expBee.GetComponent<SphereCollider>();
        // The guard radius is four times the normal one (120 against 30), so intruders are picked
        // up from further away. Exit puts it back.
        beeCollider.radius = BEE_HIVE_GUARD_COLLIDER_RADIOUS;
    }

    /// <summary>
    /// This should be called every frame.
    /// </summary>
    /// <param name="elapsed"></param>
    override public void Update(float elapsed)
    {
        if (mIsDone) return;

        BasicState currentState = StateMachine.CurrentState;
        // if this state is a move state
        if (currentState is MoveState)
        {
            // When a move finishes, the target at index 0 decides the next step: the hive means
            // fly in, anything else means attack. A target must be queued whenever a move or
            // transition finishes.
            if (currentState.IsDone)
            {
                // we have found a target, therefore we need to start the attack sequence on the target.
                // location may be wrong.
                MapEntity target = mTargets[0].Target as MapEntity;
                // if the target is a hive, then we have returned to the Hive our work is done. find something else to defend.
                if (mTargets[0].IsAlive)
                {
                    if (target is Hive)
                    {
                        // going_in is true, so the bee flies into the hive at the hive's own node.
                        BeeHiveTransition beeTransition = new BeeHiveTransition(Entity, target.CurrentNode, true);
                        StateMachine.ChangeCurrentState(beeTransition);
                    }
                    else
                    {
                        currentState = new BeeAttack(Entity, target);
                        Entity.SetCurrentState(currentState);
                    }
                }
                else
                {
                    // remove dead target and try for another target.
                    mTargets.RemoveAt(0);
                    NextTarget();
                }
            }
        }
        // if this state is a BeeHiveTransition state.
        else if (currentState is BeeHiveTransition)
        {
            if (currentState.IsDone)
            {
                MapEntity target = mTargets[0].Target as MapEntity;
                // if the target is a hive, then we are back at the hive and we should idle till next target.
                if (mTargets[0].IsAlive)
                {
                    if (target is Hive)
                    {
                        // Arriving inside consumes the hive entry, so the queue is empty while
                        // idling. AddTarget then starts the next search.
                        mTargets.RemoveAt(0);
                        currentState = new BeeIdleAtHiveState();
                        Entity.SetCurrentState(currentState);
                    }
                    else
                    {
                        // A finished outward transition comes here. NextTarget now sees IsInHive
                        // false and issues the move to the target.
                        NextTarget();
                    }
                }
                else
                {
                    // remove dead target and try for another target.
                    mTargets.RemoveAt(0);
                    NextTarget();
                }
            }
        }
        // if there is a current state running.
        else if (currentState != null)
        {
            // if state has finished, move to next target.
            if (currentState.IsDone)
            {
                // Any other finished state, such as an attack, completes the head target.
                mTargets.RemoveAt(0);
                NextTarget();
            }
        }
        // there is no current state so were done (must be at hive idle state), therefore start looking for next target.
        else
        {
            NextTarget();
        }
    }

    /// <summary>
    /// Called when the hive guard state no longer the active state.
    /// </summary>
    override public void Exit()
    {
        // We will save the target list since the hive guard hasn't been used yet.

        // Put the collider size back to normal.
        Bee expBee = (Entity as Bee);
        SphereCollider beeCollider = expBee.GetComponent<SphereCollider>();
        beeCollider.radius = BEE_NORMAL_COLLIDER_RADIOUS;
    }

    /// <summary>
    /// This function finds the next target to attack / guard. if no other target can be acquired the bee returns home.
    /// </summary>
    void NextTarget()
    {
        // remove current target.
        Entity.SetCurrentState(null);

        // this should be at the end of the list.
        for (int i = 0; i < mTargets.Count; i--, i++)
        {
            MapEntity target = mTargets[i].Target as MapEntity;

            // we found a target move to the next target state.
            if (mTargets[i].IsAlive)
            {
                // if we are in the hive, then we need to transition to not hive.
                Bee expBee = (Entity as Bee);
                // A bee inside the hive must fly out first. The move toward the target is issued
                // after that transition ends.
                if (expBee.IsInHive)
                {
                    BeeHiveTransition beeTransition = new BeeHiveTransition(Entity, expBee.BeeHive.GetAccessNode(), false);
                    Entity.SetCurrentState(beeTransition);
                }
                else
                {
                    MoveState moveTo = new MoveState(Entity, target.GetAccessNode());
                    Entity.SetCurrentState(moveTo);
                }
                // leave the sequence.
                return;
            }
            else
            {
                // else the target doesnt exist.  = remove from list.
                mTargets.RemoveAt(i);
            }
        }
         
        // With no live targets the bee heads home and queues the hive. It stays put only when it
        // is already at the hive node at full health.
        if (mTargets.Count <= 0)
        {
            // back at hive
            Bee expBee = (Entity as Bee);
            if ((mHive.CurrentNode != Entity.CurrentNode) || (expBee.Health < expBee.MaxHealth))
            {
                MoveState moveToHive = new MoveState(Entity, mHive.GetAccessNode());
                Entity.SetCurrentState(moveToHive);
                // The current state is already the MoveState here, so AddTarget does not call
                // NextTarget again.
                AddTarget(mHive);
            }
        }
    }

    /// <summary>
    /// This is used for adding targets to the hive guard global state.  Make sure thay are attackable.
    /// This is used to add wasps to the attack list.
    /// </summary>
    /// <param name="target"></param>
    public void AddTarget( MapEntity target )
    {
        mTargets.Add(new WeakReference(target));
        // An idle bee starts on the new target at once. A busy bee reaches it when its queue
        // advances.
        if (StateMachine.CurrentState is BeeIdleAtHiveState)
        {
            NextTarget();
        }
    }
}
