/*
 * Runs as the pre-loading scene: it seeds Unity's random generator from the clock, picks a hint
 * through Loading.GetMessageOfLoading and asynchronously loads "MainMenu". Meanwhile it draws the
 * same scaled background and hint as the Loading screen.
 */
using System;
using System.Collections;
using UnityEngine;

public class PreLoading : MonoBehaviour
{
	public GUISkin mCustomSkin; 

	// Use this for initialization
	void Start ()
	{		
		Time.timeScale = 1.0f;
		// Seeding happens before the hint is chosen so the first message varies between launches;
		// the cast keeps only the low 32 bits of the tick count.
		UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks;
		
		mMOL = Loading.GetMessageOfLoading();
				
		StartCoroutine("LoadLevel");
	}

	public void OnGUI()
	{	
		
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
 
	IEnumerator LoadLevel()
	{
		async = Application.LoadLevelAsync("MainMenu");
		
    	while (!async.isDone)
		{
			yield return async;
		};		
	}
	
	#region Variables ==================================================================================
	AsyncOperation async;
	private string mMOL;
	#endregion
}
