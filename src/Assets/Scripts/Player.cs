/*
 * Holds the player's resources and settings in one serializable record, behind a persistent
 * component. The setters for money, royal jelly and propolis, and the Add methods for the last
 * two, push the new value to the InGame component on the main camera. Nectar is stored as floats
 * per flower type; RemoveFromTotalNector spends it across all types, and CalcSeasonEarnings turns
 * honey jars into money and empties them. Save and Load choose a demo or normal file by
 * InGame.DemoClicked.
 */
using UnityEngine;
using System.Runtime.Serialization;

[System.Serializable()] //Allows serialization
public class PlayerSaveData : ISerializable {
    public string mName;
    public int mScore;
    public int mMoney;
    public int mRoyalJelly;
    public int[] mHoneyJars;
    public int mPropolis;

    public float[] mNectar;

    public float mGameSpeed;

    public PlayerSaveData() {
        mName = "John Doe";
        mScore = 0;
        mMoney = 500;
        mRoyalJelly = 500;
        mHoneyJars = new int[(int)ResourceType.COUNT];
        mPropolis = 0;
        mNectar = new float[(int)FlowerType.COUNT];
        mGameSpeed = 1.0f;
        for (int i = 0; i < (int)FlowerType.COUNT; ++i) { mHoneyJars[i] = 0; mNectar[i] = 25.0f; }
        
        
    }

    public PlayerSaveData(SerializationInfo info, StreamingContext ctxt) {
        mName = (string)info.GetValue("mName", typeof(string));
        mScore = (int)info.GetValue("mScore", typeof(int));
        mMoney = (int)info.GetValue("mMoney", typeof(int));
        mRoyalJelly = (int)info.GetValue("mRoyalJelly", typeof(int));
        mHoneyJars = (int[])info.GetValue("mHoneyJars", typeof(int[]));
        mPropolis = (int)info.GetValue("mPropolis", typeof(int));
        mNectar = (float[])info.GetValue("mNectar", typeof(float[]));

        // Game speed is not saved, so every loaded record runs at speed 1.
        mGameSpeed = 1.0f;
    }
    public void GetObjectData(SerializationInfo info, StreamingContext ctxt) {
        info.AddValue("mName", mName);
        info.AddValue("mScore", mScore);
        info.AddValue("mMoney", mMoney);
        info.AddValue("mRoyalJelly", mRoyalJelly);
        info.AddValue("mHoneyJars", mHoneyJars);
        info.AddValue("mPropolis", mPropolis);
        info.AddValue("mNectar", mNectar);
    }
}

public class Player : MonoBehaviour {
	//Use Singleton
	private static Player mInstance;
    //Instance attributes
    private PlayerSaveData mData;
	
	private void Awake() {
		if (mInstance == null){
			mInstance = FindObjectOfType(typeof(Player)) as Player;
			if (mInstance == null) {
				CreatePlayer();
			}
		}

        // Awake always starts from defaults; saved data replaces them only when Load is called.
        mData = new PlayerSaveData();
		DontDestroyOnLoad(mInstance.gameObject);
    }

	public void CreatePlayer() {
		GameObject playerObj = new GameObject("Player");
		mInstance = playerObj.AddComponent<Player>();
	}
	
	/// <summary>
	/// Unlike Metrics, nothing is created here, so this returns null until some Player has woken.
	/// </summary>
	public static Player GetInstance() {
		return mInstance;
	}
	
    #region Complex Getters and Setters
	public string Name {
		get {
			return mData.mName;
		}	
		set {
			mData.mName = value;
		}
	}
			
	public int Score {
		get {
            return mData.mScore;
		}	
		set {
            mData.mScore = value;	
		}
	}
	
	public int Money {
		get {
			return mData.mMoney;
		}
		set {
            mData.mMoney = value;
			
			InGame inGame = Camera.mainCamera.GetComponent<InGame>();
			if (inGame != null) {
				inGame.UpdateMoneyDisplay(mData.mMoney);
			}
		}
	}
	
	public int RoyalJelly {
		get {
			return mData.mRoyalJelly;
		}
		set {
			mData.mRoyalJelly = value;
			
			InGame inGame = Camera.mainCamera.GetComponent<InGame>();
			if (inGame != null) {
				inGame.UpdateRoyalJellyDisplay(mData.mRoyalJelly);
			}
		}
	}
	
	public void AddRoyalJelly(int amount) {
		mData.mRoyalJelly += amount;
		
		InGame inGame = Camera.mainCamera.GetComponent<InGame>();
		if (inGame != null) {
			inGame.UpdateRoyalJellyDisplay(mData.mRoyalJelly);
		}
	}
	
