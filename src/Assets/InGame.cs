/*
 * Runs one season of play; ResumeGame expects this component on the main camera. Awake resumes or
 * resets the World, Player, Tutorial and Metrics singletons, then fills the map from the
 * ScriptedLevels XML entry for the current year or from random seasonal rolls. Start builds the
 * GUIs, starts a quarter-second clock tick and pauses behind the season or tutorial menu. Each
 * frame, Update drives two buy-and-place flows: dragging a new hive, water or flower onto grid
 * nodes, or aiming a product at a hive or animal. It then advances construction and swarm rolls.
 * When the clock reaches the season length, the game saves and SeasonEnd loads.
 */
using UnityEngine;
using System.Xml;
using System;
using System.Collections.Generic;
using System.Globalization;

/**
* Game State Class
*/
class InGame : MonoBehaviour
{
    //class constants
    private const float ENABLE_OBJECT_PLACEMENT_DELAY = 0.5f;
    /// <summary>
    /// Overwritten in Awake with the product count from ProductManager. Being static, it is shared
    /// by every instance and keeps the last value written.
    /// </summary>
    public static int MAX_PRODUCTS = 6;
    /// <summary>
    /// Gap in world units between a floating text's right bound and the alert icon that
    /// MakeFloatingTextWithAlert places after it.
    /// </summary>
    private const float FLOATING_TEXT_ALERT_PADDING = 5.0f;
    /// <summary>
    /// Default season length. LoadScriptedWorld may replace it from a scripted season's Time
    /// attribute, except in the demo's first spring.
    /// </summary>
    public const float LEVEL_TIME = 600.0f;    // season time in seconds
    /// <summary>
    /// Static flag read when the scene loads. When it is set and World.Load succeeds, Awake loads
    /// the saved tutorial and player instead of resetting everything.
    /// </summary>
    public static bool ResumeClicked = false;
    /// <summary>
    /// Static flag that selects the demo rules. The first spring is then not the tutorial, keeps
    /// LEVEL_TIME and grants 10000 extra money in Start.
    /// </summary>
    public static bool DemoClicked = false;
    public static readonly int DEFAULT_LAYER = 0;
    /// <summary>
    /// Unity's built-in layer 2 is Ignore Raycast. Ghost entities sit there while placed and built,
    /// and return to DEFAULT_LAYER when construction finishes.
    /// </summary>
    public static readonly int IGNORE_RAYCAST_LAYER = 2;

    //Game Objects
    public GameObject mFlowerWildObject;
    public GameObject mCloverFlowerObject;
    public GameObject mTupeloFlowerObject;
    public GameObject mBluckwheatFlowerObject;
    public GameObject mHiveObject;
    public GameObject mWildHiveObject;
    public RenderTexture mMinimap;
    public GameObject mBeeWorkerObject;
    public GameObject mBeeGuardObject;
    public GameObject mBeeWildObject;
    public GameObject mWaspObject;
    public GUISkin mEntityGui2;
    public GUISkin mMiniMapSkin;
    public GUISkin mMenuSkin;
    public GameObject mBasicFloatingText;
    public GameObject mFogOfWarParticle;
    public GameObject mWaterTempObject;

    //Construction
    private List<ConstructionItem> mUnderConstruction;

    //GUI's
    public GameObject mHealthBarGraphic;
    public GameObject mProgressBarGraphic;
    public GameObject mAlertLowWaterGraphic;
    public GameObject mAlertPollinatedGraphic;
    public GameObject mAlertDeathGraphic;
    public GameObject mAlertHarvestGraphic;
    public GameObject mAlertAttackGraphic;
    public GameObject mAlertTooColdGraphic;
    public GameObject mAlertBeetleAttackGraphic;
    public GameObject mAlertMiteAttackGraphic;
    public GameObject mAlertSwarmIminiteGraphic;
    public GameObject mAlertSwarmInProgressGraphic;
    public GameObject mAlertBearAttackGraphic;
    public GameObject mAlertPossomAttackGraphic;
    public GameObject mAlertRaccoonAttackGraphic;
    public GameObject mHoneyJarGraphic;
    public GameObject mHoneyFillGraphic;
    public GameObject mAlertWorkerCreated;
    public GameObject mAlertGuardCreated;
    public GameObject mAlertQueenCreated;
    public GameObject mAlertHoneyCollected;
    public GameObject mAlertPropolisCollected;
    public GameObject mAlertSuperAdded;
    public GameObject mAlertSuperDuperAdded;
    public GameObject mAlertCollectNectar;
    public GameObject mAlertCollectPollen;
    public GameObject mAlertCollectWater;

    //Seasonal Textures
    public Texture mMapleSpringTexture;
    public Texture mMapleSummerTexture;
    public Texture mMapleFallTexture;
    public Texture mMapleWinterTexture;
    public Texture mPineSpringTexture;
    public Texture mPineSummerTexture;
    public Texture mPineFallTexture;
    public Texture mPineWinterTexture;
    public Texture mGroundSpringTexture;
    public Texture mGroundSummerTexture;
    public Texture mGroundFallTexture;
    public Texture mGroundWinterTexture;
    
    //Controls
    public float mSeasonTime;    // Seconds in a season to the nearest tenth of a second

    //Grid Stuff
    public Grid CurrentGrid { get { return mGrid; } }
    /// <summary>
    /// Grid taken from the Ground object in Awake. It is handed to every created entity as
    /// CurrentGrid and used for all node lookups.
    /// </summary>
    private Grid mGrid;

    //GUI's
    private MHGuiLoader mGuiTopLeft;
    private MHGuiLoader mGuiBottomRight;
    private MHGuiLoader mGuiSeasonal;

    // Controls the chance a hive will swarm
    public float HIVE_SWARM_MIN_INTERVAL = 10.0f;
    /// <summary>
    /// With the minimum above, this bounds the random interval in game seconds between swarm rolls;
    /// float Random.Range includes both ends.
    /// </summary>
    public float HIVE_SWARM_MAX_INTERVAL = 15.0f;
    /// <summary>
    /// Interval drawn for the current wait, compared against mSwarmTimer.
    /// </summary>
    public float mNextSwarmChance;
    /// <summary>
    /// Game seconds since the last swarm roll; it is reset to 0 after each roll and does not
    /// advance in winter.
    /// </summary>
    public float mSwarmTimer;

    //Entity Management
    private MapEntity mPlaceObject;
    /// <summary>
    /// True while a bought hive, water or flower follows the mouse. It is set half a second after
    /// BuildItem and cleared by PlaceObject or CancelPlaceObject.
    /// </summary>
    private bool mPlacingObject;
    /// <summary>
    /// True while the dragged entity carries the invalid tint, so the tint is written once when it
    /// turns on and once when it turns off.
    /// </summary>
    private bool mColorChanged;
    /// <summary>
    /// Color read from the dragged entity's first child renderer in BuildItem, used to untint it
    /// when the spot becomes valid again.
    /// </summary>
    private Color mOrigColor;

    /// <summary>
    /// Entity being dragged, with its remaining build time, total time, starting color and, once
    /// placed, its progress bar.
    /// </summary>
    ConstructionItem mCurrentConstructionItem;
    /// <summary>
    /// Product bought last. Both placement flows read it for targeting rules and for the refund on
    /// cancel.
    /// </summary>
    private Product mPlaceItem;
    /// <summary>
    /// True while a bought product is being aimed at a target; it is set by EnableItemPlacement
    /// after the delay started in FindItemTarget.
    /// </summary>
    private bool mPlacingItem;
    /// <summary>
    /// One GUI button serves as the product icon that follows the cursor and as the red X shown
    /// after a cancel.
    /// </summary>
    private MHButton mPlaceItemImage;
    /// <summary>
    /// Seconds left for the red X; Update counts it down only while it is above zero.
    /// </summary>
    private float mRedXTimer;

    //Additional GUI widgets
    private MHButton mMinimapButton;
    private MHButton mMinimapBorder;
    private MHButton mTooltip;

    //Options Menu
    Options mOptions;
    /// <summary>
    /// Read by OnGUI; only while it is true is the options menu drawn.
    /// </summary>
    private bool mShowOptions;

    // Clock hand stuff
    private bool mPauseClock;
    /// <summary>
    /// Set once the one-minute warning has played; Awake starts it true in the tutorial so the
    /// warning never plays there.
    /// </summary>
    private bool mWarningSounded;
    /// <summary>
    /// Game seconds elapsed this season, advanced only by RotateClockHand.
    /// </summary>
    private float mClockHandRotation;
    /// <summary>
    /// Tick length in seconds for RotateClockHand; Awake sets 0.25 before Start hands it to
    /// InvokeRepeating.
    /// </summary>
    private float mSeasonTimeIncrement;

    /// <summary>
    /// Runs before Start. The order matters: the world must be loaded or reset before
    /// LoadScriptedWorld reads its year and season, and mSeasonTimeIncrement must be set here
    /// because Start passes it to InvokeRepeating.
    /// </summary>
    public void Awake()
    {
        //Make sure we clear all resources before loading level
        if (mFlowerWildObject == null)
        {
            mFlowerWildObject = null;
        }
        if (mHiveObject == null)
        {
            mHiveObject = null;
        }
        if (mWildHiveObject == null)
        {
            mWildHiveObject = null;
        }
        if (mMiniMapSkin == null)
        {
            mMiniMapSkin = null;
        }
        if (mBeeWorkerObject == null)
        {
            mBeeWorkerObject = null;
        }
        if (mBeeGuardObject == null)
        {
            mBeeGuardObject = null;
        }
        if (mBeeWildObject == null)
        {
            mBeeWildObject = null;
        }
        if (mEntityGui2 == null)
        {
            mEntityGui2 = null;
        }
        if (mMenuSkin == null)
        {
            mMenuSkin = null;
        }
        if (mCloverFlowerObject == null)
        {
            mCloverFlowerObject = null;
        }
        if (mTupeloFlowerObject == null)
        {
            mTupeloFlowerObject = null;
        }
        if (mBluckwheatFlowerObject == null)
        {
            mBluckwheatFlowerObject = null;
        }
        if (mBasicFloatingText == null)
        {
            mBasicFloatingText = null;
        }
        if (mWaterTempObject == null)
        {
            mWaterTempObject = null;
        }
        if (mHealthBarGraphic == null)
        {
            mHealthBarGraphic = null;
        }
        if (mProgressBarGraphic == null)
        {
            mProgressBarGraphic = null;
        }
        if (mAlertLowWaterGraphic == null)
        {
            mAlertLowWaterGraphic = null;
        }
        if (mAlertPollinatedGraphic == null)
        {
            mAlertPollinatedGraphic = null;
        }
        if (mAlertDeathGraphic == null)
        {
            mAlertDeathGraphic = null;
        }
        if (mAlertHarvestGraphic == null)
        {
            mAlertHarvestGraphic = null;
        }
        if (mAlertAttackGraphic == null)
        {
            mAlertAttackGraphic = null;
        }
        if (mAlertTooColdGraphic == null)
        {
            mAlertTooColdGraphic = null;
        }
        if (mAlertBeetleAttackGraphic == null)
        {
            mAlertBeetleAttackGraphic = null;
        }
        if (mAlertMiteAttackGraphic == null)
        {
            mAlertMiteAttackGraphic = null;
        }
        if (mAlertSwarmIminiteGraphic == null)
        {
            mAlertSwarmIminiteGraphic = null;
        }
        if (mAlertSwarmInProgressGraphic == null)
        {
            mAlertSwarmInProgressGraphic = null;
        }
        if (mAlertBearAttackGraphic == null)
        {
            mAlertBearAttackGraphic = null;
        }
        if (mAlertPossomAttackGraphic == null)
        {
            mAlertPossomAttackGraphic = null;
        }
        if (mAlertRaccoonAttackGraphic == null)
        {
            mAlertRaccoonAttackGraphic = null;
        }
        if (mAlertHoneyCollected == null)
        {
            mAlertHoneyCollected = null;
        }
        if (mAlertPropolisCollected == null)
        {
            mAlertPropolisCollected = null;
        }
        if (mHoneyJarGraphic == null)
        {
            mHoneyJarGraphic = null;
        }
        if (mHoneyFillGraphic == null)
        {
            mHoneyFillGraphic = null;
        }
        if (mAlertWorkerCreated == null)
        {
            mAlertWorkerCreated = null;
        }
        if (mAlertGuardCreated == null)
        {
            mAlertGuardCreated = null;
        }
        if (mWaspObject == null)
        {
            mWaspObject = null;
        }
        if (mFogOfWarParticle == null)
        {
            mFogOfWarParticle = null;
        }
        if (mPlaceObject == null)
        {
            mPlaceObject = null;
        }
        if (mMinimap == null)
        {
            mMinimap = null;
        }
        if (mAlertQueenCreated == null)
        {
            mAlertQueenCreated = null;
        }
        if (mAlertSuperAdded == null)
        {
            mAlertSuperAdded = null;
        }
        if (mAlertSuperDuperAdded == null)
        {
            mAlertSuperDuperAdded = null;
        }
        if (mMapleSpringTexture == null)
        {
            mMapleSpringTexture = null;
        }
        if (mMapleSummerTexture == null)
        {
            mMapleSummerTexture = null;
        }
        if (mMapleFallTexture == null)
        {
            mMapleFallTexture = null;
        }
        if (mMapleWinterTexture == null)
        {
            mMapleWinterTexture = null;
        }
        if (mPineSpringTexture == null)
        {
            mPineSpringTexture = null;
        }
        if (mPineSummerTexture == null)
        {
            mPineSummerTexture = null;
        }
        if (mPineFallTexture == null)
        {
            mPineFallTexture = null;
        }
        if (mPineWinterTexture == null)
        {
            mPineWinterTexture = null;
        }
        if (mGroundSpringTexture == null)
        {
            mGroundSpringTexture = null;
        }
        if (mGroundSummerTexture == null)
        {
            mGroundSummerTexture = null;
        }
        if (mGroundFallTexture == null)
        {
            mGroundFallTexture = null;
        }
        if (mGroundWinterTexture == null)
        {
            mGroundWinterTexture = null;
        }
        if (mAlertCollectNectar == null)
        {
            mAlertCollectNectar = null;
        }
        if (mAlertCollectPollen == null)
        {
            mAlertCollectPollen = null;
        }
        if (mAlertCollectWater == null)
        {
            mAlertCollectWater = null;
        }

        // The scene object named Ground carries the Grid every placement and spawn uses; Update
        // and BuildItem look up its MeshCollider by the same name.
        GameObject g = GameObject.Find("Ground");
        mGrid = g.GetComponent<Grid>();

        //initialize resources
        MAX_PRODUCTS = ProductManager.Instance.NumberOfProducts;

        //initialize player and world state
        mPauseClock = false;
        // Resuming needs both the ResumeClicked flag and a successful World.Load; if loading
        // fails, control falls through to a fresh game. Metrics is neither loaded nor reset on the
        // resume path.
        if (ResumeClicked && World.GetInstance().Load())
        {
            Tutorial.GetInstance().Load();
            Player.GetInstance().Load();
        }
        else
        {
            // Fresh game: the world, metrics, tutorial and player are all reset, so nothing from
            // an earlier session survives.
            World.GetInstance().Reset();
            Metrics.GetInstance().Reset();
            Tutorial.GetInstance().Reset(true);
            Player.GetInstance().Reset();
        }

        //initialize clock        
        mSeasonTime = LEVEL_TIME;
        // The elapsed counter starts at 0 and the tick at a quarter second; the season length set
        // just above may still be replaced by LoadScriptedWorld.
        mClockHandRotation = 0;
        mSeasonTimeIncrement = .25f;

        //engage!!
        mWarningSounded = (!DemoClicked) && (World.GetInstance().Year == 1) && (World.GetInstance().CurrentSeason == Season.SPRING);        
        // The warning flag set just above is true only for the non-demo first spring, which is the
        // tutorial. Loading the world next places the bee keeper, map objects and scheduled spawns
        // for the current season.
        LoadScriptedWorld();
        // Music follows the season that was loaded or reset above.
        AudioManager.GetInstance().PlayMusic(World.GetInstance().CurrentSeason);

        //modal gui's
        MHGUI.Skin = mEntityGui2;
        
        // Both placement flows start idle; BuildItem replaces mOrigColor with the real material
        // color before any tint is undone.
        mPlacingObject = false;
        mColorChanged = false;
        mOrigColor = new Color();

        //IST - Used for construction
        mUnderConstruction = new List<ConstructionItem>();

        //GameOjbect BUYING 
        mPlacingItem = false;
        // The 50x50 image button ignores the mouse so it never blocks clicks while it follows the
        // cursor.
        mPlaceItemImage = MHGUI.Button("PlaceItemImage", new Rect(0, 0, 50, 50));
        mPlaceItemImage.MouseEnabled = false;
        mPlaceItemImage.Visible = false;

        //hi thar
        MHGUI.CurrenToolTip = string.Empty;
        // Depth 1000 is set before the tooltip button is created; Update reapplies a z depth of
        // 1000 each time it changes or moves the tooltip.
        MHGUI.Depth = 1000;
        mTooltip = MHGUI.Button("MHToolTip", new Rect(0.0f, 0.0f, 100.0f, 30.0f), "Hi Thar");
        mTooltip.SetStyle("Tooltip");
        mTooltip.MouseEnabled = false;
        mTooltip.Visible = false;
        mTooltip.SetTextPos(3, -3);

        //controls wild hive frequency
        mSwarmTimer = 0;
        // The first swarm roll comes after a random 10 to 15 game seconds; UpdateSwarmChance draws
        // a new interval after every roll.
        mNextSwarmChance = UnityEngine.Random.Range(HIVE_SWARM_MIN_INTERVAL, HIVE_SWARM_MAX_INTERVAL);

        
        //update selection
        SelectionManager.GetInstance().CompleteReset();

        //options
        mOptions = new Options();
        // Options gets this component so it can call back into it; ShowOptions decides when OnGUI
        // draws it.
        mOptions.Start(this);
        mShowOptions = false;

        // if summer swap the water particle
        if (World.GetInstance().CurrentSeason == Season.SUMMER)
        {
            // In summer, the grid object's child named Water1 is deactivated; if the object or the
            // child is missing, nothing changes.
            g = mGrid.gameObject;
            if (g != null)
            {
                Transform t = g.transform.FindChild("Water1");
                if (t != null)
                {
                    t.gameObject.active = false;
                }
            }
        }
    }

