/*
 * Simulates three weather values (water, wind and temperature) that wander randomly within a
 * per-season range and drift toward a target point inside that range. Callers set the range with
 * SetSeasonMin and SetSeasonMax and the target fraction with SetYearTrend. InitWeather snaps the
 * current values to that target, and Update then nudges them once per accumulated second. Only the
 * trends and ranges are serialized; the current values are rebuilt from them on load.
 */
using System;
using UnityEngine;
using System.Runtime.Serialization;

[System.Serializable] 
public class Weather : ISerializable 
{
	public const float WEATHER_UPDATE_RATE = 1.0f;
	public const float WATER_ADJUST_AMOUNT = 5.0f;
	public const float WIND_ADJUST_AMOUNT = 1.0f;
	public const float TEMP_ADJUST_AMOUNT = 5.0f;
	
	private WeatherWaterTrend mWaterTrend;
	private WeatherTempTrend mTempTrend;
	
	private float mTrendWater;
	private float mTrendWind;
	private float mTrendTemp;
	
	private float mMinWater;
	private float mMinWind;
	private float mMinTemp;
	
	private float mMaxWater;
	private float mMaxWind;
	private float mMaxTemp;
	
	private float mCurrentWater;
	private float mCurrentWind;
	private float mCurrentTemp;
	
	/// <summary>
	/// Accumulates elapsed time between steps. It is not serialized, so it restarts at 0 after a
	/// load.
	/// </summary>
	private float mUpdateTimer;
	
	public Weather()
	{
		mWaterTrend = WeatherWaterTrend.COUNT;
		mTempTrend = WeatherTempTrend.COUNT;
		
		mTrendWater = 0;
		mTrendWind = 0;
		mTrendTemp = 0;
		
		mMinWater = 0;
		mMinWind = 0;
		mMinTemp = 0;
		
		mMaxWater = 0;
		mMaxWind = 0;
		mMaxTemp = 0;		
	
		mCurrentWater = 0;
		mCurrentWind = 0;
		mCurrentTemp = 0;
	}
	
	public Weather( SerializationInfo info, StreamingContext ctxt)
	{
		mWaterTrend = (WeatherWaterTrend)((int)info.GetValue("WaterTrend", typeof(int) ));
		mTempTrend = (WeatherTempTrend)((int)info.GetValue("TempTrend", typeof(int) ));
		mTrendWater = (float)info.GetValue("TrendWater", typeof( float ) );
		mTrendWind = (float)info.GetValue("TrendWind", typeof( float ) );
		mTrendTemp = (float)info.GetValue("TrendTemp", typeof( float ) );
		
		mMinWater = (float)info.GetValue("MinWater", typeof( float ) );
		mMinWind = (float)info.GetValue("MinWind", typeof( float ) );
		mMinTemp = (float)info.GetValue("MinTemp", typeof( float ) );
		
		mMaxWater = (float)info.GetValue("MaxWater", typeof( float ) );
		mMaxWind = (float)info.GetValue("MaxWind", typeof( float ) );
		mMaxTemp = (float)info.GetValue("MaxTemp", typeof( float ) );
		
		// Current values are not saved; InitWeather recomputes them at the trend point of the
		// loaded range.
		mCurrentWater = 0;
		mCurrentWind = 0;
		mCurrentTemp = 0;
		InitWeather();
	}
	
