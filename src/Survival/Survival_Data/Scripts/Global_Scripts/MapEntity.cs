/*
 * Gives grid-based game objects a shared base: every setting lives in a MapEntitySaveData, and the
 * properties write through to the attached graphic's transform or renderer when one exists.
 * Changing the current node moves the entity between node entity lists, then calls a hook that
 * subclasses override. Each Update advances the state machine, an optional rise-from-below
 * animation and a queue of floating-text notifications shown half a second apart.
 * MapEntityPathInfo moves an entity along a PathFinding route at its velocity. The save data
 * serializes only value fields and recreates references such as the state machine and grid node as
 * empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;


public class MapEntity : MonoBehaviour
{
    private float mNextNotificationTime;
    private Queue<MapEntityNotification> mNotifications;

    /// <summary>
    /// Held by reference, so subclasses may keep a typed alias to the same object; the SaveData
    /// setter swaps it, and SaveDataSet must then rebind anything that depends on it.
    /// </summary>
    protected MapEntitySaveData mData;

    protected bool mIsAnimatingUp;
    private float mEndY;

    public MapEntity()
    {
    }

    public virtual void Awake()
    {
        mData = new MapEntitySaveData();
        mIsAnimatingUp = false;
        mEndY = 0.0f;
        mNextNotificationTime = 0.0f;
        mNotifications = new Queue<MapEntityNotification>();
    }

    public MapEntitySaveData SaveData
    {
        get { return mData; }
        set
        {
            mData = value;
            // Rebind the new data's state machine to this entity and reapply its position, scale
            // and rotation to the current graphic.
            SaveDataSet();
        }
    }

    protected virtual void SaveDataSet()
    {
        mData.InitStateMachine(this);
        ResetGraphicsTransforms();
    }

    public Vector3 Position
    {
        get { return mData.mPosition; }
        set
        {
            mData.mPosition = value;
            if (mData.mGraphic != null)
            {
                mData.mGraphic.transform.localPosition = mData.mPosition + mData.mOffset;
            }
        }
    }

    public void SetPositionAndNode(GridNode node)
    {
        // A null node is ignored, leaving the index, position and node unchanged.
        if (node == null)
        {
            return;
        }
        // The node is set last, so OnCurrentNodeChanged sees the index and position already
        // updated.
        mData.mGridNodeIndex = node.GridPosition;
        Position = node.WorldPosition;
        CurrentNode = node;
    }

    public Vector3 Offset
    {
        get { return mData.mOffset; }
        set
        {
            mData.mOffset = value;
            if (mData.mGraphic != null)
            {
                mData.mGraphic.transform.localPosition = mData.mPosition + mData.mOffset;
            }
        }
    }

    public Quaternion Rotation
    {
        get { return mData.mRotation; }
        set
        {
            mData.mRotation = value;
            if (mData.mGraphic != null)
            {
                mData.mGraphic.transform.rotation = mData.mRotation;
            }
        }
    }

    public Vector3 Scale
    {
        get { return mData.mScale; }
        set
        {
            mData.mScale = value;
            if (mData.mGraphic != null)
            {
                mData.mGraphic.transform.localScale = mData.mScale;
            }
        }
    }

    public float Alpha
    {
        get { return mData.mAlpha; }
        set { mData.mAlpha = value; }
    }

    public bool Visible
    {
        get { return mData.mVisible; }
        set
        {
            mData.mVisible = value;
            if (mData.mGraphic != null)
            {
                mData.mGraphic.renderer.enabled = mData.mVisible;
            }
        }
    }

    public void SetMinimapIconColor(Color color)
    {
        MeshRenderer[] renderers = this.gameObject.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer renderer in renderers)
        {
            if (renderer.name == "Minimap_Icon")
            {
                // Reading renderer.material gives each matching renderer its own material
                // instance, so the recolour does not change the shared material used by other
                // entities.
                renderer.material.color = color;
            }
        }
    }

    public virtual void Update()
    {
        mData.mStateMachine.Update(Time.deltaTime);

        if (mIsAnimatingUp)
        {
            // Rise at 80 units per second from -100 to the height saved by StartAnimateUp,
            // clamping there; a target of 20 takes 120 / 80 = 1.5 seconds.
            mData.mPosition.y += 80.0f * Time.deltaTime;
            if (mData.mPosition.y >= mEndY)
            {
                mData.mPosition.y = mEndY;
                mIsAnimatingUp = false;
            }
            // Writing the field alone does not move the graphic; going through the setter does.
            Position = mData.mPosition;
        }

        UpdateNotificationQueue(Time.deltaTime);
    }

    public virtual void OnMouseEnter() { }
    public virtual void OnMouseOver()  { }
    public virtual void OnMouseExit()  { }
    public virtual void OnMouseDown()  { }
    public virtual void OnMouseUp() { }
    public virtual void OnMouseUpAsButton() { }
    public virtual void OnMouseDrag()  { }

    public GameObject Graphic 
    {
        get { return mData.mGraphic; }
        set 
        {
            mData.mGraphic = value;
            ResetGraphicsTransforms();
        }
    }

    private void ResetGraphicsTransforms()
    {
        // Reapply stored values through the setters so a newly assigned graphic picks them up;
        // Alpha is only stored, never pushed to the graphic.
        Position = mData.mPosition;
        Scale = mData.mScale;
        Rotation = mData.mRotation;
        Alpha = mData.mAlpha;
    }

    public GUISkin GuiSkin
    {
        get { return mData.mGuiSkin; }
        set { mData.mGuiSkin = value; }
    }

    public void SetCurrentState(BasicState state)
    {
        if (state != null)
        {
            // The state is bound to this entity before the machine switches to it; null is passed
            // through as is.
            state.Entity = this;
        }
        mData.mStateMachine.ChangeCurrentState(state);
    }

    public void SetGlobalState(BasicGlobalState state)
    {
        if (state != null)
        {
            state.Entity = this;
        }
        mData.mStateMachine.ChangeGlobalState(state);
    }

    public Grid CurrentGrid
    {
        get { return mData.mCurGrid; }
        set { mData.mCurGrid = value; }
    }

    public GridNode CurrentNode
    {
        get { return mData.mCurNode; }
        set
        {
            // Leave the old node's list before joining the new one; assigning the same node
            // removes and re-adds it, and the hook still fires.
            if (mData.mCurNode != null)
            {
                mData.mCurNode.RemoveEntity(this);
            }

            mData.mCurNode = value;

            if (mData.mCurNode != null)
            {
                mData.mCurNode.AddEntity(this);
            }

            OnCurrentNodeChanged();
        }
    }

    public float Velocity
    {
        get { return mData.mVelocity; }
        set { mData.mVelocity = value; }
    }

    public virtual float GetCalculatedVelocity()
    {
        return mData.mVelocity;
    }

    /// <summary>
    /// Subclasses may return a different node for others to walk to; the base returns the node the
    /// entity stands on.
    /// </summary>
    public virtual GridNode GetAccessNode()
    {
        return mData.mCurNode;
    }

    protected virtual void OnCurrentNodeChanged()
    {
    }

    public void StartAnimateUp()
    {
        // A second call while rising is ignored, so the first saved target height is kept.
        if (mIsAnimatingUp)
        {
            return;
        }
        mIsAnimatingUp = true;
        // The current height becomes the target and the entity drops to -100, so Update brings it
        // back up to where it was.
        mEndY = mData.mPosition.y;
        mData.mPosition.y = -100.0f;
    }

    public void AddNotification(string text, Color color, AlertType image)
    {
        mNotifications.Enqueue(new MapEntityNotification(text, color, image));
        if (mNextNotificationTime <= 0.0f)
        {
            // A tiny positive delay arms an idle queue so the next Update shows the notification;
            // while items are pending the timer is already running and is left alone.
            mNextNotificationTime = 0.001f;
        }
    }

    private void UpdateNotificationQueue(float elapsed)
    {
        if (mNextNotificationTime > 0.0f)
        {
            mNextNotificationTime -= elapsed;
            // When the timer expires with an empty queue it stays at or below zero, and the queue
            // stays idle until AddNotification arms it again. Three notifications added together
            // appear on the next frame, then 0.5 and 1.0 seconds later.
            if (mNextNotificationTime <= 0.0f && mNotifications.Count > 0)
            {
                InGame game = Camera.main.GetComponent<InGame>();
                // AT_COUNT marks a notification without an alert image, which is shown as plain
                // floating text.
                if (mNotifications.Peek().mImage != AlertType.AT_COUNT)
                {
                    game.MakeFloatingTextWithAlert(mNotifications.Peek().mText, Position, mNotifications.Peek().mColor, mNotifications.Peek().mImage);
                }
                else
                {
                    game.MakeFloatingText(mNotifications.Peek().mText, Position, mNotifications.Peek().mColor);
                }
                mNotifications.Dequeue();

                mNextNotificationTime = 0.5f;
            }
        }
    }
}

// Quick struct to store a set of notification info.
public struct MapEntityNotification
{
    public String mText;
    public Color mColor;
    public AlertType mImage;

    public MapEntityNotification(String text, Color color, AlertType image)
    {
        mText = text;
        mColor = color;
        mImage = image;
    }
}

[Serializable]
public class MapEntityPathInfo : ISerializable
{
    private MapEntity mEntity;
    private PathFinding mPath;
    private GridNode mEndNode;
    private int mTargetNode;
    private bool mActive;
    private bool mStarted;
    private bool mFinished;

    private MapEntityPathInfo()
    {
        mEntity = null;
        mPath = null;
        mEndNode = null;
        mTargetNode = 0;
        mActive = false;
        mStarted = false;
        mFinished = true;
    }

    public MapEntityPathInfo(MapEntity entity, GridNode target)
    {
        mEntity = entity;
        mPath = null;
        mEndNode = target;
        mTargetNode = 0;
        mActive = false;
        mStarted = false;
        // A missing entity or target marks the route finished up front, so Start, Update and
        // Cancel then do nothing.
        mFinished = (mEntity == null || target == null);
    }

    public MapEntityPathInfo(SerializationInfo info, StreamingContext ctxt)
    {
        mEntity = (MapEntity)info.GetValue("Entity", typeof(MapEntity));
        mPath = (PathFinding)info.GetValue("Path", typeof(PathFinding));
        mEndNode = (GridNode)info.GetValue("EndNode", typeof(GridNode));
        mTargetNode = (int)info.GetValue("TargetNode", typeof(int));
        mActive = (bool)info.GetValue("Active", typeof(bool));
        mStarted = (bool)info.GetValue("Started", typeof(bool));
        mFinished = (bool)info.GetValue("Finished", typeof(bool));
    }

    public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
    {
        info.AddValue("Entity", mEntity, typeof(MapEntity));
        info.AddValue("Path", mPath);
        info.AddValue("EndNode", mEndNode);
        info.AddValue("TargetNode", mTargetNode);
        info.AddValue("Active", mActive);
        info.AddValue("Started", mStarted);
        info.AddValue("Finished", mFinished);
    }

    public bool Active
    {
        get { return mActive; }
        set { mActive = value; }
    }

    public bool Started { get { return mStarted; } }

    public void Start(bool active)
    {
        // A route starts only once; a finished or cancelled one cannot be restarted.
        if (mFinished || mStarted)
        {
            return;
        }
        Start(mEntity.CurrentNode, active);
    }

    public void Start(GridNode source, bool active)
    {
        if (mFinished || mStarted)
        {
            return;
        }

        // The path is built on the entity's own grid, so CurrentGrid must be set first;
        // mTargetNode indexes the resulting node list, starting at 0.
        mPath = new PathFinding(mEntity.CurrentGrid, source, mEndNode);
        mStarted = true;
        mActive = active;

        Vector3 heading = mPath.Path[mTargetNode].WorldPosition - mEntity.Position;
        heading.Normalize();
        // If the entity already stands on the first path node the heading is zero, and
        // LookRotation is skipped to keep the current facing.
        if (heading.magnitude > 0.0f) 
        {
            mEntity.Rotation = Quaternion.LookRotation(heading);
        }
    }

    public bool Finished { get { return mFinished; } }

    public void Update()
    {
        if (mActive == false || mFinished || !mStarted)
        {
            return;
        }
        // Distance allowed this frame: at velocity 80 and a 0.05-second frame that is 4 units,
        // which the loop spends across as many nodes as it reaches.
        float mileage = mEntity.GetCalculatedVelocity() * Time.deltaTime;

        while (mileage > 0.0f)
        {
            Vector3 distToTravel = mPath.Path[mTargetNode].WorldPosition - mEntity.Position;

            // Y is up and maintaned in sync with all movement of any objects (key for when bee swarms)
            distToTravel.y = 0.0f;

            Vector3 mileageToTravel = new Vector3(distToTravel.x, distToTravel.y, distToTravel.z);
            mileageToTravel.Normalize();
            mileageToTravel *= mileage;

            // Reaching the node: with 4 units to spend and the node 3 away, the entity snaps onto
            // it, the index advances and 1 unit remains for the next node.
            if (distToTravel.magnitude <= mileageToTravel.magnitude)
            {
                mileage -= distToTravel.magnitude;
                mEntity.Position = mPath.Path[mTargetNode].WorldPosition;
                mEntity.CurrentNode = mPath.Path[mTargetNode];

                ++mTargetNode;

                // Advance to the next node of the path
                if (mTargetNode >= mPath.Path.Count)
                {
                    // Passing the last node ends the route and drops any leftover distance.
                    mFinished = true;
                    mileage = 0.0f;
                }
                else
                {
                    // Rotate entity toward direction it is heading
                    Vector3 heading = mPath.Path[mTargetNode].WorldPosition - mEntity.Position;
                    heading.Normalize();
                    mEntity.Rotation = Quaternion.LookRotation(heading);
                }
            }
            else
            {
                mEntity.Position = mEntity.Position + mileageToTravel;
                // While still en route, the entity is already recorded on the node it is heading
                // for.
                mEntity.CurrentNode = mPath.Path[mTargetNode];
                mileage = 0.0f;
            }

            // keep y in sync so bees don't float up
            if (mEntity.tag == "Bee")
            {
                Vector3 temp = mEntity.Position;
                temp.y = 50.0f;
                mEntity.Position = temp;
            }
        }
    }

    public void Cancel(bool end_node, bool next_node)
    {
        if (mFinished || mEntity == null)
        {
            return;
        }
        // Snap to the destination, or to the node being approached if the route has started, or
        // else back onto the current node's centre, then release all references; later Cancel,
        // Start and Update calls return at once.
        if (end_node)
        {
            mEntity.SetPositionAndNode(mEndNode);
        }
        else if (next_node && mStarted)
        {
            mEntity.SetPositionAndNode(mPath.Path[mTargetNode]);
        }
        else
        {
            mEntity.Position = mEntity.CurrentNode.WorldPosition;
        }
        mEntity = null;
        mPath = null;
        mEndNode = null;
        mFinished = true;
    }

    /// <summary>
    /// Abandons the route without moving the entity, which stays wherever the last Update put it.
    /// </summary>
    public void Cancel()
    {
        if (mFinished || mEntity == null)
        {
            return;
        }
        mEntity = null;
        mPath = null;
        mEndNode = null;
        mFinished = true;
    }
}

[Serializable]
public class MapEntitySaveData : ISerializable
{
    public Vector3 mPosition;
    public Vector3 mOffset;
    public Quaternion mRotation;
    public Vector3 mScale;
    public float mAlpha;
    public bool mVisible;
    public int mGridNodeIndex;
    public GameObject mGraphic;
    public GUISkin mGuiSkin;
    public StateMachine mStateMachine;
    public Grid mCurGrid;
    public GridNode mCurNode;
    public float mVelocity;

    public MapEntitySaveData()
    {
        mPosition = new Vector3();
        mAlpha = 1.0f;
        mOffset = new Vector3();
        mRotation = new Quaternion();
        mScale = new Vector3(1, 1, 1);
        mVisible = true;
        mGridNodeIndex = 0;

        mVelocity = 80.0f;

        InitNonSavedVariables();
    }
    /// <summary>
    /// Position is not read back; the grid node index is, together with offset, rotation, scale,
    /// alpha, visibility and velocity.
    /// </summary>
    public MapEntitySaveData(SerializationInfo info, StreamingContext ctxt) 
    {
        mGridNodeIndex = (int)info.GetValue("GridNodeIndex", typeof (int));
        mOffset = (Vector3)(MyVector)info.GetValue("Offset", typeof (MyVector));
        mRotation = (Quaternion)(MyQuaternion)info.GetValue("Rotation", typeof (MyQuaternion));
        mScale = (Vector3)(MyVector)info.GetValue("Scale", typeof (MyVector));
        mAlpha = (float)info.GetValue("Alpha", typeof (float));
        mVisible = (bool)info.GetValue("Visible", typeof (bool));
        mVelocity = (float)info.GetValue("Velocity", typeof (float));

        InitNonSavedVariables();
    }
    /// <summary>
    /// Called from both constructors, including the base constructor of subclasses, so overrides
    /// run before the subclass constructor body; references are never serialized and start empty
    /// after a load.
    /// </summary>
    public virtual void InitNonSavedVariables()
    {
        mGraphic = null;
        mStateMachine = new StateMachine();
        mCurGrid = null;
        mCurNode = null;
    }
    public virtual void GetObjectData(SerializationInfo info, StreamingContext ctxt) 
    {
        info.AddValue("GridNodeIndex", mGridNodeIndex);
        info.AddValue("Offset", (MyVector)mOffset);
        info.AddValue("Rotation", (MyQuaternion)mRotation);
        info.AddValue("Scale", (MyVector)mScale);
        info.AddValue("Alpha", mAlpha);
        info.AddValue("Visible", mVisible);
        info.AddValue("Velocity", mVelocity);
    }
    public void InitStateMachine(MapEntity entity)
    {
        mStateMachine.Entity = entity;
    }
}
