/*
 * Save data for a spawner that adds the spawn position to the base map-entity data. The position
 * is converted to MyVector so the formatter writes plain components, and the spawn object is never
 * written and comes back null.
 */
using System.Runtime.Serialization;
using UnityEngine;

using Vector3 = UnityEngine.Vector3;


[System.Serializable]
public class SpawnerSaveData : MapEntitySaveData
{
	public SpawnerSaveData()
	{
		mSpawnPosition = Vector3.zero;
	}
	
	public SpawnerSaveData(SerializationInfo info, StreamingContext ctxt) : base(info,ctxt)
	{
		mSpawnPosition = (Vector3)(MyVector)info.GetValue("SpawnPosition", typeof(MyVector));
		mSpawnObject = null;
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		base.GetObjectData(info,ctxt);
		info.AddValue("SpawnPosition", (MyVector)mSpawnPosition);
	}

	public Vector3 mSpawnPosition;
	public GameObject mSpawnObject; // not saved: a game object cannot be serialized
}
