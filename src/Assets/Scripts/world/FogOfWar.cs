using UnityEngine;
using System.Runtime.Serialization;

// A patch of fog on the map. Scout bees fly to the fog that no bee has entered for the
// longest time (World.GetClosestFog); a bee entering the fog's trigger collider resets its time.
public class FogOfWar : MapEntity {
	protected FogOfWarSaveData mFogData;
	private float mTimeSinceLastTrigger;	// seconds since a bee last entered this fog
	
	public FogOfWar () {
	}
	
	public override void Awake(){
		base.Awake ();
		mFogData = new FogOfWarSaveData();
		mData = mFogData;
		mTimeSinceLastTrigger = 0.0f;
	}
	
	protected override void SaveDataSet(){
		base.SaveDataSet();
		mFogData = mData as FogOfWarSaveData;

		if (mFogData == null) {
			Debug.LogError("[FogOfWar::SaveDataSet()][You have set improper data to a fog, it can not be converted to FogOfWarSaveData or is null]", this);
			Debug.Break();
		}
	}

	public FogOfWarSaveData Data {
		get { return mFogData; }
	}
	
	public float TimeSinceLastTrigger {
		get { return mTimeSinceLastTrigger; }
	}
	
	// Update is called once per frame
	public override void Update(){
		base.Update();
		mTimeSinceLastTrigger += Time.deltaTime;
	}
	
	void OnTriggerEnter(Collider other){
		if (other.gameObject.tag == "Bee") {
			mTimeSinceLastTrigger = 0.0f;
		}
	}
}

[System.Serializable]
public class FogOfWarSaveData : MapEntitySaveData{
	public FogOfWarSaveData() {
	}
	
	public FogOfWarSaveData( SerializationInfo info, StreamingContext ctxt ) : base(info, ctxt ) {
	}
}