	public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		info.AddValue( "WaterTrend", (int)mWaterTrend );
		info.AddValue( "TempTrend", (int)mTempTrend );
		info.AddValue( "TrendWater", mTrendWater );
		info.AddValue( "TrendWind", mTrendWind );
		info.AddValue( "TrendTemp", mTrendTemp );
		info.AddValue( "MinWater", mMinWater );
		info.AddValue( "MinWind", mMinWind );
		info.AddValue( "MinTemp", mMinTemp );
		info.AddValue( "MaxWater", mMaxWater );
		info.AddValue( "MaxWind", mMaxWind );
		info.AddValue( "MaxTemp", mMaxTemp );
	}
	
	public float CurrentWater
	{
		get
		{
			return mCurrentWater;
		}
	}
	
	public float CurrentWind
	{
		get
		{
			return mCurrentWind;
		}
	}
	
	public float CurrentTemp
	{
		get
		{
			return mCurrentTemp;
		}
	}

	public WeatherWaterTrend WaterTrend
	{
		get
		{
			return mWaterTrend;
		}
		set
		{
			mWaterTrend = value;
		}
	}
	
	public WeatherTempTrend TempTrend
	{
		get
		{
			return mTempTrend;
		}
		set
		{
			mTempTrend = value;	
		}
	}
	
	/// <summary>
	/// Each trend is a 0..1 fraction of the season range. Values above 1 clamp to 1, and values of
	/// 0 or below leave the old trend untouched. For example, (1.7, 0.3, -0.2) gives water 1, wind
	/// 0.3 and keeps the previous temperature trend.
	/// </summary>
	public void SetYearTrend( float water, float wind, float temp )
	{
		//clamping...
		if ( water > 1.0f )
		{
			mTrendWater = 1.0f;
		}
		else if ( water > 0 )
		{
			mTrendWater = water;
		}
		
		if ( wind > 1.0f )
		{
			mTrendWind = 1.0f;
		}
		else if ( wind > 0 )
		{
			mTrendWind = wind;
		}
		
		if ( temp > 1.0f )
		{
			mTrendTemp = 1.0f;
		}
		else if ( temp > 0 )
		{
			mTrendTemp = temp;
		}
	}
	
	/// <summary>
	/// Only positive arguments replace a minimum, so passing 0 keeps whatever minimum was set
	/// before; SetSeasonMax follows the same rule.
	/// </summary>
	public void SetSeasonMin( float water, float wind, float temp )
	{
		if ( water > 0 )
		{
			mMinWater = water;	
		}
		
		if ( wind > 0 )
		{
			mMinWind = wind;	
		}		
		
		if ( temp > 0 )
		{
			mMinTemp = temp;	
		}		
	}
	
	public void SetSeasonMax( float water, float wind, float temp )
	{
		if ( water > 0 )
		{
			mMaxWater = water;	
		}
		
		if ( wind > 0 )
		{
			mMaxWind = wind;	
		}		

		if ( temp > 0 )
		{
			mMaxTemp = temp;	
		}	
	}
	
	public void InitWeather()
	{
		// Places each value linearly in its range: min 40, max 60 and trend 0.25 give 40 + 20 *
		// 0.25 = 45.
		mCurrentWater = mMinWater + ( ( mMaxWater - mMinWater ) * mTrendWater );
		mCurrentWind = mMinWind + ( ( mMaxWind - mMinWind ) * mTrendWind );
		mCurrentTemp = mMinTemp + ( ( mMaxTemp - mMinTemp ) * mTrendTemp );
	}
	
	/// <summary>
	/// Returns current moved by up to adjust in one direction, clamped to [min, max]. A first roll
	/// below 0.5 steps toward the ideal trend point. Otherwise, or when already at the ideal, a
	/// second roll picks the direction, so about three steps in four head toward the ideal.
	/// Example: current 50, ideal 45, adjust 5 and a final roll of 0.4 give 48.
	/// </summary>
	float FindNewValue( float current, float trend, float min, float max, float adjust )
	{
		float ideal = min + ( ( max - min ) * trend );
		float per = UnityEngine.Random.value;
		float newVal = current;
		bool subtract = false;
		
		if ( ideal != current && per < 0.5 )
		{
			if ( ideal < current )
			{
				subtract = true;
			}
			else
			{
				subtract = false;
			}
		}
		else
		{
			per = UnityEngine.Random.value;
			if ( per < 0.5 )
			{
				subtract = true;
			}
			else
			{
				subtract = false;
			}
		}
		
		per = UnityEngine.Random.value;
		
		if ( subtract )
		{
			newVal = current - ( adjust * per );
		}
		else
		{
			newVal = current + ( adjust * per );
		}
			
		if ( newVal > max )
		{
			newVal = max;
		}
		
		if ( newVal < min )
		{
			newVal = min;
		}
		
		return newVal;
	}
	
	public void Update( float elapsed )
	{
		mUpdateTimer += elapsed;
		
		// At most one step runs per call. Subtracting one second keeps any excess, so a 2.5 s
		// frame leaves 1.5 and the next call steps again.
		if ( mUpdateTimer >= WEATHER_UPDATE_RATE )
		{
			--mUpdateTimer;
			
			mCurrentWater = FindNewValue( mCurrentWater, mTrendWater, mMinWater, mMaxWater, WATER_ADJUST_AMOUNT );
			mCurrentWind = FindNewValue( mCurrentWind, mTrendWind, mMinWind, mMaxWind, WIND_ADJUST_AMOUNT );
			mCurrentTemp = FindNewValue( mCurrentTemp, mTrendTemp, mMinTemp, mMaxTemp, TEMP_ADJUST_AMOUNT );
		}
	}
	
}
