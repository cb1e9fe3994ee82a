/*
 * Controls the player's bee keeper, turning UI clicks and item use into commands queued on the
 * BeeKeeperGlobalState that Awake installs. Hive actions take two steps: OnHiveClick sets
 * mWaitingForHive, HiveClicked captures the clicked hive, and a later handler queues a command for
 * mHiveClicked. Most handlers that queue or cancel clear both fields afterwards. Move raycasts the
 * mouse onto the object named "Ground" and queues a move to the nearest NORMAL grid node, placing
 * the RedDot marker there. Each accessor casts the global state directly, so a state of another
 * type throws; a null state queues nothing, and the query methods return empty defaults.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BeeKeeper : MapEntity
{
    /// <summary>
    /// Set by OnHiveClick; HiveClicked accepts a hive only while this is true.
    /// </summary>
    bool mWaitingForHive;
    /// <summary>
    /// The hive chosen for the pending action. Command handlers read it and then reset it to null.
    /// </summary>
    Hive mHiveClicked;

    public GUISkin mSkin;

    private HealthBar mProgress;

    private RedDot mRedDot;

    public override void Awake()
    {
        base.Awake();

        Graphic = gameObject;

        // Starts at a fixed world position with velocity 50.
        Position = new Vector3(-1000, 0, -700);
        mWaitingForHive = false;
        Velocity = 50.0f;
        // Every command and query method later reads this state back from the state machine by
        // cast.
        SetGlobalState(new BeeKeeperGlobalState(this, mData.mStateMachine));
        mProgress = GetComponentInChildren<HealthBar>();
    }

    public void Start()
    {
        // Start runs after every object's Awake, so the object named "RedDot" can be found here;
        // if it is missing, GetComponent throws. The Idle animation is slowed to a quarter speed.
        mRedDot = GameObject.Find("RedDot").GetComponent<RedDot>();
        foreach(AnimationState state in animation){
            if(state.name == "Idle")
            {
                    state.speed = 0.25f;
            }
        }
    }

    public override void Update()
    {
        base.Update();
    }


    public HealthBar Progress
    {
        get
        {
            return mProgress;
        }
    }


    public RedDot HeadingDot
    {
        get
        {
            return mRedDot;
        }
    }

    public void LateUpdate()
    {
    }

     public override void OnMouseUpAsButton()
     {
        if (SelectionManager.GetInstance().TakeFocus(this))
        {
            base.OnMouseUpAsButton();
            // Taking focus also flags the SelectionManager as waiting for an action.
            SelectionManager.GetInstance().WaitingForAction = true;

        }
     }

     public void OnResponse(SMEvent evt)
     {
         // The event is ignored; the target always comes from the current mouse position.
         Move();
     }

    void OnHiveClick()
    {
        mWaitingForHive = true;
    }

    void OnCleanHive()
    {
        BeeKeeperGlobalState state = (BeeKeeperGlobalState)mData.mStateMachine.GlobalState;

        // Queues a clean only when a hive was captured, but always clears the pending hive choice.
        if (state != null && mHiveClicked != null)
        {
            state.AddCommand(BeeKeeperCommandType.bkc_Hive_Clean, mHiveClicked, null);
        }

        mWaitingForHive = false;
        mHiveClicked = null;
    }

    public void GatherBeesToTransfer(Hive hive, List<Bee> bees)
    {
        BeeKeeperGlobalState state = (BeeKeeperGlobalState)mData.mStateMachine.GlobalState;

        if (state != null)
        {
            // Both split commands aim at the node south of the hive, so hive.CurrentNode must be
            // set.
            state.AddCommand(BeeKeeperCommandType.bkc_Split_Hive_Gather, hive, hive.CurrentNode.GetFriend(GridFriendDir.SOUTH), bees);
        }
    }

    public void DeliverBees(Hive hive, List<Bee> bees)
    {
        BeeKeeperGlobalState state = (BeeKeeperGlobalState)mData.mStateMachine.GlobalState;

        if (state != null)
        {
            state.AddCommand(BeeKeeperCommandType.bkc_Split_Hive_Deliver, hive, hive.CurrentNode.GetFriend(GridFriendDir.SOUTH), bees);
        }
    }

    public void RepairHive(Hive hive)
    {
        BeeKeeperGlobalState state = (BeeKeeperGlobalState)mData.mStateMachine.GlobalState;

        if (state != null)
        {
            state.AddCommand(BeeKeeperCommandType.bkc_Repair_Hive, hive, hive.CurrentNode.GetFriend(GridFriendDir.SOUTH));
        }
    }

    public void OnHandleItem(Product item, MapEntity target)
    {
        // Grid and node are refreshed from the InGame component on the main camera before any
        // command is queued.
        CurrentGrid = Camera.main.GetComponent<InGame>().CurrentGrid;
        CurrentNode = CurrentGrid.GetClosestNode(Position);

        BeeKeeperGlobalState state = (BeeKeeperGlobalState)mData.mStateMachine.GlobalState;
        if (state != null)
        {
            // Maps the product type to a command that carries the product ID. Other product types
            // queue nothing, but the selection is still released and the hive choice cleared.
            switch (item.TypeOfProduct)
            {
                case ProductType.PT_APPLICATION:
                    state.AddCommand(BeeKeeperCommandType.bkc_Apply_Item_To_Hive, target, null, item.ProductID); 
                break;
            case ProductType.PT_HIVE_UPGRADE:
                    state.AddCommand(BeeKeeperCommandType.bkc_Hive_Upgrade, target, null, item.ProductID);
                break;
            case ProductType.PT_ANIMAL_REPELLANT:
                    state.AddCommand(BeeKeeperCommandType.bkc_Harass, target, null, item.ProductID);
                break;
            }
                
        }
        SelectionManager.GetInstance().Release();
        mWaitingForHive = false;
        mHiveClicked = null;
    }

    void OnBackClick()
    {
       
    }

    void OnCollectPropolis()
    {
        BeeKeeperGlobalState state = (BeeKeeperGlobalState)mData.mStateMachine.GlobalState;

        if (state != null && mHiveClicked != null)
        {
            state.AddCommand(BeeKeeperCommandType.bkc_Hive_Collect_Porp, mHiveClicked, null);
        }

        mWaitingForHive = false;
        mHiveClicked = null;
    }

    public void OnLostFocus()
    {
        mWaitingForHive = false;
        mHiveClicked = null;
    }

    void OnRemoveMiteStrip()
    {
        CurrentGrid = Camera.main.GetComponent<InGame>().CurrentGrid;
        CurrentNode = CurrentGrid.GetClosestNode(Position);
        if (mHiveClicked != null)
        {
            // The pending hive choice is cleared inside AddCommand, not here. With no captured
            // hive, it is left as it was.
            AddCommand(BeeKeeperCommandType.bkc_Remove_Mite_Strip, mHiveClicked, mHiveClicked.CurrentNode.GetFriend(GridFriendDir.SOUTH));
        }
    }

    void OnReinforce()
    {
        CurrentGrid = Camera.main.GetComponent<InGame>().CurrentGrid;
        CurrentNode = CurrentGrid.GetClosestNode(Position);
        if (mHiveClicked != null)
        {
            AddCommand(BeeKeeperCommandType.bkc_Reinforce_Hive, mHiveClicked, mHiveClicked.CurrentNode.GetFriend(GridFriendDir.SOUTH));
        }
    }

    void Move()
    {
        // The grid is looked up lazily on the first move, and the current node then comes from the
        // keeper's position.
        if (CurrentGrid == null)
        {
            CurrentGrid = Camera.main.GetComponent<InGame>().CurrentGrid;
            CurrentNode = CurrentGrid.GetClosestNode(Position);
        }

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        MeshCollider meshCollider = GameObject.Find("Ground").GetComponent<MeshCollider>();

        // Only a hit within 1000 units on the ground's own mesh collider counts; clicks on other
        // objects are ignored.
        if (meshCollider.Raycast(ray, out hit, 1000f)) 
        {
            GridNode node = CurrentGrid.GetClosestNode(hit.point);

            BeeKeeperGlobalState state = (BeeKeeperGlobalState)mData.mStateMachine.GlobalState;
            // Only NORMAL nodes are accepted, and the red dot moves only when a move is actually
            // queued.
            if (state != null && node.Type == GridNodeType.NORMAL)
            {
                state.AddCommand(BeeKeeperCommandType.bkc_Move, null, node);
                mRedDot.SetPositionAndNode(node);
                mRedDot.renderer.enabled = true;
            }
        }
    }

    void CollectPropolis()
    {
    }

    void HiveClicked(SMEvent evt)
    {
        // Clicks are ignored unless a hive action is pending. A click on a non-hive keeps the wait
        // open.
        if (mWaitingForHive == false)
        {
            return;
        }

        mHiveClicked = evt.Target as Hive;

        if (mHiveClicked != null)
        {
            mWaitingForHive = false;
        }
    }

    /// <summary>
    /// Queues a command without a product ID and clears the pending hive state, even when no global
    /// state exists.
    /// </summary>
    public void AddCommand(BeeKeeperCommandType cmdType, MapEntity target, GridNode node)
    {
        BeeKeeperGlobalState state = (BeeKeeperGlobalState)mData.mStateMachine.GlobalState;
        if (state != null)
        {
            state.AddCommand(cmdType, target, node);
        }

        mWaitingForHive = false;
        mHiveClicked = null;
    }

    /// <summary>
    /// The query methods return 0, an empty list or false when there is no global state.
    /// </summary>
    public int NumBeesForHive(Hive hive)
    {
        BeeKeeperGlobalState state = (BeeKeeperGlobalState)mData.mStateMachine.GlobalState;
        if (state == null)
        {
            return 0;
        }

        return state.NumBeesForHive(hive);
    }

    public List<BeeType> GetListBeesInContructionForHive(Hive hive)
    {
        BeeKeeperGlobalState state = (BeeKeeperGlobalState)mData.mStateMachine.GlobalState;
        if (state == null)
        {
            return new List<BeeType>();
        }

        return state.GetListBeesInContructionForHive(hive);
    }

    public bool IsMakingQueen(Hive hive)
    {
        BeeKeeperGlobalState state = (BeeKeeperGlobalState)mData.mStateMachine.GlobalState;
        if (state == null)
        {
            return false;
        }

        return state.IsMakingQueen(hive);
    }
}
