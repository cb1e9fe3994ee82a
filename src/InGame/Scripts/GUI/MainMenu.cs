/*
 * Draws the main menu. Each OnGUI pass shows either the help screen, the options screen or the
 * main button grid, chosen by two flags. Options and HowToPlay are plain objects created in Start
 * and handed this component, so they can call HideOptionScreen or HideHelpScreen to return. The
 * play buttons set the static InGame.ResumeClicked and InGame.DemoClicked flags before loading the
 * "Loading" scene, so the choice survives the scene change. Start checks for save data once, and
 * that result decides which buttons appear.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class MainMenu : MonoBehaviour
{
	public const string VERSION = "1.0.2 (62)";

	public GUISkin mGuiSkin;
	private bool mOnOptionsScreen;
	private bool mOnHelpScreen;
	private Options	mOptionsScreen;
	private HowToPlay mHelpScreen;
	private bool mShowResume;
	private bool mShowDemoResume;

	//--------------------------------------------------------
	public void Start()
	{
		if(mGuiSkin == null)
		{
			mGuiSkin = null;
		}

		mOnOptionsScreen = false;
		mOnHelpScreen = false;
		
		mOptionsScreen = new Options();
		mHelpScreen = new HowToPlay();
		
		// The sub-screens keep this component as their parent; the Options Back button uses it to
		// call HideOptionScreen.
		mOptionsScreen.Start(this);
		mHelpScreen.Start(this);
		
		Users.GetInstance();

		// The web player skips the save-data checks, which leaves both flags false, so only Play!
		// and Free Play! appear.
		if(!Application.isWebPlayer)
		{
		    mShowResume = Utilities.Instance.SaveDataExists();
		    mShowDemoResume = Utilities.Instance.SaveDataExistsDemo();
        }

		AudioManager.GetInstance().PlayMusic(Season.WINTER);
	}

	//--------------------------------------------------------
	void Update()
	{
	}

	public void OnGUI()
	{
		GUI.matrix = Matrix4x4.TRS(new Vector3(0,0,0), Quaternion.identity, new Vector3(Screen.width/1280.0f,Screen.height/720.0f,1));
		
		if ( mGuiSkin )
		{
			GUI.skin = mGuiSkin;
		}

		GUI.Box(new Rect(0,0,1280,720), string.Empty, "MenuBG");
			
		// Help takes precedence over options if both flags are set. While either sub-screen is
		// open, the main buttons are not drawn at all.
		if( mOnHelpScreen ) 
		{ 
			mHelpScreen.OnGUI();
		}
		else if( mOnOptionsScreen ) 
		{ 
			mOptionsScreen.OnGUI();
		}
		else
		{		
			// When a full-game save exists, Continue resumes it and New Game starts fresh; both go
			// through the Loading scene.
			if(mShowResume)
			{
				if(GUI.Button(new Rect(290, 200,257,101),"Continue!","btnMed"))
				{
					AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mButtonDown);
					// These statics are set before LoadLevel so they are already in place when the
					// next scenes start.
					InGame.ResumeClicked = true;
					InGame.DemoClicked = false;
					Application.LoadLevel("Loading");
				}
				if(GUI.Button(new Rect(290, 300,257,101),"New Game","btnMed"))
				{
					AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mButtonDown);
					InGame.ResumeClicked = false;
					InGame.DemoClicked = false;
					Application.LoadLevel("Loading");
				}
			}
			else
			{
				if(GUI.Button(new Rect(290, 200,257,101),"Play!","btnMed"))
				{
					AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mButtonDown);
					InGame.ResumeClicked = false;
					InGame.DemoClicked = false;
					Application.LoadLevel("Loading");
				}
			}
			
			// The right-hand column repeats the same pattern for the free-play save, with
			// DemoClicked set to true.
			if(mShowDemoResume)
			{
				if(GUI.Button(new Rect(690, 200,257,101),"Continue Free!","btnMed"))
				{
					AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mButtonDown);
					InGame.ResumeClicked = true;
					InGame.DemoClicked = true;
					Application.LoadLevel("Loading");
				}
				if(GUI.Button(new Rect(690, 300,257,101),"New Free","btnMed"))
				{
					AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mButtonDown);
					InGame.ResumeClicked = false;
					InGame.DemoClicked = true;
					Application.LoadLevel("Loading");
				}
			}
			else
			{
				if(GUI.Button(new Rect(690, 200,257,101),"Free Play!","btnMed"))
				{
					AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mButtonDown);
					InGame.ResumeClicked = false;
					InGame.DemoClicked = true;
					Application.LoadLevel("Loading");
				}
			}
			
			if(GUI.Button(new Rect(206, 589,257,101),"How to Play","btnMed"))
			{
				AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mButtonDown);
				mOnHelpScreen = true;	
			}
			
			if(GUI.Button(new Rect(488, 589,257,101),"Options","btnMed"))
			{
				AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mButtonDown);
				mOnOptionsScreen = true;
			}
				
			if(GUI.Button(new Rect(768, 589,257,101),"Quit","btnMed"))
			{
				AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mButtonDown);
				Application.Quit();
			}

			// The version label is drawn only on the main grid, not on the help or options
			// screens.
			GUI.Label(new Rect(25, 670, 200, 25), "Version:  " + VERSION, "version_text");
		}
	}

	/// <summary>
	/// Clearing the flag brings back the main button grid on the next OnGUI pass.
	/// </summary>
	public void HideHelpScreen()
	{
		mOnHelpScreen = false;
	}
	
	public void HideOptionScreen()
	{
		mOnOptionsScreen = false;
	}
}
