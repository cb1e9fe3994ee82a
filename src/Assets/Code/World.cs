/*
 * Holds the single persistent game world: live flowers, water sources, fog tiles and hives, plus
 * the season, year and weather, all kept in one WorldSaveData. Save flattens the live objects into
 * save records and writes them to a file; on the web player it only fills the records in memory.
 * Load reads the records back and rebuilds scene objects in the order flowers, water, fog, then
 * hives with their bees, using the InGame component on the main camera as the factory. Lookup
 * helpers answer nearest-object queries for bees and hives, and ChangeSeason advances the calendar
 * and resets the weather ranges.
 */
using UnityEngine;
using System.Collections.Generic;

public class World : MonoBehaviour {
    /// <summary>
    /// Shared instance returned by GetInstance; it is set in Awake or by CreateWorld.
    /// </summary>
    private static World mInstance = null;
	
	private WorldSaveData mData;
	
	public World()
	{
	}
	
	/// <summary>
	/// Reuses a World already in the scene or builds one, then keeps it across scene loads and
	/// starts it with empty world data.
	/// </summary>
	void Awake()
	{
        if (mInstance == null)
		{
			mInstance = GameObject.FindObjectOfType(typeof(World)) as World;
			
			if (mInstance == null)
			{
				CreateWorld();
			}
		}
		
        DontDestroyOnLoad(mInstance.gameObject);
		mData = new WorldSaveData();
	}
	
	public void CreateWorld()
	{
        GameObject world = new GameObject("World");
        mInstance = world.AddComponent<World>();
	}
 
    public static World GetInstance()
	{
        return mInstance;
    }
	
	public Weather WorldWeather
	{
		get
		{
			return mData.mWeather;
		}
	}
	
	void EndOfSeasonUpdate()
	{
		// Lets every live hive run its season-end processing; Save calls this before collecting
		// data.
		foreach ( Hive hive in mData.mHive )
		{
			hive.EndofSeasonUpdate();
		}
	}
	
	public List<Hive> GetHivesWithoutBeetleStrip()
	{
        return mData.mHive.FindAll(hive => !hive.HasBeetleStrip() && hive.Type == HiveType.ht_Player && hive.HiveInvaded == false);
    }
    public List<Hive> GetUnInvadedHives()
    {
        return mData.mHive.FindAll(hive => !hive.HiveInvaded && hive.Type == HiveType.ht_Player);
    }
	
	public Hive GetHive( Bee bee )
	{
		// Linear search that returns the first hive whose GetAllBees(true) list contains the bee,
		// or null when no hive holds it. The cost grows with the number of hives times the number
		// of bees.
		foreach ( Hive hive in mData.mHive )
		{
			if ( hive.GetAllBees( true ).Contains( bee ) )
			{
				return hive;
			}	
		}
		
		return null;
	}
	
    public List<Hive> GetPlayerHives()
    {
        return mData.mHive.FindAll(hive => hive.Type == HiveType.ht_Player);
    }
	
	public bool Save()
	{
		// Season-end hive updates run before saving, so the saved state includes their effects.
		EndOfSeasonUpdate();
		
		// The web player branch writes no file. It only rebuilds the save records in memory, and
		// returns false if the camera has no InGame component.
		if ( Application.isWebPlayer )
		{
			InGame game = Camera.mainCamera.GetComponent<InGame>();
			
			if ( game == null )
			{
				Debug.LogError( "Game is null, cannot load data!!", game );
				return false;
			}
			
			mData.FillSaveData();
			
			foreach ( HiveSaveData data in mData.mHiveData )
			{
				data.FillSaveData();
			}
			
			return true;
		}
        // Demo play and normal play use separate save files.
        return Utilities.Instance.Save(InGame.DemoClicked ? "demo_world.bcs" : "world.bcs", mData);
	}
	
