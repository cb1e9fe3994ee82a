using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using UnityEngine;

// A product the bee keeper applies to a hive (mite strips, beetle strips, bee food, hive wrap).
// Hive.AddPowerup keeps a copy of it on the hive: the copy lives for Life, counted in TimeMeasurement
// (seconds, seasons or years), and ages in TimeExisted. Those measured in seasons are updated each frame
// by the hive and lost with the season; the others are saved with the hive (HiveSaveData "Powerups").
[Serializable]
public class ApplicationProduct : Product, ISerializable {
    private DurationMeasurement mTimeMeasurement;
    private float mLife;            // how long it works, in mTimeMeasurement
    private float mTimeExisted;     // how long it has worked, in mTimeMeasurement
    private bool mActive;           // false once the hive found it expired
    private bool mSelfRemoving;     // the hive throws it away once expired (else the bee keeper has to remove it)
    private Hive mHiveReference;    // not saved

    // <Product Type="1" ... TimeMeasurement="" Life="" SelfRemoving=""/>
    public ApplicationProduct(XmlNode node, int categoryID)
        : base(node, categoryID) {
        mTimeMeasurement = (DurationMeasurement)(int.Parse(node.Attributes["TimeMeasurement"].Value));
        mLife = float.Parse(node.Attributes["Life"].Value, CultureInfo.InvariantCulture);
        mSelfRemoving = bool.Parse(node.Attributes["SelfRemoving"].Value);
        mTimeExisted = 0.0f;
        mActive = true;
        mHiveReference = null;
    }

    // Copies a product (the hive keeps its own copy of the store's product).
    public ApplicationProduct(ApplicationProduct product)
        : base(product) {
        mTimeMeasurement = product.mTimeMeasurement;
        mLife = product.mLife;
        mSelfRemoving = product.mSelfRemoving;
        mTimeExisted = product.mTimeExisted;
        mActive = product.mActive;
        mHiveReference = product.mHiveReference;
    }

    public ApplicationProduct(SerializationInfo info, StreamingContext ctxt) {
        mProductID = (int)info.GetValue("ProductID", typeof(int));
        mTypeOfProduct = (ProductType)(int)info.GetValue("TypeOfProduct", typeof(int));
        mCategoryID = (int)info.GetValue("CategoryID", typeof(int));
        mParentMenu = (Menu)(int)info.GetValue("ParentMenu", typeof(int));
        mName = (string)info.GetValue("Name", typeof(string));
        mDescription = (string)info.GetValue("Description", typeof(string));
        mImage = (string)info.GetValue("Image", typeof(string));
        mSmallImage = (string)info.GetValue("SmallImage", typeof(string));
        mPrice = (float)info.GetValue("Price", typeof(float));
        mSetupTime = (float)info.GetValue("SetupTime", typeof(float));
        mTimeMeasurement = (DurationMeasurement)(int)info.GetValue("TimeMeasurement", typeof(int));
        mLife = (float)info.GetValue("Life", typeof(float));
        mTimeExisted = (float)info.GetValue("TimeExisted", typeof(float));
        mActive = (bool)info.GetValue("Active", typeof(bool));
        mSelfRemoving = (bool)info.GetValue("SelfRemoving", typeof(bool));
        mHiveReference = null;
    }

    public void GetObjectData(SerializationInfo info, StreamingContext ctxt) {
        info.AddValue("ProductID", mProductID);
        info.AddValue("TypeOfProduct", (int)mTypeOfProduct);
        info.AddValue("CategoryID", mCategoryID);
        info.AddValue("ParentMenu", (int)mParentMenu);
        info.AddValue("Name", mName);
        info.AddValue("Description", mDescription);
        info.AddValue("Image", mImage);
        info.AddValue("SmallImage", mSmallImage);
        info.AddValue("Price", mPrice);
        info.AddValue("SetupTime", mSetupTime);
        info.AddValue("TimeMeasurement", (int)mTimeMeasurement);
        info.AddValue("Life", mLife);
        info.AddValue("TimeExisted", mTimeExisted);
        info.AddValue("Active", mActive);
        info.AddValue("SelfRemoving", mSelfRemoving);
    }

    public Hive HiveReference {
        set {
            mHiveReference = value;
        }
    }

    public DurationMeasurement TimeMeasurement {
        get {
            return mTimeMeasurement;
        }
    }

    public float TimeExisted {
        get {
            return mTimeExisted;
        }
        set {
            mTimeExisted = value;
        }
    }

    public float Life {
        get {
            return mLife;
        }
    }

    public bool Active {
        get {
            return mActive;
        }
        set {
            mActive = value;
        }
    }

    public bool Expired {
        get {
            return mTimeExisted >= mLife;
        }
    }

    public bool SelfRemoving {
        get {
            return mSelfRemoving;
        }
    }

    // Called each frame by the hive: the product ages by the frame's time, counted in its own measurement.
    public void Update() {
        switch (mTimeMeasurement) {
            case DurationMeasurement.DM_SECONDS:
                mTimeExisted += Time.deltaTime;
                break;
            case DurationMeasurement.DM_SEASONS:
                mTimeExisted += Time.deltaTime / SeasonLength();
                break;
            case DurationMeasurement.DM_YEARS:
                mTimeExisted += Time.deltaTime / (SeasonLength() * (int)Season.COUNT);
                break;
        }

        // it ages no further once its life is over (the hive scales the mite damage by TimeExisted / Life)
        if (mTimeExisted > mLife) {
            mTimeExisted = mLife;
        }
    }

    // Seconds in a season: the InGame's season time, or the default one when there is none.
    private static float SeasonLength() {
        if (Camera.main != null) {
            InGame inGame = Camera.main.GetComponent<InGame>();
            if (inGame != null && inGame.mSeasonTime > 0.0f) {
                return inGame.mSeasonTime;
            }
        }
        return InGame.LEVEL_TIME;
    }
}
