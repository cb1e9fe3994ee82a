/*
 * Runs a beekeeper through a first-in, first-out queue of orders. The AddCommand overloads enqueue
 * orders. Each Update first sends the keeper walking, with a MoveState, to the head order's target
 * access node or its fallback node. When that MoveState reports Finished, the head order becomes a
 * matching work state, gets its own animation and is dequeued. When the current state is done and
 * the queue is empty, a finished move parks the keeper facing 180 degrees with no state, and any
 * other finished job first walks the keeper to a nearby empty node. The query methods only look at
 * orders still waiting in the queue, never the one being worked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BeeKeeperGlobalState : BasicGlobalState
{
    Queue<BeeKeeperCommand> mCommands;
    /// <summary>
    /// Seconds left before the Idle animation is played; 0 means no switch is pending.
    /// </summary>
    private float mWaitForIdle;
    public BeeKeeperGlobalState()
        : base()
    {
        mCommands = new Queue<BeeKeeperCommand>();
        mWaitForIdle = 0.0f;
    }

    public BeeKeeperGlobalState( StateMachine state )
        : base( state )
    {
        mCommands = new Queue<BeeKeeperCommand>();
        mWaitForIdle = 0.0f;
    }

    public BeeKeeperGlobalState( MapEntity entity, StateMachine state )
        : base( entity, state )
    {
        mCommands = new Queue<BeeKeeperCommand>();
        mWaitForIdle = 0.0f;
    }

    /// <summary>
    /// Starts idle and turned to 180 degrees about y, the same facing used when the keeper parks
    /// after its last move.
    /// </summary>
    public override void Enter()
    {
        Entity.animation.CrossFade( "Idle" );
        Entity.Rotation = Quaternion.Euler( 0, 180.0f, 0 );
    }

    /// <summary>
    /// Counts down with Time.deltaTime rather than the elapsed value passed to Update, and
    /// crossfades to Idle only on the frame the timer crosses zero. For example, after parking sets
    /// it to 1.0, Idle plays about one second later unless a new order resets it to 0 first.
    /// </summary>
    private void UpdateIdle()
    {
        if( mWaitForIdle > 0 )
        {
            mWaitForIdle -= Time.deltaTime;
            if( mWaitForIdle <= 0.0f )
            {
                Entity.animation.CrossFade( "Idle" );
            }
        }
    }

    public override void Update( float elapsed )
    {
        UpdateIdle();

        // Nothing queued and no state running means the keeper is parked and there is nothing to
        // drive.
        if ( mCommands.Count <= 0 && StateMachine.CurrentState == null )
        {
            return;
        }

        BasicState state = StateMachine.CurrentState;
        // Work states are started only after the keeper has arrived, so the head order is acted on
        // only while its approach MoveState is current.
        if ( mCommands.Count > 0 && state != null && state is MoveState )
        {
            MoveState ms = state as MoveState;
            if ( mCommands.Count > 0 && ms != null )
            {
                // For a harass order on a wild animal the approach move is exited at once.
                // BeeKeeperHarassState does its own pathing and repaths whenever the animal
                // changes node.
                if ( mCommands.Peek().mType == BeeKeeperCommandType.bkc_Harass
                    && mCommands.Peek().mTarget is WildAnimal )
                {
                    ms.Exit();
                }

                if ( ms.Finished )
                {
                    if ( mCommands.Peek().mType == BeeKeeperCommandType.bkc_Harass )
                    {
                        Entity.animation.CrossFade( "Bear_Shoo" );
                    }
                    else if(mCommands.Peek().mType != BeeKeeperCommandType.bkc_Move)
                    {
                        Entity.animation.CrossFade("Working");
                    }

                    // Cancels any pending Idle switch so it cannot override the work animation
                    // just chosen.
                    mWaitForIdle = 0.0f;

                    // Each case builds its state from the head order, swaps it in, stores it in
                    // the local state for the check below, and dequeues last, because the cases
                    // read the order through Peek until then.
                    switch ( mCommands.Peek().mType )
                    {
                        case BeeKeeperCommandType.bkc_Hive_Upgrade:
                            Entity.transform.LookAt( mCommands.Peek().mTarget.transform );
                            // Only the product id is passed; the upgrade state looks up the
                            // HiveUpgradeProduct itself.
                            BeeKeeperUpgradeHiveState upgradeState = new BeeKeeperUpgradeHiveState( Entity, mCommands.Peek().mTarget as Hive, mCommands.Peek().mProductID );
                            StateMachine.ChangeCurrentState( upgradeState );
                            state = upgradeState;
                            mCommands.Dequeue();
                            break;

                        case BeeKeeperCommandType.bkc_Hive_Collect_Porp:
                        case BeeKeeperCommandType.bkc_Hive_Collect_Honey:
                        case BeeKeeperCommandType.bkc_Repair_Hive:
                        case BeeKeeperCommandType.bkc_Reinforce_Hive:
                            if((mCommands.Peek().mTarget as Hive).IsUnderAttack)
                            {
                                mIsDone = true;
                            }

                            Entity.transform.LookAt( mCommands.Peek().mTarget.transform );

                            // Collect, repair and reinforce orders share one state that is keyed
                            // by the order type. That state ends itself on its first update if the
                            // hive is under attack or invaded.
                            BeeKeeperHiveState hs = new BeeKeeperHiveState( Entity, mCommands.Peek().mTarget as Hive, mCommands.Peek().mType );
                            StateMachine.ChangeCurrentState( hs );
                            state = hs;
                            mCommands.Dequeue();
                            break;

                        case BeeKeeperCommandType.bkc_Hive_Clean:
                            Entity.transform.LookAt( mCommands.Peek().mTarget.transform );

                            BeeKeeperCleanHiveState ch = new BeeKeeperCleanHiveState( Entity, mCommands.Peek().mTarget as Hive );
                            StateMachine.ChangeCurrentState( ch );
                            state = ch;
                            mCommands.Dequeue();
                            break;
                        case BeeKeeperCommandType.bkc_Refill_Water:
                            Entity.transform.LookAt(mCommands.Peek().mTarget.transform);

                            BeeKeeperWaterRefillState watersh = new BeeKeeperWaterRefillState(Entity, mCommands.Peek().mTarget as Water);
                            StateMachine.ChangeCurrentState(watersh);
                            state = watersh;
                            mCommands.Dequeue();
                            break;

                        case BeeKeeperCommandType.bkc_Apply_Item_To_Hive:
                            Entity.transform.LookAt( mCommands.Peek().mTarget.transform );

                            BeeKeeperApplyItemState ai = new BeeKeeperApplyItemState( Entity, mCommands.Peek().mTarget as Hive, mCommands.Peek().mProductID );
                            StateMachine.ChangeCurrentState( ai );
                            state = ai;
                            mCommands.Dequeue();
                            break;

                        case BeeKeeperCommandType.bkc_Remove_Mite_Strip:
                            Entity.transform.LookAt( mCommands.Peek().mTarget.transform );

                            BeeKeeperRemoveMiteStripState rms = new BeeKeeperRemoveMiteStripState( Entity, mCommands.Peek().mTarget as Hive );
                            StateMachine.ChangeCurrentState( rms );
                            state = rms;
                            mCommands.Dequeue();
                            break;

                        // There is no LookAt here because the target may be moving; the product id
                        // lets the harass state take its duration from a product.
                        case BeeKeeperCommandType.bkc_Harass:
                            BeeKeeperHarassState bhs = new BeeKeeperHarassState( Entity, mCommands.Peek().mTarget, mCommands.Peek().mProductID );
                            StateMachine.ChangeCurrentState( bhs );
                            state = bhs;
                            mCommands.Dequeue();
                            break;

                        case BeeKeeperCommandType.bkc_Split_Hive_Gather:
                        case BeeKeeperCommandType.bkc_Split_Hive_Deliver:
                            // Gather and deliver share one state; the order type decides whether
                            // the listed bees are removed from the hive or added to it.
                            SplitHiveState shs = new SplitHiveState( Entity, mCommands.Peek().mType, mCommands.Peek().mTarget as Hive, mCommands.Peek().mBeesToTransfer );
                            StateMachine.ChangeCurrentState( shs );
                            state = shs;
                            mCommands.Dequeue();
                            break;

                        case BeeKeeperCommandType.bkc_Collect_Bee:
                            Entity.transform.LookAt( mCommands.Peek().mTarget.transform );

                            BeeKeeperCollect bc = new BeeKeeperCollect( Entity, mCommands.Peek().mTarget as Bee );
                            StateMachine.ChangeCurrentState( bc );
                            state = bc;
                            mCommands.Dequeue();
                            break;
                        // A plain move has no work to do on arrival. The heading marker is hidden
                        // once the keeper stands on the marker's own node.
                        case BeeKeeperCommandType.bkc_Move:
                        BeeKeeper bk = Entity as BeeKeeper;
                        if(bk != null)
                        {
                            if(bk.CurrentNode == bk.HeadingDot.CurrentNode)
                                bk.HeadingDot.renderer.enabled = false;
                        }
                                mCommands.Dequeue();
                                break;
                        default:
                        // Unhandled order types are dropped so they cannot block the queue.
                        mCommands.Dequeue();
                            break;
                    }
                }
            }
        }

        if(state == null || state.IsDone)
        {
            if ( mCommands.Count > 0 )
            {
                // An entity target takes priority over the fallback node, and the keeper walks to
                // the entity's access node rather than its own node.
                if ( mCommands.Peek().mTarget != null )
                {
                    mWaitForIdle = 0.0f;
                    Entity.animation.CrossFade( "Walking" );
                    state = new MoveState( Entity, mCommands.Peek().mTarget.GetAccessNode() );
                    StateMachine.ChangeCurrentState( state );
                }
                else if ( mCommands.Peek().mTargetNode != null )
                {
                    mWaitForIdle = 0.0f;
                    Entity.animation.CrossFade( "Walking" );
                    state = new MoveState( Entity, mCommands.Peek().mTargetNode );
                    StateMachine.ChangeCurrentState( state );
                }
            }
            else if( state != null && mCommands.Count <= 0)
            {
                // The last move is done and nothing is queued, so the keeper stands, turns to 180
                // degrees and clears its state. Idle follows after one second through UpdateIdle.
                if( state is MoveState )
                {
                    mWaitForIdle = 1.0f;
                    Entity.animation.CrossFade( "Standing" );
                    Entity.Rotation = Quaternion.Euler( 0, 180.0f, 0 );
                    StateMachine.ChangeCurrentState( null );
                }
                else
                {
                    // Any other finished state with an empty queue walks the keeper to the empty
                    // node closest to a point 64 units along +z. When that move finishes, the
                    // branch above parks the keeper.
                    mWaitForIdle = 0.0f;
                    Entity.animation.CrossFade( "Walking" );
                    state = new MoveState( Entity, Entity.CurrentGrid.GetClosestEmptyNode( Entity.Position + new Vector3( 0, 0, 64.0f ), Entity.CurrentNode ) );
                    StateMachine.ChangeCurrentState( state );
                }
            }
        }
    }

    public override void Exit()
    {
    }

    public void AddCommand( BeeKeeperCommandType type, MapEntity target, GridNode node )
    {
        BeeKeeperCommand command = new BeeKeeperCommand( target, type, node );
        mCommands.Enqueue( command );
    }

    /// <summary>
    /// The product id is used by the upgrade, apply-item and harass states, and by the queue
    /// queries below.
    /// </summary>
    public void AddCommand( BeeKeeperCommandType type, MapEntity target, GridNode node, int productID )
    {
        BeeKeeperCommand command = new BeeKeeperCommand( target, type, node, productID );
        mCommands.Enqueue( command );
    }

    /// <summary>
    /// The bee list is used only by the split-hive gather and deliver orders.
    /// </summary>
    public void AddCommand( BeeKeeperCommandType type, MapEntity target, GridNode node, List<Bee> bees )
    {
        BeeKeeperCommand command = new BeeKeeperCommand( target, type, node, bees );
        mCommands.Enqueue( command );
    }

    /// <summary>
    /// Counts waiting orders for this hive whose product id is 10 or 1, one per order. An order
    /// already dequeued and being worked is not counted.
    /// </summary>
    public int NumBeesForHive( Hive hive )
    {
        int count = 0;
        foreach( BeeKeeperCommand cmd in mCommands )
        {
            if( cmd.mTarget == hive && ( cmd.mProductID == 10 || cmd.mProductID == 1 ) )
            {
                ++count;
            }
        }
        return count;
    }

    /// <summary>
    /// Returns one entry per waiting order for this hive, in queue order. Id 10 gives WORKER, id 11
    /// gives GUARD, and other ids are skipped. For example, waiting ids 10, 11, 10 give WORKER,
    /// GUARD, WORKER.
    /// </summary>
    public List<BeeType> GetListBeesInContructionForHive( Hive hive )
    {
        List<BeeType> list = new List<BeeType>();
        foreach( BeeKeeperCommand cmd in mCommands )
        {
            if( cmd.mTarget == hive )
            {
                if( cmd.mProductID == 10 )
                {
                    list.Add( BeeType.WORKER );
                }
                else if( cmd.mProductID == 11 )
                {
                    list.Add( BeeType.GUARD );
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Returns true as soon as any waiting order for this hive has product id 9.
    /// </summary>
    public bool IsMakingQueen( Hive hive )
    {
        foreach( BeeKeeperCommand cmd in mCommands )
        {
            if( cmd.mTarget == hive && cmd.mProductID == 9 )
            {
                return true;
            }
        }
        return false;
    }
}