	public void Reset()
	{
		mData = new WorldSaveData();
	}
	
	
	public bool Load()
	{
		//load from file...
		if ( Application.isWebPlayer == false )
		{
            mData = (WorldSaveData)Utilities.Instance.Load(InGame.DemoClicked ? "demo_world.bcs" : "world.bcs");
			// When loading yields null, the world resets to fresh data and reports false, skipping
			// the rebuild.
			if ( mData == null )
			{
				mData = new WorldSaveData();
				
				return false;
			}
		}
		
		// Each step turns one record list into live scene objects and then empties that list; bees
		// are created inside CreateHives.
		CreateFlowers();
		CreateWaterSources();
		CreateFogOfWar();
		CreateHives();
		
		return true;
	}
	
	public int Year
	{
		set
		{
			mData.mYear = value;
		}
		get
		{
			return mData.mYear;
		}
	}
	
	public Season CurrentSeason
	{
		get
		{
			return mData.mCurrentSeason;
		}
	}
	
	public List<Flower> GetFlowers() 
	{
		return mData.mFlowers;
	}
	
	public List<Water> GetWater()
	{
		return mData.mWater;
	}
	
	public List<FogOfWar> GetFog()
	{
		return mData.mFog;	
	}
	
	public void AddFlower( Flower flower )
	{
		mData.mFlowers.Add( flower );
	}
	
	public void RemoveFlower( Flower flower )
	{
		mData.mFlowers.Remove( flower );
	}
	
	public void AddHive( Hive hive )
	{
		mData.mHive.Add( hive );
	}
	
	public void RemoveHive( Hive hive )
	{
		mData.mHive.Remove( hive );
	}
	
	public int GetNumHives()
	{
		return mData.mHive.Count;
	}
	
	public void AddWater( Water water )
	{
		mData.mWater.Add( water );
	}
	
	public int GetNumWater()
	{
		int water = mData.mWater.Count;
		
		// Water sources still being built count toward the total when an InGame component is
		// present.
		InGame game = Camera.main.GetComponent<InGame>();
		
		if ( game != null )
		{
			water += game.NumWaterUnderConstruction();
		}
		
		return water;
	}

	public void AddFogOfWar( FogOfWar fog )
	{
		mData.mFog.Add( fog );
	}
	
	void CreateFlowers()
	{
		Flower flower = null;
			
		InGame game = Camera.main.GetComponent<InGame>();

		if ( game == null )
		{
			Debug.LogError( "Game is null, cannot create flowers!", game );
			return;
		}
		
		// The live list is replaced rather than appended to. Each flower is placed on its saved
		// grid node and marks that node occupied.
		mData.mFlowers = new List<Flower>();
		
		foreach ( FlowerSaveData saveFlower in mData.mFlowerData )
		{
			
			flower = game.CreateFlower( saveFlower, saveFlower.mType, saveFlower.mState );
			AddFlower( flower );
			
			flower.SetPositionAndNode( game.CurrentGrid.GetNode( saveFlower.mGridNodeIndex ) );
			flower.CurrentNode.Occupied( flower );
			flower.StartAnimateUp();
		}
		
		// Records are consumed here; FillSaveData rebuilds them from the live list at the next
		// save.
		mData.mFlowerData.Clear();
		
	}
	
	void CreateWaterSources()
	{
		Water water = null;
			
		InGame game = Camera.main.GetComponent<InGame>();
		if ( game == null )
		{
			Debug.LogError( "Game is null, cannot create flowers!", game );
			return;
		}
		
		mData.mWater = new List<Water>();
		
		
		foreach ( WaterSaveData saveWater in mData.mWaterData )
		{
			water = game.CreateWater( saveWater );
			AddWater( water );
			
			water.SetPositionAndNode( game.CurrentGrid.GetNode( saveWater.mGridNodeIndex ) );
			water.CurrentNode.Occupied( water );
			water.StartAnimateUp();
		}
		
		mData.mWaterData.Clear();
		
	}
	
