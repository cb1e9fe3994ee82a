using System.Runtime.Serialization;
using UnityEngine;

using Vector3 = UnityEngine.Vector3;


public class SpawnerSaveData : MapEntitySaveData
{
	public SpawnerSaveData()
	{
		mSpawnPosition = Vector3.zero;
	}
	
	public SpawnerSaveData(SerializationInfo info, StreamingContext ctxt) : base(info,ctxt)
	{
		mSpawnPosition = (Vector3)info.GetValue("SpawnPosition", typeof(Vector3));
		mSpawnObject = (GameObject)info.GetValue("SpawnObject", typeof(GameObject));
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		base.GetObjectData(info,ctxt);
		info.AddValue("SpawnPosition", mSpawnPosition);
		info.AddValue("SpawnObject", mSpawnObject);
	}

	public Vector3 mSpawnPosition;
	public GameObject mSpawnObject;
}
