using System;

/// <summary>
/// Enumeration of the different types of creatures that our bees will interact with
/// </summary>
public enum WildAnimalType
{
    /// <summary>
    /// WAT_COUNT is the number of animal types only while it stays last; add new types above it.
    /// </summary>
    WAT_BEAR,
    WAT_RACCOON,
    WAT_POSSUM,
    WAT_COUNT
};

enum WildAnimalState
{
    /// <summary>
    /// Not public, so only code in this assembly can use it. A new field of this type starts as
    /// MOVE_TO_TARGET, the zero value.
    /// </summary>
    MOVE_TO_TARGET,
    ATTACK_HIVE,
    RETREAT,
    DEFEND,
    DEAD,
    COUNT
};

/// <summary>
/// Describes bees body structure which affects their stats.
/// </summary>
[Serializable]
public enum BeeStyle
{
    /// <summary>
    /// Unity saves serialized enum fields as their integer value, so reordering these changes what
    /// saved data and inspector settings mean.
    /// </summary>
    NORMAL, // means bee is the standard for their caste
    RESILIENT, // is when a bee is not much different in strength but has higher health and more strength
    AGGRESSIVE, // when a bee does more damage, but weaker in defense  and has less health
    DOCILE, // when a bee does less damage and they have more health
    COUNT
};

/// <summary>
/// Describe what the bee is currently doing.
/// Everything after Scout are hidden from the player.
/// </summary>
public enum BeeCommandTypes
{
    GATHER_FLOWER,
    GATHER_WATER,
    POLLENATE_FLOWER,
    POLLENATE_CROP,
    DEPOSIT_GOODS,
    SCOUT,
    ATTACK,
    DEFEND,
    PATROL,
    IDLE,
    GATHER_HONEY,
    SWARM,
    FACTORY,
    IDLE_AT_HIVE,
    COUNT
};

// Describes the commands the BeeKeeper can give their Hives
public enum HiveCommandType
{
    hct_Create_Bee_Worker,
	hct_Create_Bee_Guard,
	hct_Create_Bee_Queen,
	hct_COUNT
};

// Describes the commands a Beekeeper can issue to the beekeeper.
public enum BeeKeeperCommandType
{
	bkc_Move,
	bkc_Hive_Upgrade,
	bkc_Hive_Collect_Porp,
	bkc_Hive_Collect_Honey,
	bkc_Hive_Clean,
	bkc_Apply_Item_To_Hive,
	bkc_Remove_Mite_Strip,
	bkc_Harass,
	bkc_Repair_Hive,
	bkc_Split_Hive_Gather,
	bkc_Split_Hive_Deliver,
	bkc_Reinforce_Hive,
	bkc_Collect_Bee,
	bkc_Refill_Water,
	bkc_COUNT
};

public enum BeeDanceType
{
    Attack,
    Attack_Animal,
    Attack_Bee,
    Attack_Wasp,
    Flower,
    Flower_Clover,
    Flower_Buckwheat,
    Flower_Tupelo,
    Guard,
    Guard_1,
    Guard_2,
    Guard_3,
    Guard_4,
    Guard_5,
    Guard_6,
    Guard_7,
    Guard_8,
    Return,
    Scout,
    Water,
    WorkerBee,
    GuardBee,
    COUNT
};

// Describe the types of Bees in the game. Also used to locate the texture in the 
// Resources folder. Removing, re-ordering, or changing them could break the game.
[Serializable]
public enum BeeType
{
    WORKER,
    GUARD,
    QUEEN_REGULAR,
    QUEEN_ECONOMY,
    QUEEN_AFRICAN,
    WILD_BEE,
    WASP,
    COUNT
};

// Describes the type of flower. This is used to locate the material to use on the flower
public enum FlowerType
{
    WILD,
    CLOVER, //Attraction
    BUCKWHEAT, //Repellent
    TUPELO, //STANDARD
    COUNT
};

// Describes the kind of resource (honey, pollen, nectar) a hive stores. One per flower type it came from,
// so it indexes the same arrays as FlowerType.
public enum ResourceType
{
    WILD,
    CLOVER,
    BUCKWHEAT,
    TUPELO,
    COUNT
};

