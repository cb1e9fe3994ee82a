/*
 * Keeps the list of user names and the index of the current user, stored in users.bcs under the
 * persistent data path, and builds per-user save paths from them. Awake seeds a default user at
 * index 0, then lets Load replace it with saved data. Reads and writes go through BinaryFormatter
 * with a VersionDeserializationBinder, and errors are logged rather than thrown.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Permissions;
using UnityEngine;

public class Users : MonoBehaviour {
	//Use Singleton
	private static Users mInstance;

    //Instance attributes
    private UserSaveData mData;

    private void Awake() {
        if (mInstance == null) {
            mInstance = FindObjectOfType(typeof(Users)) as Users;
            if (mInstance == null) {
                CreateUsers();
            }
        }

        DontDestroyOnLoad(mInstance.gameObject);
        mData = new UserSaveData();
        mData.mUsers.Add("John_Doe");
        mData.mCurrentUser = 0;
        Load();
    }

	public void CreateUsers() {
		GameObject usersObj = new GameObject("Users");
		mInstance = usersObj.AddComponent<Users>();
	}
	
	public static Users GetInstance() {
		return mInstance;
	}

    #region Getters/Setters

    public int CurrentUser {
        get {
            return mData.mCurrentUser;
        }
        set {
            // Out-of-range indices are ignored, so the index stays valid for the name list.
            if (value < (mData.mUsers.Count) && value > -1) {
                mData.mCurrentUser = value;
            }
        }
    }

    public string CurrentUserName {
        get {
            // -1 means no current user and yields an empty name.
            if (mData != null && mData.mCurrentUser != -1) {
                return mData.mUsers[mData.mCurrentUser];
            } else {
                return String.Empty;
            }
        }
        set {
            // Renames the current user in place; null or empty names are ignored.
            if (mData.mCurrentUser != -1 && value != String.Empty && value != null) {
                mData.mUsers[mData.mCurrentUser] = value;
            }
        }
    }

    public List<string> GetUserNames() {
        // Returns the live list, so a caller's changes alter the saved data.
        return mData.mUsers;
    }

    public string GetSaveLocation(string file) {
        if (mData != null && mData.mCurrentUser > -1) {
            // Each user gets a folder named after them, created on first use. For example, user
            // "John_Doe" and file "player.bcs" give persistentDataPath/John_Doe/player.bcs. With
            // no current user, the file goes in the root folder.
            string path = Application.persistentDataPath + "/" + mData.mUsers[mData.mCurrentUser];
            if (!Directory.Exists(path)) {
                Directory.CreateDirectory(path);
            }
            return path + "/" + file;
        } else {
            return Application.persistentDataPath + "/" + file;
        }
    }
    #endregion

    #region Save and Load Functions
    public void Save() {
        if (Application.isWebPlayer || mData == null) { return; }
        Debug.Log(mData);
        //FileIO permission required for saving and loading on the iOS platform
        FileIOPermission fIO = new FileIOPermission(PermissionState.None);
        fIO.AddPathList(FileIOPermissionAccess.Write, Application.persistentDataPath);
        // FileMode.Create truncates any existing users.bcs, and the finally block closes the
        // stream even if serializing fails.
        Stream str = File.Open(Application.persistentDataPath + "/users.bcs", FileMode.Create);
        BinaryFormatter bformatter = new BinaryFormatter();
        bformatter.Binder = new VersionDeserializationBinder();
        try {
            bformatter.Serialize(str, mData);
        } catch (Exception e) {
            Debug.LogError("Could Not Save File: users.bcs");
            Debug.LogError("Error Message: " + e.Message);
            if (e.InnerException != null) {
                Debug.LogError("Error Message: " + e.InnerException);
            }
        } finally {
            str.Close();
        }
    }

    public void Load() {
        if (Application.isWebPlayer) { return; }
        //FileIO permission required for saving and loading on the iOS platform
        FileIOPermission fIO = new FileIOPermission(PermissionState.None);
        fIO.AddPathList(FileIOPermissionAccess.Read, Application.persistentDataPath);

        string path = Application.persistentDataPath + "/users.bcs";


        if (File.Exists(path)) {
            Stream str = File.Open(path, FileMode.Open);
            BinaryFormatter bformatter = new BinaryFormatter();
            bformatter.Binder = new VersionDeserializationBinder();
            try {
                // A failed read leaves mData unchanged, so the defaults from Awake stay in use.
                mData = (UserSaveData)bformatter.Deserialize(str);
            } catch (Exception e) {
                Debug.LogError("Could Not Load File: users.bcs");
                Debug.LogError("Error Message: " + e.Message);
                if (e.InnerException != null) {
                    Debug.LogError("Error Message: " + e.InnerException);
                }
            } finally {
                str.Close();
            }
        } 
        // Defaults are rebuilt, and written straight back to users.bcs, only when mData ends up
        // null.
        if (mData == null) {
            mData = new UserSaveData();
            mData.mUsers.Add("John_Doe");
            mData.mCurrentUser = 0;
            Save();
        }
    }
    #endregion
}
