/*
 * Runs the loading screen: it counts a play attempt in the metrics, resets time flow, picks one
 * random hint and then loads the "InGame" scene asynchronously. While the scene loads, OnGUI draws
 * a full-screen box with that hint. The hint is chosen once in Start and cached, so it stays the
 * same across repaints. GetMessageOfLoading is static and is also used by the pre-loading screen.
 */
using System;
using System.Collections;
using UnityEngine;

[ExecuteInEditMode]
public class Loading : MonoBehaviour
{
	public GUISkin mCustomSkin; 

	// Use this for initialization
	void Start ()
	{
		#region Metrics
		
		Metrics.GetInstance().IncrementMetricCount(GameStats.GS_NUM_TIMES_HIT_PLAY);
		
		#endregion
		
		// Time.timeScale is global and carries across scene loads, so resetting it here keeps a
		// paused or slowed previous scene from affecting the next one.
		Time.timeScale = 1.0f;

		mMOL = GetMessageOfLoading();
				
		StartCoroutine("LoadLevel");
	}

	public void OnGUI()
	{	
		
		// GUI is laid out in a 1280x720 virtual space, and this matrix stretches it to the real
		// screen. For example, at 1920x1080 each unit becomes 1.5 pixels in both directions.
		GUI.matrix = Matrix4x4.TRS(new Vector3(0,0,0), Quaternion.identity, new Vector3(Screen.width/1280.0f,Screen.height/720.0f,1));
		
		if(mCustomSkin)
		{
			GUI.skin = mCustomSkin;
		}
		
		GUI.Box(new Rect(0,0,1280,720), string.Empty, "box");
		
		GUI.Label(new Rect(20,655,1240,45), mMOL, "MOL");
	}
	
	
	// Update is called once per frame
	void Update ()
	{
		
	}
 
	/// <summary>
	/// Yielding the operation itself makes each pass wait until loading completes, and Unity then
	/// replaces this scene with the loaded one.
	/// </summary>
	IEnumerator LoadLevel()
	{
		async = Application.LoadLevelAsync("InGame");
		
    	while (!async.isDone)
		{
			yield return async;
		};		
	}
	
	public static string GetMessageOfLoading()
	{
		// The int overload of Random.Range excludes its upper bound, so this yields 0 through 6,
		// one value per message case below.
		int randomValue = UnityEngine.Random.Range(0, 7);
		
		switch (randomValue)
		{
			// Random MOL Messages
			case 0:
				return "Remember to keep plenty of water in your hives.";
				
			case 1:
				return "You can use the mini map to see where things are in the level.";
				
			case 2:
				return "Bee Kind To Animals.";
				
			case 3:
				return "Bee Yourself.";
				
			case 4:
				return "Bee Happy.";
				
			case 5:
				return "Bee, All that you can Bee!";
				
			case 6:
				return "Bee Mine.";
			
			default:
				return "Invalid random message!";

		} // End Switch
		
	} // End GetMessageOfLoading()
	
	
	#region Variables ==================================================================================
	AsyncOperation async;
	private string mMOL;
	#endregion
}