    /// <summary>
    /// Runs after Awake and ends with the game paused whenever the tutorial or season menu is
    /// found. OnSeasonalClosed and OnResumeClick restore time by calling UpdateGameSpeed.
    /// </summary>
    private void Start()
    {
        // set game speed
        Player.GetInstance().GameSpeed = 1.0f;
        // Speed is forced to 1 each time the scene starts; UpdateGameSpeed also sets the fixed
        // step to match.
        UpdateGameSpeed();
        // The clock tick uses the 0.25 s increment from Awake. Invoke timing follows
        // Time.timeScale, so the clock stops while paused and runs four times as fast at GameSpeed
        // 4.
        InvokeRepeating("RotateClockHand", mSeasonTimeIncrement, mSeasonTimeIncrement);

        // load guis
        MHGUI.Skin = mEntityGui2;
        // Three layouts are loaded by name: GameGui holds Clock, SeasonLabel and the resource
        // labels, GameGui2 holds the speed and shop buttons, and Seasonal holds the tutorial and
        // season menus. The lookups below and the Update*Display methods depend on these element
        // names.
        mGuiTopLeft = new MHGuiLoader("GameGui", this);
        mGuiTopLeft.SetChildVisible(true, false);

        mGuiBottomRight = new MHGuiLoader("GameGui2", this);
        mGuiBottomRight.SetChildVisible(true, false);

        mGuiSeasonal = new MHGuiLoader("Seasonal", this);
        
        // update the display for any initial propolis we have
        UpdatePropolisDisplay(Player.GetInstance().Propolis);

        // update the display for any initial royal jelly we have
        UpdateRoyalJellyDisplay(Player.GetInstance().RoyalJelly);

        // update money
        UpdateMoneyDisplay(Player.GetInstance().Money);
        
        // load scripted tutorial if new game
        MHGuiMenuElement elem = null;
        // The non-demo first spring is treated as the tutorial. The same three-part test appears
        // in Awake, OnShoppingButtonClicked and BuildMinimap, so changing the rule means changing
        // it in each place.
        if ((!DemoClicked) && (World.GetInstance().Year == 1) && (World.GetInstance().CurrentSeason == Season.SPRING))
        {
            
            //hide things so player focus's on the tutorial
            elem = null;
            // The clock, the speed buttons and the shop are hidden so only the tutorial remains;
            // each lookup is skipped quietly if the element does not exist.
            if (mGuiTopLeft.FindElement("Clock", ref elem))
            {
                elem.SetVisible(false);
            }

            elem = null;
            if (mGuiBottomRight.FindElement("GameSpeedNormal", ref elem))
            {
                elem.SetVisible(false);
            }

            elem = null;
            if (mGuiBottomRight.FindElement("GameSpeedFast", ref elem))
            {
                elem.SetVisible(false);
            }

            elem = null;
            if (mGuiBottomRight.FindElement("GameSpeedVeryFast", ref elem))
            {
                elem.SetVisible(false);
            }

            elem = null;
            if (mGuiBottomRight.FindElement("ShopButton", ref elem))
            {
                elem.SetVisible(false);
            }

            //what season is it this is
            if (mGuiTopLeft.FindElement("SeasonLabel", ref elem))
            {
                // The season label shows TUTORIAL, left-aligned, instead of a season name.
                elem.Text = "TUTORIAL";
                elem.Position = MHGuiAlignPosition.LEFT;
            }

            // The Tutorial menu is shown and time is frozen with timeScale 0 until something
            // restores the game speed.
            MHGuiMenu start = null;
            if (mGuiSeasonal.FindMenu("Tutorial", ref start))
            {
                start.SetVisible(true, false);
                InGame.PauseGame();
            }
        }
        else
        {
            // what season is it
            if (mGuiTopLeft.FindElement("SeasonLabel", ref elem))
            {
                elem.Text = World.GetInstance().CurrentSeason.ToString();
            }

            // The season menu is found by the enum's ToString, for example SUMMER, so the Seasonal
            // layout needs a menu with that exact name or the game starts unpaused.
            MHGuiMenu seasonBegin = null;
            if (mGuiSeasonal.FindMenu(World.GetInstance().CurrentSeason.ToString(), ref seasonBegin))
            {
                seasonBegin.SetVisible(true, false);
                InGame.PauseGame();
            }
        }

        // Built after the layouts so the minimap button is created in its own GUI depth band.
        BuildMinimap();
        
        //give the player more money if its the first level and first season and its the demo
        if ((DemoClicked) && (World.GetInstance().Year == 1) && (World.GetInstance().CurrentSeason == Season.SPRING))
        {
            // Demo players get 10000 extra money in their first spring. It is added to whatever
            // Player already holds, after a possible load, each time the scene starts in that
            // season.
            Player.GetInstance().Money += 10000;
        }

        // Textures are applied last, once the season is final.
        SetSeasonalTextures();
    }

    public bool PlacingObject
    {
        get { return mPlacingObject; }
        set { mPlacingObject = value; }
    }

    public bool PlacingItem
    {
        get { return mPlacingItem; }
        set { mPlacingItem = value; }
    }

    /// <summary>
    /// Stops RotateClockHand without touching timeScale, so the rest of the game keeps running.
    /// </summary>
    public bool PauseClock
    {
        get { return mPauseClock; }
        set { mPauseClock = value; }
    }

    /// <summary>
    /// Called every mSeasonTimeIncrement seconds of scaled time. Example: with mSeasonTime 600 and
    /// a 0.25 s tick, the first tick shows (int)(600 - 0.25) = 599, and the season ends after 2400
    /// ticks.
    /// </summary>
    private void RotateClockHand()
    {
        if (mPauseClock)
        {
            return;
        }

        mClockHandRotation += mSeasonTimeIncrement;
        UpdateClockDisplay((int)(mSeasonTime - mClockHandRotation));

        // if season has expired, finish the game
        if (mClockHandRotation >= mSeasonTime)
        {
            // The repeat is cancelled before saving and loading so no further tick runs during the
            // scene change; GameOver(true) saves the state, then SeasonEnd loads.
            CancelInvoke("RotateClockHand");
            GameOver(true);
            Application.LoadLevel("SeasonEnd");
        }
    }

    /// <summary>
    /// Elapsed season time in game seconds, the same value the clock subtracts from mSeasonTime; it
    /// does not advance while PauseClock is set.
    /// </summary>
    public float TimePassed()
    {
        return mClockHandRotation;
    }

