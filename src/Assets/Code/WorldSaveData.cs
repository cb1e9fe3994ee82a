/*
 * Holds the world in two forms: live scene objects (flowers, hives, water and fog), which are
 * never serialized, and plain save records for each, which are. FillSaveData copies the records
 * from the live objects and runs before every serialization. On load the records come back and the
 * live lists start empty, ready for World to rebuild objects from the records.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[System.Serializable] 
public class WorldSaveData : ISerializable{
    public List<Flower> mFlowers;
	public List<Hive> mHive;
	public List<Water> mWater;
	
	public List< FogOfWar > mFog;
	
	public Season mCurrentSeason;
	public int mYear;

	public List< FlowerSaveData > mFlowerData;
	public List< WaterSaveData > mWaterData;
	public List< HiveSaveData > mHiveData;
	public List< FogOfWarSaveData > mFogData;
	
	public Weather mWeather;
	
	public WorldSaveData()
	{
		InitNonSavedVariables();
		
		mCurrentSeason = Season.SPRING;
		mYear = 1;
		mWeather = new Weather();
	}
	
	public WorldSaveData( SerializationInfo info, StreamingContext ctxt)
	{
		InGame game = Camera.mainCamera.GetComponent<InGame>();
		
		// If the main camera has no InGame, nothing is read and every list field and the weather
		// stay null.
		if ( game == null )
		{
			Debug.LogError( "Game is null, cannot load data!!", game );
			return;
		}
		
		mFlowerData = Utilities.ArrayToList< FlowerSaveData >( (FlowerSaveData[])info.GetValue ("FlowerData", typeof(FlowerSaveData[])) );
		mHiveData = Utilities.ArrayToList< HiveSaveData >( (HiveSaveData[])info.GetValue ("HiveData", typeof(HiveSaveData[])) );
		mWaterData = Utilities.ArrayToList< WaterSaveData >( (WaterSaveData[])info.GetValue ("WaterData", typeof(WaterSaveData[])) );
		// a save from before the fog was saved has no fog data
		mFogData = new List< FogOfWarSaveData >();
		// Scanning the entries instead of calling GetValue lets a save without a FogData entry
		// load with an empty fog list rather than throwing.
		foreach ( SerializationEntry entry in info )
		{
			if ( entry.Name == "FogData" )
			{
				mFogData = Utilities.ArrayToList< FogOfWarSaveData >( (FogOfWarSaveData[])entry.Value );
			}
		}
		mCurrentSeason = (Season)((int)info.GetValue ("CurrentSeason", typeof(int)) );
		mYear = (int)info.GetValue ("Year", typeof(int)) ;
		// The weather is restored through its own serialization constructor, which recomputes its
		// current values.
		mWeather = (Weather)info.GetValue( "Weather", typeof( Weather ) );
		
		InitNonSavedVariables();
	}
	
	void InitNonSavedVariables()
	{
		mFlowers = new List<Flower>();
		mHive = new List<Hive>();
		mWater = new List<Water>();
		
		mFog = new List<FogOfWar>(); 
	}
	
	public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		FillSaveData();
		
		info.AddValue( "FlowerData", Utilities.ListToArray( mFlowerData ));
		info.AddValue( "HiveData", Utilities.ListToArray( mHiveData ));
		info.AddValue( "WaterData", Utilities.ListToArray( mWaterData ));
		info.AddValue( "FogData", Utilities.ListToArray( mFogData ));
		info.AddValue( "CurrentSeason", (int)mCurrentSeason );
		info.AddValue( "Year", mYear );
		info.AddValue( "Weather", mWeather );

	}
	
	/// <summary>
	/// Rebuilds all four record lists from scratch, so removed objects drop out and nothing is
	/// duplicated.
	/// </summary>
	public void FillSaveData()
	{
		mFlowerData = new List< FlowerSaveData >();
		mWaterData = new List< WaterSaveData >();
		mHiveData = new List<HiveSaveData>();
		mFogData = new List<FogOfWarSaveData>();
		
		foreach ( Flower flwr in mFlowers )
		{
			// Flowers in the OLD state are not saved, so they are gone after the next load.
			if ( flwr.State != FlowerState.OLD )
			{
				mFlowerData.Add( flwr.Data );
			}
		}
		
		foreach ( Hive hive in mHive )
		{
			mHiveData.Add( hive.Data );
		}
		
		foreach ( Water water in mWater )
		{
			mWaterData.Add( water.Data );
		}
		
		foreach ( FogOfWar fog in mFog )
		{
			mFogData.Add( fog.Data );
		}
	}
}
