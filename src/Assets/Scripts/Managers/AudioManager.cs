using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// AudioManager class.
/// This class is a singleton, pay attention to that.
/// </summary>
public class AudioManager : MonoBehaviour
{
	/// <summary>
	/// Size of the round-robin pool. At most this many sounds overlap, and a further sound cuts off
	/// the oldest slot.
	/// </summary>
	private const int NUM_SOUND_PLAYERS = 5;
	
	private static AudioManager mInstance;
	
		
	// Dragon Beeeezz assets
	public AudioClip mButtonDown = null;
	public AudioClip mBeeDanceGood = null;
	public AudioClip mBeeDanceBad = null;
	public AudioClip mBeeCreated = null;
	public AudioClip mBuyItem = null;
	public AudioClip mEndOfSeason = null;
	public AudioClip mTaskMikeNew = null;
	public AudioClip mTaskGenNew = null;
	public AudioClip mTimeAlmostUp = null;
	public AudioClip mTaskComplete1 = null;
	public AudioClip mTaskComplete2 = null;
	public AudioClip mTaskComplete3 = null;
	public AudioClip mTaskComplete4 = null;
	public AudioClip mMusicSpring = null;
	public AudioClip mMusicSummer = null;
	public AudioClip mMusicFall = null;
	public AudioClip mMusicWinter = null;
	
	private List<AudioSource> mSoundPlayers;
	private bool mIsSoundMuted;
	private int mLastSoundPos;
	
	private AudioSource mMusicPlayer;
	private bool mIsMusicMuted;
	
	/// <summary>
	/// Public constructor required to keep Monobehavior happy.
	/// </summary>
	public AudioManager () {}
	
	/// <summary>
	/// This Awake is very important. It init the AudioManager when the game starts.
	/// </summary>
	public void Awake()
	{
		// a later scene's copy: the kept manager goes on playing
		if (mInstance != null && mInstance != this)
		{
			// Destroy(this) removes only this component; its GameObject stays in the scene.
			Destroy(this);
			return;
		}
		
		// FindObjectOfType can return this very component, in which case no new object is created.
		if (mInstance == null) 
		{
			// Find if an instance is already created.
			mInstance = FindObjectOfType(typeof(AudioManager)) as AudioManager;
			
			// if the instance still doesn't exists we have to create one.
			if (mInstance == null)
			{
				CreateAudioManager();
			}
		}
		
		// call this so when load levels, we wont create a new manager
		DontDestroyOnLoad(mInstance.gameObject);
		
		// Sources are added to the kept instance's GameObject, one music source plus
		// NUM_SOUND_PLAYERS sound sources.
		mInstance.mSoundPlayers = new List<AudioSource>(NUM_SOUND_PLAYERS);
		for (int i = 0; i < NUM_SOUND_PLAYERS; ++i)
		{
			mInstance.mSoundPlayers.Add(mInstance.gameObject.AddComponent<AudioSource>());
		}
		mInstance.mIsSoundMuted = false;
		// Starting at -1 makes the first PlaySound use slot 0.
		mInstance.mLastSoundPos = -1;

		
		mInstance.mMusicPlayer = mInstance.gameObject.AddComponent<AudioSource>();
		mInstance.mMusicPlayer.volume = 0.5f;
		mInstance.mIsMusicMuted = false;
	}
	
	/// <summary>
	/// This method create an instance of AudioManager if
	/// no one is in the scenegraph.
	/// </summary>
	public void CreateAudioManager()
	{
		GameObject audioManager = new GameObject("AudioManager");
		mInstance = audioManager.AddComponent<AudioManager>();
	}

	/// <summary>
	/// Get an instance of the AudioManager
	/// </summary>
	/// <returns>
	/// Audio Manager Instance
	/// </returns>
	public static AudioManager GetInstance()
	{
		return mInstance;
	}
	
	public bool IsMusicMuted
	{
		get{return mIsMusicMuted;}
		set
		{ 
			mIsMusicMuted = value; 
			mMusicPlayer.mute = mIsMusicMuted;
		}
	}
	public bool IsMusicPaused
	{
		// Also reads true when the music is stopped or was never started, not only when it is
		// paused.
		get {return !mMusicPlayer.isPlaying;}
		set
		{
			if (value)
			{
				mMusicPlayer.Pause();
			}
			else
			{
				mMusicPlayer.Play();
			}
		}
	}
	
	/// <summary>
	/// Plays a music clip at a specific season
	/// </summary>
	public void PlayMusic(Season season)
	{
		if (mMusicPlayer == null)
			return;
		
		if (mMusicPlayer.isPlaying)
			mMusicPlayer.Stop();
		
		// A season not listed here keeps the previous clip, which then restarts.
		switch (season)
		{
		case Season.SPRING: mMusicPlayer.clip = mMusicSpring; break;
		case Season.SUMMER: mMusicPlayer.clip = mMusicSummer; break;
		case Season.FALL: mMusicPlayer.clip = mMusicFall; break;
		case Season.WINTER: mMusicPlayer.clip = mMusicWinter; break;
		}
		mMusicPlayer.Play();
	}
	
	
	/// <summary>
	/// Gets and sets whether the game is muted
	/// </summary>
	/// <value>
	/// If the game is muted, then this is true, otherwise it is false
	/// </value>
	public bool IsSoundMuted
	{
		get{return mIsSoundMuted;}
		set
		{ 
			mIsSoundMuted = value; 
			foreach (AudioSource audio in mSoundPlayers)
			{
				audio.mute = mIsSoundMuted;
			}
		}
	}
	
	/// <summary>
	/// Plays the sound on the next sound player
	/// </summary>
	/// <param name='clip'>
	/// The clip to play.
	/// </param>
	public void PlaySound(AudioClip clip)
	{
		if (clip == null)
			return;
		
		// Advances round-robin through the pool, wrapping back to slot 0 after the last slot.
		mLastSoundPos++;
		if (mLastSoundPos >= mSoundPlayers.Count)
		{
			mLastSoundPos = 0;
		}
		
		// A slot whose earlier clip is still playing is interrupted.
		if ( mSoundPlayers[mLastSoundPos].isPlaying)
			mSoundPlayers[mLastSoundPos].Stop();
		mSoundPlayers[mLastSoundPos].clip = clip;
		mSoundPlayers[mLastSoundPos].Play();
	}
}