    // initialize the world with scripted levels
    private void LoadScriptedWorld()
    {
        // create bee keeper
        BeeKeeper keeper = GameObject.FindGameObjectWithTag("BeeKeeper").GetComponent<BeeKeeper>();
        // The bee keeper is found by tag and placed on the node at flat index 4 * Depth + 6.
        if (keeper != null)
        {
            keeper.CurrentGrid = mGrid;
            keeper.SetPositionAndNode(mGrid.GetNode(4 * mGrid.Depth + 6));
        }
        else
        {
            Debug.LogError("Cannot find bee keeper!!");
        }
        

        // load scripted levels xml
        XmlDocument doc = new XmlDocument();
        // The level script is the TextAsset ScriptedLevels under Resources, parsed whole into an
        // XmlDocument.
        TextAsset text = Resources.Load("ScriptedLevels") as TextAsset;
        string xml = text.text;
        doc.LoadXml(xml);
        
        // select the season from the scripted levels
        string xPath = "descendant::Year[@num='" + World.GetInstance().Year + "']";
        // Finds the first Year element anywhere in the document whose num attribute equals the
        // current year, such as num='2'. If none matches, the branch below builds the season from
        // random rolls and returns without reading further.
        XmlNode node = doc.SelectSingleNode(xPath);
        if (node == null)
        {
            // load a random level for the season
            mSeasonTime = LEVEL_TIME;
            float chance = 0.0f;
            int createNum = 0;
            // The three spawners are found by scene object name; every spawn below passes a delay
            // in seconds and a type string that is handed on as it is.
            CritterSpawner mites = GameObject.Find("MiteSpawner").GetComponent<CritterSpawner>();
            WaspSpawner wasps = GameObject.Find("WaspSpawner").GetComponent<WaspSpawner>();
            WildAnimalSpawner animals = GameObject.Find("WildAnimalSpawner").GetComponent<WildAnimalSpawner>();

            switch (World.GetInstance().CurrentSeason)
            {
                case Season.SPRING:
                    // create flowers
                    createNum = UnityEngine.Random.Range(5, 10);
                    // Spring clover: integer Random.Range excludes its maximum, so 5 to 9 flowers.
                    // Each gets up to 100 random tries on x 0-35, z 0-25 for an existing NORMAL
                    // node, and a flower whose tries run out is skipped.
                    for (int i = 0; i < createNum; i++)
                    {
                        int retry = 0;
                        int x = 0;
                        int z = 0;
                        GridNode node1 = null;
                        do
                        {
                            ++retry;
                            x = UnityEngine.Random.Range(0, 36);
                            z = UnityEngine.Random.Range(0, 26);
                            // Flat node index built as x * Depth + z, the layout this whole branch
                            // uses.
                            node1 = mGrid.GetNode((x * mGrid.Depth) + z);
                        } while (retry < 100 && (node1 == null || node1.Type != GridNodeType.NORMAL));

                        // we cannot find a spot for the flower
                        if (retry >= 100)
                        {
                            continue;
                        }                         

                        chance = UnityEngine.Random.value;
                        // Loop indices 0 and 1 always make NORMAL flowers, and later ones are
                        // NORMAL on a 50% roll, YOUNG otherwise. The indices count attempts, so a
                        // skipped index loses its guarantee.
                        Flower flower1 = CreateFlower(new FlowerSaveData(), FlowerType.CLOVER, (i < 2 || chance >= 0.50f) ? FlowerState.NORMAL : FlowerState.YOUNG);
                        flower1.SetPositionAndNode(node1);
                        // Only NORMAL flowers start with 500 nectar and 500 pollen; YOUNG ones
                        // start empty.
                        flower1.Nector = (flower1.State == FlowerState.NORMAL) ? 500 : 0; //random high amount
                        flower1.Pollen = (flower1.State == FlowerState.NORMAL) ? 500 : 0; //random high amount
                        // Per flower: position, stock, mark the node occupied, register with
                        // World, then start the rise animation; the scripted loaders follow the
                        // same sequence.
                        node1.Occupied(flower1);
                        World.GetInstance().AddFlower(flower1);
                        flower1.StartAnimateUp();
                    }


                    // spawn evil stuff
                    chance = UnityEngine.Random.value;
                    
                    // no wild animals or 1 wild animal in 15 minutes                    
                    if (chance > 0.30f)
                    {
                        // Spring animals: a first roll above 0.30 (70%) schedules one type 0 spawn
                        // at 180 s. Between 0.05 and 0.30, a second roll picks three type 1 spawns
                        // at 170, 180 and 180 s, or a single one at 180 s. At 0.05 or below,
                        // nothing is scheduled.
                        animals.ScheduledSpawn(180.0f, "0");
                    }
                    else if(chance > 0.05f)
                    {
                        //or one raccoon 2/3 and one possom and one bear 1/3 in 15 minutes
                        chance = UnityEngine.Random.value;
                        if (chance > 0.50f)
                        {
                            animals.ScheduledSpawn(170.0f, "1");
                            animals.ScheduledSpawn(180.0f, "1");
                            animals.ScheduledSpawn(180.0f, "1");
                        }
                        else
                        {
                            animals.ScheduledSpawn(180.0f, "1");
                        }
                    }
                    
                    // beetle larvae 2-5 times
                    createNum = UnityEngine.Random.Range(2, 5);
                    // Random.Range(2, 5) yields 2 to 4 type 0 critter spawns, 100 s apart from 120
                    // s: 120, 220 and 320 for three.
                    for (int i = 0; i < createNum; i++)
                    {
                        mites.ScheduledSpawn(120 + (100 * i), "0");
                    }

                    //1-2 wild hives
                    createNum = UnityEngine.Random.Range(1, 3);                    
                    // Random.Range(1, 3) gives one or two wild hives.
                    for (int i = 0; i < createNum; i++)
                    {
                        int retry = 0;
                        int x = 0;
                        int z = 0;
                        GridNode node1 = null;
                        float tempDist = 0.0f;
                        Hive closestHive = null;
                        do
                        {
                            ++retry;
                            // Wild hives search x 20-71, z 15-52 and also reject spots closer than
                            // 128 units to the nearest good hive.
                            x = UnityEngine.Random.Range(20, 72);
                            z = UnityEngine.Random.Range(15, 53);
                            node1 = mGrid.GetNode((x * mGrid.Depth) + z);
                            closestHive = (node1 != null) ? World.GetInstance().GetClosestGoodHive(node1.WorldPosition) : null;
                            // With no good hive the distance is float.MaxValue, which always
                            // passes the 128 test.
                            tempDist = (closestHive != null) ? Vector3.Distance(closestHive.Position, node1.WorldPosition) : float.MaxValue;
                        } while (retry < 100 && (node1 == null || node1.Type != GridNodeType.NORMAL || tempDist < 128.0f));
                        
                        // we cannot find a spot for the hive
                        if (retry >= 100)
                        {
                            continue;
                        }                         

                        closestHive = CreateWildHive(new HiveSaveData(), HiveType.ht_WildHive);
                        closestHive.SetPositionAndNode(node1);
                        node1.Occupied(closestHive);
                        // 165 degrees about Y is the facing given to every hive placed in this
                        // class.
                        closestHive.Rotation = Quaternion.Euler(0.0f, 165.0f, 0.0f);
                        World.GetInstance().AddHive(closestHive);
                        closestHive.StartAnimateUp();

                        // Wild hives get an EvilHiveGlobalState built from their own save-data
                        // state machine, as scripted wild hives do in CreateHive.
                        closestHive.SetGlobalState(new EvilHiveGlobalState(closestHive, closestHive.SaveData.mStateMachine));
                    }
                    
                    break;

                case Season.SUMMER:
                    // create flowers
                    //3-10 clover flowers - only one can have bees
                    createNum = UnityEngine.Random.Range(3, 10);
                    // Summer clover: Range(3, 10) gives 3 to 9, placed and stocked the same way as
                    // in spring.
                    for (int i = 0; i < createNum; i++)
                    {
                        int retry = 0;
                        int x = 0;
                        int z = 0;
                        GridNode node1 = null;
                        do
                        {
                            ++retry;
                            x = UnityEngine.Random.Range(0, 36);
                            z = UnityEngine.Random.Range(0, 26);
                            node1 = mGrid.GetNode((x * mGrid.Depth) + z);
                        } while (retry < 100 && (node1 == null || node1.Type != GridNodeType.NORMAL));

                        // we cannot find a spot for the flower
                        if (retry >= 100)
                        {
                            continue;
                        }                         

                        chance = UnityEngine.Random.value;
                        Flower flower1 = CreateFlower(new FlowerSaveData(), FlowerType.CLOVER, (i < 2 || chance >= 0.50f) ? FlowerState.NORMAL : FlowerState.YOUNG);
                        flower1.SetPositionAndNode(node1);                        
                        flower1.Nector = (flower1.State == FlowerState.NORMAL) ? 500 : 0; //random high amount
                        flower1.Pollen = (flower1.State == FlowerState.NORMAL) ? 500 : 0; //random high amount
                        node1.Occupied(flower1);
                        World.GetInstance().AddFlower(flower1);
                        flower1.StartAnimateUp();
                    }

                    // 3-5 blackberry, coneflower, dandelion, or goldenrod - only one can have bees
                    createNum = UnityEngine.Random.Range(3, 5);
                    for (int i = 0; i < createNum; i++)
                    {
                        int retry = 0;
                        int x = 0;
                        int z = 0;
                        GridNode node1 = null;
                        do
                        {
                            ++retry;
                            // Buckwheat flowers, Range(3, 5) so 3 or 4, are searched in the middle
                            // band x 18-43, z 13-38 with the same 100-try limit.
                            x = UnityEngine.Random.Range(18, 44);
                            z = UnityEngine.Random.Range(13, 39);
                            node1 = mGrid.GetNode((x * mGrid.Depth) + z);
                        } while (retry < 100 && (node1 == null || node1.Type != GridNodeType.NORMAL));

                        // we cannot find a spot for the flower
                        if (retry >= 100)
                        {
                            continue;
                        }                         

                        chance = UnityEngine.Random.value;
                        // The same first-two-indices rule and 500 stock apply to buckwheat.
                        Flower flower1 = CreateFlower(new FlowerSaveData(), FlowerType.BUCKWHEAT, (i < 2 || chance >= 0.50f) ? FlowerState.NORMAL : FlowerState.YOUNG);
                        flower1.SetPositionAndNode(node1);                        
                        flower1.Nector = (flower1.State == FlowerState.NORMAL) ? 500 : 0; //random high amount
                        flower1.Pollen = (flower1.State == FlowerState.NORMAL) ? 500 : 0; //random high amount
                        node1.Occupied(flower1);
                        World.GetInstance().AddFlower(flower1);
                        flower1.StartAnimateUp();
                    }
            
                    // spawn evil stuff
                    chance = UnityEngine.Random.value;

                    //no wild animals or 1 raccoon - 3/8 and possum - 3/8 and 1 bear - 2/8  in 15 minutes
                    if (chance > 0.25f)
                    {
                        // Summer animals: above 0.25, one type 2 spawn at 180 s; otherwise, the
                        // same three-or-one type 1 choice as spring. No summer outcome leaves
                        // animals unscheduled.
                        animals.ScheduledSpawn(180.0f, "2");
                    }
                    else
                    {
                        chance = UnityEngine.Random.value;
                        if (chance > 0.50f)
                        {
                            animals.ScheduledSpawn(170.0f, "1");
                            animals.ScheduledSpawn(180.0f, "1");
                            animals.ScheduledSpawn(180.0f, "1");
                        }
                        else
                        {
                            animals.ScheduledSpawn(180.0f, "1");
                        }
                    }

                    // beetle larvae 2-5 times
                    createNum = UnityEngine.Random.Range(2, 5);
                    for (int i = 0; i < createNum; i++)
                    {
                        // The same 2 to 4 type 0 critter spawns as spring, from 120 s in 100 s
                        // steps.
                        mites.ScheduledSpawn(120 + (100 * i), "0");
                    }

                    // wasp 2-7 times
                    createNum = UnityEngine.Random.Range(2, 7);
                    for (int i = 0; i < createNum; i++)
                    {
                        // Range(2, 7) gives 2 to 6 wasps, starting at 50 s and 75 s apart: 50,
                        // 125, 200 and so on.
                        wasps.ScheduledSpawn(50 + (75 * i), "0");
                    }
                    
                    break;

                case Season.FALL:
                    // create flowers
                    //5-10 tastmedas - only one can have bees
                    createNum = UnityEngine.Random.Range(5, 10);
                    // Fall starts with 5 to 9 clover in the same corner area as spring.
                    for (int i = 0; i < createNum; i++)
                    {
                        int retry = 0;
                        int x = 0;
                        int z = 0;
                        GridNode node1 = null;
                        do
                        {
                            ++retry;
                            x = UnityEngine.Random.Range(0, 36);
                            z = UnityEngine.Random.Range(0, 26);
                            node1 = mGrid.GetNode((x * mGrid.Depth) + z);
                        } while (retry < 100 && (node1 == null || node1.Type != GridNodeType.NORMAL));

                        // we cannot find a spot for the flower
                        if (retry >= 100)
                        {
                            continue;
                        } 

                        chance = UnityEngine.Random.value;
                        Flower flower1 = CreateFlower(new FlowerSaveData(), FlowerType.CLOVER, (i < 2 || chance >= 0.50f) ? FlowerState.NORMAL : FlowerState.YOUNG);
                        flower1.SetPositionAndNode(node1);                        
                        flower1.Nector = (flower1.State == FlowerState.NORMAL) ? 500 : 0; //random high amount
                        flower1.Pollen = (flower1.State == FlowerState.NORMAL) ? 500 : 0; //random high amount
                        node1.Occupied(flower1);
                        World.GetInstance().AddFlower(flower1);
                        flower1.StartAnimateUp();
                    }

                    // 2-5 tupelos - only one can have bees
                    createNum = UnityEngine.Random.Range(2, 5);
                    for (int i = 0; i < createNum; i++)
                    {
                        int retry = 0;
                        int x = 0;
                        int z = 0;
                        GridNode node1 = null;
                        do
                        {
                            ++retry;
                            // Tupelos, 2 to 4, are searched in x 36-74, z 26-47.
                            x = UnityEngine.Random.Range(36, 75);
                            z = UnityEngine.Random.Range(26, 48);
                            node1 = mGrid.GetNode((x * mGrid.Depth) + z);
                        } while (retry < 100 && (node1 == null || node1.Type != GridNodeType.NORMAL));

                        // we cannot find a spot for the flower
                        if (retry >= 100)
                        {
                            continue;
                        } 

                        chance = UnityEngine.Random.value;
                        Flower flower1 = CreateFlower(new FlowerSaveData(), FlowerType.TUPELO, (i < 2 || chance >= 0.50f) ? FlowerState.NORMAL : FlowerState.YOUNG);
                        flower1.SetPositionAndNode(node1);                        
                        flower1.Nector = (flower1.State == FlowerState.NORMAL) ? 500 : 0; //random high amount
                        flower1.Pollen = (flower1.State == FlowerState.NORMAL) ? 500 : 0; //random high amount
                        node1.Occupied(flower1);
                        World.GetInstance().AddFlower(flower1);
                        flower1.StartAnimateUp();
                    }

                    // spawn evil stuff
                    chance = UnityEngine.Random.value;

                    // no wild animals or 1 raccoons 4/10 or 1 possom 3/10 or 1 bear 3/10 in 15 minutes
                    if (chance > 0.60f)
                    {
                        // Fall animals: above 0.60, one type 0 spawn; between 0.35 and 0.60, the
                        // three-or-one type 1 choice; at 0.35 or below, nothing.
                        animals.ScheduledSpawn(180.0f, "0");
                    }
                    else if(chance > 0.35f)
                    {
                        chance = UnityEngine.Random.value;
                        if (chance > 0.50f)
                        {
                            animals.ScheduledSpawn(170.0f, "1");
                            animals.ScheduledSpawn(180.0f, "1");
                            animals.ScheduledSpawn(180.0f, "1");
                        }
                        else
                        {
                            animals.ScheduledSpawn(180.0f, "1");
                        }
                    }

                    // 50% chance of adult beetles 1-2 times about 100 seconds apart
                    chance = UnityEngine.Random.value;
                    // Half the time, one or two type 1 critter spawns at 150 s and 250 s.
                    if (chance > 0.50f)
                    {
                        createNum = UnityEngine.Random.Range(1, 3);
                        for (int i = 0; i < createNum; i++)
                        {
                            mites.ScheduledSpawn(150 + (100 * i), "1");
                        }
                    }   

                    break;

                case Season.WINTER:
                    // no flowers

                    // spawn evil stuff
                    chance = UnityEngine.Random.value;
                    
                    // no wild animals or 1 raccoon 3/10 or 1 possom and 1 bear 4/10 in 15 minutes
                    if (chance > 0.70f)
                    {
                        // Winter creates no flowers. Above 0.70, one type 2 spawn; between 0.45
                        // and 0.70, the three-or-one type 1 choice; otherwise, no animals.
                        animals.ScheduledSpawn(180.0f, "2");
                    }
                    else if (chance > 0.45f)
                    {
                        chance = UnityEngine.Random.value;
                        if (chance > 0.50f)
                        {
                            animals.ScheduledSpawn(170.0f, "1");
                            animals.ScheduledSpawn(180.0f, "1");
                            animals.ScheduledSpawn(180.0f, "1");
                        }
                        else
                        {
                            animals.ScheduledSpawn(180.0f, "1");
                        }
                    }
                    
                    // beetle adult once for every 2 good hives the Player has
                    createNum = World.GetInstance().GetNumGoodHives() / 2;
                    // Integer division: 5 good hives give 2 type 1 critter spawns, and 1 good hive
                    // gives none; all are scheduled at 150 s.
                    for (int i = 0; i < createNum; i++)
                    {
                        mites.ScheduledSpawn(150.0f, "1");
                    }
                    
                    break;
            }

            // The random branch ends here, so the weather setup below runs only for scripted
            // years.
            return;
        }
        
        // load the scripted season
        xPath = "descendant::" + World.GetInstance().CurrentSeason.ToString().ToLower();
        // The season element is the lower-cased enum name, such as summer, searched anywhere under
        // the Year element.
        XmlNode seasonNode = node.SelectSingleNode(xPath);

        // get the season length
        if (seasonNode.Attributes["Time"] != null)
        {
            // The Time attribute replaces the season length, except in the demo's first spring,
            // which keeps LEVEL_TIME. Without the attribute, mSeasonTime stays at LEVEL_TIME.
            if ((DemoClicked) && (World.GetInstance().Year == 1) && (World.GetInstance().CurrentSeason == Season.SPRING))
            {
                mSeasonTime = LEVEL_TIME;
            }
            else
            {
                // Parsing with the invariant culture makes a dot the decimal mark on every system
                // locale.
                mSeasonTime = float.Parse(seasonNode.Attributes["Time"].Value, CultureInfo.InvariantCulture);
            }
        }

        // get the weather trends
        XmlNode weatherNode = node.SelectSingleNode("descendant::Trend");
        // Year-wide trends come from the first Trend element under the Year, passed as water, wind
        // and temperature floats.
        World.GetInstance().WorldWeather.SetYearTrend(float.Parse(weatherNode.Attributes["Water"].Value, CultureInfo.InvariantCulture), 
                                                      float.Parse(weatherNode.Attributes["Wind"].Value, CultureInfo.InvariantCulture), 
                                                      float.Parse(weatherNode.Attributes["Temp"].Value, CultureInfo.InvariantCulture));
        weatherNode = node.SelectSingleNode("descendant::Enum");
        // The Enum element's Water and Temp are integers cast straight to the trend enums.
        World.GetInstance().WorldWeather.WaterTrend = (WeatherWaterTrend)int.Parse(weatherNode.Attributes["Water"].Value);
        World.GetInstance().WorldWeather.TempTrend = (WeatherTempTrend)int.Parse(weatherNode.Attributes["Temp"].Value);

        // get the season min and max weather
        weatherNode = seasonNode.SelectSingleNode("descendant::Min");
        // Season ranges come from the Min and Max elements under the season element, in the same
        // water, wind, temperature order.
        World.GetInstance().WorldWeather.SetSeasonMin(float.Parse(weatherNode.Attributes["Water"].Value, CultureInfo.InvariantCulture), 
                                                      float.Parse(weatherNode.Attributes["Wind"].Value, CultureInfo.InvariantCulture), 
                                                      float.Parse(weatherNode.Attributes["Temp"].Value, CultureInfo.InvariantCulture));
        weatherNode = seasonNode.SelectSingleNode("descendant::Max");
        World.GetInstance().WorldWeather.SetSeasonMax(float.Parse(weatherNode.Attributes["Water"].Value, CultureInfo.InvariantCulture), 
                                                      float.Parse(weatherNode.Attributes["Wind"].Value, CultureInfo.InvariantCulture), 
                                                      float.Parse(weatherNode.Attributes["Temp"].Value, CultureInfo.InvariantCulture));

        // InitWeather runs after the trends and both ranges are set; Update then advances the
        // weather each frame.
        World.GetInstance().WorldWeather.InitWeather();

        // load the season objects
        XmlNode objectsNode = seasonNode.SelectSingleNode("descendant::Objects");
        // Each child of Objects becomes an entity by element name; comments and unknown elements
        // fall through LoadMapEntity's switch.
        foreach (XmlNode seasonObject in objectsNode.ChildNodes)
        {
            LoadMapEntity(seasonObject);
        }

        // load the season events
        XmlNode eventNode = seasonNode.SelectSingleNode("descendant::Events");
        // Each child of Events schedules one spawn; the order of the children does not matter
        // because each carries its own time.
        foreach (XmlNode seasonEvent in eventNode.ChildNodes)
        {
            LoadEvent(seasonEvent);
        }
    }

    /// <summary>
    /// Dispatches one Objects child by element name to the XML-driven creator; the names Hive,
    /// Flower and Water are case-sensitive and anything else is skipped.
    /// </summary>
    private void LoadMapEntity(XmlNode node)
    {
        // find the type of object
        switch (node.Name)
        {
            case "Hive":
                CreateHive(node);
                break;

            case "Flower":
                CreateFlower(node);
                break;

            case "Water":
                CreateWater(node);
                break;
        }
    }