	public int Propolis {
		get {
			return mData.mPropolis;
		}
		set {
			mData.mPropolis = value;
			
			InGame inGame = Camera.mainCamera.GetComponent<InGame>();
			if (inGame != null) {
				inGame.UpdatePropolisDisplay(mData.mPropolis);
			}
		}
	}
	
	public void AddPropolis(int amount) {
		mData.mPropolis += amount;
		
		InGame inGame = Camera.mainCamera.GetComponent<InGame>();
		if (inGame != null) {
			inGame.UpdatePropolisDisplay(mData.mPropolis);
		}
	}

	public float GetNector(FlowerType type) {
        return mData.mNectar[(int)type];
	}
    public int GetTotalNectorInt() {
        int total = 0;
        for(int i = 0; i < (int)FlowerType.COUNT; ++i) {
            // Each type is truncated before summing, so 2.7 and 3.9 give 5, not 6.
            total += (int)mData.mNectar[i];
        }

        return total;
    }

    public void RemoveFromTotalNector(int amount) {
        //Use up equally;
        if (amount <= 0) {
            return;
        }

        int amountLeft = amount;

        // Works in two passes. First each type pays amount / COUNT; a type holding less drops to
        // zero and adds its shortfall to the remainder. Then the remainder is taken from the types
        // in order. Example with three types holding 10, 1.5 and 10, and amount 10: each owes 3
        // and the remainder is 1. The middle type empties and adds 3 - 1 = 2, so 3 is left over
        // and the first type ends at 4. Amounts below COUNT go straight to the second pass. If
        // there isn't enough nectar, every type ends at 0.
        if (amount >= (int)FlowerType.COUNT) {
            //Always use equal amount, unless not possible then use remainder.
            int divAmount = amount / (int)FlowerType.COUNT;
            amountLeft = amount % (int)FlowerType.COUNT;
            for (int i = 0; i < (int)FlowerType.COUNT; ++i) {
                if (mData.mNectar[i] < divAmount) {
                    amountLeft += divAmount - (int)mData.mNectar[i];
                    mData.mNectar[i] = 0.0f;
                } else {
                    mData.mNectar[i] -= divAmount;
                }
            }
        }

        if (amountLeft <= 0) {
            return;
        }

        for (int i = 0; i < (int)FlowerType.COUNT && amountLeft > 0; ++i) {
            if (mData.mNectar[i] < amountLeft) {
                amountLeft -= (int)mData.mNectar[i];
                mData.mNectar[i] = 0.0f;
            } else {
                mData.mNectar[i] -= amountLeft;
                amountLeft = 0;
            }
        }
    }

    public void SetNector(FlowerType type, float amount) {
        mData.mNectar[(int)type] = amount;
    }

	public void AddNector(FlowerType type, float amount) {
		mData.mNectar[(int)type] += amount;
	}
	
	public void AddHoneyJar(int type) {
        mData.mHoneyJars[type]++;
	}
	
	public float GameSpeed {
		get {
			return mData.mGameSpeed;
		}
		set {
			mData.mGameSpeed = value;
		}
	}
    #endregion

    #region Save and Load Functions
    public bool Save() {
        // On the web player this reports success without writing anything.
        if (Application.isWebPlayer) { return true; }
        return Utilities.Instance.Save(InGame.DemoClicked ? "demo_player.bcs" : "player.bcs", mData);
    }

    public void Reset() {
        mData = new PlayerSaveData();
    }

    public bool Load() {
        if (Application.isWebPlayer) { return true; }
        mData = (PlayerSaveData)
            Utilities.Instance.Load(InGame.DemoClicked ? "demo_player.bcs" : "player.bcs");

        // A missing file or failed load leaves defaults in place and returns false.
        if (mData == null) {
            mData = new PlayerSaveData();
            return false;
        }

        return true;
    }
    #endregion

    /// <summary>
    /// Jar types 0 to 3 are worth 5, 10, 15 and 20 each and are zeroed after counting, so a second
    /// call returns 0 until more jars arrive. Example: 2 jars of type 0 and 1 jar of type 3 give 10
    /// + 20 = 30.
    /// </summary>
    public int CalcSeasonEarnings() {
        int total = 0;
        total += mData.mHoneyJars[0] * 5;
        total += mData.mHoneyJars[1] * 10;
        total += mData.mHoneyJars[2] * 15;
        total += mData.mHoneyJars[3] * 20;

        mData.mHoneyJars[0] = 0;
        mData.mHoneyJars[1] = 0;
        mData.mHoneyJars[2] = 0;
        mData.mHoneyJars[3] = 0;
        return total;
    }
}
