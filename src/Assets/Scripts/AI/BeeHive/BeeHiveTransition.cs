using UnityEngine;

/// <summary>
/// The state for transitioning a bee in and out of a hive.
/// </summary>
public class BeeHiveTransition : BasicState
{
    /// <summary>
    /// Seconds for the whole tween. The tween ratio runs from 0 to 1 over this time.
    /// </summary>
    public const float TRANSITION_TIME = 0.5f; //0.5sec

    private bool mGoingIn;
    private GridNode mTargetNode;
    private float mCurTime;

    /// <summary>
    /// NEVER CALLED
    /// </summary>
    private BeeHiveTransition()
    {
        mCurTime = 0.0f;
        mTargetNode = null; 
        mGoingIn = false;
    }

    /// <summary>
    /// used by the person handling the state.
    /// </summary>
    /// <param name="target">Where the bee is going..</param>
    /// <param name="going_in">if true the bee is going into the hive. if false the bee is moving from inside the hive to outside the hive.</param>
    public BeeHiveTransition( GridNode target, bool going_in )
    {
        mCurTime = 0.0f;
        mTargetNode = target;
        mGoingIn = going_in;
    }

    /// <summary>
    /// used by classes other than the person handling the state.
    /// </summary>
    /// <param name="entity">this is who is acquiring the state.</param>
    /// <param name="target">where the bee is going.</param>
    /// <param name="going_in">if true the bee is going into the hive. if false the bee is moving from inside the hive to outside the hive.</param>
    public BeeHiveTransition( MapEntity entity, GridNode target, bool going_in )
        : base( entity )
    {
        mCurTime = 0.0f;
        mTargetNode = target;
        mGoingIn = going_in;
    }

    /**
    * Enter function, called when entering the sub-state.
    * sets the new world node of the bee to the node going in or out of the hive.
    **/
    override public void Enter()
    {
        Bee expBee = (Entity as Bee);
        // The bee counts as in the hive for the whole tween, in either direction. Update sets the
        // final value once the tween ends.
        expBee.IsInHive = true;
        // Turn the bee to face the destination node.
        expBee.Rotation = Quaternion.Euler(Quaternion.LookRotation(mTargetNode.WorldPosition - Entity.Position).eulerAngles);
    }

    /**
    * Update loop, is called once per frame, ammount of time since the last update is also provided.
    * tweens the bee from it's current position to the new node...
    **/
    override public void Update(float elapsed)
    {
        if (mIsDone) return;
        
        mCurTime += elapsed;

        if (mCurTime > TRANSITION_TIME)
        {
            // Clamp so the last frame lands exactly on ratio 1. For example, 0.45 s plus a 0.1 s
            // frame gives 0.5, not 0.55.
            mCurTime = TRANSITION_TIME;
        }
        
        float ratio = mCurTime / TRANSITION_TIME;
        // Starts from the entity's current node, which stays the same until Exit calls
        // SetPositionAndNode. At 0.25 s of 0.5 s the ratio is 0.5, so the bee is halfway.
        Vector3 temp = Utilities.Tween(Entity.CurrentNode.WorldPosition, mTargetNode.WorldPosition, ratio);
        Entity.Position = temp;
        
        if (mGoingIn)
        {
            // Going in shrinks the bee to the in-hive scale; coming out grows it back.
            temp = Utilities.Tween(Bee.BEE_NORMAL_SCALE, Bee.BEE_IN_HIVE_SCALE, ratio);
        }
        else
        {
            temp = Utilities.Tween(Bee.BEE_IN_HIVE_SCALE, Bee.BEE_NORMAL_SCALE, ratio);
        }
        Entity.Scale = temp;

        if (mCurTime >= TRANSITION_TIME)
        {
            Bee expBee = (Entity as Bee);
            expBee.IsInHive = mGoingIn;
            mIsDone = true;
        }
    }

    /// <LEGACY>
    /// this is not called, but needs to be called when the state is ending.
    /// This state cannot be interupted when doing either going in or out of the hive.  we have to finish that task first.
    /// </LEGACY>
    override public void Exit()
    {
        if (!mGoingIn)
        {
            Entity.Scale = Bee.BEE_NORMAL_SCALE;
        }
        else
        {
            Entity.Scale = Bee.BEE_IN_HIVE_SCALE;
        }

        // Only here does the node change; Update moves the position alone.
        Entity.SetPositionAndNode(mTargetNode);
    }
}
