/*
 * Provides an options screen drawn from a parent MonoBehaviour's OnGUI, switching between audio
 * settings and a credits page through mIsShowingCredits. Start must be called with the parent
 * before OnGUI, because the Back button uses it to hand control back. Changes go straight to
 * AudioListener and AudioManager, and Users is saved on the way out.
 */
using UnityEngine;

public class Options
{
	/// <summary>
	/// The component that draws this screen. Back checks its type to choose between
	/// MainMenu.HideOptionScreen and InGame.ShowOptions(false).
	/// </summary>
	private MonoBehaviour mParent;
	/// Flag indicating wether or not the
	//  current page in option screen is credits
	private bool mIsShowingCredits;

	/// <summary>
	/// Each call also resets the screen to the settings page.
	/// </summary>
	public void Start(MonoBehaviour parent)
	{
		mParent = parent;
		mIsShowingCredits = false;
	}

	public void OnGUI()
	{	
		// The credits page replaces the settings page; its Back returns to settings, not to the
		// parent.
		if(mIsShowingCredits)
		{
			GUI.Box(new Rect(0,0,1280,720), string.Empty, "CreditsBack");
			
			GUI.Label(new Rect(405, 150, 100, 30), "Producers:", "CreditsTitles");
			GUI.Label(new Rect(405, 170, 100, 30), "Pat Quillard", "CreditsText");
			GUI.Label(new Rect(405, 195, 100, 30), "Lee Harrowby", "CreditsText");
			
			GUI.Label(new Rect(405, 235, 100, 30), "Artists:", "CreditsTitles");
			GUI.Label(new Rect(405, 255, 100, 30), "Dana Fenwick", "CreditsText");
			GUI.Label(new Rect(405, 280, 100, 30), "Robin Alderton", "CreditsText");
			GUI.Label(new Rect(405, 305, 100, 30), "Casey Marlow", "CreditsText");
			
			GUI.Label(new Rect(405, 345, 100, 30), "Quality Assurance:", "CreditsTitles");
			GUI.Label(new Rect(405, 365, 100, 30), "Jordan Pikeman", "CreditsText");
			
			GUI.Label(new Rect(405, 405, 100, 30), "Special Thanks:", "CreditsTitles");
			GUI.Label(new Rect(405, 425, 100, 30), "Morgan Tatum", "CreditsText");
			

			GUI.Label(new Rect(755, 150, 100, 30), "Lead Programmer:", "CreditsTitles");
			GUI.Label(new Rect(755, 170, 100, 30), "Sam Brookfield", "CreditsText");

			GUI.Label(new Rect(755, 210, 100, 30), "Programmer:", "CreditsTitles");
			GUI.Label(new Rect(755, 230, 100, 30), "Avery Holtz", "CreditsText");
			
			GUI.Label(new Rect(755, 290, 100, 30), "Additional Team\nMembers:", "CreditsTitles");
			GUI.Label(new Rect(755, 325, 100, 30), "Riley Stanwick", "CreditsText");
			GUI.Label(new Rect(755, 350, 100, 30), "Quinn Ashby", "CreditsText");
			GUI.Label(new Rect(755, 375, 100, 30), "Drew Kestrelle", "CreditsText");
			

			if(GUI.Button(new Rect(488, 520,257,101),"Back","btnMed"))
			{
				AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mButtonDown);
				mIsShowingCredits = false;
			}
		}
		else
		{
			#region Options Screen
			GUI.Box(new Rect(0,0,1280,720), string.Empty, "OptionsBack");

			GUI.Label(new Rect(310, 230, 300, 30), "Volume:", "LabelText");
			// The slider writes the global listener volume directly on every pass, within a range
			// of 0 to 1.
			AudioListener.volume = GUI.HorizontalSlider(new Rect(363,248,553,50), AudioListener.volume, 0.0f, 1.0f);

			// The label shows the current state and a click flips the flag. Unlike the other
			// buttons, these play no click sound.
			if(GUI.Button(new Rect(340, 300,257,101),"Sound:  " + (!AudioManager.GetInstance().IsSoundMuted ? "On" : "Off"),"btnMed"))
			{
				AudioManager.GetInstance().IsSoundMuted = !AudioManager.GetInstance().IsSoundMuted;
			}

			if(GUI.Button(new Rect(640, 300,257,101),"Music:  " + (!AudioManager.GetInstance().IsMusicMuted ? "On" : "Off"),"btnMed"))
			{
				AudioManager.GetInstance().IsMusicMuted = !AudioManager.GetInstance().IsMusicMuted;
			}


			if(GUI.Button(new Rect(488, 410,257,101),"Credits","btnMed"))
			{
				AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mButtonDown);
				mIsShowingCredits = true;
			}

			if(GUI.Button(new Rect(488, 520,257,101),"Back","btnMed"))
			{
				AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mButtonDown);
				// Users.Save is called on every exit from this screen through Back.
				Users.GetInstance().Save();

				// The "as" cast gives null for other types, and a null Unity object tests false.
				// So only a parent of the matching type gets the call, and for any other parent
				// neither branch runs.
				if(mParent as MainMenu)
				{
					((MainMenu)mParent).HideOptionScreen();
				}
				else if(mParent as InGame)
				{
					((InGame)mParent).ShowOptions(false);
				}
			}
			
			#endregion
		}
	} // End OnGUI()

} // End Options Class
