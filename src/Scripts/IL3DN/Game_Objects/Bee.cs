/*
 * Keeps each bee's state in a serializable record and drives the bee's health, cargo, speed and
 * collision reactions from it. BeeSaveData saves type, style, per-flower nectar and pollen, water,
 * health, hit rate and the in-hive flag under named keys. Its hive link is a WeakReference that is
 * never written, so after a load it stays empty until something assigns BeeHive. Bee makes one
 * BeeSaveData in Awake and shares it with the base mData, and SaveDataSet recasts mData so both
 * fields point at the same record. Trigger contacts are passed to the global state of the bee's
 * state machine, which defends or attacks, and a granted click may queue a collect command for the
 * bee keeper.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;

[Serializable]
public class BeeSaveData : MapEntitySaveData
{
    /// <summary>
    /// Starts as BeeType.COUNT until a type is assigned; KillBee sends this value to its default
    /// branch.
    /// </summary>
    public BeeType mType;
    public BeeStyle mStyle;
    /// <summary>
    /// Both cargo arrays are indexed by (int)FlowerType and sized FlowerType.COUNT when built here;
    /// arrays loaded from a stream keep whatever length was saved.
    /// </summary>
    public float[] mNector;
    public float[] mPollen;
    public float mWater;
    public float mHealth;
    public float mMaxHealth;
    public float mHitRate;
    /// <summary>
    /// Holds the hive without keeping it reachable. It is not serialized, so both constructors and
    /// InitNonSavedVariables reset it to an empty reference.
    /// </summary>
    public WeakReference mHive;
    public bool mIsInHive;
    
    //Creates a new BeeSaveData with default values.
    public BeeSaveData()
        : base()
    {
        mType = BeeType.COUNT;
        mStyle = BeeStyle.NORMAL;
        mNector = new float[(int)FlowerType.COUNT];
        mPollen = new float[(int)FlowerType.COUNT];

        for (int i = 0; i < (int)FlowerType.COUNT; ++i)
        {
            mNector[i] = 0.0f;
            mPollen[i] = 0.0f;
        }

        mWater = 0.0f;
        // Health and max health both start at 10, and hit rate starts at 0.5, inside the [0, 1]
        // range that the HitRate setter enforces.
        mHealth = 10.0f;
        mMaxHealth = 10.0f;
        mHitRate = 0.5f;
        mHive = new WeakReference(null);
        mIsInHive = true;
    }

    // Create from serialization info and context
    public BeeSaveData(SerializationInfo info, StreamingContext ctxt)
        : base(info, ctxt)
    {
        // The enums are read back as ints to match the int casts in GetObjectData; each key string
        // must match the one written there exactly.
        mType = (BeeType)(int)info.GetValue("Type", typeof(int));
        mStyle = (BeeStyle)(int)info.GetValue("Style", typeof(int));
        mNector = (float[])info.GetValue("Nectar", typeof(float[]));
        mPollen = (float[])info.GetValue("Pollen", typeof(float[]));
        mWater = (float)info.GetValue("Water", typeof(float));
        mHealth = (float)info.GetValue("Health", typeof(float));
        mMaxHealth = (float)info.GetValue("MaxHealth", typeof(float));
        mHitRate = (float)info.GetValue("HitRate", typeof(float));
        mIsInHive = info.GetBoolean("IsInHive");
        // The hive is not in the stream, so a loaded bee starts with no hive.
        mHive = new WeakReference(null);
    }

    /// <summary>
    /// Runs the base reset and then clears the hive link, because that link is never restored from
    /// saved data.
    /// </summary>
    public override void InitNonSavedVariables()
    {
        base.InitNonSavedVariables();
        mHive = new WeakReference(null);
    }

    // Serialize Data
    public override void GetObjectData(SerializationInfo info, StreamingContext ctxt)
    {
        base.GetObjectData(info, ctxt);

        // Any key added here needs a matching read in the deserialization constructor, or loading
        // that field fails.
        info.AddValue("Type", (int)mType);
        info.AddValue("Style", (int)mStyle);
        info.AddValue("Nectar", mNector);
        info.AddValue("Pollen", mPollen);
        info.AddValue("Water", mWater);
        info.AddValue("Health", mHealth);
        info.AddValue("MaxHealth", mMaxHealth);
        info.AddValue("HitRate", mHitRate);
        info.AddValue("IsInHive", mIsInHive);
    }
}

//This is the base class for all bee entity objects.
public class Bee : MapEntity
{
    /// <summary>
    /// One shared capacity covers every unit of nectar, pollen and water together;
    /// GetAvailableSpace subtracts all of them from it.
    /// </summary>
    public const int BeeMaxResources = 12;
    public static readonly Vector3 BEE_NORMAL_SCALE = new Vector3(0.75f, 0.75f, 0.75f);
    public static readonly Vector3 BEE_IN_HIVE_SCALE = new Vector3(0.1f, 0.1f, 0.1f);

    protected BeeSaveData mBeeData;
    /// <summary>
    /// These flags are not part of BeeSaveData. Awake resets them, and they are not carried through
    /// save and load.
    /// </summary>
    private bool mIsDefending;
    private bool mAlreadyPollinated;
    private HealthBar mHealthBar;
    private Alert mAttackAlert;
    private bool mIsSwarming;
    public string BeeTask;

    public override void Awake()
    {
		base.Awake();

        // The record is built after base.Awake, so this BeeSaveData is the one left in mData. Base
        // code and the typed accessors then read and write the same object.
        mBeeData = new BeeSaveData();
        mData = mBeeData;
        mIsDefending = false;
        mAlreadyPollinated = false;
        mIsSwarming = false;
        BeeTask = string.Empty;
    }

    /// <summary>
    /// After the base code has set mData, for example from loaded data, mBeeData is recast to stay
    /// in step. The direct cast throws InvalidCastException if mData is not a BeeSaveData.
    /// </summary>
    protected override void SaveDataSet()
    {
        base.SaveDataSet();
        mBeeData = (BeeSaveData)mData;
    }

    public BeeSaveData Data
    {
        get { return mBeeData; }
    }

    public bool IsInHive
    {
        get { return mBeeData.mIsInHive; }
        set { mBeeData.mIsInHive = value; }
    }

    public bool AlreadyPollinated
    {
        get { return mAlreadyPollinated; }
        set { mAlreadyPollinated = value; }
    }

    public bool IsSwarming
    {
        get { return mIsSwarming; }
        set { mIsSwarming = value; }
    }
    
    //Flag Description:
    //1: Bee is Defending, don't go killing more than need to be!      
    public bool IsDefending
    {
        get { return mIsDefending; }
        set { mIsDefending = value; }
    }

    /// <summary>
    /// The getter returns null when no hive was set, when the target has been collected, or when
    /// the target is not a Hive. Each set wraps the value in a new WeakReference, and setting null
    /// leaves it empty.
    /// </summary>
    public Hive BeeHive
    {
        get
        {
            if (mBeeData.mHive.IsAlive)
            {
                return mBeeData.mHive.Target as Hive;
            }

            return null;
        }
        set
        {
            mBeeData.mHive = new WeakReference(value);
        }
    }

    //Attack/Defense Parameters.
    public float HitRate
    {
        get { return mBeeData.mHitRate; }
        set
        {
            if (value < 0.0f || value > 1.0f)
            {
                return;
            }

            mBeeData.mHitRate = value;
        }
    }

    //Returns the current health of the bee.
    public float Health
    {
        get { return mBeeData.mHealth; }
        // Only the upper bound is clamped: with max 10, setting 12 stores 10. Zero or negative
        // values are stored as given and do not kill the bee; only DamageBee calls KillBee.
        set
        {
            if (value > mBeeData.mMaxHealth)
            {
                mBeeData.mHealth = mBeeData.mMaxHealth;
            }
            else
            {
                mBeeData.mHealth = value;
            }

            UpdateHealthGraphic();
        }
    }

    //Returns the max amount of health of the bee.
    public float MaxHealth
    {
        get { return mBeeData.mMaxHealth; }
        // Lowers current health when it is above the new max, but never raises it.
        set
        {
            mBeeData.mMaxHealth = value;

            if (mBeeData.mHealth > value)
            {
                mBeeData.mHealth = value;
            }

            UpdateHealthGraphic();
        }
    }

    //Takes health off.  IF low enough, kill the guy.
    public void DamageBee(int amount)
    {
        mBeeData.mHealth -= amount;

        UpdateHealthGraphic();

        if (mBeeData.mHealth <= 0 && mBeeData.mHealth + amount > 0)
        {
            KillBee();
        }
    }

    //Kill the bee.
    public void KillBee()
    {
        switch (Type)
        {
            case BeeType.GUARD:
                Metrics.GetInstance().IncrementMetricCount(SeasonalStats.SS_NUM_GUARD_BEES_DIED);
                if (BeeHive != null)
                {
                    BeeHive.RemoveGuardBee(this);
                }

                break;

            case BeeType.WORKER:
            case BeeType.WILD_BEE:
                // Wild bees share the worker branch for hive removal, but only workers count
                // toward the worker death metric.
                if (Type == BeeType.WORKER)
                {
                    Metrics.GetInstance().IncrementMetricCount(SeasonalStats.SS_NUM_WORKER_BEES_DIED);
                }
                if (BeeHive != null)
                {
                    BeeHive.RemoveWorkerBee(this);
                }
                break;

            // The queen branch only records the metric; the bee is not removed from any hive.
            case BeeType.QUEEN_REGULAR:
            case BeeType.QUEEN_ECONOMY:
            case BeeType.QUEEN_AFRICAN:
                Metrics.GetInstance().IncrementMetricCount(SeasonalStats.SS_NUM_QUEEN_BEES_DIED);
                break;

            default:
                Debug.LogError("Bee Type Not Found!!! Fix It!!!", this);
                break;
        }

        // Unity destroys the object at the end of the current frame, so this component can still
        // be reached for the rest of the frame.
        Destroy(this.gameObject);
    }

    //Get and set the type of bee that this is....
    public BeeType Type
    {
        get { return mBeeData.mType; }
        set { mBeeData.mType = value; }
    }

    //Get and set the style of bee that this is...
    public BeeStyle Style
    {
        get { return mBeeData.mStyle; }
        // Each assignment applies the style bonus again. With RESILIENT, a max of 10 becomes 12.5
        // and health is refilled to it; a second assignment gives 15.625. DOCILE multiplies
        // velocity by 1.25. Other styles are only stored.
        set
        {
            mBeeData.mStyle = value;

            switch (mBeeData.mStyle)
            {
                case BeeStyle.RESILIENT:
                    MaxHealth = MaxHealth * 1.25f;
                    Health = MaxHealth;
                    break;

                case BeeStyle.DOCILE:
                    Velocity = Velocity * 1.25f;
                    break;
            }
        }
    }

    /// <summary>
    /// The cargo accessors index the arrays directly, so FlowerType.COUNT or any value past it
    /// throws IndexOutOfRangeException.
    /// </summary>
    public float GetNector(FlowerType type)
    {
        return mBeeData.mNector[(int)type];
    }

    public void SetNector(FlowerType type, float amount)
    {
        mBeeData.mNector[(int)type] = amount;
    }

    /// <summary>
    /// No capacity check is made here; GetAvailableSpace is a separate measure.
    /// </summary>
    public void AddNector(FlowerType type, float amount)
    {
        mBeeData.mNector[(int)type] += amount;
    }

    public float GetPollen(FlowerType type)
    {
        return mBeeData.mPollen[(int)type];
    }

    //returns the total amount of pollen
    public float GetTitalPollen()
    {
        float totalPollen = 0;

        for (int i = 0; i < (int)FlowerType.COUNT; ++i)
            totalPollen += mBeeData.mPollen[i];

        return totalPollen;
    }

    public void SetPollen(FlowerType type, float amount)
    {
        mBeeData.mPollen[(int)type] = amount;
    }

    public void AddPollen(FlowerType type, float amount)
    {
        mBeeData.mPollen[(int)type] += amount;
    }

    public float GetWater()
    {
        return mBeeData.mWater;
    }

    public void SetWater(float amount)
    {
        mBeeData.mWater = amount;
    }

    public void AddWater(float amount)
    {
        mBeeData.mWater += amount;
    }

    /// <summary>
    /// Subtracts every nectar and pollen slot and the water from BeeMaxResources. For example, 3
    /// nectar, 2 pollen and 1 water leave 12 - 6 = 6. The result goes negative if the Add methods
    /// have filled the bee past capacity.
    /// </summary>
    public float GetAvailableSpace()
    {
        float total = BeeMaxResources;

        for (int i = 0; i < (int)FlowerType.COUNT; ++i)
        {
            total -= mBeeData.mNector[i];
            total -= mBeeData.mPollen[i];
        }

        total -= mBeeData.mWater;

        return total;
    }

    /// <summary>
    /// Does nothing until a health bar is assigned. The bar stays shown for as long as health is
    /// below max.
    /// </summary>
    public void UpdateHealthGraphic()
    {
        if (mHealthBar != null)
        {
            mHealthBar.UpdateTexture(Health, MaxHealth);
            mHealthBar.ShowConstant = (Health != MaxHealth);
        }
    }

    public HealthBar HealthGraphic
    {
        get { return mHealthBar; }
        set
        {
            // Assigning a bar refreshes it at once, so it shows the current health straight away.
            mHealthBar = value;
            UpdateHealthGraphic();
        }
    }

    public Alert AttackAlert
    {
        get { return mAttackAlert; }
        set { mAttackAlert = value; }
    }

    /// <summary>
    /// Multiplies the stored base velocity by a season factor and then by weather factors. For
    /// example, base 10 in spring at temperature 95 with water 80 gives 10 × 1.1 × 1.1 × 0.9 =
    /// 10.89. Winter gives 0 and skips weather. The temperature bounds are exclusive, so exactly 60
    /// or 90 applies no factor.
    /// </summary>
    public override float GetCalculatedVelocity()
    {
        float velocity = mData.mVelocity;
        Season season = World.GetInstance().CurrentSeason;

        //Move Faster In Spring, Slower In Fall...And never in Winter
        switch (season)
        {
            case Season.SPRING:
                velocity *= 1.1f;
                break;

            case Season.SUMMER:
                break;

            case Season.FALL:
                velocity *= 0.9f;
                break;

            case Season.WINTER:
                velocity = 0;
                break;
        }

        //Are bees in a flight mood.
        if (season != Season.WINTER)
        {
            Weather weather = World.GetInstance().WorldWeather;
            if (weather.CurrentTemp < 60)
            {
                velocity *= 0.9f;
            }
            else if (weather.CurrentTemp > 90)
            {
                velocity *= 1.1f;
            }

            //Is it wet, moving is slower
            if (weather.CurrentWater > 70)
            {
                velocity *= 0.9f;
            }
        }

        return velocity;
    }

    public override void Update()
    {
        base.Update();
    }

    void OnTriggerEnter(Collider other)
    {
        //For Guard Bees
        if (mData.mStateMachine.GlobalState is BeeHiveGuardsGlobalState)
        {
            BeeHiveGuardsGlobalState state = (BeeHiveGuardsGlobalState)mData.mStateMachine.GlobalState;
            Bee bee = other.gameObject.GetComponent<Bee>();
            WildAnimal animal = other.gameObject.GetComponent<WildAnimal>();

            //Check For Mites
            if (animal)
            {
                state.AddTarget(animal);
            }
            else if (bee)
            {
                if ((bee.name == "Wild_Bee") || (bee.tag == "Wasp"))
                {
                    state.AddTarget(bee);
                }
            }

            return;
        }

        // Every remaining branch reacts only to objects tagged "Bee" that carry a Bee component.
        if (other.gameObject.tag != "Bee")
        {
            return;
        }

        Bee otherBee = other.gameObject.GetComponent<Bee>();

        if (otherBee == null)
        {
            return;
        }

        // In BeeGlobalState, contact is ignored while already attacking or when the other bee has
        // the same type.
        if (SaveData.mStateMachine.GlobalState is BeeGlobalState)
        {
            BeeGlobalState state = (BeeGlobalState)SaveData.mStateMachine.GlobalState;

            if (state.Attacking)
            {
                return;
            }

            if (otherBee.Type == this.Type)
            {
                return;
            }

            //If Worker
            if (Type == BeeType.WORKER || Type == BeeType.GUARD)
            {
                //See if the Collision bee is a Wild Bee
                if (other.gameObject.name == "Wild_Bee")
                {
                    if (mIsDefending)
                    {
                        if (state.StateMachine.CurrentState is BeeDefend)
                        {
                            BeeDefend defendState = (BeeDefend)state.StateMachine.CurrentState;
                            defendState.AddTarget(otherBee);
                            return;
                        }
                    }

                    state.Defend(otherBee);
                    mIsDefending = true;
                }
            }
            else
            {
                // Any other bee type in BeeGlobalState attacks a bee of a different type.
                if (other.gameObject.CompareTag("Bee"))
                {
                    state.Attack(otherBee);
                }
            }
        }
        else if (Type == BeeType.WASP)
        {
            // A wasp attacks any bee of a different type, but only while it is not already
            // attacking.
            WaspGlobalState state = mBeeData.mStateMachine.GlobalState as WaspGlobalState;
            
            if (state != null)
            {
                if (otherBee.Type != this.Type && state.Attacking == false)
                {
                    state.Attack(otherBee);
                } 
            }
        }
        else
        {
            // For any other bee, a BeeGuardGlobalState is required, and it applies the same
            // wild-bee defend logic as the worker branch above.
            BeeGuardGlobalState state = mBeeData.mStateMachine.GlobalState as BeeGuardGlobalState;
            if (state == null || state.Attacking)
            {
                return;
            }

            if (otherBee.Type == this.Type)
            {
                return;
            }

            //See if the Collision bee is a WIld Bee
            if (other.gameObject.name == "Wild_Bee")
            {
                if (mIsDefending)
                {
                    if (state.StateMachine.CurrentState is BeeDefend)
                    {
                        BeeDefend defendState = (BeeDefend)state.StateMachine.CurrentState;
                        defendState.AddTarget(otherBee);
                        return;
                    }
                }

                state.Defend(otherBee);
                mIsDefending = true;
            }
        }
    }

    public void OnLostFocus()
    {
        // Unlike UpdateHealthGraphic, there is no null check here, so a health bar must be
        // assigned before focus is lost.
        mHealthBar.ShowConstant = false;
    }

    public override void OnMouseUp()
    {
        base.OnMouseUp();
     }
     
     public override void OnMouseUpAsButton()
     {
        // Base click handling and the collect request run only when SelectionManager grants focus
        // to this bee.
        if (SelectionManager.GetInstance().TakeFocus(this))
        {
            base.OnMouseUpAsButton();
            OnBeeCollectClick();
        }
    }
    /// <summary>
    /// Releases the selection first. It then acts only if an object named "bee_keeper" exists,
    /// carries a BeeKeeper, and this bee's current state is BeeSwarm. In that case the swarm is
    /// told to wait and a collect command is queued for this bee at its current node.
    /// </summary>
    public void OnBeeCollectClick(){
        SelectionManager.GetInstance().Release();
        GameObject bkGameObj = GameObject.Find("bee_keeper");
        if (bkGameObj == null)
        {
            return;
        }
            
        BeeKeeper bk = bkGameObj.GetComponent<BeeKeeper>();
        if (bk == null)
        {
            return;
        }
        if (!(mData.mStateMachine.CurrentState is BeeSwarm))
        {
            return;
        }
        BeeSwarm swarmState = (BeeSwarm)mData.mStateMachine.CurrentState;
        swarmState.WaitForBeeKeeper();
        bk.AddCommand(BeeKeeperCommandType.bkc_Collect_Bee, this, CurrentNode);
    }
}
