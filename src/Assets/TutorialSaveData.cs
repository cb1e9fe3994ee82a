/*
 * A serializable record of finished tutorial names, written as a string array and read back
 * through Utilities.ArrayToList, which lets Utilities.Load refill the list once the whole file is
 * read.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System.Collections.Generic;

[System.Serializable]
public class TutorialSaveData: ISerializable
{
	public TutorialSaveData()
	{
		mFinishedTutorials = new List<string>();
	}
	
	public TutorialSaveData(SerializationInfo info, StreamingContext ctxt)
	{
		mFinishedTutorials = Utilities.ArrayToList<string>((string[])info.GetValue("mFinishedTutorials", typeof(string[])));
	}

	public void GetObjectData( SerializationInfo info, StreamingContext ctxt )
	{
		info.AddValue("mFinishedTutorials", Utilities.ListToArray(mFinishedTutorials));
	}
	
	public List<string> mFinishedTutorials;
}