// This is how we render the flower to make it appear as being in full bloom or wilted.
public enum FlowerState
{
    YOUNG,
    NORMAL,
    OLD,
    COUNT
};


// Describes the type of entity on the map that affects pathing.
// NOTE: The pathing system also uses a value of 0 to determine passable terrain.
public enum StaticMapEntityTypes
{
    Pine_Tree,
    Maple_Tree,
    Fence,
    House,
    COUNT
};

// Describes the type of menu that will be displayed when an object
// has been selected.
public enum Menu
{
    BeeKeeper,
    Hive,
    Enemy_Hive,
    Animal,
    Count
};

// Type of weather simulation
[Serializable]
public enum WeatherTempTrend
{
    /// <summary>
    /// Serialized as integers; keep existing members where they are and add new ones just above
    /// COUNT.
    /// </summary>
    Cold,
    Cool,
    Warm,
    Hot,
    Smeltering,
    COUNT
};

// Type of weather simulation
[Serializable]
public enum WeatherWaterTrend
{
    Desert,
    Dry,
    Average,
    Wet,
    Flooded,
    COUNT
};

// Type of allergen to apply weather conditions
public enum AllergenType
{
    Pollen,
    Mold,
    Dust,
    COUNT
};

// Type of seasons available
[Serializable]
public enum Season
{
    /// <summary>
    /// Serialized as integers; keep existing members where they are and add new ones just above
    /// COUNT.
    /// </summary>
    SPRING,
    SUMMER,
    FALL,
    WINTER,
    COUNT
};

[Serializable]
public enum HiveType
{
    /// <summary>
    /// ht_Player is 0, the default of a new HiveType field. Serialized data stores these numbers,
    /// so keep the order.
    /// </summary>
    ht_Player,
    ht_WildHive,
    ht_WaspHive,
    ht_Count
};


public enum GridFriendDir
{
    /// <summary>
    /// Six directions with no east or west, one for each neighbour of a grid cell; COUNT is six.
    /// </summary>
    NORTH,
    NORTH_EAST,
    SOUTH_EAST,
    SOUTH,
    SOUTH_WEST,
    NORTH_WEST,
    COUNT
}

public enum GridNodeType
{
    /// <summary>
    /// NORMAL is 0, so a node that was never assigned a type reads as NORMAL.
    /// </summary>
    NORMAL,
    GROUND_OBJECT,
    WATER,
    MAP_OBJECT,
    BLOCKED,
    COUNT
}

// Types of Mouse Events that the MouseInput class will send out.
public enum MouseEventType
{
    Down,
    Up,
    Move,
    COUNT
};

// Types of sounds that we can play.
// Will Play a sound on selection as soon as it's picked.
// This way the person receives feedback on selecting the bee.
public enum Sound
{
	ButtonDown,
	BeeDanceGood,
	BeeDanceBad,
	BeeCreated,
	COUNT
};

public enum ButtonState
{
    /// <summary>
    /// NONE is 0, so a fresh ButtonState field starts as NONE. There is no COUNT member after DOWN.
    /// </summary>
    NONE,
    NORMAL,
    HOVER,
    DOWN
}

// Describes the stats we will keep track
public enum GameStats
{
    /// <summary>
    /// GS_NUMBER must stay last to equal the number of tracked stats.
    /// </summary>
    GS_NUM_TIMES_HIT_PLAY,
    GS_NUM_TIMES_INSTRUCTIONS_GAVE_TO_BEES,
    GS_NUM_TIMES_INSTRUCTIONS_GAVE_TO_BEE_KEEPER,
    GS_NUM_ANIMALS_DEFEATED,
    GS_NUM_HIVES_BUILT,
    GS_NUM_BEES_MADE,
    GS_AMOUNT_PROPOLIS_COLLECTED,
    GS_NUMBER
};

