using UnityEngine;
using System.Collections.Generic;

public abstract class Spawner : MapEntity 
{
	public Vector3 SpawnPositon
	{
		get { return mSpawnerData.mSpawnPosition; }
		set { mSpawnerData.mSpawnPosition = value; }
	}
	
	public GameObject SpawnObject
	{
		get { return mSpawnerData.mSpawnObject; }
		set { mSpawnerData.mSpawnObject = value; }
	}
	
	// Use this for initialization
	public override void Awake ()
	{
		mSpawnerData = new SpawnerSaveData();
		// mData and mSpawnerData refer to the same object, so changes to the spawn position go
		// into it.
		mData = mSpawnerData;

		if(SpawnObject == null)
		{
			SpawnObject = null;
		}
		
		SpawnPositon = gameObject.transform.position;
		
		mSpawnData = new List<string>();
		mSpawnTimes = new List<float>();
	}
	
	protected virtual void Start () 
	{
	}
	
	// Update is called once per frame
	public override void Update () 
	{
		base.Update();
	}
	
	/// <summary>
	/// Invoke calls fire in due order, so the front entry belongs to this call. With nothing
	/// queued, an empty string is sent.
	/// </summary>
	void SendSpawnMessage()
	{
		string msg = string.Empty;
		if(mSpawnData.Count > 0)
		{
			msg = mSpawnData[0];
			mSpawnData.RemoveAt(0);
			mSpawnTimes.RemoveAt(0);
		}
		
		gameObject.SendMessage("Spawn", msg, SendMessageOptions.RequireReceiver);
	}
	
	public void ScheduledSpawn(float time, string data)
	{
		// the data is kept in the order the spawns are due, so the first invoke takes the first spawn's data
		int index = mSpawnTimes.FindLastIndex(t => t <= Time.time + time) + 1;
		mSpawnTimes.Insert(index, Time.time + time);
		mSpawnData.Insert(index, data);
		Invoke("SendSpawnMessage", time);
	}
	
	protected abstract void Spawn(string data);
	
	protected Spawner()
	{
	}
	
	/* Private Member Variables */
	private SpawnerSaveData mSpawnerData;
	private List<string> mSpawnData;
	private List<float> mSpawnTimes;
}
