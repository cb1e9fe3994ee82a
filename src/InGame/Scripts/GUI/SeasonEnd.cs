/*
 * Shows the end-of-season summary. In Start it adds the season's earnings to the player's score
 * and money, and caches the year, season and a matching background style. Each OnGUI pass then
 * draws metric counts and the Continue and Main Menu buttons. The harvest part of the earnings is
 * also written into the metrics so it can be displayed. Every way of leaving this screen advances
 * the season and saves the world and player, plus the metrics when not on the web player. On the
 * web player, Main Menu first opens a confirmation dialog through mIsQuitting.
 */
using UnityEngine;

/// The SeasonEnd is shown at then end of the season.  It shows information
///  about the following:
///   " %Player's harvest collected
///   " Seasonal statistics
///   " Attacking statistics
///   " Bee statistics
public class SeasonEnd : MonoBehaviour
{
	#region Constants
	private const int LABEL_WIDTH = 350;
	private const int LABEL_HEIGHT = 30;
	private const int LABEL_LEFT = 350;
	private const int BUTTON_WIDTH = 257;
	private const int BUTTON_HEIGHT = 101;
	private const int BUTTON_LEFT = 383;
	#endregion

	private Metrics mMetrics;
	/// <summary>
	/// Harvest money per honey jar collected; it is 0 when no honey was recorded.
	/// </summary>
	private float mAvgHoneyPrice;
	/// <summary>
	/// Season income credited in Start: the player's harvest earnings plus the world's season
	/// earnings.
	/// </summary>
	private int mTotalMoney;
	private int mCurrentYear;
	private Season mCurrentSeason;
	public GUISkin mStatSkin;
	/// <summary>
	/// GUIStyle name for the current season; it stays null if the season matches none of the four
	/// cases in Start.
	/// </summary>
	private string mSeasonStyle;
	/// <summary>
	/// True while the quit confirmation is shown; it blocks the Continue and Main Menu actions.
	/// </summary>
	private bool mIsQuitting;
		
	/// <summary>
	/// Start runs once per visit to this screen, so money is credited once. mMetrics must be set
	/// before CalculateTotalMoney uses it.
	/// </summary>
	private void Start()
	{
		mMetrics = Metrics.GetInstance();
		
		mAvgHoneyPrice = 0.0f;
		
		CalculateTotalMoney();
		
    	mCurrentYear = World.GetInstance().Year;
		mCurrentSeason = World.GetInstance().CurrentSeason;

		switch(mCurrentSeason)
		{
			case Season.SPRING:
				mSeasonStyle = "SeasonSpring";
				break;
			case Season.SUMMER:
				mSeasonStyle = "SeasonSummer";
				break;
			case Season.FALL:
				mSeasonStyle = "SeasonFall";
				break;
			case Season.WINTER:
				mSeasonStyle = "SeasonWinter";
				break;
		}
	}//end Start Method
	
	/// <summary>
	/// The average price uses only the player's harvest money, taken before the world's earnings
	/// are added. Example: 120 from 40 jars gives 3.00; if the world adds 30, mTotalMoney becomes
	/// 150, and that amount is added to both score and money.
	/// </summary>
	private void CalculateTotalMoney()
	{
		mTotalMoney = 0;
		
		mTotalMoney += Player.GetInstance().CalcSeasonEarnings();
		
		mMetrics.SetMetricCount(SeasonalStats.SS_HARVEST_MONEY, mTotalMoney);
		
		// This check avoids dividing by zero when no honey was recorded.
		if(mMetrics.GetMetricCount(SeasonalStats.SS_HONEY_COLLECTED) <= 0)
			mAvgHoneyPrice = 0.0f;
		else
			mAvgHoneyPrice = (float)mTotalMoney / (float)mMetrics.GetMetricCount(SeasonalStats.SS_HONEY_COLLECTED);
		
		mTotalMoney += World.GetInstance().CalcSeasonEarnings();
        Player.GetInstance().Score += mTotalMoney;
		Player.GetInstance().Money += mTotalMoney;
	}//end CalculateTotalMoney Method
	
