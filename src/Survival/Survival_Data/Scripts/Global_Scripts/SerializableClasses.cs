/*
 * Holds the saved state of hives and of the honey jars inside them. HiveSaveData keeps
 * per-resource arrays sized by ResourceType.COUNT and writes its lists as arrays through
 * Utilities. It stores the entrance node as an index into the Ground grid, -1 when absent, and
 * resolves it again on load. Live bees are not serialized; for player hives their BeeSaveData is
 * gathered into mBeeData at save time. HiveHoney tracks one jar's amount per resource, with
 * helpers to total it, find a dominant resource and remove honey spread across resources.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

///////////////////////////////////////////////////////
//                                                   //
//               HiveSaveData                        //
//                                                   //
///////////////////////////////////////////////////////

[Serializable]
public class HiveSaveData : MapEntitySaveData
{
    private const int MAX_QUEENS = 2;

    public int mSize;
    public float [] mPollenRecived;
    public float [] mNectarRecived;
    public float [] mHoneyPollenRecived;
    public float [] mHoneyNectorRecived;
    public List<HiveHoney> mHoney;
    public float [] mHoneyProductionRate;
    public float mWater;
    public float mTemperature;
    public int mPropolis;
    public float mReinforcement;
    public List<Bee> mBees;
    public Bee mQueenBee;
    public int mNumFactoryBees;
    public float mHiveHealth;
    public float mMaxHiveHealth;
    public HiveType mType;
    public List<BeeSaveData> mBeeData;
    public List<ApplicationProduct> mPowerups;
    public float mHiveEfficiency;
    public float mHiveSwarmChance;
    public GridNode mHiveEntranceNode;
    public int mColor;
    public HiveSaveData()
    {
        // The base constructor already ran this override; it is repeated here before the hive's
        // own defaults are set.
        InitNonSavedVariables();
        mSize = 1;

        mHoney = new List<HiveHoney>();
        // A new hive starts with one empty jar.
        mHoney.Add(new HiveHoney());
        mWater = 100.0f;
        mTemperature = 0.0f;
        mPropolis = 0;
        mHiveEfficiency = 0.0f;
        mHiveSwarmChance = 0.0f;
        mPowerups = new List<ApplicationProduct>();


        mHoneyProductionRate = new float[(int)ResourceType.COUNT] ;
        mPollenRecived = new float[(int)ResourceType.COUNT];
        mNectarRecived = new float[(int)ResourceType.COUNT];
        mHoneyPollenRecived = new float[(int)ResourceType.COUNT];
        mHoneyNectorRecived = new float[(int)ResourceType.COUNT] ;
        mHiveEntranceNode = null;

        for (int i = 0; i < (int)ResourceType.COUNT; i++)
        {
            mHoneyPollenRecived[i] = 0;
            // Pollen and nectar received start at 100 per resource; the honey-side amounts and
            // production rates start at 0.
            mNectarRecived[i] = 100;
            mHoneyNectorRecived[i] = 0;
            mPollenRecived[i] = 100;
            mHoneyProductionRate[i] = 0;
        }

        mNumFactoryBees = 0;
        // A random index into Hive.HIVE_COLORS, scaled from Random.value.
        mColor = (int)(UnityEngine.Random.value * Hive.HIVE_COLORS.Length);
    }
    public HiveSaveData(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) 
    {     
        mSize = (int)info.GetValue("Size", typeof (int));
        // Key spellings differ between fields, such as PollenReceived and NectarRecived, and must
        // stay identical to those written in GetObjectData.
        mPollenRecived = (float[])info.GetValue("PollenReceived", typeof(float[]));
        mNectarRecived = (float[])info.GetValue("NectarRecived", typeof(float[]));
        mHoneyPollenRecived = (float[])info.GetValue("HoneyPollenRecived", typeof(float[]));
        mHoneyNectorRecived = (float[])info.GetValue("HoneyNectorRecived", typeof(float[]));
        mHoney = Utilities.ArrayToList<HiveHoney>((HiveHoney[])info.GetValue("Honey", typeof(HiveHoney[])));
        mHoneyProductionRate = (float[])info.GetValue("HoneyProductionRate", typeof(float[]));
        mWater = (float)info.GetValue("Water", typeof (float));
        mTemperature = (float)info.GetValue("Temperature", typeof (float));
        mPropolis = (int)info.GetValue("Propolis", typeof (int));
        mBeeData = Utilities.ArrayToList<BeeSaveData>((BeeSaveData[])info.GetValue("BeeData", typeof(BeeSaveData[])));
        mHiveHealth = (float)info.GetValue("HiveHealth", typeof (float));
        mMaxHiveHealth = (float)info.GetValue("MaxHiveHealth", typeof (float));
        mType = (HiveType)(int)info.GetValue("Type", typeof (int));
        mHiveEfficiency = (float)info.GetValue("HiveEfficiency", typeof (float));
        mHiveSwarmChance = (float)info.GetValue("HiveSwarmChance", typeof(float));
        mPowerups = Utilities.ArrayToList<ApplicationProduct>((ApplicationProduct[])info.GetValue("Powerups", typeof(ApplicationProduct[])));

        mColor = info.GetInt32("mColor");

        Grid grid = GameObject.Find("Ground").GetComponent<Grid>();
        // The entrance index is resolved against the Ground grid at load time, so that object must
        // already exist when a hive is deserialized.
        mHiveEntranceNode = grid.GetNode(info.GetInt32("EntranceNode"));

        // Guarantees a list even if the conversion gave null.
        if (mPowerups == null)
        {
            mPowerups = new List<ApplicationProduct>();
        }
    }
    public override void InitNonSavedVariables()
    {
        base.InitNonSavedVariables();
        mBees = new List<Bee>();
        mQueenBee = null;
        mNumFactoryBees = 0;
    }
    public override void GetObjectData(SerializationInfo info, StreamingContext ctxt) 
    {
        base.GetObjectData(info, ctxt);

        // add what is our data
        info.AddValue("Size", mSize);
        info.AddValue("PollenReceived", mPollenRecived);
        info.AddValue("NectarRecived", mNectarRecived);
        info.AddValue("HoneyPollenRecived", mHoneyPollenRecived);
        info.AddValue("HoneyNectorRecived", mHoneyNectorRecived);
        info.AddValue("Honey", Utilities.ListToArray<HiveHoney>(mHoney));
        info.AddValue("HoneyProductionRate", mHoneyProductionRate);
        info.AddValue("Water", mWater);
        info.AddValue("Temperature", mTemperature);
        info.AddValue("Propolis", mPropolis);
        info.AddValue("mColor", mColor);
        // Nodes are saved by grid index; -1 stands for no entrance.
        if (mHiveEntranceNode != null)
        {
            info.AddValue("EntranceNode", mHiveEntranceNode.GridPosition);
        }
        else
        {
            info.AddValue("EntranceNode", -1);
        }

        mBeeData = new List<BeeSaveData>();

        // Only player hives save bees; any other type writes an empty list.
        if (mType == HiveType.ht_Player)
        {

            foreach (Bee bee in mBees)
            {
                mBeeData.Add(bee.Data);
            }

            // The queen is moved into mBees and mQueenBee is cleared, so after a save she is an
            // ordinary member of the bee list, stored after the workers.
            if (mQueenBee != null)
            {
                mBees.Add(mQueenBee);
                mBeeData.Add(mQueenBee.Data);
                mQueenBee = null;
            }
        } 

        info.AddValue("BeeData", Utilities.ListToArray<BeeSaveData>(mBeeData));
        info.AddValue("HiveHealth", mHiveHealth);
        info.AddValue("MaxHiveHealth", mMaxHiveHealth);
        info.AddValue("Type", (int)mType);
        info.AddValue("HiveEfficiency", mHiveEfficiency);
        info.AddValue("HiveSwarmChance", mHiveSwarmChance);
        info.AddValue("Powerups", Utilities.ListToArray<ApplicationProduct>(mPowerups));
    }

    /// <summary>
    /// Builds mBeeData as GetObjectData does, but adds the queen to mBees before the loop and
    /// clears each bee's global and current states before reading its data.
    /// </summary>
    public void FillSaveData()
    {
        mBeeData = new List<BeeSaveData>();


        if (mType == HiveType.ht_Player)
        {
            Debug.Log(mBees);
            if (mQueenBee != null)
            {
                mBees.Add(mQueenBee);
                mQueenBee = null;
            }
            foreach (Bee bee in mBees)
            {

                // remove global and current state since we do not really need them
                bee.SetGlobalState(null);
                bee.SetCurrentState(null);

                mBeeData.Add(bee.Data);
            }
        } 
    }

    public bool UseSeasonalHoney()
    {
        // Removes only the first jar holding at least HONEY_DROPS_PER_JAR drops and reports
        // whether one was found; partial jars stay.
        for (int i = 0; i < mHoney.Count; i++)
        {
            if (mHoney[i].TotalBarHoneyDrops() >= Hive.HONEY_DROPS_PER_JAR)
            {
                mHoney.RemoveAt(i);
                return true;
            }
        }
        return false;
    }
}

///////////////////////////////////////////////////////
//                                                   //
//               HiveHoney                           //
//                                                   //
///////////////////////////////////////////////////////
[Serializable]
public class HiveHoney : ISerializable
{
    public float[] mAmounts;

    public HiveHoney()
    {
        mAmounts = new float[(int)ResourceType.COUNT];
        for (int i = 0; i < (int)ResourceType.COUNT; i++)
        {
            mAmounts[i] = 0;
        }
    }

    public HiveHoney(SerializationInfo info, StreamingContext ctxt)
    {
        mAmounts = (float[])info.GetValue("Amounts", typeof(float[]));
    }

    public void GetObjectData(SerializationInfo info, StreamingContext ctxt) 
    {
        info.AddValue("Amounts", mAmounts);
    }

    public float TotalBarHoneyDrops()
    {
        float total = 0;
        foreach (float amount in mAmounts)
        {
            total += amount;
        }

        return total;
    }

    public int HoneyType()
    {
        // Returns the first resource index holding at least 80% of the jar, so amounts {1, 9, 0}
        // give index 1 at 90%. It also returns 0 when no resource reaches that share.
        float total = TotalBarHoneyDrops();
        float percentage = 0.0f;
        for (int i = 0; i < mAmounts.Length; i++)
        {
            percentage = mAmounts[i];
            

            percentage = percentage / total;

            if (percentage >= 0.8f)
            {
                return i;
            }
        }


        return 0;
    }

    public void RemoveFromTotalHoney(int amount)
    {
        // Zero or negative requests change nothing.
        if (amount <= 0)
        {
            return;
        }
        int amount_left = amount;
        // The first pass runs only when the request covers at least one unit per resource. It
        // takes an equal share from each slot and carries the remainder, plus the shortfall of any
        // slot that runs dry. Shortfalls are computed from the truncated slot amount.
        if (amount >= (int)ResourceType.COUNT)
        {
            int average_per_ingredient = amount / (int)ResourceType.COUNT;
            amount_left = amount % (int)ResourceType.COUNT;

            for (int i = 0; i < (int)ResourceType.COUNT; i++)
            {
                if (mAmounts[i] < average_per_ingredient)
                {
                    amount_left += (average_per_ingredient - (int)mAmounts[i]);
                    mAmounts[i] = 0;
                }
                else
                {
                    mAmounts[i] -= average_per_ingredient;
                }
            }
        }

        if (amount_left <= 0)
        {
            return;
        }

        // The second pass takes what is left from slots in index order. With three resource types,
        // a request of 7 on {5, 1, 4} gives a share of 2 and a remainder of 1. Slot 1 empties and
        // carries 1 more, leaving {3, 0, 2} with 2 still to take, which slot 0 covers, ending at
        // {1, 0, 2}. If the jar holds less than requested, every slot ends at 0.
        for (int i = 0; i < (int)ResourceType.COUNT && amount_left > 0; i++)
        {
            if (mAmounts[i] < amount_left)
            {
                amount_left -= (int)mAmounts[i];
                mAmounts[i] = 0;
            }
            else
            {
                mAmounts[i] -= amount_left;
                amount_left = 0;
            }
        }
    }
}