public enum SeasonalStats
{
    /// <summary>
    /// SS_NUMBER must stay last to equal the number of seasonal stats. Add new ones just above it
    /// so existing members keep their numbers.
    /// </summary>
    SS_NUM_WORKER_BEES_MADE,
    SS_NUM_GUARD_BEES_MADE,
    SS_NUM_QUEEN_BEES_MADE,
    SS_HONEY_COLLECTED,
    SS_POLLEN_COLLECTED,
    SS_NUM_WORKER_BEES_DIED,
    SS_NUM_GUARD_BEES_DIED,
    SS_NUM_QUEEN_BEES_DIED,
    SS_NUM_WILD_BEAR_ATTACKS,
    SS_NUM_RACCOON_ATTACKS,
    SS_NUM_POSSUM_ATTACKS,
    SS_NUM_MITE_ATTACKS,
    SS_NUM_BEETLE_ATTACKS,
    SS_HARVEST_MONEY,
    SS_WATER_COLLECTED,
    SS_NECTOR_COLLECTED,
    SS_CLICKED_FLOWER_CLOVER,
    SS_CLICKED_FLOWER_BUCKWHEAT,
    SS_CLICKED_FLOWER_TUPELO,
    SS_NUM_TIMES_HIVE_CLEANED,
    SS_NUM_BIRD_BATH_MADE,
    SS_NUM_BEETLE_REPELLANT_USED,
    SS_NUM_BUCKWHEAT_DANCE_USED,
    SS_NUM_BEES_FEED, // number of times the bees have been fed
    SS_NUM_HIVES_WRAPPED, // number of times the bee keeper has wrapped the hive
    SS_NUM_GUARD_DANCE_USED,
    SS_NUMBER
};

// Describes the requirements of the levels
public enum EndLevelComparison
{
    ELC_COMPARISON_LESS,
    ELC_COMEPARISON_EQUAL,
    ELC_COMPARISON_GREATER
};

public enum RequirementsTypes
{
    Metric,
    Time,
    Tutorial,
    COUNT
}

// Describes the type of duration the level will built up to.
public enum DurationMeasurement
{
    DM_SECONDS,
    DM_SEASONS,
    DM_YEARS,
    CM_COUNT
};


// Describes the type of critters that the beetle kills seek
public enum CritterType
{
    /// <summary>
    /// WAT_COUNT here is the last member of CritterType and equals its two critter types. It is a
    /// separate value from WildAnimalType.WAT_COUNT.
    /// </summary>
    CT_BEETLE,
    CT_MITE,
    WAT_COUNT
};


#region Version 3.0 Intro Screens
enum MHGuiMenuElementType
{
	/// <summary>
	/// Not public, so visible only inside this assembly.
	/// </summary>
	met_BITMAP,
	met_LABEL,
	met_BUTTON,
	met_COUNT
}
#endregion

public enum GUIEVENT
{
	GEVT_ON_MOUSE_ENTER,
	GEVT_ON_MOUSE_EXIT,
	GEVT_ON_MOUSE_DOWN,
	GEVT_ON_MOUSE_UP,
	GEVT_CLICK,
	GEVT_DOUBLE_CLICK,
	GEVT_COUNT
}

public enum AlertType
{
    AT_GUARD_CREATED,
    AT_WORKER_CREATED,
    AT_QUEEN_CREATED,
    AT_ALMOST_DEAD,
    AT_ALMOST_POLLINATED,
    AT_ATTACK,
    AT_BEAR,
    AT_BEETLE,
    AT_FREEZING,
    AT_MITE,
    AT_POSSOM,
    AT_RACCOON,
    AT_READY_HARVEST,
    AT_SWARM,
    AT_SWARM_IMMINITE,
    AT_WATER,
    AT_HEALTH,
    AT_HONEY_FILL,
    AT_HONEY_JAR,
    AT_HONEY_COLLECTED,
    AT_PROPOLIS_COLLECTED,
    AT_SUPER_ADDED,
    AT_SUPER_DUPER_ADDED,
    AT_COLLECT_NECTAR,
    AT_COLLECT_POLLEN,
    AT_COLLECT_WATER,
    AT_COUNT
}

public enum ProductType
{
    PT_PLACEMENT,
    PT_APPLICATION,
    PT_HIVE_UPGRADE,
    PT_ANIMAL_REPELLANT,
    PT_COUNT
}

public enum Category
{
    Cat_Hive_Products,
    Cat_Bee_Products,
    Cat_Misc_Products,
    Cat_Count
}