	private void OnGUI()
	{
		GUI.matrix = Matrix4x4.TRS(new Vector3(0,0,0), Quaternion.identity, new Vector3(Screen.width/1280.0f,Screen.height/720.0f,1));
		
		if(mStatSkin)
		{
			GUI.skin = mStatSkin;
		}
		
		
		GUI.Box(new Rect(0, 0, 1280, 720), string.Empty, "StatBack");// Background
		GUI.Box(new Rect(271,64,737,591), string.Empty, "StatImage1");// Background

		GUI.Box(new Rect(249,45,782,629), string.Empty, "StatFrame"); // Frame

		GUI.Box(new Rect(30, 0, 1280, 720), string.Empty, mSeasonStyle);

		GUI.Box(new Rect(388,25,504,122), string.Empty, "StatHeading");
			
		// mStatSkin.GetStyle is called directly, so these labels need mStatSkin assigned even
		// though setting GUI.skin above is conditional.
		GUI.Label(new Rect(LABEL_LEFT, 140, LABEL_WIDTH, LABEL_HEIGHT), "Year: " + mCurrentYear, mStatSkin.GetStyle("StatTextBig"));
		GUI.Label(new Rect(LABEL_LEFT + 350, 140, LABEL_WIDTH, LABEL_HEIGHT), "Season: " + mCurrentSeason, mStatSkin.GetStyle("StatTextBig"));
		
		GUI.Label(new Rect(LABEL_LEFT, 190, LABEL_WIDTH, LABEL_HEIGHT), "Profit Statistics", mStatSkin.GetStyle("StatTextBig"));
		GUI.Label(new Rect(LABEL_LEFT, 220, LABEL_WIDTH, LABEL_HEIGHT), "Pollen Collected: " + mMetrics.GetMetricCount(SeasonalStats.SS_POLLEN_COLLECTED), "StatText");
		// The detailed rows are hidden only in the spring of year 1, unless free play was chosen;
		// past year 1, or in any other season, they show.
		if(InGame.DemoClicked || mCurrentYear > 1 || mCurrentSeason != Season.SPRING)
		{
        	GUI.Label(new Rect(LABEL_LEFT, 250, LABEL_WIDTH, LABEL_HEIGHT), "Honey Collected: " + mMetrics.GetMetricCount(SeasonalStats.SS_HONEY_COLLECTED), "StatText");
			// "c2" formats the value as currency with two decimals in the current culture.
			GUI.Label(new Rect(LABEL_LEFT, 280, LABEL_WIDTH, LABEL_HEIGHT), "Avg. Price Per Honey Jar: " + mAvgHoneyPrice.ToString("c2"), "StatText");
        	GUI.Label(new Rect(LABEL_LEFT, 310, LABEL_WIDTH, LABEL_HEIGHT), "Harvest Earnings: " + mMetrics.GetMetricCount(SeasonalStats.SS_HARVEST_MONEY), "StatText");
        	GUI.Label(new Rect(LABEL_LEFT, 340, LABEL_WIDTH, LABEL_HEIGHT), "Total Money Earned: " + mTotalMoney.ToString("c2"), "StatText");	
		}

		if(InGame.DemoClicked || mCurrentYear > 1 || mCurrentSeason != Season.SPRING)
		{
			GUI.Label(new Rect(LABEL_LEFT + 370, 190, LABEL_WIDTH, LABEL_HEIGHT), "Attack Statistics", mStatSkin.GetStyle("StatTextBig"));
			GUI.Label(new Rect(LABEL_LEFT + 370, 220, LABEL_WIDTH, LABEL_HEIGHT), "Bear Attacks: " + mMetrics.GetMetricCount(SeasonalStats.SS_NUM_WILD_BEAR_ATTACKS), "StatText");
			GUI.Label(new Rect(LABEL_LEFT + 370, 250, LABEL_WIDTH, LABEL_HEIGHT), "Possum Attacks: " + mMetrics.GetMetricCount(SeasonalStats.SS_NUM_POSSUM_ATTACKS), "StatText");
			GUI.Label(new Rect(LABEL_LEFT + 370, 280, LABEL_WIDTH, LABEL_HEIGHT), "Raccoon Attacks: " + mMetrics.GetMetricCount(SeasonalStats.SS_NUM_RACCOON_ATTACKS), "StatText");
			GUI.Label(new Rect(LABEL_LEFT + 370, 310, LABEL_WIDTH, LABEL_HEIGHT), "Beetle Invasions: " + mMetrics.GetMetricCount(SeasonalStats.SS_NUM_BEETLE_ATTACKS), "StatText");
			GUI.Label(new Rect(LABEL_LEFT + 370, 340, LABEL_WIDTH, LABEL_HEIGHT), "Mite Invasions: " + mMetrics.GetMetricCount(SeasonalStats.SS_NUM_MITE_ATTACKS), "StatText");
		}
		
		GUI.Label(new Rect(LABEL_LEFT, 380, LABEL_WIDTH, LABEL_HEIGHT), "Bee Statistics", mStatSkin.GetStyle("StatTextBig"));
		
		GUI.Label(new Rect(LABEL_LEFT, 410, LABEL_WIDTH, LABEL_HEIGHT), "Worker Bees Created: " + mMetrics.GetMetricCount(SeasonalStats.SS_NUM_WORKER_BEES_MADE), "StatText");
		if(InGame.DemoClicked || mCurrentYear > 1 || mCurrentSeason != Season.SPRING)
		{
			GUI.Label(new Rect(LABEL_LEFT, 440, LABEL_WIDTH, LABEL_HEIGHT), "Worker Bees Died: " + mMetrics.GetMetricCount(SeasonalStats.SS_NUM_WORKER_BEES_DIED), "StatText");
			GUI.Label(new Rect(LABEL_LEFT, 470, LABEL_WIDTH, LABEL_HEIGHT), "Guard Bees Created: " + mMetrics.GetMetricCount(SeasonalStats.SS_NUM_GUARD_BEES_MADE), "StatText");
			GUI.Label(new Rect(LABEL_LEFT, 500, LABEL_WIDTH, LABEL_HEIGHT), "Guard Bees Died: " + mMetrics.GetMetricCount(SeasonalStats.SS_NUM_GUARD_BEES_DIED), "StatText");
			GUI.Label(new Rect(LABEL_LEFT, 530, LABEL_WIDTH, LABEL_HEIGHT), "Queen Bees Created: " + mMetrics.GetMetricCount(SeasonalStats.SS_NUM_QUEEN_BEES_MADE), "StatText");
			GUI.Label(new Rect(LABEL_LEFT, 560, LABEL_WIDTH, LABEL_HEIGHT), "Queen Bees Died: " + mMetrics.GetMetricCount(SeasonalStats.SS_NUM_QUEEN_BEES_DIED), "StatText");	
		}

		// GUI.Button is evaluated before the !mIsQuitting test, so the button still draws while
		// the dialog is open, but its action is skipped.
		if(GUI.Button(new Rect(BUTTON_LEFT, 600, BUTTON_WIDTH, BUTTON_HEIGHT), "Continue", "StatButton") && !mIsQuitting)
		{
			AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mButtonDown);
			// The season is advanced before saving, so the saved state starts the next season.
			// LoadLevel takes effect after the current frame, so setting ResumeClicked after the
			// call still happens before the next scene runs.
			World.GetInstance().ChangeSeason();
			World.GetInstance().Save();
			Player.GetInstance().Save();

			if(!Application.isWebPlayer)
			{
				Metrics.GetInstance().Save();
			}

			Application.LoadLevel("Loading");
			InGame.ResumeClicked = true;
		}

