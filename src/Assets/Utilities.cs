/*
 * Binary save and load helpers plus small conversions. MyQuaternion and MyVector are serializable
 * copies of Unity's Quaternion and Vector3 that convert implicitly both ways and store each
 * component as a double. Save serializes any ISerializable to a buffer and then writes it to the
 * user's save location. Load deserializes a file and then runs the refill actions that ArrayToList
 * queued during that read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Permissions;

using Quaternion = UnityEngine.Quaternion;
using Vector3 = UnityEngine.Vector3;

[System.Serializable]
public struct MyQuaternion : ISerializable
{
    public float x;
    public float y;
    public float z;
    public float w;

    public MyQuaternion(float x, float y, float z, float w)
    {
        this.x = x;
        this.y = y;
        this.z = z;
        this.w = w;
    }
	public MyQuaternion(SerializationInfo info, StreamingContext ctxt)
	{
		// Components are written as doubles under these keys and narrowed back to float, so the
		// keys here and in GetObjectData must match for old saves to load.
		x = (float)info.GetDouble("x");
		y = (float)info.GetDouble("y");
		z = (float)info.GetDouble("z");
		w = (float)info.GetDouble("w");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		info.AddValue("x", (double)x);
		info.AddValue("y", (double)y);
		info.AddValue("z", (double)z);
		info.AddValue("w", (double)w);
	}

    public static implicit operator Quaternion(MyQuaternion rhs)
    {
        return new Quaternion(rhs.x, rhs.y, rhs.z, rhs.w);
    }

    public static implicit operator MyQuaternion(Quaternion rhs)
    {
        return new MyQuaternion(rhs.x, rhs.y, rhs.z, rhs.w);
    }
}

[System.Serializable]
public struct MyVector : ISerializable
{
    public float x;
    public float y;
    public float z;

    public MyVector(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }
	public MyVector(SerializationInfo info, StreamingContext ctxt)
	{
		x = (float)info.GetDouble("x");
		y = (float)info.GetDouble("y");
		z = (float)info.GetDouble("z");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		info.AddValue("x", (double)x);
		info.AddValue("y", (double)y);
		info.AddValue("z", (double)z);
	}

    public static implicit operator Vector3(MyVector rhs)
    {
        return new Vector3(rhs.x, rhs.y, rhs.z);
    }

    public static implicit operator MyVector(Vector3 rhs)
    {
        return new MyVector(rhs.x, rhs.y, rhs.z);
    }
}

public sealed class Utilities
{
	Utilities()
	{

	}

	public static Utilities Instance
	{
		get
		{
			return mInstance;
		}
	}

	/// <summary>
	/// Returns false and logs the error on any exception during serializing or writing.
	/// </summary>
	public bool Save(string filename, ISerializable data)
	{
		bool saved = false;
		FileIOPermission fp = new FileIOPermission(PermissionState.None);
		fp.AddPathList(FileIOPermissionAccess.Write, Application.persistentDataPath);
		string path = Users.GetInstance().GetSaveLocation(filename);
		Debug.Log("Attempting to save " + filename + " to " + path);
		// the file is written only once the whole save is serialized, so a failed save keeps the previous one
		MemoryStream saveFile = new MemoryStream();
		BinaryFormatter binDat = new BinaryFormatter();
		try
		{
			// Load sets the same binder type, so both directions resolve types the same way.
			binDat.Binder = new VersionDeserializationBinder();
			binDat.Serialize(saveFile, data);
			File.WriteAllBytes(path, saveFile.ToArray());
			saved = true;
		}
		catch (Exception e)
		{
			Debug.LogError("Could Not Save: " + filename);
			Debug.LogError("Error Message: " + e.Message);
			if (e.InnerException != null)
				Debug.LogError("Error Message: " + e.InnerException);
		}
		finally
		{
			saveFile.Close();
		}

		return saved;
	}


    /// <summary>
    /// True only when both the player and world files exist; the tutorial file is not checked.
    /// </summary>
    public bool SaveDataExists()
    {
        if (System.IO.File.Exists(Users.GetInstance().GetSaveLocation("player.bcs")) == false)
            return false;
        if (System.IO.File.Exists(Users.GetInstance().GetSaveLocation("world.bcs")) == false)
            return false;
        return true;
    }

    public bool SaveDataExistsDemo()
    {
        if (System.IO.File.Exists(Users.GetInstance().GetSaveLocation("demo_player.bcs")) == false)
            return false;
        if (System.IO.File.Exists(Users.GetInstance().GetSaveLocation("demo_world.bcs")) == false)
            return false;
        return true;
    }

    /// <summary>
    /// Returns null when the file is absent or deserializing fails, so callers must cast the result
    /// and handle null.
    /// </summary>
    public System.Object Load(string filename)
    {
        string path = Users.GetInstance().GetSaveLocation(filename);
        System.Object value = null;
        FileIOPermission fp = new FileIOPermission(PermissionState.None);
        fp.AddPathList(FileIOPermissionAccess.Read, Application.persistentDataPath);
        if (File.Exists(path) == true)
        {
            Stream saveFile = File.Open(path, FileMode.Open);
            BinaryFormatter binDat = new BinaryFormatter();
			binDat.Binder = new VersionDeserializationBinder();
            try
            {
                Debug.Log("Derserializing data");
                // Clearing first means only the lists built by this read are refilled, after
                // Deserialize has finished every array.
                sFillLists.Clear();
                value = binDat.Deserialize(saveFile);
                foreach (Action fill in sFillLists)
                {
                    fill();
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Could Not Load File: " + filename);
                Debug.LogError("Error Message: " + e.Message);
                if (e.InnerException != null)
                    Debug.LogError("Error Message: " + e.InnerException);
            }
            finally
            {
                saveFile.Close();
            }
        }

        return value;
    }


    /// <summary>
    /// Linear interpolation with t not clamped: start 0, end 10 and t 0.25 give 2.5, while t 2
    /// gives 20.
    /// </summary>
    public static Vector3 Tween(Vector3 start, Vector3 end, float t)
    {
        Vector3 value = new Vector3();
        value.x = start.x * (1 - t) + end.x * t;
        value.y = start.y * (1 - t) + end.y * t;
        value.z = start.z * (1 - t) + end.z * t;
        return value;
    }

	public static List<T> ArrayToList<T>(T[] array)
	{
		List<T> list = new List<T>(array.Length);
		foreach (T item in array)
		{
			list.Add(item);
		}
		// Each call queues one action that later clears and refills this same list from the same
		// array. Load clears the queue only when the next load starts.
		sFillLists.Add(delegate { list.Clear(); list.AddRange(array); });
		return list;
	}

	/// <summary>
	/// A copy made element by element, where an empty list gives a zero-length array.
	/// </summary>
	public static T[] ListToArray<T>(List<T> list)
	{
		T[] array = new T[list.Count];
		for (int i = 0; i < list.Count; ++i)
		{
			array[i] = list[i];
		}
		return array;
	}

	/// <summary>
	/// Only exact uppercase names match; any other string, including null, gives Season.COUNT.
	/// </summary>
	public static Season StringToSeason(string season)
	{
		switch(season)
		{
		case "SPRING": return Season.SPRING;
		case "SUMMER": return Season.SUMMER;
		case "FALL": return Season.FALL;
		case "WINTER": return Season.WINTER;
		}
		return Season.COUNT;
	}

	private static readonly Utilities mInstance = new Utilities();

	// BinaryFormatter may run a save data's constructor before the objects of an array in it are read:
	// Load fills the lists made from such arrays again once the whole file is read
	private static List<Action> sFillLists = new List<Action>();
    
}