	void CreateFogOfWar()
	{
		FogOfWar fog = null;
		
		InGame game = Camera.main.GetComponent<InGame>();
		// Without InGame, fog and hives (and so bees) are skipped quietly, while flowers and water
		// log an error.
		if ( game == null )
		{
			// tutorial, its ok
			return;
		}
		
		mData.mFog = new List<FogOfWar>();
		
		foreach ( FogOfWarSaveData saveFog in mData.mFogData )
		{
			fog = game.CreateFogOfWar( saveFog );
			AddFogOfWar( fog );
			
			fog.SetPositionAndNode( game.CurrentGrid.GetNode( saveFog.mGridNodeIndex ) );
		}
		
		mData.mFogData.Clear();
	}
	
	void CreateHives()
	{
		Hive hive = null;
			
		InGame game = Camera.main.GetComponent<InGame>();
		if ( game == null )
		{
			// tutorial, its ok
			return;
		}
		
		mData.mHive = new List<Hive>();
		
		foreach ( HiveSaveData saveHive in mData.mHiveData )
		{
			// Transient fields are rebuilt before the record is handed to the factory.
			saveHive.InitNonSavedVariables();
			
			// Player hives go through CreateHive with -1 as the third argument. Every other type
			// is built as a wild hive and later given an EvilHiveGlobalState driven by the state
			// machine from its save record.
			if ( saveHive.mType == HiveType.ht_Player )
			{
				hive = game.CreateHive( saveHive, saveHive.mType, -1 );
			}
			else
			{
				hive = game.CreateWildHive( saveHive, saveHive.mType );
			}
			AddHive( hive );
			
			hive.CurrentGrid = game.CurrentGrid;
			hive.SetPositionAndNode( game.CurrentGrid.GetNode( saveHive.mGridNodeIndex ) );
			hive.CurrentNode.Occupied( hive );
			if (hive.Type != HiveType.ht_Player)
			{
				hive.SetGlobalState(new EvilHiveGlobalState(hive, hive.SaveData.mStateMachine)); 
			}
			hive.StartAnimateUp();
			 
			// Bees are created after the hive is placed, because they take the hive's node as
			// their position.
			CreateBees( hive );
		}
		
		mData.mHiveData.Clear();
		
	}
	
	void CreateBees( Hive hive )
	{
		InGame game = Camera.main.GetComponent<InGame>();
		if ( game == null )
		{
			// tutorial, its ok
			return;
		}
		
		Bee bee = null;
		
		foreach ( BeeSaveData saveBee in hive.Data.mBeeData )
		{
            // Each bee record gets fresh transient fields, the current grid and a reset state
            // machine before the factory builds it.
            saveBee.InitNonSavedVariables();
			saveBee.mCurGrid = game.CurrentGrid;
			saveBee.mStateMachine.Reset();
			
			switch ( saveBee.mType )
			{
				case BeeType.GUARD:
					// Guards drop any current state and run from their own
					// BeeHiveGuardsGlobalState bound to the hive.
					bee = game.CreateBeeGuard( saveBee, hive );
					hive.AddGuardBee( bee );
					
					BeeHiveGuardsGlobalState guardGlobal = new BeeHiveGuardsGlobalState(hive);
					
					bee.SetCurrentState(null);
					
					bee.SetGlobalState(guardGlobal);
				
				break;
				
				case BeeType.QUEEN_REGULAR:
				case BeeType.QUEEN_ECONOMY:
				case BeeType.QUEEN_AFRICAN:
					bee = game.CreateBeeQueen( saveBee, saveBee.mType );
					hive.AddQueenBee( bee );
				break;
				
				case BeeType.WILD_BEE:
					// Wild bee records create nothing here; continue also skips the placement
					// steps below.
					continue;
				
				case BeeType.WORKER:
			
					bee = game.CreateBeeWorker( saveBee, hive );
					hive.AddWorkerBee( bee );
					
					// Workers start with one FACTORY command aimed at their own hive.
					List<BeeCommand> initialGlobalCommands = new List<BeeCommand>();
					initialGlobalCommands.Add( new BeeCommand( hive, BeeCommandTypes.FACTORY ) );
					
					BeeGlobalState workerGlobal = new BeeGlobalState( initialGlobalCommands );
					
					bee.SetGlobalState(workerGlobal);
					
				break;
			}
			
			// Every created bee except a regular queen gets a solid, non-trigger sphere collider.
			if ( bee.Type != BeeType.QUEEN_REGULAR )
			{
				bee.GetComponent<SphereCollider>().isTrigger = false;
			}
			
			bee.SetPositionAndNode( hive.CurrentNode );
			
			
			bee.BeeHive = hive;
			
			bee.StartAnimateUp();
			
			
		}
		
	}
	