    /// <summary>
    /// Schedules one Events child on the spawner found by scene object name. Time is parsed as
    /// invariant-culture seconds. Animal and Critter pass their Type attribute through, and Wasp
    /// passes an empty string.
    /// </summary>
    private void LoadEvent(XmlNode node)
    {
        switch (node.Name)
        {
            case "Animal":
                GameObject go = GameObject.Find("WildAnimalSpawner");
                WildAnimalSpawner animalSpawner = go.GetComponent<WildAnimalSpawner>();
                animalSpawner.ScheduledSpawn(float.Parse(node.Attributes["Time"].Value, CultureInfo.InvariantCulture),
                    node.Attributes["Type"].Value);
                break;

            case "Wasp":
                go = GameObject.Find("WaspSpawner");
                WaspSpawner waspSpawnder = go.GetComponent<WaspSpawner>();
                waspSpawnder.ScheduledSpawn(float.Parse(node.Attributes["Time"].Value, CultureInfo.InvariantCulture),
                    string.Empty);
                break;

            case "Critter":
                go = GameObject.Find("MiteSpawner");
                CritterSpawner mites = go.GetComponent<CritterSpawner>();
                mites.ScheduledSpawn(float.Parse(node.Attributes["Time"].Value, CultureInfo.InvariantCulture),
                    node.Attributes["Type"].Value);
                break;
        }
    }

    // create a hive
    private void CreateHive(XmlNode node)
    {
        Hive hive = null;
        // Type is an integer cast to HiveType. The player type gets the full alert set from
        // CreateHive, and any other value becomes a wild hive.
        HiveType type = (HiveType)int.Parse(node.Attributes["Type"].Value);

        // is this the players hive 
        if (type == HiveType.ht_Player)
        {
            // The 1 keeps the alert bubbles at their base z offset of 25.
            hive = CreateHive(new HiveSaveData(), type, 1);
        }
        else // evil hive 
        {
            hive = CreateWildHive(new HiveSaveData(), type);
        }
        
        // set the position
        int z = 0;
        int x = 0;
        
        // Here the flat index is NodeZ * Depth + NodeX; with Depth 80, NodeZ 3 and NodeX 7 give
        // 247.
        z = int.Parse(node.Attributes["NodeZ"].Value)*mGrid.Depth;
        x = int.Parse(node.Attributes["NodeX"].Value);

        // SetPositionAndNode fills CurrentNode, which is then marked occupied by the hive.
        hive.SetPositionAndNode(mGrid.GetNode(z+x));
        hive.CurrentNode.Occupied(hive);
        hive.Rotation = Quaternion.Euler(0.0f, 165.0f, 0.0f);
        World.GetInstance().AddHive(hive);
        hive.StartAnimateUp();

        // create bees for a players hive
        if (type == HiveType.ht_Player)
        {
            // create worker bees
            int bees = int.Parse(node.Attributes["Workers"].Value);
            // Player hives read the Workers, Guards and Queens counts; int.Parse requires all
            // three attributes.
            CreateBees(hive, bees, BeeType.WORKER);

            // create guard bees
            bees = int.Parse(node.Attributes["Guards"].Value);
            CreateBees(hive, bees, BeeType.GUARD);

            // create queen bees
            bees = int.Parse(node.Attributes["Queens"].Value);
            CreateBees(hive, bees, BeeType.QUEEN_REGULAR);
        }
        else
        {
            // set the hive state to have wild bees attack
            hive.SetGlobalState(new EvilHiveGlobalState(hive, hive.SaveData.mStateMachine));
        }
    }

    /// <summary>
    /// Creates numberToCreate bees of one type for a hive, registers each with the hive and places
    /// it on the hive's node with the rise animation. Types other than worker, guard and regular
    /// queen create nothing.
    /// </summary>
    private void CreateBees(Hive hive, int numberToCreate, BeeType type)
    {
        Bee bee = null;
        for (int i = 0; i < numberToCreate; i++)
        {
            switch (type)
            {
                case BeeType.WORKER:
                    bee = CreateBeeWorker(new BeeSaveData(), hive);
                    hive.AddWorkerBee(bee);
                    // A new BeeGlobalState with one FACTORY command at this hive replaces the
                    // equivalent one CreateBeeWorker already set.
                    List<BeeCommand> beeCommands = new List<BeeCommand>();
                    beeCommands.Add(new BeeCommand(hive, BeeCommandTypes.FACTORY));
                    BeeGlobalState commandState = new BeeGlobalState(beeCommands);
                    bee.SetGlobalState(commandState);
                    break;

                case BeeType.GUARD:
                    bee = CreateBeeGuard(new BeeSaveData(), hive);
                    hive.AddGuardBee(bee);
                    break;

                case BeeType.QUEEN_REGULAR:
                    // Queens come from CreateBeeQueen, which uses no prefab and sets no hive link,
                    // and are added with AddQueenBee.
                    bee = CreateBeeQueen(new BeeSaveData(), BeeType.QUEEN_REGULAR);
                    hive.AddQueenBee(bee);
                    break;
            }

            // A null from a creator leaves bee unchanged, so only successfully created bees reach
            // positioning.
            if (bee != null)
            {
                if(type != BeeType.QUEEN_REGULAR)
                {
                    // Workers and guards get a solid SphereCollider; queens skip this step because
                    // their object is built bare.
                    bee.GetComponent<SphereCollider>().isTrigger = false;
                }
                bee.SetPositionAndNode(hive.CurrentNode);
                bee.StartAnimateUp();
            }
        }
    }

    // create a flower
    private void CreateFlower(XmlNode node)
    {
        // Builds a scripted flower. Type and State are integer enum casts, and Nectar and Pollen
        // are invariant-culture floats.
        Flower flower = null;
        FlowerType type = (FlowerType)int.Parse(node.Attributes["Type"].Value);
        FlowerState state = (FlowerState)int.Parse(node.Attributes["State"].Value);

        flower = CreateFlower(new FlowerSaveData(), type, state);

        // set the position
        int z = 0;
        int x = 0;

        // The same NodeZ * Depth + NodeX index as scripted hives.
        z = int.Parse(node.Attributes["NodeZ"].Value)*mGrid.Depth;
        x = int.Parse(node.Attributes["NodeX"].Value);

        flower.SetPositionAndNode(mGrid.GetNode(z + x));
        flower.Type = type;
        flower.Nector = float.Parse(node.Attributes["Nectar"].Value, CultureInfo.InvariantCulture);
        flower.Pollen = float.Parse(node.Attributes["Pollen"].Value, CultureInfo.InvariantCulture);
        flower.CurrentNode.Occupied(flower);
        flower.State = state;
        World.GetInstance().AddFlower(flower);
        flower.StartAnimateUp();
    }

    // create a water source
    private void CreateWater(XmlNode node)
    {
        // get position
        int z = 0;
        int x = 0;

        // Water uses the same NodeZ * Depth + NodeX index.
        z = int.Parse(node.Attributes["NodeZ"].Value)*mGrid.Depth;
        x = int.Parse(node.Attributes["NodeX"].Value);

        Water water = null;
        water = CreateWater(new WaterSaveData());
        water.SetPositionAndNode(mGrid.GetNode(z + x));
        water.CurrentNode.Occupied(water);
        // Amount sets both the current and the starting water, so the source begins full.
        water.WaterAmount = float.Parse(node.Attributes["Amount"].Value, CultureInfo.InvariantCulture);
        water.StartWaterAmount = water.WaterAmount;       
        World.GetInstance().AddWater(water);
        water.StartAnimateUp();
    }

    //new VIEW system
    void OnGUI()
    {
        //set GUI scale
        if( mShowOptions )
        {
            // OnGUI draws only the options menu. The matrix scales a 1280x720 layout to the
            // screen: on 1920x1080 both factors are 1.5, and on 1280x720 they are 1.
            GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0),
            Quaternion.identity,
            new Vector3((float)Screen.width / 1280f,
            (float)Screen.height / 720f, 1.0f));

            if (mMenuSkin)
            {
                GUI.skin = mMenuSkin;
            }

