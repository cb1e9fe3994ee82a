/*
 * Persists the user name list and the selected user index. It also carries the global listener
 * volume and the AudioManager music and sound mute flags, and reading the saved data applies these
 * to the running game straight away.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

[System.Serializable] 
public class UserSaveData : ISerializable{
	public int mCurrentUser;
	public List<string> mUsers;
	
	public UserSaveData()
	{
		mUsers = new List<string>();
		// -1 marks that no user is selected yet.
		mCurrentUser = -1;
	}
	
	public UserSaveData( SerializationInfo info, StreamingContext ctxt)
	{
		mUsers = Utilities.ArrayToList<string>( (string[])info.GetValue ("mUsers", typeof(string[] ) ) );
		mCurrentUser = (int)info.GetValue ("mCurrentUser", typeof(int) );
		// Volume is written as a double and narrowed back to float here.
		UnityEngine.AudioListener.volume = (float)info.GetDouble("Volume");
		AudioManager.GetInstance().IsMusicMuted = info.GetBoolean("MusicMute");
		AudioManager.GetInstance().IsSoundMuted = info.GetBoolean("SoundMute");
	}
	
	public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		mUsers.GetType();
		info.AddValue( "mUsers", Utilities.ListToArray(mUsers) );
		info.AddValue( "mCurrentUser", mCurrentUser );
		info.AddValue( "Volume", (double)UnityEngine.AudioListener.volume);
		info.AddValue("MusicMute",AudioManager.GetInstance().IsMusicMuted);
		info.AddValue("SoundMute",AudioManager.GetInstance().IsSoundMuted);
	}
}
