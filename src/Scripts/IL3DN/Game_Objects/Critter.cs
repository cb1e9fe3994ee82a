/*
 * Holds the stats that decide how a critter behaves: damage rates, health, honey limit and type.
 * CritterSaveData saves them under named keys, with the type stored as an int. Critter creates
 * that record in Awake and shares it with the base mData, so its properties and the base code use
 * one object. SetStats fills the type-specific values. ChooseTarget picks a random hive from a
 * World list chosen by critter type.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class CritterSaveData : MapEntitySaveData
{
	public float mQueenDmgPerSec;
	public float mHoneyDmgPerSec;
	public float mHiveDmgPerSec;
	public int mHealth;
	public float mHoneyMax;
	public CritterType mType;
	
	//Creates a new CritterSaveData with default values.
	public CritterSaveData()
		: base()
	{
		mQueenDmgPerSec = 0.0f;
		mHoneyDmgPerSec = 0.0f;
		mHiveDmgPerSec = 0.0f;
		mHealth = 0;
		mHoneyMax = 0.0f;
		// Type stays at CritterType.WAT_COUNT until SetStats or the Type property assigns one.
		mType = CritterType.WAT_COUNT;
	}
	
	// Create from serialization info and context
	public CritterSaveData(SerializationInfo info, StreamingContext ctxt)
		: base(info, ctxt)
	{
		mQueenDmgPerSec = (float)info.GetValue("QueenDmgPerSec", typeof(float));
		mHoneyDmgPerSec = (float)info.GetValue("HoneyDmgPerSec", typeof(float));
		mHiveDmgPerSec = (float)info.GetValue("HiveDmgPerSec", typeof(float));
		mHealth = (int)info.GetValue("Health", typeof(int));
		mHoneyMax = (float)info.GetValue("HoneyMax", typeof(float));
		// Read back as an int to match the int cast in GetObjectData; the keys must match those
		// written there.
		mType = (CritterType)(int)info.GetValue("Type", typeof(int));
	}
	
	// Serialize Data
	public override void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		base.GetObjectData(info, ctxt);
		
		info.AddValue("QueenDmgPerSec", mQueenDmgPerSec);
		info.AddValue("HoneyDmgPerSec", mHoneyDmgPerSec);
		info.AddValue("HiveDmgPerSec", mHiveDmgPerSec);
		info.AddValue("Health", mHealth);
		info.AddValue("HoneyMax", mHoneyMax);
		info.AddValue("Type", (int)mType);
	}
}


//This is attached to the Critter. CritterType decides
//the stats of the critter
public class Critter : MapEntity
{
	public const float ATTACK_DELAY = 10.0f;
     /// <summary>
     /// Created only in Awake, so every stat property throws NullReferenceException if used before
     /// Awake has run.
     /// </summary>
     private CritterSaveData mCritterSaveData;
	
	public Critter()
    {        
    }

	public float QueenDmg
	{
		get
		{
			return mCritterSaveData.mQueenDmgPerSec;
		}
		set
		{
			mCritterSaveData.mQueenDmgPerSec = value;
		}
	}
	
	public float HoneyDamage
	{
		get
		{
			return mCritterSaveData.mHoneyDmgPerSec;
		}
		set
		{
			mCritterSaveData.mHoneyDmgPerSec = value;
		}
	}
	
	public float HiveDamage
	{
		get
		{
			return mCritterSaveData.mHiveDmgPerSec;
		}
		set
		{
			mCritterSaveData.mHiveDmgPerSec = value;
		}
	}
	
	public int Health
	{
		get
		{
			return mCritterSaveData.mHealth;
		}
		set
		{
			mCritterSaveData.mHealth = value;
		}
	}
	
	public float HoneyMaximum
	{
		get
		{
			return mCritterSaveData.mHoneyMax;
		}
		
		set
		{
			mCritterSaveData.mHoneyMax = value;
		}
	}
	
	public CritterType Type
	{
		get
		{
			return mCritterSaveData.mType;
		}
		set
		{
			mCritterSaveData.mType = value;
		}
	}
	
    public override void Awake()
    {
        base.Awake();
         
        mCritterSaveData = new CritterSaveData();
        // The base mData is pointed at the same record, so the base code and these properties stay
        // in step.
        mData = mCritterSaveData;

        Graphic = gameObject;
    }
	
	// Update is called once per frame
	public override void Update()
    {
        base.Update();
	}
	
	public override void OnMouseUpAsButton()
    {
        if(SelectionManager.GetInstance().TakeFocus(this))
        {
            base.OnMouseUpAsButton();
        }
    }
	
	//Finds an appropriate target
	public Hive ChooseTarget()
	{
		List<Hive> list = null;
		if(Type == CritterType.CT_BEETLE)
		{
			list = World.GetInstance().GetHivesWithoutBeetleStrip();
		}
		else
		{
			list = World.GetInstance().GetUnInvadedHives();
		}

		if(list.Count <= 0)
		{
			return null;
		}
		
		return list[UnityEngine.Random.Range(0, list.Count)];
	}
	
	//sets a critter's inital stats
	public void SetStats(CritterType type)
	{
		Type = type; 
		
		switch(type)
		{
		case CritterType.CT_MITE:
			Health = 5;
			Velocity = 10.0f;
			QueenDmg = 1;
			HoneyDamage = 1;
			HiveDamage = 1;
			HoneyMaximum = 0;
			break;
		case CritterType.CT_BEETLE:
			Health = 5;
			Velocity = 10.0f;
			QueenDmg = 1;
			HoneyDamage = 1;
			HiveDamage = 1;
			HoneyMaximum = 0;
			break;
		default:
			break;
		}
	}
	
}
