/*
 * Puts a water source on the map: a map entity whose save data adds current and starting water
 * amounts and an entrance node, the neighbour one index lower in the same grid row. The water
 * amount drives a child object named Water, shown only while some water remains, and an optional
 * low-water alert. A click that wins selection focus pauses the game and fills the shared resource
 * dialog with this entity's values. The dialog's close and refill callbacks hide it again, and
 * refill also queues a command for the object tagged BeeKeeper.
 */
using System.Runtime.Serialization;
using UnityEngine;

public class Water : MapEntity
{
    protected WaterSaveData mWaterData;
    private Alert mLowWaterAlert;

    private MHGuiLoader mGuiObject;

    public Water()
    {
    }

    public override void Awake()
    {
        base.Awake();
        // Replaces the plain data made by base Awake; assigning it to mData too keeps base-class
        // properties and the Water properties on the same fields.
        mWaterData = new WaterSaveData();
        mData = mWaterData;
    }

    public void Start()
    {
        MHGUI.Skin = mData.mGuiSkin;
        mGuiObject = new MHGuiLoader("ResourceDialog", this);
        SetMinimapIconColor(new Color(0.0f, 1.0f, 0.0f));
    }

    protected override void SaveDataSet()
    {
        base.SaveDataSet();
        // mData was just replaced through the SaveData setter, so the typed alias must be
        // refreshed; data of another type leaves it null, which is logged and pauses the editor.
        mWaterData = mData as WaterSaveData;
        if (mWaterData == null)
        {
            Debug.LogError("[Water::SaveDataSet()][You have set improper data to a water, it can not be converted to FlowerSaveData or is null]", this);
            Debug.Break();
        }

        GameObject water = transform.FindChild("Water").gameObject;
        // Show the water child only while the loaded amount is above zero, as the WaterAmount
        // setter does.
        water.active = mWaterData.mWater > 0.0f;
    }

    public override GridNode GetAccessNode()
    {
        // The entrance is null until a node is set, while the entity sits in column zero, or after
        // its node is cleared; then the entity's own node is the access point.
        if (mWaterData.mEntranceNode == null)
        {
            return base.GetAccessNode();
        }
        else
        {
            return mWaterData.mEntranceNode;
        }
    }

    protected override void OnCurrentNodeChanged()
    {
        if (mData.mCurNode ==  null)
        {
            mWaterData.mEntranceNode = null;
        }
        else
        {
            Grid grid = GameObject.Find("Ground").GetComponent<Grid>();
            // Nodes are indexed row by row with Depth nodes per row. With Depth 10 and
            // GridPosition 23, x is 2 and y is 2, giving node 22; at GridPosition 20 x is -1 and
            // there is no entrance.
            int x = mWaterData.mCurNode.GridPosition % grid.Depth - 1;
            int y = mWaterData.mCurNode.GridPosition / grid.Depth;
            mWaterData.mEntranceNode = (x < 0) ? null : grid.GetNode(y * grid.Depth + x);
        }
    }

    public GUISkin Skin
    {
        get { return mWaterData.mGuiSkin; }
    }

    public float WaterAmount
    {
        get { return mWaterData.mWater; }
        set
        {
            mWaterData.mWater = value;
            if (mLowWaterAlert != null)
            {
                // The alert stays up while the amount is below 25, so raising it to 25 or more
                // clears it.
                mLowWaterAlert.ShowConstant = (mWaterData.mWater < 25.0f);
            }

            GameObject water = transform.FindChild("Water").gameObject;
            water.active = (value > 0.0f);
        }
    }

    public float StartWaterAmount
    {
        get { return mWaterData.mStartWater; }
        set { mWaterData.mStartWater = value; }
    }

    public WaterSaveData Data
    {
        get { return mWaterData; }
    }

    public Alert LowWaterAlert
    {
        get { return mLowWaterAlert; }
        set
        {
            mLowWaterAlert = value;
            if (mLowWaterAlert != null)
            {
                mLowWaterAlert.ShowConstant = (mWaterData.mWater < 25.0f);
            }
        }
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }

    public override void OnMouseUpAsButton()
    {
        // The dialog opens only if this entity could take the selection focus; otherwise the click
        // does nothing here.
        if (SelectionManager.GetInstance().TakeFocus(this))
        {
            base.OnMouseUpAsButton();

            ShowGui(true);
        }
    }

    public void ShowGui(bool visible)
    {
        if (visible)
        {
            // Opening pauses the game and makes selection modal; the false branch undoes both, so
            // every open must be followed by a close.
            InGame.PauseGame();

            MHGUI.Skin = mData.mGuiSkin;
            SelectionManager.GetInstance().Modal = true;

            MHGuiMenu baseMenu = null;
            if (mGuiObject.FindMenu("BaseMenu", ref baseMenu))
            {
                baseMenu.SetVisible(true, false);

                MHGuiMenuElement element = null;
                if (baseMenu.FindElement("ResourceBackground", ref element))
                {
                    element.Text = "Birdbath";
                }

                element = null;
                if (baseMenu.FindElement("ResourceGuageBorder1", ref element))
                {
                    element.Text = "Water:";
                }

                element = null;
                if (baseMenu.FindElement("ResourceGuageBar1", ref element))
                {
                    // The full bar is 237 units scaled to the screen, filled by the
                    // current-to-starting ratio: 50 of 100 water draws half of it.
                    element.Width = (mWaterData.mWater / mWaterData.mStartWater) * (237.0f * MHGUI.ScreenWidthRatio);
                }

                element = null;
                if (baseMenu.FindElement("ResourceGuageBorder2", ref element))
                {
                    element.SetVisible(false);
                }

                element = null;
                if (baseMenu.FindElement("ResourceGuageBar2", ref element))
                {
                    element.SetVisible(false);
                }

                element = null;
                if (baseMenu.FindElement("ResourceButton", ref element))
                {
                    element.Text = "Refill";
                }

            }
        }
        else
        {
            mGuiObject.SetVisible(false, true);

            SelectionManager.GetInstance().Release();
            SelectionManager.GetInstance().Modal = false;
            InGame.ResumeGame();
        }
    }

    public void OnCloseClicked(MHGuiMenuElement element)
    {
        ShowGui(false);
    }

    public void OnRefillClicked(MHGuiMenuElement element)
    {
        GameObject keeper = GameObject.FindGameObjectWithTag("BeeKeeper");
        if (keeper)
        {
            BeeKeeper b_keeper = keeper.GetComponent<BeeKeeper>();

            b_keeper.AddCommand(BeeKeeperCommandType.bkc_Refill_Water, this, GetAccessNode());
        }

        ShowGui(false);
    }
}

[System.Serializable]
public class WaterSaveData : MapEntitySaveData
{
    public float mWater;
    public float mStartWater;
    public GridNode mEntranceNode; // not saved: Water sets it again when its node is set

    public WaterSaveData()
    {
        mWater = 0.0f;
        mStartWater = 0.0f;
        mEntranceNode = null;
    }

    public WaterSaveData(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
        mWater = (float)info.GetValue("Water", typeof(float));
        mStartWater = (float)info.GetValue("StartWater", typeof(float));
        mEntranceNode = null;
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext ctxt)
    {
        base.GetObjectData(info, ctxt);
        info.AddValue("Water", mWater);
        info.AddValue("StartWater", mStartWater);
    }
}