		if(GUI.Button(new Rect(BUTTON_LEFT + BUTTON_WIDTH, 600, BUTTON_WIDTH, BUTTON_HEIGHT), "Main Menu", "StatButton") && !mIsQuitting)
		{
			AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mButtonDown);

			// On the web player, leaving only opens the confirmation dialog; the season change and
			// saves happen when OK is pressed.
			if(Application.isWebPlayer)
			{
				// Web can't save the game, so prompt user
				mIsQuitting = true;
			}
			else
			{
				World.GetInstance().ChangeSeason();
				World.GetInstance().Save();
				Player.GetInstance().Save();

				if(!Application.isWebPlayer)
				{
					Metrics.GetInstance().Save();
				}

				Application.LoadLevel("MainMenu");
				InGame.ResumeClicked = false;
			}
		}
		
		// The dialog is drawn after the buttons so that it overlaps them.
		if(mIsQuitting)
		{
			GUI.Box(new Rect(0, 0, 1280, 720), "Quit?", "QuitDialog");
			
			GUI.Label(new Rect( BUTTON_LEFT + 72, BUTTON_HEIGHT - 21, LABEL_WIDTH + 20, BUTTON_HEIGHT - 1), "Are you sure you want to Quit?\nYou will loose all progress\nfor this season.", "QuitText");
				
			// OK performs the same season change and saves as the other exits, then returns to the
			// main menu with resume cleared.
			if(GUI.Button(new Rect( BUTTON_LEFT + 67, 420, 177, BUTTON_HEIGHT - 32), "OK", "StatButton"))
			{
				AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mButtonDown);
				World.GetInstance().ChangeSeason();
				World.GetInstance().Save();
				Player.GetInstance().Save();

				if(!Application.isWebPlayer)
				{
					Metrics.GetInstance().Save();
				}

				Application.LoadLevel("MainMenu");
				InGame.ResumeClicked = false;
			}
			
			if(GUI.Button(new Rect( BUTTON_LEFT + BUTTON_WIDTH + 10, 420, 177, BUTTON_HEIGHT - 32), "Cancel", "StatButton"))
			{
				AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mButtonDown);
				// Cancel clears the flag, which re-enables the Continue and Main Menu actions.
				mIsQuitting = false;
			}
		}
		
	}//end OnGUI Method
} //end SeasonEnd Class