	/// <summary>
	/// Queues two commands: gather from the hive's nearest flower of any type and state, then
	/// deposit at the hive. The flower is null when no flowers exist.
	/// </summary>
	void SetupWildBeeState( Bee bee, Hive hive )
	{
		Flower flower = GetClosestFlower( hive, FlowerType.COUNT, FlowerState.COUNT );
		
		List<BeeCommand> initialCommands = new List<BeeCommand>();

		BeeCommand initialCommand = new BeeCommand(flower, BeeCommandTypes.GATHER_FLOWER);
		initialCommands.Add( initialCommand );
		
		initialCommand = new BeeCommand(hive, BeeCommandTypes.DEPOSIT_GOODS);
		initialCommands.Add( initialCommand );
		
		bee.SetGlobalState( new BeeGlobalState( bee, bee.SaveData.mStateMachine, initialCommands ) );
	}
	
	/// <summary>
	/// COUNT for type or state acts as a wildcard. The first flower seeds the search; if it fails
	/// the filters, its distance becomes 1e9 so any matching flower beats it. The final check
	/// returns null when nothing matched. Example: flower A (wrong type, 2 away) and flower B
	/// (right type, 9 away) give B; with only A, the result is null.
	/// </summary>
	public Flower GetClosestFlower( Hive hive, FlowerType type, FlowerState state )
	{
		List<Flower> flowers = GetFlowers();
		
		if ( flowers.Count > 0 )
		{
			Vector3 hivePos = hive.CurrentNode.mWorldPosition;
				
			float dist = Vector3.Distance( flowers[ 0 ].CurrentNode.mWorldPosition, hivePos );
			float storedDist = dist;
			Flower storedFlower = flowers[ 0 ];
			
			if ( ( type != FlowerType.COUNT && storedFlower.Type != type )
				|| ( state != FlowerState.COUNT && storedFlower.State != state ) )
			{
				storedDist = 1000000000.0f;
			}
			
			for ( int i = 1; i < flowers.Count; ++i )
			{
				if ( type != FlowerType.COUNT && flowers[ i ].Type != type )
				{
					continue;	
				}
				
				if ( state != FlowerState.COUNT && flowers[ i ].State != state )
				{
					continue;	
				}
				
				dist = Vector3.Distance( flowers[ i ].CurrentNode.mWorldPosition, hivePos );
				
				if ( dist < storedDist )
				{
					storedDist = dist;
					storedFlower = flowers[ i ];
				}
			}
			
			if ( ( storedFlower.Type == type || type == FlowerType.COUNT ) 
				&& ( storedFlower.State == state || state == FlowerState.COUNT ) )
			{
				return storedFlower;
			}
			
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the nearest water source by straight-line distance to the hive's node. Ties keep the
	/// earlier entry, and an empty list returns null.
	/// </summary>
	public Water GetClosesWater( Hive hive )
	{
		List<Water> waters = GetWater();
		
		if ( waters.Count > 0 )
		{
			Vector3 hivePos = hive.CurrentNode.mWorldPosition;
				
			float dist = Vector3.Distance( waters[ 0 ].CurrentNode.mWorldPosition, hivePos );
			float storedDist = dist;
			Water storedWater = waters[ 0 ];
			
			for ( int i = 1; i < waters.Count; ++i )
			{
				dist = Vector3.Distance( waters[ i ].CurrentNode.mWorldPosition, hivePos );
				
				if ( dist < storedDist )
				{
					storedDist = dist;
					storedWater = waters[ i ];
				}
			}
			
			return storedWater;
		}
		
		
		return null;
	}
	
	public Hive GetClosestGoodHive( Vector3 pos )
	{
		// Only player hives qualify. The result is null when there are none, or none nearer than
		// 10,000,000 units.
		float dist = 10000000.0f;
		float storedDist = dist;
		Hive storedHive = null;
		
		for ( int i = 0; i < mData.mHive.Count; ++i )
		{
			if (mData.mHive[ i ].Type != HiveType.ht_Player )
			{
				continue;
			}
			dist = Vector3.Distance( mData.mHive[ i ].CurrentNode.mWorldPosition, pos );
			if ( dist < storedDist )
			{
				storedDist = dist;
				storedHive = mData.mHive[ i ];
			}
		}
		
		return storedHive;
	}
	
	public Hive GetClosestGoodHive( MapEntity entity )
	{
		Vector3 pos = entity.CurrentNode.mWorldPosition;
		
		float dist = 10000000.0f;
		float storedDist = dist;
		Hive storedHive = null;
		
		for ( int i = 0; i < mData.mHive.Count; ++i )
		{
			// Skips the entity itself, so a hive that asks gets its nearest other player hive.
			if ( mData.mHive[ i ].Type != HiveType.ht_Player || mData.mHive[ i ] == entity )
			{
				continue;
			}
			
			dist = Vector3.Distance( mData.mHive[ i ].CurrentNode.mWorldPosition, pos );
			if ( dist < storedDist )
			{
				storedDist = dist;
				storedHive = mData.mHive[ i ];
			}
		}
		
		return storedHive;
	}
	
	/// <summary>
	/// Distance only decides whether a fog counts: a fog on the entity's own position scores 0, and
	/// otherwise the fog with the largest TimeSinceLastTrigger wins. Ties keep the earlier fog. At
	/// least one fog must exist, since fogs[0] is read unconditionally.
	/// </summary>
	public FogOfWar GetClosestFog( MapEntity entity )
	{
		List<FogOfWar> fogs = GetFog();
		
		Vector3 pos = entity.CurrentNode.mWorldPosition;
		
		float dist = Vector3.Distance( fogs[ 0 ].CurrentNode.mWorldPosition, pos );
		FogOfWar storedFog = fogs[ 0 ];
		float timeAmount = 0;
		if ( dist > 0.0f )
		{
			timeAmount = fogs[ 0 ].TimeSinceLastTrigger;
		}
		float timeSinceLast = 0;
		
		for ( int i = 1; i < fogs.Count; ++i )
		{
			dist = Vector3.Distance( fogs[ i ].CurrentNode.mWorldPosition, pos );
			
			if ( dist > 0.0f )
			{
				timeSinceLast = fogs[ i ].TimeSinceLastTrigger;
			}
			else
			{
				timeSinceLast = 0.0f;
			}
			
			if ( timeSinceLast > timeAmount )
			{
				timeAmount = timeSinceLast;
				storedFog = fogs[ i ];
			}
		}
		
		return storedFog;
	}
	
	public int GetNumGoodHives()
	{
		int total = 0;
		
		foreach ( Hive hive in mData.mHive )
		{
			if ( hive.Type == HiveType.ht_Player )
			{
				++total;
			}
		}
		
		// Hives under construction count as well when InGame is present.
		InGame game = Camera.main.GetComponent<InGame>();
		if ( game != null )
		{
			total += game.NumHivesUnderConstruction();
		}
		
		return total;
	}
	
	public void ChangeSeason()
	{
		// Seasons advance in enum order; reaching COUNT wraps to the first value and starts a new
		// year.
		++ mData.mCurrentSeason;
		
		// Seasonal metrics reset on every season change, not only at year end.
		Metrics.GetInstance().ClearSeasonalData();
		if ( mData.mCurrentSeason >= Season.COUNT )
		{
			mData.mCurrentSeason = 0;
			
			WeatherTempTrend tempTrend = WeatherTempTrend.COUNT;
			WeatherWaterTrend waterTrend = WeatherWaterTrend.COUNT;
			// One year in four is forced to Warm and Average. Otherwise each trend is drawn
			// uniformly from the values below COUNT, because Range with int bounds excludes the
			// upper one.
			if ( UnityEngine.Random.value < 0.25 )
			{
				tempTrend = WeatherTempTrend.Warm;
				waterTrend = WeatherWaterTrend.Average;
			}
			else
			{
				tempTrend = (WeatherTempTrend)UnityEngine.Random.Range( 0, (int)WeatherTempTrend.COUNT );
				waterTrend = (WeatherWaterTrend)UnityEngine.Random.Range( 0, (int)WeatherWaterTrend.COUNT );
			}
			
			mData.mWeather.TempTrend = tempTrend;
			mData.mWeather.WaterTrend = waterTrend;
			// Fresh target fractions are drawn each year; a draw of exactly 0 keeps the previous
			// trend, per SetYearTrend.
			mData.mWeather.SetYearTrend( UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value );
			
			++ mData.mYear;
		}
		
		float waterMin = 0;
		float waterMax = 0;
		
		float tempMin = 0;
		float tempMax = 0;
		
		// The tables map season and trend to temperature and water ranges. For example, Summer
		// with Hot gives temperature 85..95, and Winter with Dry gives water 10..15.
		switch ( mData.mCurrentSeason )
		{
			case Season.SPRING:
				
				switch ( mData.mWeather.TempTrend )
				{
					case WeatherTempTrend.Cold:
						tempMin = 55;
						tempMax = 65;
					break;
					case WeatherTempTrend.Cool:
						tempMin = 60;
						tempMax = 70;
					break;
					case WeatherTempTrend.Warm:
						tempMin = 65;
						tempMax = 75;
					break;
					case WeatherTempTrend.Hot:
						tempMin = 75;
						tempMax = 80;
					break;
					case WeatherTempTrend.Smeltering:
						tempMin = 80;
						tempMax = 85;
					break;
				}
				
				switch ( mData.mWeather.WaterTrend )
				{
					case WeatherWaterTrend.Desert:
						waterMin = 20;
						waterMax = 30;
					break;
					case WeatherWaterTrend.Dry:
						waterMin = 30;
						waterMax = 40;
					break;
					case WeatherWaterTrend.Average:
						waterMin = 40;
						waterMax = 60;
					break;
					case WeatherWaterTrend.Wet:
						waterMin = 60;
						waterMax = 80;
					break;
					case WeatherWaterTrend.Flooded:
						waterMin = 80;
						waterMax = 100;
					break;
				}
					
			break;
			
			case Season.SUMMER:
				
				switch ( mData.mWeather.TempTrend )
				{
					case WeatherTempTrend.Cold:
						tempMin = 65;
						tempMax = 75;
					break;
					case WeatherTempTrend.Cool:
						tempMin = 70;
						tempMax = 80;
					break;
					case WeatherTempTrend.Warm:
						tempMin = 75;
						tempMax = 85;
					break;
					case WeatherTempTrend.Hot:
						tempMin = 85;
						tempMax = 95;
					break;
					case WeatherTempTrend.Smeltering:
						tempMin = 90;
						tempMax = 100;
					break;
				}
				
				switch ( mData.mWeather.WaterTrend )
				{
					case WeatherWaterTrend.Desert:
						waterMin = 0;
						waterMax = 20;
					break;
					case WeatherWaterTrend.Dry:
						waterMin = 20;
						waterMax = 40;
					break;
					case WeatherWaterTrend.Average:
						waterMin = 40;
						waterMax = 60;
					break;
					case WeatherWaterTrend.Wet:
						waterMin = 60;
						waterMax = 80;
					break;
					case WeatherWaterTrend.Flooded:
						waterMin = 80;
						waterMax = 100;
					break;
				}
					
			break;
			
			case Season.FALL:
				
				switch ( mData.mWeather.TempTrend )
				{
					case WeatherTempTrend.Cold:
						tempMin = 50;
						tempMax = 60;
					break;
					case WeatherTempTrend.Cool:
						tempMin = 65;
						tempMax = 75;
					break;
					case WeatherTempTrend.Warm:
						tempMin = 70;
						tempMax = 80;
					break;
					case WeatherTempTrend.Hot:
						tempMin = 75;
						tempMax = 85;
					break;
					case WeatherTempTrend.Smeltering:
						tempMin = 80;
						tempMax = 90;
					break;
				}
				
				switch ( mData.mWeather.WaterTrend )
				{
					case WeatherWaterTrend.Desert:
						waterMin = 10;
						waterMax = 20;
					break;
					case WeatherWaterTrend.Dry:
						waterMin = 20;
						waterMax = 40;
					break;
					case WeatherWaterTrend.Average:
						waterMin = 40;
						waterMax = 60;
					break;
					case WeatherWaterTrend.Wet:
						waterMin = 60;
						waterMax = 80;
					break;
					case WeatherWaterTrend.Flooded:
						waterMin = 80;
						waterMax = 100;
					break;
				}
					
			break;
			
			case Season.WINTER:
				
				switch ( mData.mWeather.TempTrend )
				{
					case WeatherTempTrend.Cold:
						tempMin = 20;
						tempMax = 30;
					break;
					case WeatherTempTrend.Cool:
						tempMin = 25;
						tempMax = 35;
					break;
					case WeatherTempTrend.Warm:
						tempMin = 30;
						tempMax = 45;
					break;
					case WeatherTempTrend.Hot:
						tempMin = 40;
						tempMax = 50;
					break;
					case WeatherTempTrend.Smeltering:
						tempMin = 45;
						tempMax = 55;
					break;
				}
				
				switch ( mData.mWeather.WaterTrend )
				{
					case WeatherWaterTrend.Desert:
						waterMin = 5;
						waterMax = 10;
					break;
					case WeatherWaterTrend.Dry:
					waterMin = 10;
						waterMax = 15;
					break;
					case WeatherWaterTrend.Average:
						waterMin = 40;
						waterMax = 60;
					break;
					case WeatherWaterTrend.Wet:
						waterMin = 60;
						waterMax = 80;
					break;
					case WeatherWaterTrend.Flooded:
						waterMin = 80;
						waterMax = 100;
					break;
				}
					
			break;
		}
		
		// Wind always spans 0..5, but SetSeasonMin ignores zeros, so the 0 here keeps the existing
		// minimum. Summer Desert's water minimum of 0 likewise keeps the previous one. Current
		// values are not reset here; the next Update step clamps them into the new range.
		mData.mWeather.SetSeasonMin( waterMin, 0, tempMin );
		mData.mWeather.SetSeasonMax( waterMax, 5, tempMax );
		
	}
	
	public int CalcSeasonEarnings()
	{
		int amount = 0;
		
		// Reads hive save records rather than live hives, so the result reflects the last
		// FillSaveData (for example after Save) and is 0 right after Load, which empties the
		// records. Each hive with health above 0 for which UseSeasonalHoney returns true adds 5000
		// + 250 * size; size 3 gives 5750. UseSeasonalHoney is only called for hives with health
		// above 0.
		for ( int i = 0; i < mData.mHiveData.Count; ++i )
		{
			if ( mData.mHiveData[ i ].mHiveHealth > 0 &&
                mData.mHiveData[i].UseSeasonalHoney())
			{
				amount += 5000 + ( 250 * mData.mHiveData[ i ].mSize );
			}
		}
		
		return amount;
	}
}
