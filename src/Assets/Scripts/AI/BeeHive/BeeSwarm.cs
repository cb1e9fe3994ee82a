using System;
using UnityEngine;

/// <summary>
/// causes the bees to scatter from the hive and randomly wander till they get cleared.
/// </summary>
public class BeeSwarm : BasicState
{
    /// <summary>
    /// Static rather than const, so changing it affects every swarm.
    /// </summary>
    public static float SWARM_TIME = 30.0f;
    private const float STALL_TIME = 5f;

    private MapEntityPathInfo mPath;
    private Hive mHomeHive;
    private bool mIsDieing;
    private Bee mLeader;
    private bool mIsLeader;
    private GridNode mPrevNode;

    private float mStallTime;
    private float mCurrentSwarmTime;
    private bool mWaitForBeeKeeper;

    /// <summary>
    /// Never called...
    /// </summary>
    private BeeSwarm()
    {
        Debug.LogError("[BeeScout::BeeScout()][The private constructor that should never be called has been called, FIX IT!!!]");
        Debug.Break();
        mPath = null;
        mHomeHive = null;
        mLeader = null;
        mIsLeader = false;
        mPrevNode = null;
    }

    /// <summary>
    /// Top swarm state for a bee without a raid order.
    /// </summary>
    /// <param name="entity">the bee that is the leader of the swarm</param>
    public BeeSwarm(MapEntity entity, Hive home)
        : base(entity)
    {
        mPath = null;
        mHomeHive = home;
        mLeader = null;
        mIsLeader = true;
        mPrevNode = null;
    }

    /// <summary>
    /// Bottom swarm state. the other bees that are swarming without a raid path.
    /// </summary>
    /// <param name="entity">this entity.</param>
    /// <param name="beeToFollow">the bee to follow.</param>
    public BeeSwarm(MapEntity entity, Hive home, Bee beeToFollow)
        : base(entity)
    {
        mPath = null;
        mHomeHive = home;
        mLeader = beeToFollow;
        mIsLeader = false;
        mPrevNode = null;
    }

    /// <summary>
    /// called when this becomes the active state.
    /// actual in enter random place state...
    /// </summary>
    override public void Enter()
    {
        // The leader picks random spots near the hive, and followers chase the leader's node.
        if (mIsLeader)
        {
            FindNextLocation();
        }
        else
        {
            FollowTheLeader();
        }

        if (Entity != null && Entity.gameObject != null)
        {
            // The default layer and normal scale make the swarming bee clickable. Exit moves it
            // back to the ignore-raycast layer.
            Entity.gameObject.layer = InGame.DEFAULT_LAYER;
            Entity.Scale = Bee.BEE_NORMAL_SCALE; // out of the hive, where the player can click it
        }

        mStallTime = 0.0f;
        mCurrentSwarmTime = 0.0f;
        mWaitForBeeKeeper = false;
    }

    /// <summary>
    /// called every frame to check if the state needs to change.
    /// </summary>
    /// <param name="elapsed"></param>
    override public void Update(float elapsed)
    {
        // After WaitForBeeKeeper the state stays frozen until BeeKeeperCollect marks it done.
        if (mIsDone || mWaitForBeeKeeper)
            return;

        mPath.Update();

        mCurrentSwarmTime += elapsed;

        // when swarming.
        if (mCurrentSwarmTime < SWARM_TIME)
        {
            // if leader
            if (mIsLeader)
            {
                // if reached.
                if (mPath.Finished)
                {
                    // wait till some time has passed
                    mStallTime += elapsed;
                    // The leader waits STALL_TIME at each spot before choosing the next one.
                    if (mStallTime >= STALL_TIME)
                    {
                        mStallTime = 0.0f;
                        FindNextLocation();
                    }
                }
            }
            else // not leader ~ found new random node to go to.
            {
                // Followers re-path only when the leader's node changes, not on every frame.
                if (mPrevNode != mLeader.CurrentNode)
                {
                    FollowTheLeader();
                }
            }
        }
        else // swarm time has finished...
        {
            // if is dieing and reached destination.
            if (mIsDieing)
            {
                if (mPath.Finished)
                {
                    mIsDone = true;
                    // die...
                    (Entity as Bee).KillBee();
                }
            }
            else // start dieing sequence
            {
                // Once SWARM_TIME is up, the bee flies to node 0 of its grid and leaves its hive's
                // roster. It is killed on arrival.
                mIsDieing = true;
                mPath.Cancel();
                mPath = new MapEntityPathInfo(Entity, Entity.CurrentGrid.GetNode(0));
                mPath.Start(true);
                if ((Entity as Bee).Type == BeeType.GUARD)
                {
                    mHomeHive.RemoveGuardBee(Entity as Bee);
                }
                else if ((Entity as Bee).Type == BeeType.WORKER)
                {
                    mHomeHive.RemoveWorkerBee(Entity as Bee);
                }
            }
        }
    }

    /// <summary>
    /// called when exiting the state.
    /// </summary>
    override public void Exit()
    {
        if (mPath.Finished == false)
        {
            mPath.Cancel();
        }

        if (Entity != null && Entity.gameObject != null)
        {
            Entity.gameObject.layer = InGame.IGNORE_RAYCAST_LAYER;
        }
    }

    public bool Finished
    {
        get
        {
            return mPath.Finished;
        }
    }

    /// <summary>
    /// cancel the state.
    /// </summary>
    /// <param name="snapEnd"></param>
    /// <param name="snapNext"></param>
    public void Cancel(bool snapEnd, bool snapNext)
    {
        mPath.Cancel();
    }

    /// <summary>
    /// pause the path...
    /// </summary>
    public void Pause()
    {
        mPath.Active = false;
    }

    /// <summary>
    /// resume the path...
    /// </summary>
    public void Resume()
    {
        mPath.Active = true;
    }

    /// <summary>
    /// start finding a location to go to.
    /// </summary>
    public void FindNextLocation()
    {
        GridNode current = mHomeHive.CurrentNode;
        // Random offset of up to ±320 on x and z around the hive, snapped to the nearest grid
        // node. For example, random values 0.25 and 0.75 give (+160, -160).
        current = mHomeHive.CurrentGrid.GetClosestNode(current.WorldPosition + new Vector3(320.0f - UnityEngine.Random.value * 640.0f, 0.0f, 320.0f - UnityEngine.Random.value * 640.0f));
        mPath = new MapEntityPathInfo(Entity, current);
        mPath.Start(true);
    }

    private void FollowTheLeader()
    {
        if (mPath != null && mPath.Started)
        {
            // Cancel the running path before replacing it.
            mPath.Cancel(false, true);
        }
        // Remember the node being chased so Update can tell when the leader moves.
        mPrevNode = mLeader.CurrentNode;
        mPath = new MapEntityPathInfo(Entity, mLeader.CurrentNode);
        mPath.Start(true);
    }

    /// <summary>
    /// place to be while the bee keeper doesnt know where the bee is...
    /// </summary>
    public void WaitForBeeKeeper()
    {
        mWaitForBeeKeeper = true;
        mIsDieing = false;
        // A waiting bee goes on the ignore-raycast layer so it can no longer be clicked.
        Entity.gameObject.layer = InGame.IGNORE_RAYCAST_LAYER;
        if (mPath.Finished == false)
        {
            mPath.Cancel();
        }
    }

    public void BeeKeeperCollect()
    {
        // Ends the state, and Update stops once mIsDone is set.
        mIsDone = true;
    }
}