            //display options
            mOptions.OnGUI();
        }      

    }

    // Update is called once per frame
    private void Update()
    {
        // if placing an object update the position
        if (mPlacingObject && !Camera.mainCamera.GetComponent<Store>().IsVisible)
        {
            // Object placement runs only while the Store on the main camera is hidden and the
            // dragged entity exists.
            if (mCurrentConstructionItem.objectRef)
            {
                // The mouse ray is cast only against the Ground mesh collider, up to 1000 units,
                // so other colliders cannot block it. On a miss, nothing moves and clicks are
                // ignored this frame.
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                //raycast to ground mesh
                MeshCollider nav = GameObject.Find("Ground").GetComponent<MeshCollider>();

                if (nav.Raycast(ray, out hit, 1000.0f))
                {
                    // The dragged entity snaps to the closest grid node's world position each
                    // frame.
                    GridNode node = CurrentGrid.GetClosestNode(hit.point);
                    mCurrentConstructionItem.objectRef.transform.position = node.WorldPosition;

                    //check to see if its a valid position
                    GridNodeType worstNodeType = GridNodeType.NORMAL;
                    if (node.Type > worstNodeType)
                    {
                        worstNodeType = node.Type;
                    }

                    // Validity takes the highest GridNodeType among the node and its six
                    // neighbours, cast from 0 to 5 as GridFriendDir; a missing neighbour counts as
                    // BLOCKED. Any value above NORMAL marks the spot invalid, so the test depends
                    // on NORMAL sorting below the other types.
                    for (int i = 0; i < 6; i++)
                    {
                        GridNodeType friendType = (node.GetFriend((GridFriendDir)i) == null) ? GridNodeType.BLOCKED : node.GetFriend((GridFriendDir)i).Type;
                        if (friendType > worstNodeType)
                        {
                            worstNodeType = friendType;
                        }
                    }

                    // Tint changes happen only when validity flips, tracked by mColorChanged. A
                    // hive tints the children of hive_<Size>, a flower the children of
                    // FlowerState_1, water only the Base renderer, and anything else its own
                    // children.
                    if (!mColorChanged && worstNodeType != GridNodeType.NORMAL)
                    {
                        mColorChanged = true;
                        Transform t = null;

                        bool changeAll = true;
                        if (mCurrentConstructionItem.objectRef is Hive)
                        {
                            t = mCurrentConstructionItem.objectRef.transform.FindChild("hive_" + (mCurrentConstructionItem.objectRef as Hive).Size.ToString());
                        }
                        else if (mCurrentConstructionItem.objectRef is Flower)
                        {
                            t = mCurrentConstructionItem.objectRef.transform.FindChild("FlowerState_1");
                        }
                        else if (mCurrentConstructionItem.objectRef is Water)
                        {
                            t = mCurrentConstructionItem.objectRef.transform.FindChild("Base");
                            changeAll = false;
                        }
                        else
                        {
                            t = mCurrentConstructionItem.objectRef.transform;
                        } 

                        if(changeAll)
                        {
                            for (int i = 0; i < t.GetChildCount(); i++)
                            {
                                if (t.GetChild(i).renderer != null)
                                {
                                    t.GetChild(i).renderer.material.color = new Color(128f, 0f, 0f);
                                }
                            }
                        }
                        else
                        {
                            if (t.renderer != null)
                            {
                                t.renderer.material.color = new Color(128f, 0f, 0f);
                            }
                        }
                    }
                    else if (mColorChanged && worstNodeType == GridNodeType.NORMAL)
                    {
                        mColorChanged = false;
                        Transform t = null;

                        bool changeAll = true;
                        if (mCurrentConstructionItem.objectRef is Hive)
                        {
                            t = mCurrentConstructionItem.objectRef.transform.FindChild("hive_" + (mCurrentConstructionItem.objectRef as Hive).Size.ToString());
                        }
                        else if (mCurrentConstructionItem.objectRef is Flower)
                        {
                            t = mCurrentConstructionItem.objectRef.transform.FindChild("FlowerState_1");
                        }
                        else if (mCurrentConstructionItem.objectRef is Water)
                        {
                            t = mCurrentConstructionItem.objectRef.transform.FindChild("Base");
                            changeAll = false;
                        }
                        else
                        {
                            t = mCurrentConstructionItem.objectRef.transform;
                        }    
                        
                        if(changeAll)
                        {
                            // Untinting writes mOrigColor back to every renderer the tint touched.
                            for (int i = 0; t && i < t.GetChildCount(); i++)
                            {
                                if (t.GetChild(i).renderer != null)
                                {
                                    t.GetChild(i).renderer.material.color = mOrigColor;
                                }
                            }
                        }
                        else
                        {
                            if (t.renderer != null)
                            {
                                t.renderer.material.color = mOrigColor;
                            }
                        }                        
                    }

                    //get mouse input
                    if (Input.GetMouseButtonUp(0) && UpdateMapPosition(false))
                    {
                        // A left release places on a valid spot and cancels with a refund on an
                        // invalid one. UpdateMapPosition(false) returns false over the minimap
                        // after moving the camera there, so a minimap click neither places nor
                        // cancels.
                        if (worstNodeType == GridNodeType.NORMAL)
                            PlaceObject(node);
                        else
                            CancelPlaceObject();
                    }
                    // A right release always cancels and refunds.
                    if (Input.GetMouseButtonUp(1))
                    {
                        CancelPlaceObject();
                    }
                }
            }
        }
        else if (mPlacingItem && !Camera.mainCamera.GetComponent<Store>().IsVisible)
        {  
            //follow mouse
            mPlaceItemImage.ChangePosition(Input.mousePosition.x, Screen.height - Input.mousePosition.y);

            //check for targeting
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            
            // Product 14 is aimed at objects tagged EvilHive, the tag given to wild and wasp
            // hives. It is tested before the product type, so it goes this way whatever its type.
            if (mPlaceItem.ProductID == 14)
            {
                GameObject[] evilHives = GameObject.FindGameObjectsWithTag("EvilHive");
                foreach (GameObject currentHive in evilHives)
                {
                    Hive targetHive = currentHive.GetComponent<Hive>();
                    if (targetHive == null)
                    {
                        continue;
                    }
                    BoxCollider currentHiveBCollider = currentHive.GetComponent<BoxCollider>();
                    if (currentHiveBCollider == null)
                    {
                        continue;
                    }
                    // A hit counts only on the frame the left button is released.
                    if (currentHiveBCollider.Raycast(ray, out hit, 1000.0f) &&
                        Input.GetMouseButtonUp(0))
                    {
                        PlaceItem(targetHive);
                    }
                }
                // If the release neither placed the item nor landed on the minimap, the purchase
                // is cancelled and refunded. After a successful PlaceItem, mPlacingItem is already
                // false, so this is skipped.
                if (mPlacingItem && Input.GetMouseButtonUp(0) && UpdateMapPosition(false))
                {
                    CancelItemPlacement();
                }
            }
            else if (mPlaceItem.TypeOfProduct == ProductType.PT_ANIMAL_REPELLANT)
            {
                // Animal repellents aim at objects tagged WildAnimal that carry a BoxCollider.
                GameObject[] animals = GameObject.FindGameObjectsWithTag("WildAnimal");
                foreach (GameObject currentAnimal in animals)
                {
                    WildAnimal hostileAnimal = currentAnimal.GetComponent<WildAnimal>();
                    if (hostileAnimal == null)
                    {
                        continue;
                    }
                    BoxCollider animalBCollider = currentAnimal.GetComponent<BoxCollider>();
                    if (animalBCollider == null)
                    {
                        continue;
                    }
                    if (animalBCollider.Raycast(ray, out hit, 1000.0f) &&
                        Input.GetMouseButtonUp(0))
                    {
                        PlaceItem(hostileAnimal);
                    }
                }
                if (mPlacingItem && Input.GetMouseButtonUp(0) && UpdateMapPosition(false))
                {
                    CancelItemPlacement();
                }
            }
            else
            {
                GameObject[] hives = GameObject.FindGameObjectsWithTag("Hive");
                foreach (GameObject currentHive in hives)
                {
                    Hive targetHive = currentHive.GetComponent<Hive>();
                    if (targetHive == null)
                    {
                        continue;
                    }
                    BoxCollider currentHiveBCollider = currentHive.GetComponent<BoxCollider>();
                    if (currentHiveBCollider == null)
                    {
                        continue;
                    }
                    // Other products target player hives tagged Hive; a hive under attack ignores
                    // the click.
                    if (currentHiveBCollider.Raycast(ray, out hit, 1000.0f) &&
                        Input.GetMouseButtonUp(0) && !targetHive.IsUnderAttack)
                    {
                        // Products 7 and 8 skip hives of Size 5 or more, and product 9 skips hives
                        // that already have a queen. A skipped hive leaves mPlacingItem true, so
                        // the check after the loop cancels and refunds.
                        if (mPlaceItem.ProductID == 7 || mPlaceItem.ProductID == 8)
                        {
                            if (targetHive.Size >= 5)
                            {
                                continue;
                            }
                        }
                        else if (mPlaceItem.ProductID == 9)
                        {
                            if (targetHive.NumberOfQueens > 0)
                            {
                                continue;
                            }
                        }
                        PlaceItem(targetHive);
                    }
                }
                if (mPlacingItem && Input.GetMouseButtonUp(0) && UpdateMapPosition(false))
                {
                    CancelItemPlacement();
                }
            }
            // A right release cancels aiming and refunds.
            if (Input.GetMouseButtonUp(1))
            {
                CancelItemPlacement();
            }
        }

        // update red x loop
        if(mRedXTimer > 0.0f)
        {
            // The red X counts down in scaled time: its 3 seconds last 0.75 real seconds at
            // GameSpeed 4 and freeze while paused. It follows the cursor because it reuses the
            // placement image.
            mRedXTimer -= Time.deltaTime;
            mPlaceItemImage.ChangePosition(Input.mousePosition.x, Screen.height - Input.mousePosition.y);

            if(mRedXTimer <= 0.0f)
            {
                mPlaceItemImage.Visible = false;
            }
        }

        // resize tooltip if necessary
        if (mTooltip != null && mTooltip.Label.guiText.text != MHGUI.CurrenToolTip)
        {
            // The tooltip is re-sized only when MHGUI.CurrenToolTip changes, and an empty string
            // hides it.
            mTooltip.SetText(MHGUI.CurrenToolTip);
            mTooltip.Visible = (MHGUI.CurrenToolTip != string.Empty);

            if (mTooltip.Visible)
            {
                // The box is the label's screen rect plus 6 in each direction.
                mTooltip.Width = mTooltip.Label.guiText.GetScreenRect().width + 6;
                mTooltip.Height = mTooltip.Label.guiText.GetScreenRect().height + 6;
            }
            mTooltip.SetZDepth(1000.0f);
        }

        // move tooltip into mouse position
        if (mTooltip != null && mTooltip.Visible)
        {
            float posx = Input.mousePosition.x;
            float posy = Screen.height - Input.mousePosition.y;

            // On the right half of the screen, the box moves left of the cursor by its width plus
            // 20; otherwise it sits 20 to the right. Example: a 1280-wide screen, a 100-wide label
            // and the mouse at x 900 give x 780.
            if (posx > Screen.width*0.5f)
            {
                posx -= mTooltip.Label.guiText.GetScreenRect().width + 20;
            }
            else
            {
                posx += 20;
            }

            // GUI y grows downward, so above 75% of the height is the lowest quarter; there the
            // box is raised by its own height.
            if (posy > Screen.height*0.75f)
            {
                posy -= mTooltip.Label.guiText.GetScreenRect().height;
            }

            mTooltip.ChangePosition(posx, posy);
            mTooltip.SetZDepth(1000.0f);
        }
		
		// After input: construction timers, the swarm roll, then the weather, all in scaled time.
		UpdateUnderConstruction();
        
        // update the chance for a wild hive to swarm
        UpdateSwarmChance();

        // update the weather
        World.GetInstance().WorldWeather.Update(Time.deltaTime);
    }

    // update the hive swarm chance
    private void UpdateSwarmChance()
    {
        // No swarm rolls happen in winter, and the timer does not advance then.
        if (World.GetInstance().CurrentSeason == Season.WINTER)
        {
            return;
        }

        // Every mNextSwarmChance game seconds, one random player hive is asked to swarm unless it
        // already is. Random.Range(0, Count) never returns Count.
        mSwarmTimer += Time.deltaTime;
        if (mSwarmTimer >= mNextSwarmChance)
        {
            // get a random hive
            List<Hive> hives = World.GetInstance().GetPlayerHives();
            if (hives.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, hives.Count);

                // if the hive is currently not swarming have it try
                if (!hives[index].IsSwarming)
                {
                    hives[index].TryToSwarm();
                }
            }
            // The interval and timer reset even when the player has no hives.
            mNextSwarmChance = UnityEngine.Random.Range(HIVE_SWARM_MIN_INTERVAL, HIVE_SWARM_MAX_INTERVAL);
            mSwarmTimer = 0.0f;
        }
    }

    /// <summary>
    /// Handles touch taps and camera scrolling. UpdateGameSpeed scales fixedDeltaTime with
    /// timeScale, so about 50 fixed steps run per real second at speeds 1, 2 and 4, and the 10-unit
    /// scroll step keeps the same real-time speed.
    /// </summary>
    public void FixedUpdate()
    {
        //handle screen input
        if (Input.touchCount > 0)
        {
            foreach (Touch touch in Input.touches)
            {
                // A touch counts as a tap when it ends with a nonzero deltaTime. The ray uses this
                // object's camera and Physics.Raycast, which skips the Ignore Raycast layer, and
                // the hit entity gets OnMouseUpAsButton as if clicked.
                if ((touch.phase == TouchPhase.Ended) && (touch.deltaTime > 0.0f))
                {
                    Ray ray = camera.ScreenPointToRay(touch.position);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit) && hit.collider != null)
                    {
                        MapEntity go = hit.collider.gameObject.GetComponent<MapEntity>();
                        if (go != null)
                        {
                            go.OnMouseUpAsButton();
                        }
                    }
                }
            }
        }

        //handle screen scrolling
        if ((World.GetInstance().Year > 1) || (World.GetInstance().CurrentSeason != Season.SPRING))
        {
            // Scrolling is disabled in every first spring, demo included. W, S, A, D or the arrows
            // move 10 units per step. Holding Left Alt adds edge scrolling with fixed pixel
            // margins: y above 680 or below 40, x above 1240 or below 40.
            if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow) ||
                (Input.mousePosition.y > 680 && Input.GetKey(KeyCode.LeftAlt)))
            {
                transform.position += new Vector3(0.0f, 0.0f, 10.0f);
            }
            else if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow) ||
                (Input.mousePosition.y < 40 && Input.GetKey(KeyCode.LeftAlt)))
            {
                transform.position += new Vector3(0.0f, 0.0f, -10.0f);
            }

            if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow) ||
                (Input.mousePosition.x > 1240 && Input.GetKey(KeyCode.LeftAlt)))
            {
                transform.position += new Vector3(10.0f, 0.0f, 0.0f);
            }
            else if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow) ||
                (Input.mousePosition.x < 40 && Input.GetKey(KeyCode.LeftAlt)))
            {
                transform.position += new Vector3(-10.0f, 0.0f, 0.0f);
            }
            // After each step, the camera is clamped to x -825..825 and z -1050..200.
            if (transform.position.x < -825.0f)
            {
                transform.position = new Vector3(-825.0f, transform.position.y, transform.position.z);
            }
            else if (transform.position.x > 825.0f)
            {
                transform.position = new Vector3(825.0f, transform.position.y, transform.position.z);
            }

            if (transform.position.z < -1050.0f)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, -1050.0f);
            }
            else if (transform.position.z > 200.0f)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, 200.0f);
            }
        }
    }

    /// <summary>
    /// Starts a placement purchase. It creates the hive, water or flower at the node under the
    /// mouse, records its build times and starting color, and turns on modal selection. If the
    /// ground raycast misses, nothing is created and no placement starts.
    /// </summary>
    public void BuildItem(PlacementProduct itemToPlace)
    {
        mCurrentConstructionItem = new ConstructionItem();
        
        //do a raycast to the ground mesh to set a new position.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        //raycast to ground mesh
        MeshCollider nav = GameObject.Find("Ground").GetComponent<MeshCollider>();        
        
        if (nav.Raycast(ray, out hit, 1000.0f))
        {
            GridNode node = CurrentGrid.GetClosestNode(hit.point);

            //create object (ignore raycasting until placed)            
            switch (itemToPlace.ItemToPlace)
            {
                // ItemToPlace is matched as Hive, Water or Flower; any other string leaves
                // objectRef unset.
                case "Hive":
                    Hive h = CreateHive(new HiveSaveData(), HiveType.ht_Player, 1);
                    h.Rotation = Quaternion.Euler(0.0f, 165.0f, 0.0f);
                    mCurrentConstructionItem.objectRef = h;
                    break;

                case "Water":
                    Water water = CreateWater(new WaterSaveData());
                    mCurrentConstructionItem.objectRef = water;
                    // Bought water starts full at 500; a bought flower is a NORMAL clover with 500
                    // nectar and 500 pollen.
                    water.WaterAmount = 500;
                    water.StartWaterAmount = water.WaterAmount;                    
                    break;

                case "Flower":
                    Flower flower = CreateFlower(new FlowerSaveData(), FlowerType.CLOVER, FlowerState.NORMAL);                   
                    flower.Nector = 500;
                    flower.Pollen = 500;
                    mCurrentConstructionItem.objectRef = flower;
                    break;
            }
            
            // The entity goes on layer 2 so default physics raycasts, such as the touch handler,
            // pass through it until UpdateUnderConstruction moves it back to layer 0.
            mCurrentConstructionItem.objectRef.gameObject.layer = IGNORE_RAYCAST_LAYER;
            mCurrentConstructionItem.ItemID = itemToPlace.ProductID;
            mCurrentConstructionItem.BuildTime = itemToPlace.SetupTime;
            // BuildTime counts down during construction, while TotalTime stays fixed for the
            // progress bar ratio.
            mCurrentConstructionItem.TotalTime = itemToPlace.SetupTime;

            mCurrentConstructionItem.objectRef.transform.position = node.WorldPosition;
            mPlaceItem = itemToPlace;
            // The color comes from the first Renderer found in the children; it untints the entity
            // during dragging and, through the construction item, restores it when building
            // finishes.
            mOrigColor = mCurrentConstructionItem.objectRef.GetComponentInChildren<Renderer>().material.color;
            mCurrentConstructionItem.origColor = mOrigColor;

            SelectionManager.GetInstance().Modal = true;
            // Placement turns on only after ENABLE_OBJECT_PLACEMENT_DELAY, half a second of scaled
            // time, so a mouse release inside that window is not read as a placement click.
            Invoke("EnableObjectPlacement", ENABLE_OBJECT_PLACEMENT_DELAY);
        }
    }

    /// <summary>
    /// Shows the red X for 3 seconds of scaled time in the shared placement image; Update counts
    /// the timer down and hides the image.
    /// </summary>
    private void ShowRedX()
    {
        mRedXTimer = 3.0f;
        mPlaceItemImage.SetTexture(Resources.Load("Red_X") as Texture2D);
        mPlaceItemImage.Visible = true;
    }

    private void EnableObjectPlacement()
    {
        // Clears any other pending call of this method before enabling placement.
        CancelInvoke("EnableObjectPlacement");
        mPlacingObject = true;
    }

    
    /// <summary>
    /// Destroys the dragged entity and refunds mPlaceItem.Price truncated to int; a price of 149.9
    /// returns 149.
    /// </summary>
    private void CancelPlaceObject()
    {
        //refund money
        Destroy(mCurrentConstructionItem.objectRef.gameObject);
        Player.GetInstance().Money += (int)mPlaceItem.Price;

        //update modal selection
        SelectionManager.GetInstance().Modal = false;
        mPlacingObject = false;

        //red x
        ShowRedX();
    }

    /// <summary>
    /// Commits a valid placement: occupies the node, hides the object, tints it blue, adds a
    /// progress bar and queues it. The object is not added to World here; UpdateUnderConstruction
    /// does that when its build time runs out.
    /// </summary>
    private void PlaceObject(GridNode node)
    {
        //play sfx
        AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mBuyItem);

        //set node
        mCurrentConstructionItem.objectRef.SetPositionAndNode(node);
        mCurrentConstructionItem.objectRef.CurrentNode.Occupied(mCurrentConstructionItem.objectRef);
        // The object stays inactive while under construction; UpdateUnderConstruction reactivates
        // it.
        mCurrentConstructionItem.objectRef.gameObject.active = false;

        //now apply transparency
        Transform t = null;

        bool changeAll = true;

        mCurrentConstructionItem.objectRef.gameObject.layer = IGNORE_RAYCAST_LAYER;

        if (mCurrentConstructionItem.objectRef is Hive)
        {
            // Metrics counts hives built and bird baths made at placement time, not at completion.
            Metrics.GetInstance().IncrementMetricCount(GameStats.GS_NUM_HIVES_BUILT);
            t = mCurrentConstructionItem.objectRef.transform.FindChild("hive_" + (mCurrentConstructionItem.objectRef as Hive).Size.ToString());
        }
        else if (mCurrentConstructionItem.objectRef is Water)
        {
            Metrics.GetInstance().IncrementMetricCount(SeasonalStats.SS_NUM_BIRD_BATH_MADE);
            t = mCurrentConstructionItem.objectRef.transform.FindChild("Base");
            changeAll = false;
        }
        else if (mCurrentConstructionItem.objectRef is Flower)
        {
            t = mCurrentConstructionItem.objectRef.transform.FindChild("FlowerState_1");
        }
        else
        {
            t = mCurrentConstructionItem.objectRef.transform;
        }


        if (changeAll)
        {
            for (int i = 0; i < t.GetChildCount(); i++)
            {
                if (t.GetChild(i).renderer != null)
                {
                    t.GetChild(i).renderer.material.color = new Color(0.0f, 0.0f, 128.0f);
                }
            }
        }
        else
        {
            if (t.renderer != null)
            {
                t.renderer.material.color = new Color(0.0f, 0.0f, 128.0f);
            }
        }
        //add it to the construction list
        GameObject g = (GameObject)Instantiate(mProgressBarGraphic);
        HealthBar hBar = g.GetComponentInChildren<HealthBar>();
        g.transform.parent = mCurrentConstructionItem.objectRef.transform;
        g.transform.localPosition = new Vector3(0.0f, 30.0f, 0.0f);
        hBar.UpdateTexture(mCurrentConstructionItem.TotalTime, mCurrentConstructionItem.TotalTime);
        hBar.ShowConstant = true;
        mCurrentConstructionItem.mProgress = hBar;
        
        // The item is now owned by the list; BuildItem makes a fresh ConstructionItem for the next
        // purchase.
        mUnderConstruction.Add(mCurrentConstructionItem);

        //stop placement
        SelectionManager.GetInstance().Modal = false;
        mPlacingObject = false;
    }

    /// <summary>
    /// Starts aiming a non-placement product. It shows the icon loaded from Resources by
    /// item.Image, remembers the product, turns on modal selection and enables aiming after the
    /// same half-second delay.
    /// </summary>
    private void FindItemTarget(Product item)
    {
        //create placeholder image
        mPlaceItemImage.SetTexture(Resources.Load(item.Image) as Texture2D);        
        mPlaceItemImage.Visible = true;
              
        //raycast
        mPlaceItem = item;
        SelectionManager.GetInstance().Modal = true;
        Invoke("EnableItemPlacement", ENABLE_OBJECT_PLACEMENT_DELAY);
    }

    /// <summary>
    /// Clears any other pending call, then lets Update start aiming.
    /// </summary>
    private void EnableItemPlacement()
    {
        CancelInvoke("EnableItemPlacement");
        mPlacingItem = true;
    }    

    /// <summary>
    /// Refunds the price truncated to int, ends aiming and hides the icon, then reuses the same
    /// image for the red X.
    /// </summary>
    private void CancelItemPlacement()
    {
        //give back money
        Player.GetInstance().Money += (int)mPlaceItem.Price;

        //turn off modal selection
        SelectionManager.GetInstance().Modal = false;
        mPlacingItem = false;
        mPlaceItemImage.Visible = false;

        //red x
        ShowRedX();
    }
    
    /// <summary>
    /// Place a bought item and give it to the target
    /// </summary>
    /// <param name="target">ref to the hive or bee doing the action</param>
    private void PlaceItem(MapEntity target)
    {
        //get the timer for initiating item state changes
        GameObject go = GameObject.FindGameObjectWithTag("BeeKeeper");
        // The bee keeper is looked up by tag; it answers the pending-queen check and applies every
        // product except direct repellents.
        BeeKeeper keeper = go.GetComponent<BeeKeeper>();

        //make sure target can accept the bought products
        if (target is Hive)
        {
            Hive hiveTarget = target as Hive;

            // Worker (10) and guard (11) purchases are refused when current bees plus bees under
            // construction reach GetNumTroops for the hive's Size. With a capacity of 20, 18 bees
            // plus 2 in construction refuse.
            if (mPlaceItem.ProductID == 10) //worker
            {
                int totalBees = hiveTarget.TotalNumBees + hiveTarget.GetListBeesInContruction().Count;
                if (totalBees >= Hive.GetNumTroops(hiveTarget.Size))
                {                                        
                    CancelItemPlacement();
                    return;
                }
            }
            else if (mPlaceItem.ProductID == 11) //guard
            {
                int totalBees = hiveTarget.TotalNumBees + hiveTarget.GetListBeesInContruction().Count;
                if (totalBees >= Hive.GetNumTroops(hiveTarget.Size))
                {
                    CancelItemPlacement();
                    return;
                }
            }
            else if (mPlaceItem.ProductID == 9) // queen
            {
                // A queen (9) is refused when the hive has one or the keeper is already making one
                // for it.
                if (hiveTarget.HasQueenBee() || keeper.IsMakingQueen(hiveTarget))
                {
                    CancelItemPlacement();
                    return;
                }                
            }
        }


        //play sfx
        AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mBuyItem);

        //place the item and turn off the modal selection
        if (mPlaceItem.TypeOfProduct == ProductType.PT_ANIMAL_REPELLANT && mPlaceItem.ProductID != 14)
        {
            // Repellents other than product 14 act at once by setting the animal's Health to 0
            // without the keeper. Product 14 and every other product go to keeper.OnHandleItem.
            if(target is WildAnimal)
            {
               (target as WildAnimal).Health = 0;
            }

            SelectionManager.GetInstance().Modal = false;
            mPlacingItem = false;
            mPlaceItemImage.Visible = false;
        }
        else
        {
            keeper.OnHandleItem(mPlaceItem, target);
            SelectionManager.GetInstance().Modal = false;
            mPlacingItem = false;
            mPlaceItemImage.Visible = false;
        }
    }

    /// <summary>
    /// Advances each queued construction by Time.deltaTime. Example: TotalTime 10 with BuildTime 4
    /// left draws the bar at 6 of 10. At 0 or below, the entity is activated, returned to layer 0,
    /// registered with World and untinted, and its progress bar is destroyed.
    /// </summary>
    private void UpdateUnderConstruction()
    {
        if(mUnderConstruction == null)
        {
            return;
        }

        for (int i = 0; i < mUnderConstruction.Count; i++)
        {
			// Read, change, write back: this keeps the new BuildTime whether ConstructionItem is a
			// struct or a class.
			ConstructionItem item = mUnderConstruction[i];
			item.BuildTime -= Time.deltaTime;
			mUnderConstruction[i] = item;
            if (mUnderConstruction[i].BuildTime <= 0.0f)
            {
                //place item
                mUnderConstruction[i].objectRef.gameObject.active = true;                
                // Layer 0 puts the finished entity back in reach of default raycasts.
                mUnderConstruction[i].objectRef.gameObject.layer = DEFAULT_LAYER;

                //now transform transparency
                Transform t = null;

                bool changeAll = true;

                mUnderConstruction[i].objectRef.gameObject.layer = DEFAULT_LAYER;

                if (mUnderConstruction[i].objectRef is Hive)
                {
                    // World receives built hives, flowers and water only now;
                    // NumHivesUnderConstruction and NumWaterUnderConstruction report the ones
                    // still pending.
                    World.GetInstance().AddHive(mUnderConstruction[i].objectRef as Hive);
                    t = mUnderConstruction[i].objectRef.transform.FindChild("hive_" + (mUnderConstruction[i].objectRef as Hive).Size.ToString());
                }
                else if (mUnderConstruction[i].objectRef is Flower)
                {
                    World.GetInstance().AddFlower(mUnderConstruction[i].objectRef as Flower);
                    t = mUnderConstruction[i].objectRef.transform.FindChild("FlowerState_1");
                }
                else if (mUnderConstruction[i].objectRef is Water)
                {
                    World.GetInstance().AddWater(mUnderConstruction[i].objectRef as Water);
                    changeAll = false;
                    t = mUnderConstruction[i].objectRef.transform.FindChild("Base");
                }
                else
                {
                    t = mUnderConstruction[i].objectRef.transform;
                }

                if (changeAll)
                {
                    for (int j = 0; j < t.GetChildCount(); j++)
                    {
                        if (t.GetChild(j).renderer != null)
                        {
                            // Each renderer gets the color saved in the construction item, not
                            // mOrigColor, which later purchases overwrite.
                            t.GetChild(j).renderer.material.color = mUnderConstruction[i].origColor;
                        }
                    }
                }
                else
                {
                    if (t.renderer != null)
                    {
                        t.renderer.material.color = mUnderConstruction[i].origColor;
                    }
                }

                //set hivegraphic
                if (mUnderConstruction[i].objectRef is Hive)
                {
                    (mUnderConstruction[i].objectRef as Hive).SetHiveGraphic();
                }

                // Destroys the object one level above the HealthBar in the hierarchy, along with
                // its children.
                Destroy(mUnderConstruction[i].mProgress.transform.parent.gameObject, 0.0f);
                mUnderConstruction.RemoveAt(i);
                // Stepping i back after RemoveAt keeps the next item, now in slot i, from being
                // skipped.
                i--;
            }
            else
            {
                //update progress bar
                mUnderConstruction[i].mProgress.UpdateTexture((mUnderConstruction[i].TotalTime - mUnderConstruction[i].BuildTime), mUnderConstruction[i].TotalTime);
            }
        }


    }
    
    /// <summary>
    /// Counts queued hives by type; returns 0 when the list does not exist yet.
    /// </summary>
    public int NumHivesUnderConstruction()
    {
        if(mUnderConstruction == null)
        {
            return 0;
        }

        int count = 0;
        for(int i = 0; i<mUnderConstruction.Count; i++)
        {
            if(mUnderConstruction[i].objectRef is Hive)
            {
                ++count;
            }
        }
        return count;
    }

    /// <summary>
    /// Counts queued water sources the same way.
    /// </summary>
    public int NumWaterUnderConstruction()
    {
        if (mUnderConstruction == null)
        {
            return 0;
        }

        int count = 0;
        for (int i = 0; i < mUnderConstruction.Count; i++)
        {
            if (mUnderConstruction[i].objectRef is Water)
            {
                ++count;
            }
        }
        return count;
    }

    /// <summary>
    /// Saves with time frozen. Player saves first, Tutorial and Metrics are saved whatever the
    /// result, and World is saved only if Player succeeded, with its result returned.
    /// </summary>
    private bool SaveGame()
    {
        bool result = true;
        Time.timeScale = 0.0f;
        result = Player.GetInstance().Save();
        Tutorial.GetInstance().Save();
        Metrics.GetInstance().Save();

        if (result)
        {
            return World.GetInstance().Save();
        }
        else
        {
            // Speed is restored only when the player save fails; after a successful save, time
            // stays at 0 for the scene change.
            UpdateGameSpeed();
        }

        return result;
    }

    private void GameOver(bool won)
    {
        //play end of season music
        AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mEndOfSeason);

        // Only a won season saves. A save failure is logged, and RotateClockHand still loads
        // SeasonEnd afterwards.
        if (won && !SaveGame())
        {
            Debug.LogError("Unable To Save Game At Season End!!!");
        }
    }

    /// <summary>
    /// Freezes time and pauses music; OnResumeClick undoes both, restoring the player's chosen
    /// speed.
    /// </summary>
    public void OnPauseClick(MHGuiMenuElement elem)
    {
        Time.timeScale = 0.0f;
        AudioManager.GetInstance().IsMusicPaused = true;
    }

    public void OnResumeClick(MHGuiMenuElement elem)
    {
        UpdateGameSpeed();
        AudioManager.GetInstance().IsMusicPaused = false;
    }
    
    public void OnSeasonalClosed(MHGuiMenuElement elem)
    {
        UpdateGameSpeed();
    }

    /// <summary>
    /// Clears the singletons and resets timeScale to 1 before loading MainMenu, because
    /// Time.timeScale carries over between scenes.
    /// </summary>
    public void OnMainMenuClick(MHGuiMenuElement elem)
    {
        Player.GetInstance().Reset();
        Metrics.GetInstance().Reset();
        World.GetInstance().Reset();
        Time.timeScale = 1.0f;
        Application.LoadLevel("MainMenu");
    }

    /// <summary>
    /// In the tutorial the shop button does nothing. Otherwise, time is frozen, the Store on the
    /// main camera is shown and GUI-modal selection is set; the placement code in Update waits
    /// while the store is visible.
    /// </summary>
    public void OnShoppingButtonClicked(MHGuiMenuElement elem)
    {
        if ((!DemoClicked) && (World.GetInstance().Year == 1) && (World.GetInstance().CurrentSeason == Season.SPRING))
        {
            //do nothing
        }
        else
        {
            Time.timeScale = 0.0f;
            Camera.mainCamera.GetComponent<Store>().IsVisible = true;
            SelectionManager.GetInstance().OnGuiModal = true;
        }           
    }

    public void OnOptionsClicked(MHGuiMenuElement elem)
    {
        ShowOptions(true);
    }

    /// <summary>
    /// Sets both the GUI-modal selection flag and the flag OnGUI reads to draw the options.
    /// </summary>
    public void ShowOptions(bool show)
    {
        SelectionManager.GetInstance().OnGuiModal = show;
        mShowOptions = show;
    }

    /// <summary>
    /// Called with the bought product. It restarts time at the player's speed, since opening the
    /// shop froze it, and clears any red X. Placement products then go to BuildItem, and
    /// repellents, hive upgrades and applications go to FindItemTarget; other types only resume the
    /// game.
    /// </summary>
    public void OnItemBought(Product item)
    {
        //unpause time
        ResumeGame();
        mRedXTimer = 0.0f;
        mPlaceItemImage.Visible = false;

        switch (item.TypeOfProduct)
        {
            case ProductType.PT_PLACEMENT:
                BuildItem(item as PlacementProduct);
                break;

            case ProductType.PT_ANIMAL_REPELLANT:
            case ProductType.PT_HIVE_UPGRADE:
            case ProductType.PT_APPLICATION:
                FindItemTarget(item);
                break;
        }
    }

    /// <summary>
    /// Freezes scaled time; ResumeGame restores the player's GameSpeed.
    /// </summary>
    public static void PauseGame()
    {
        Time.timeScale = 0.0f;
    }

    /// <summary>
    /// Static entry point that finds this component on the main camera.
    /// </summary>
    public static void ResumeGame()
    {
        Camera.mainCamera.GetComponent<InGame>().UpdateGameSpeed();
    }

    /// <summary>
    /// Formats remaining seconds as MM:SS with zero padding and sounds the warning once when 60 or
    /// fewer remain. For example, 7 gives 00:07, 45 gives 00:45, 125 gives 02:05 and 605 gives
    /// 10:05.
    /// </summary>
    public void UpdateClockDisplay(int time)
    {
        //play warning sound
        if (!mWarningSounded && time <= 60)
        {            
            mWarningSounded = true;
            AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mTimeAlmostUp);
        }

        // set the clock display
        MHGuiMenuElement elem = null;
        if (mGuiTopLeft.FindElement("Clock", ref elem))
        {
            string timeStr = string.Empty;
            if (time < 10)
            {
                timeStr = "00:0" + time;
            }
            else if (time < 60)
            {
                timeStr = "00:" + time;
            }
            else if (time < 600)
            {
                // From 60 to 599, the minutes get a leading 0; from 600 on, they already have two
                // digits.
                timeStr = "0" + time/60 + ":";
                int seconds = time%60;
                if (seconds < 10)
                {
                    timeStr += "0" + seconds;
                }
                else
                {
                    timeStr += seconds;
                }
            }
            else
            {
                timeStr = time/60 + ":";
                int seconds = time % 60;
                if (seconds < 10)
                {
                    timeStr += "0" + seconds;
                }
                else
                {
                    timeStr += seconds;
                }
            }

            elem.Text = timeStr;
        }
    }

    /// <summary>
    /// Writes the amount into the named top-left label if that element exists; the royal jelly and
    /// money displays work the same way.
    /// </summary>
    public void UpdatePropolisDisplay(int amount)
    {
        MHGuiMenuElement elem = null;
        if (mGuiTopLeft.FindElement("Propolis", ref elem))
        {
            elem.Text = amount.ToString();
        }
    }

    public void UpdateRoyalJellyDisplay(int amount)
    {
        MHGuiMenuElement elem = null;
        if (mGuiTopLeft.FindElement("RoyalJelly", ref elem))
        {
            elem.Text = amount.ToString();
        }
    }    

    public void UpdateMoneyDisplay(int amount)
    {
        MHGuiMenuElement elem = null;
        if(mGuiTopLeft.FindElement("Money", ref elem))
        {
            elem.Text = amount.ToString();
        }
    }

    /// <summary>
    /// Instantiates the prefab for the flower type, with unknown types falling back to clover, and
    /// adds a Flower component with save data, graphic, grid, skin and tag. Returns null if any of
    /// the three flower prefabs is unassigned. Callers position the flower, occupy its node and
    /// register it with World.
    /// </summary>
    public Flower CreateFlower(FlowerSaveData data, FlowerType type, FlowerState state)
    {
        if (mCloverFlowerObject == null || mTupeloFlowerObject == null || mBluckwheatFlowerObject == null)
        {
            return null;
        }

        GameObject go = null;
        
        switch (type)
        {
            case FlowerType.CLOVER:
                go = (GameObject)Instantiate(mCloverFlowerObject);
                break;

            case FlowerType.BUCKWHEAT:
                go = (GameObject)Instantiate(mBluckwheatFlowerObject);
                break;

            case FlowerType.TUPELO:
                go = (GameObject)Instantiate(mTupeloFlowerObject);
                break;

            default:
                go = (GameObject)Instantiate(mCloverFlowerObject);
                break;
        }
                
        if (go == null)
        {
            return null;
        }

        Flower flower;
        // AddComponent with a string resolves the component class by name at run time.
        flower = (Flower)go.AddComponent("Flower");
        flower.SaveData = data;
        flower.Graphic = go;
        flower.Type = type;
        flower.State = state;
        flower.SetFlowerGraphic();
        flower.CurrentGrid = mGrid;
        flower.GuiSkin = mEntityGui2;
        flower.tag = "Flower";

        //add alert bubble - We use Pollinated Alert bubble cause it is hidden the flag below.
        go = (GameObject)Instantiate(mAlertPollinatedGraphic);
        Alert burble = go.GetComponentInChildren<Alert>();
        burble.transform.position = new Vector3(0.0f, 25.0f, 0.0f);
        burble.transform.parent = flower.transform;
        flower.PollinatedAlert = burble;

        //add alert bubble
        go = (GameObject)Instantiate(mAlertDeathGraphic);
        burble = go.GetComponentInChildren<Alert>();
        burble.transform.position = new Vector3(0.0f, 25.0f, 0.0f);
        burble.transform.parent = flower.transform;
        flower.DeathAlert = burble;

        return flower;
    }

    /// <summary>
    /// Builds a hive from mHiveObject with a Hive component, 0.6 scale, 100 health and a health
    /// bar; player hives also get alert bubbles. z_pos_multi multiplies the 25-unit z offset of
    /// most bubbles, and the callers here pass 1. Returns null without the prefab.
    /// </summary>
    public Hive CreateHive(HiveSaveData data, HiveType type, int z_pos_multi)
    {
        if (mHiveObject == null)
        {
            return null;
        }

        GameObject go = (GameObject)Instantiate(mHiveObject);
        Hive hive;
        hive = (Hive)go.AddComponent("Hive");
        hive.SaveData = data;
        hive.Graphic = go;
        hive.SetHiveGraphic();
        hive.CurrentGrid = mGrid;
        hive.GuiSkin = mEntityGui2;
        hive.Type = type;
        hive.Scale = new Vector3(0.6f, 0.6f, 0.6f);

        // The name and tag Hive or EvilHive decide which targeting loop in Update can hit the
        // hive; other types keep the prefab's name and tag.
        if (type == HiveType.ht_Player)
        {
            hive.name = "Hive";
            hive.tag = "Hive";
        }
        else if (type == HiveType.ht_WaspHive || type == HiveType.ht_WildHive)
        {
            hive.name = "EvilHive";
            hive.tag = "EvilHive";
        }

        // Max health is forced to 100, with Health set to match, only when it differs.
        if (hive.MaxHealth != 100.0f)
        {
            hive.MaxHealth = 100.0f;
            hive.Health = 100.0f;
        }

        //create health bar
        go = (GameObject)Instantiate(mHealthBarGraphic);
        HealthBar healthBar = go.GetComponentInChildren<HealthBar>();
        healthBar.transform.position = new Vector3(6.0f, 85.0f, -25.0f);
        go.transform.parent = hive.transform;
        hive.HealthBar = healthBar;

        // create alert bubbles
        if (type == HiveType.ht_Player)
        {
            // create low water alert bubble
            go = (GameObject)Instantiate(mAlertLowWaterGraphic);
            Alert burble = go.GetComponentInChildren<Alert>();
            // Bubbles are laid out in rows at heights 40, 55 and 70. Several share one spot:
            // beetle and mite at x 10 on the 40 row, the two swarm bubbles at x 0 on the 55 row,
            // and bear, possum and raccoon at x 10 on the 55 row.
            burble.transform.position = new Vector3(-10, 40.0f, 25.0f * z_pos_multi);
            burble.transform.parent = hive.transform;
            hive.LowWaterAlert = burble;

            // create too cold alert bubble
            go = (GameObject)Instantiate(mAlertTooColdGraphic);
            burble = go.GetComponentInChildren<Alert>();
            burble.transform.position = new Vector3(0.0f, 40.0f, 25.0f * z_pos_multi);
            burble.transform.parent = hive.transform;
            hive.ColdAlert = burble;

            // create beetle attack alert bubble
            go = (GameObject)Instantiate(mAlertBeetleAttackGraphic);
            burble = go.GetComponentInChildren<Alert>();
            burble.transform.position = new Vector3(10.0f, 40.0f, 25.0f * z_pos_multi);
            burble.transform.parent = hive.transform;
            hive.BeetleAlert = burble;

            // create mite attack alert bubble
            go = (GameObject)Instantiate(mAlertMiteAttackGraphic);
            burble = go.GetComponentInChildren<Alert>();
            burble.transform.position = new Vector3(10.0f, 40.0f, 25.0f * z_pos_multi);
            burble.transform.parent = hive.transform;
            hive.MiteAlert = burble;

            // create swarm imminite alert bubble
            go = (GameObject)Instantiate(mAlertSwarmIminiteGraphic);
            burble = go.GetComponentInChildren<Alert>();
            burble.transform.position = new Vector3(0.0f, 55.0f, 25.0f * z_pos_multi);
            burble.transform.parent = hive.transform;
            hive.SwarmIminiteAlert = burble;

            // create swarm in progress alert bubble
            go = (GameObject)Instantiate(mAlertSwarmInProgressGraphic);
            burble = go.GetComponentInChildren<Alert>();
            burble.transform.position = new Vector3(0.0f, 55.0f, 25.0f * z_pos_multi);
            burble.transform.parent = hive.transform;
            hive.SwarmInProgressAlert = burble;
            
            // create bear attack alert bubble
            go = (GameObject)Instantiate(mAlertBearAttackGraphic);
            burble = go.GetComponentInChildren<Alert>();
            burble.transform.position = new Vector3(10.0f, 55.0f, 25.0f * z_pos_multi);
            burble.transform.parent = hive.transform;
            hive.BearAlert = burble;

            // create possom attack alert bubble
            go = (GameObject)Instantiate(mAlertPossomAttackGraphic);
            burble = go.GetComponentInChildren<Alert>();
            burble.transform.position = new Vector3(10.0f, 55.0f, 25.0f * z_pos_multi);
            burble.transform.parent = hive.transform;
            hive.PossomAlert = burble;
            
            // create racoon attack alert bubble
            go = (GameObject)Instantiate(mAlertRaccoonAttackGraphic);
            burble = go.GetComponentInChildren<Alert>();
            burble.transform.position = new Vector3(10.0f, 55.0f, 25.0f * z_pos_multi);
            burble.transform.parent = hive.transform;
            hive.RacoonAlert = burble;

            //honey collected
            go = (GameObject)Instantiate(mAlertHoneyCollected);
            burble = go.GetComponentInChildren<Alert>();
            burble.transform.position = new Vector3(0.0f, 70.0f, 25.0f * z_pos_multi);
            burble.transform.parent = hive.transform;
            hive.HoneyAlert = burble;

            //worker created
            go = (GameObject)Instantiate(mAlertWorkerCreated);
            burble = go.GetComponentInChildren<Alert>();
            // The worker-created and guard-created bubbles both sit at (-10, 50, 0), without the z
            // multiplier.
            burble.transform.position = new Vector3(-10.0f, 50.0f, 0);
            burble.transform.parent = hive.transform;
            hive.WorkerCreatedAlert = burble;

            //guard created
            go = (GameObject)Instantiate(mAlertGuardCreated);
            burble = go.GetComponentInChildren<Alert>();
            burble.transform.position = new Vector3(-10.0f, 50.0f, 0);
            burble.transform.parent = hive.transform;
            hive.GuardCreatedAlert = burble;
        }

        return hive;
    }

    /// <summary>
    /// Wild hives use their own prefab, are always named and tagged EvilHive with 100 health, and
    /// get a health bar but no alert bubbles or scaling. Returns null without the prefab.
    /// </summary>
    public Hive CreateWildHive(HiveSaveData data, HiveType type)
    {
        if (mWildHiveObject == null)
        {
            return null;
        }

        GameObject go = (GameObject)Instantiate(mWildHiveObject);
        Hive hive;
        hive = (Hive)go.AddComponent("Hive");
        hive.SaveData = data;
        hive.Graphic = go;
        hive.Type = type;
        hive.SetHiveGraphic();
        hive.CurrentGrid = mGrid;
        hive.GuiSkin = mEntityGui2;
        hive.name = "EvilHive";
        hive.tag = "EvilHive";

        hive.MaxHealth = 100.0f;
        hive.Health = 100.0f;

        //create health bar
        go = (GameObject)Instantiate(mHealthBarGraphic);
        HealthBar healthBar = go.GetComponentInChildren<HealthBar>();
        go.transform.parent = hive.transform;
        hive.HealthBar = healthBar;
        
        return hive;
    }

    /// <summary>
    /// Creates a worker bee for a hive. It is scaled for inside the hive, marked in-hive and given
    /// a FACTORY command at the hive. It also gets a small health bar 2 units up, an attack bubble
    /// 4 units up and velocity 80.
    /// </summary>
    public Bee CreateBeeWorker(BeeSaveData data, Hive hive)
    {
        if (mBeeWorkerObject == null)
        {
            return null;
        }

        // The save data holds the hive through a WeakReference, which does not keep the hive alive
        // on its own.
        data.mHive = new WeakReference(hive);
        GameObject go = (GameObject)Instantiate(mBeeWorkerObject);
        Bee bee;
        bee = (Bee)go.AddComponent("Bee");
        bee.SaveData = data;
        bee.Graphic = go;
        bee.CurrentGrid = mGrid;
        bee.Type = BeeType.WORKER;
        bee.Scale = Bee.BEE_IN_HIVE_SCALE;
        bee.IsInHive = true;
        bee.tag = "Bee";
        List<BeeCommand> beeCommands = new List<BeeCommand>();
        beeCommands.Add(new BeeCommand(hive, BeeCommandTypes.FACTORY));
        BeeGlobalState commandState = new BeeGlobalState(beeCommands);
        bee.SetGlobalState(commandState);

        //create health bar
        go = (GameObject)Instantiate(mHealthBarGraphic);
        HealthBar healthGraphic = go.GetComponentInChildren<HealthBar>();
        healthGraphic.transform.localScale = new Vector3(0.0667f, 0.0667f, 0.0667f);
        healthGraphic.transform.position = new Vector3(0.0f, 2.0f, 0.0f);
        go.transform.parent = bee.transform;
        bee.HealthGraphic = healthGraphic;

        // create attack alert bubble
        go = (GameObject)Instantiate(mAlertAttackGraphic);
        Alert burble = go.GetComponentInChildren<Alert>();
        burble.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        burble.transform.position = new Vector3(0.0f, 4.0f, 0.0f);
        burble.transform.parent = bee.transform;
        bee.AttackAlert = burble;

        bee.Velocity = 80.0f;

        return bee;
    }

    /// <summary>
    /// Same as CreateBeeWorker but from the wild bee prefab and with no command state set.
    /// </summary>
    public Bee CreateBeeWild(BeeSaveData data, Hive hive)
    {
        if (mBeeWildObject == null)
        {
            return null;
        }
        
        data.mHive = new WeakReference(hive);
        GameObject go = (GameObject)Instantiate(mBeeWildObject);
        Bee bee;
        bee = (Bee)go.AddComponent("Bee");
        bee.SaveData = data;
        bee.Graphic = go;
        bee.CurrentGrid = mGrid;
        bee.Type = BeeType.WORKER;
        bee.Scale = Bee.BEE_IN_HIVE_SCALE;
        bee.IsInHive = true;
        bee.tag = "Bee";


        //create health bar
        go = (GameObject)Instantiate(mHealthBarGraphic);
        HealthBar healthGraphic = go.GetComponentInChildren<HealthBar>();
        healthGraphic.transform.localScale = new Vector3(0.0667f, 0.0667f, 0.0667f);
        healthGraphic.transform.position = new Vector3(0.0f, 2.0f, 0.0f);
        go.transform.parent = bee.transform;
        bee.HealthGraphic = healthGraphic;

        // create attack alert bubble
        go = (GameObject)Instantiate(mAlertAttackGraphic);
        Alert burble = go.GetComponentInChildren<Alert>();
        burble.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        burble.transform.position = new Vector3(0.0f, 4.0f, 0.0f);
        burble.transform.parent = bee.transform;
        bee.AttackAlert = burble;

        bee.Velocity = 80.0f;

        return bee;
    }

    /// <summary>
    /// Guard bees start idle at the hive under a BeeHiveGuardsGlobalState for that hive and have
    /// 200 health; unlike workers, they are not marked in-hive here and no velocity is set.
    /// </summary>
    public Bee CreateBeeGuard(BeeSaveData data, Hive hive)
    {
        if (mBeeGuardObject == null)
        {
            return null;
        }
        
        data.mHive = new WeakReference(hive);
        GameObject go = (GameObject)Instantiate(mBeeGuardObject);
        Bee bee;
        bee = (Bee)go.AddComponent("Bee");
        bee.SaveData = data;
        bee.Graphic = go;
        bee.CurrentGrid = mGrid;
        bee.Type = BeeType.GUARD;
        bee.Scale = Bee.BEE_IN_HIVE_SCALE;
        BeeHiveGuardsGlobalState guardState = new BeeHiveGuardsGlobalState(hive);
        bee.SetCurrentState(new BeeIdleAtHiveState());
        bee.SetGlobalState(guardState);
        bee.MaxHealth = 200;
        bee.Health = 200;

        //create health bar
        go = (GameObject)Instantiate(mHealthBarGraphic);
        HealthBar healthGraphic = go.GetComponentInChildren<HealthBar>();
        healthGraphic.transform.localScale = new Vector3(0.0667f, 0.0667f, 0.0667f);
        healthGraphic.transform.position = new Vector3(0.0f, 2.0f, 0.0f);
        go.transform.parent = bee.transform;
        bee.HealthGraphic = healthGraphic;

        // create attack alert bubble
        go = (GameObject)Instantiate(mAlertAttackGraphic);
        Alert burble = go.GetComponentInChildren<Alert>();
        burble.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        burble.transform.position = new Vector3(0.0f, 4.0f, 0.0f);
        burble.transform.parent = bee.transform;
        bee.AttackAlert = burble;

        return bee;
    }

    /// <summary>
    /// Queens are bare GameObjects named Queen Bee with only a Bee component: no prefab, health bar
    /// or hive link. Any non-queen type passed in becomes QUEEN_REGULAR.
    /// </summary>
    public Bee CreateBeeQueen(BeeSaveData data, BeeType queenType)
    {
        if (queenType != BeeType.QUEEN_AFRICAN && 
            queenType != BeeType.QUEEN_ECONOMY && 
            queenType != BeeType.QUEEN_REGULAR)
        {
            // default
            queenType = BeeType.QUEEN_REGULAR;
        }
        
        GameObject go = new GameObject("Queen Bee");
        Bee bee = (Bee)go.AddComponent("Bee");
        bee.SaveData = data;
        bee.Graphic = go;
        bee.CurrentGrid = mGrid;
        bee.Type = queenType;
        bee.Scale = Bee.BEE_IN_HIVE_SCALE;
        return bee;
    }

    /// <summary>
    /// Wasps use normal bee scale, the Wasp tag and 175 health, plus the same health bar, attack
    /// bubble and velocity 80 as bees. The save data is used as given.
    /// </summary>
    public Bee CreateWasp(BeeSaveData data)
    {
        if (mWaspObject == null) 
        {
            return null;
        }

        GameObject go = (GameObject)Instantiate(mWaspObject);
        Bee wasp;
        wasp = (Bee)go.AddComponent("Bee");
        wasp.SaveData = data;
        wasp.Graphic = go;
        wasp.CurrentGrid = mGrid;
        wasp.Type = BeeType.WASP;
        wasp.Scale = Bee.BEE_NORMAL_SCALE;
        wasp.tag = "Wasp";
        wasp.MaxHealth = 175;
        wasp.Health = 175;

        //create health bar
        go = (GameObject)Instantiate(mHealthBarGraphic);
        HealthBar healthGraphic = go.GetComponentInChildren<HealthBar>();
        healthGraphic.transform.localScale = new Vector3(0.0667f, 0.0667f, 0.0667f);
        healthGraphic.transform.position = new Vector3(0.0f, 2.0f, 0.0f);
        go.transform.parent = wasp.transform;
        wasp.HealthGraphic = healthGraphic;

        // create attack alert bubble
        go = (GameObject)Instantiate(mAlertAttackGraphic);
        Alert burble = go.GetComponentInChildren<Alert>();
        burble.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        burble.transform.position = new Vector3(0.0f, 4.0f, 0.0f);
        burble.transform.parent = wasp.transform;
        wasp.AttackAlert = burble;

        wasp.Velocity = 80.0f;

        return wasp;
    }

    /// <summary>
    /// Creates a water source with a Water component, skin, Water tag and a low-water bubble;
    /// callers set the amounts. Returns null without the prefab.
    /// </summary>
    public Water CreateWater(WaterSaveData data)
    {
        if (mWaterTempObject == null)
        {
            return null;
        }

        GameObject go = (GameObject)Instantiate(mWaterTempObject);
        Water water;
        water = (Water)go.AddComponent("Water");
        water.SaveData = data;
        water.Graphic = go;
        water.CurrentGrid = mGrid;
        water.GuiSkin = mEntityGui2;
        water.tag = "Water";

        //add alert bubble - We use Water Low Alert bubble cause it is hidden the flag below.
        go = (GameObject)Instantiate(mAlertLowWaterGraphic);
        Alert burble = go.GetComponentInChildren<Alert>();
        burble.transform.position = new Vector3(0.0f, 25.0f, 0.0f);
        burble.transform.parent = water.transform;
        water.LowWaterAlert = burble;

        return water;
    }

    /// <summary>
    /// Fog is a particle prefab with a FogOfWar component scaled to 320 x 175 x 320. Returns null
    /// without the prefab.
    /// </summary>
    public FogOfWar CreateFogOfWar(FogOfWarSaveData data)
    {
        if (mFogOfWarParticle == null) 
        {
            return null;
        }

        GameObject go = (GameObject)Instantiate(mFogOfWarParticle);
        FogOfWar fog = go.AddComponent<FogOfWar>();
        fog.SaveData = data;
        fog.Graphic = go;
        fog.Scale = new Vector3(320f, 175f, 320.0f);
        fog.CurrentGrid = mGrid;
        fog.tag = "FogOfWar";
        return fog;
    }

    /// <summary>
    /// Spawns floating text at pos; returns null when the prefab is missing or the text is empty.
    /// The TextMesh text is set only if the prefab has one, and the color goes on the
    /// MeshRenderer's material.
    /// </summary>
    public GameObject MakeFloatingText(string text, Vector3 pos, Color color)
    {
        if (!mBasicFloatingText || (text == string.Empty))
        {
            return null;
        }

        GameObject go = (GameObject)Instantiate(mBasicFloatingText);
        go.AddComponent("FloatingText");
        TextMesh graphicstext = go.GetComponent<TextMesh>();
        if (graphicstext)
        {
            graphicstext.text = text;
        }

        go.transform.position = pos;
        MeshRenderer renderer = go.GetComponent<MeshRenderer>();
        renderer.material.color = color;
        
        return go;
    }

    /// <summary>
    /// Adds an alert icon after a floating text, FLOATING_TEXT_ALERT_PADDING units right of the
    /// text renderer's right bound, at the same height and depth. With bounds.max.x 40, the icon
    /// lands at x 45. Nothing is added when GetAlert returns null.
    /// </summary>
    public void MakeFloatingTextWithAlert(string text, Vector3 pos, Color color, AlertType alert)
    {
        if (!mBasicFloatingText || text == string.Empty)
        {
            return;
        }

        GameObject go = MakeFloatingText(text, pos, color);
        GameObject goAlert = GetAlert(alert);

        if(goAlert == null)
        {
            return;
        }

        MeshRenderer renderer = go.GetComponent<MeshRenderer>();

        // Without a MeshRenderer, the text's own x is the starting point.
        float x = go.transform.position.x;
        if (renderer != null)
        {
            x = renderer.bounds.max.x;
        }

        if (goAlert != null)
        {
            GameObject g = (GameObject)Instantiate(goAlert);            
            g.transform.parent = go.transform;
            g.transform.position = new Vector3(x + FLOATING_TEXT_ALERT_PADDING, go.transform.position.y, go.transform.position.z);
            g.GetComponent<Alert>().ShowConstant = true;
        }        
    }

    /// <summary>
    /// Maps an alert type to its prefab field; AT_WATER reuses the low-water bubble. Unlisted types
    /// log an error, call Debug.Break, which pauses the editor, and return null.
    /// </summary>
    public GameObject GetAlert(AlertType alertType)
    {
        switch (alertType)
        {
            case AlertType.AT_GUARD_CREATED:
                return mAlertGuardCreated;

            case AlertType.AT_WORKER_CREATED:
                return mAlertWorkerCreated;

            case AlertType.AT_QUEEN_CREATED:
                return mAlertQueenCreated;

            case AlertType.AT_HONEY_COLLECTED:
                return mAlertHoneyCollected;

            case AlertType.AT_PROPOLIS_COLLECTED:
                return mAlertPropolisCollected;

            case AlertType.AT_SUPER_ADDED:
                return mAlertSuperAdded;

            case AlertType.AT_SUPER_DUPER_ADDED:
                return mAlertSuperDuperAdded;

            case AlertType.AT_WATER:
                return mAlertLowWaterGraphic;

            case AlertType.AT_COLLECT_NECTAR:
                return mAlertCollectNectar;

            case AlertType.AT_COLLECT_POLLEN:
                return mAlertCollectPollen;

            case AlertType.AT_COLLECT_WATER:
                return mAlertCollectWater;

            default:
                Debug.LogError("This alert type has not been implemented.");
                Debug.Break();
                break;

        }

        return null;
    }

    /// <summary>
    /// In the tutorial, the Minimap_Camera object is deactivated and no minimap widgets are made.
    /// Otherwise, a clickable region in the top-right corner is created first at depth 1, 200 x 155
    /// scaled by the screen ratios, and a non-clickable border at depth 5.
    /// </summary>
    private void BuildMinimap()
    {
        if ((!DemoClicked) && (World.GetInstance().Year == 1) && (World.GetInstance().CurrentSeason == Season.SPRING))
        {
            GameObject go = GameObject.Find("Minimap_Camera");
            if(go != null)
            {
                go.active = false;
            }

            return;
        }

        MHGUI.Skin = mMiniMapSkin;
        
        //build minimap button - must be before border so it's mouse state takes presidence
        MHGUI.Depth = 1;
        mMinimapButton = MHGUI.Button("MinimapClick", 
                                      new Rect(Screen.width - 200.0f* MHGUI.ScreenWidthRatio, 
                                               0.0f, 
                                               200.0f* MHGUI.ScreenWidthRatio, 
                                               155.0f* MHGUI.ScreenHeightRatio));
        mMinimapButton.SetStyle("MinimapBorder");
        mMinimapButton.AlphaThreshhold = 0.0f;
        mMinimapButton.MouseEnabled = true;        
        mMinimapButton.MsgReceiver = this;
        // Releasing the mouse over the button calls OnMouseUpMinimap by name on this component; it
        // is registered with ClickManager only when one exists.
        mMinimapButton.AddEventListner(GUIEVENT.GEVT_ON_MOUSE_UP, "OnMouseUpMinimap");
        if (ClickManager.GetInstance() != null)
        {
            ClickManager.GetInstance().AddElement(mMinimapButton, (uint)MHGUI.Depth);
        }

        //build minimap border
        MHGUI.Depth = 5;
        mMinimapBorder = MHGUI.Button("MinimapBorder", 
                                      new Rect(0.0f, 
                                               0.0f, 
                                               200.0f* MHGUI.ScreenWidthRatio, 
                                               155.0f* MHGUI.ScreenHeightRatio));
        mMinimapBorder.SetStyle("MinimapBorder");
        mMinimapBorder.MouseEnabled = false;
        //set layer for minimap border
        mMinimapBorder.gameObject.layer = 9;
    }

    /// <summary>
    /// Moves the camera like the release handler; both pass true, so the minimap is ignored while a
    /// modal selection is active.
    /// </summary>
    public void OnMouseDownMinimap()
    {
        UpdateMapPosition(true);
    }

    public void OnMouseUpMinimap()
    {
        UpdateMapPosition(true);
    }

    /// <summary>
    /// Maps a mouse position in the top-right 200 x 155 minimap, in reference units after dividing
    /// by the screen ratios, to a camera position. Returns true when the mouse is outside the inner
    /// area (5 to 195, 5 to 150). Returns false when it moved the camera, or when look_modal is set
    /// and selection is modal.
    /// </summary>
    private bool UpdateMapPosition(bool look_modal)
    {
        if (look_modal && SelectionManager.GetInstance().Modal)
        {
            return false;
        }

        // Example with both ratios 1 on 1280x720 and the mouse at (1180, 650): x = 200 - (1280 -
        // 1180) = 100 and y = 155 - (720 - 650) = 85. So x counts from the minimap's left edge and
        // y grows toward its top.
        Vector3 pos = Input.mousePosition;
        pos.x = Screen.width - pos.x;
        pos.y = Screen.height - pos.y;

        pos.x /= MHGUI.ScreenWidthRatio;
        pos.y /= MHGUI.ScreenHeightRatio;

        pos.x = 200.0f - pos.x;
        pos.y = 155.0f - pos.y;

        if (pos.x > 195.0f || pos.y > 150.0f || pos.x < 5.0f || pos.y < 5.0f)
        {
            return true;
        }
        // x 30..170 maps onto -825..825 and y 20..135 onto -1050..200; pos (100, 85) gives x 0 and
        // z about -343.5. The result is then clamped, with z allowed up to 275 here.
        transform.position = new Vector3((pos.x-30f) / 140.0f * 1650.0f - 825.0f,
                                         transform.position.y,
                                         ((pos.y-20f) / 115.0f) * (1050+200) - 1050.0f);
        if (transform.position.x < -825.0f)
        {
            transform.position = new Vector3(-825.0f, transform.position.y, transform.position.z);
        }
        else if (transform.position.x > 825.0f)
        {
            transform.position = new Vector3(825.0f, transform.position.y, transform.position.z);
        }

        if (transform.position.z < -1050.0f)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, -1050.0f);
        }
        else if (transform.position.z > 275.0f)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, 275.0f);
        }

        return false;
    }

    /// <summary>
    /// Sets speed 0 through the same path as the other speed buttons, but does not restyle any
    /// button.
    /// </summary>
    public void OnSpeedPaused(MHGuiMenuElement element)
    {
        Player.GetInstance().GameSpeed = 0.0f;
        UpdateGameSpeed();
    }

    /// <summary>
    /// Each speed handler sets Player.GameSpeed (1, 2 or 4) and gives its own button the On style
    /// while the other two get their plain style.
    /// </summary>
    public void OnSpeedNormal(MHGuiMenuElement element)
    {
        Player.GetInstance().GameSpeed = 1.0f;
        UpdateGameSpeed();

        //switch skins
        MHGUI.Skin = mEntityGui2;

        MHGuiMenuElement elem = null;
        if (mGuiBottomRight.FindElement("GameSpeedNormal", ref elem))
        {
            elem.Style = "SpeedNormalOn";
        }

        elem = null;
        if (mGuiBottomRight.FindElement("GameSpeedFast", ref elem))
        {
            elem.Style = "SpeedFast";
        }

        elem = null;
        if (mGuiBottomRight.FindElement("GameSpeedVeryFast", ref elem))
        {
            elem.Style = "SpeedVeryFast";
        }
    }

    public void OnSpeedFast(MHGuiMenuElement element)
    {
        Player.GetInstance().GameSpeed = 2.0f;
        UpdateGameSpeed();

        //switch skins
        MHGUI.Skin = mEntityGui2;

        MHGuiMenuElement elem = null;
        if (mGuiBottomRight.FindElement("GameSpeedNormal", ref elem))
        {
            elem.Style = "SpeedNormal";
        }

        elem = null;
        if (mGuiBottomRight.FindElement("GameSpeedFast", ref elem))
        {
            elem.Style = "SpeedFastOn";
        }

        elem = null;
        if (mGuiBottomRight.FindElement("GameSpeedVeryFast", ref elem))
        {
            elem.Style = "SpeedVeryFast";
        }
    }

    public void OnSpeedVeryFast(MHGuiMenuElement element)
    {
        Player.GetInstance().GameSpeed = 4.0f;
        UpdateGameSpeed();

        //switch skins
        MHGUI.Skin = mEntityGui2;

        MHGuiMenuElement elem = null;
        if (mGuiBottomRight.FindElement("GameSpeedNormal", ref elem))
        {
            elem.Style = "SpeedNormal";
        }

        elem = null;
        if (mGuiBottomRight.FindElement("GameSpeedFast", ref elem))
        {
            elem.Style = "SpeedFast";
        }

        elem = null;
        if (mGuiBottomRight.FindElement("GameSpeedVeryFast", ref elem))
        {
            elem.Style = "SpeedVeryFastOn";
        }
    }

    /// <summary>
    /// Applies Player.GameSpeed to timeScale and scales the fixed step with it: speed 2 gives
    /// timeScale 2 and fixedDeltaTime 0.04, keeping physics steps per real second the same.
    /// </summary>
    public void UpdateGameSpeed()
    {
        Time.timeScale = Player.GetInstance().GameSpeed;
        // set the fixed time scale
        Time.fixedDeltaTime = 0.02f * Player.GetInstance().GameSpeed;
    }

    /// <summary>
    /// Sets seasonal textures on objects tagged Seasonal: maple5 gets the texture on its child
    /// Armature/Cube.003, and Pine_Tree on its own renderer; other names are left alone.
    /// </summary>
    private void SetSeasonalTextures()
    {
        Season season = World.GetInstance().CurrentSeason;
        GameObject[] seasonalObjects = GameObject.FindGameObjectsWithTag("Seasonal");

        foreach (GameObject go in seasonalObjects)
        {
            if (go.name == "maple5")
            {
                Transform mapleTransform = go.transform.FindChild("Armature/Cube.003");
                if (mapleTransform != null)
                {
                    switch (season)
                    {
                        case Season.SPRING:
                            mapleTransform.renderer.material.mainTexture = mMapleSpringTexture;
                            break;

                        case Season.SUMMER:
                            mapleTransform.renderer.material.mainTexture = mMapleSummerTexture;
                            break;

                        case Season.FALL:
                            mapleTransform.renderer.material.mainTexture = mMapleFallTexture;
                            break;

                        case Season.WINTER:
                            mapleTransform.renderer.material.mainTexture = mMapleWinterTexture;
                            break;
                    }
                }
            }
            else if (go.name == "Pine_Tree")
            {
                switch (season)
                {
                    case Season.SPRING:
                        go.renderer.material.mainTexture = mPineSpringTexture;
                        break;

                    case Season.SUMMER:
                        go.renderer.material.mainTexture = mPineSummerTexture;
                        break;

                    case Season.FALL:
                        go.renderer.material.mainTexture = mPineFallTexture;
                        break;

                    case Season.WINTER:
                        go.renderer.material.mainTexture = mPineWinterTexture;
                        break;
                }
            }
        }

        // The Ground object's Terrain child gets the ground texture; a missing object or child is
        // skipped.
        GameObject g = GameObject.Find("Ground");
        if (g != null)
        {
            Transform groundTransform = g.transform.FindChild("Terrain");
            if (groundTransform != null)
            {
                switch (season)
                {
                    case Season.SPRING:
                        groundTransform.renderer.material.mainTexture = mGroundSpringTexture;
                        break;

                    case Season.SUMMER:
                        groundTransform.renderer.material.mainTexture = mGroundSummerTexture;
                        break;

                    case Season.FALL:
                        groundTransform.renderer.material.mainTexture = mGroundFallTexture;
                        break;

                    case Season.WINTER:
                        groundTransform.renderer.material.mainTexture = mGroundWinterTexture;
                        break;
                }
            }
        }
    }
}
