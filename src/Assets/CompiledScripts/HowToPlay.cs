/*
 * Builds a fixed block of help text and draws it as a scrollable help screen with a Back button,
 * using Unity's immediate-mode GUI. Start must run before OnGUI, because OnGUI reads the parent
 * reference and the text that Start sets up. The scroll offset lives in mScrollPos between frames,
 * so the reader's position is kept while the screen stays open. The Back button returns control to
 * the parent only when that parent is a MainMenu.
 */
using UnityEngine;

public class HowToPlay
{
	/// <summary>
	/// Owner that started this screen; OnGUI casts it to MainMenu when Back is pressed.
	/// </summary>
	private MonoBehaviour mParent;
	private string mHelpText;
	/// <summary>
	/// Scroll offset returned by BeginScrollView each frame and passed back in on the next, which
	/// is what lets the view stay scrolled.
	/// </summary>
	Vector2 mScrollPos;

	// Use this for initialization
	public void Start(MonoBehaviour parent)
	{
		// The text is built once here, not in OnGUI, so the string is not rebuilt on every GUI
		// event.
		mParent = parent;
		mHelpText = "BeeCraft Help\n\n";
		mHelpText += "How To Play:\n";
		mHelpText += "1. Click on the Bee Keeper and then a destination to move.\n";
		mHelpText += "2. Click the hive to get multiple options for its care.\n";
		mHelpText += "3. Click the hive and then a bee to access bee dance options.\n";
		mHelpText += "4. Bee dances are described in the bee dance window.\n";
		mHelpText += "5. Bee Dances are used to instruct the bees what to do.\n";
		mHelpText += "6. To do a bee dance, click on the hexagons to match the pattern above. \n";
		mHelpText += "7. Follow the tutorials in the game for information on how things work. \n";
		mHelpText += "8. Click the shop icon to purchase items. \n\n";
		mHelpText += "Bees:\n";
		mHelpText += "Bees fill to capacity with resources from one source before returning to the hive to deposit resources.  In order to accumulate resources,\n\ta bee must be sent to either a flower or a water source.\n";
		mHelpText += "A bee will only collect pollen from the first flower it stops at, after that it will only pollenate flowers.  A bee does have room to collect\n\twater after pollination.\n";
		mHelpText += "Bee hives need water, nectar and pollen to survive.\n";
		mHelpText += "The bee will continue on the path it was directed via the bee dances until the player changes the dance.\n\n";
		mHelpText += "Screen Movement:\n";
		mHelpText += "Click on the minimap to move around the farm. NOTE: The mini map is not visible on the first level.\n\n";
		mHelpText += "Beekeeper Activities:\n";
		mHelpText += "1. Collect Propolis and Honey\n";
		mHelpText += "\t\tClick on the Hive to be collected from\n";
		mHelpText += "\t\tClick Collect \n";
		mHelpText += "2. Upgrade Hives\n";
		mHelpText += "\t\tClick on the Shop\n";
		mHelpText += "\t\tPurchase a Super\n";
		mHelpText += "\t\tClick on the hive you wish to upgrade. \n";
		mHelpText += "\t\tA maximum of 5 Supers can be added to one hive.\n";
		mHelpText += "\t\tMoney will be deducted from your Account\n\n";
		mHelpText += "Queen’s Activities:\n";
		mHelpText += "\tProducing Bees\n";
		mHelpText += "\tClick on the Hive\n";
		mHelpText += "\tSelect an empty slot-box in the hive display.\n";
		mHelpText += "\tSelect the type of bee to create:\n";
		mHelpText += "\t\tWorker Bees\n";
		mHelpText += "\t\t\tCosts: 50 Pollen, 50 Nectar, and 15 Royal Jelly \n";
		mHelpText += "\t\tGuard Bees\n";
		mHelpText += "\t\t\tCosts: 75 Pollen, 75 Nectar, and 15 Royal Jelly\n";
		mHelpText += "\t\tQueen Bees\n";
		mHelpText += "\t\t\tCosts: 150 Pollen, 150 Nectar, and 400 Royal Jelly\n\n";
		mHelpText += "Guard Bees:\n";
		mHelpText += "1. Guard bees can follow worker bees to protect them.\n";
		mHelpText += "2. Guard bees can actively attack a enemy.\n";
		mHelpText += "3. Instruct guard bees via dances in the hive-dance menu.\n\n";
		mHelpText += "Hive Enemies:\n";
		mHelpText += "\tBears: Bears will attack the hive causing damage and stealing honey. A hive will be depleted of honey, your queen bee may die after\n\t\tone bear attack.\n";
		mHelpText += "\tPossums: Possums will attack the hive causing damage and stealing honey. Possums will not kill your queen bee.\n";
		mHelpText += "\tRacoons: Racoons will kill your queen bee but will probably not steal all your hive's honey.\n";
		mHelpText += "\tWild Bees: When a domestic bee gets close to a Wild Bee, the wild bee will attack. The Domestic Bee will automatically defend itself.\n\t\tAfter a Wild Bee attack, the Domestic Bee must go back to the hive to replenish its health. Wild Bees will seek out a\n\t\tDomestic Hive and steal your honey.\n";
		// Resets the view to the top, so each call to Start shows the text from its start.
		mScrollPos = Vector2.zero;
	}

	/// <summary>
	/// Called for each GUI event, so drawing and button handling both happen here and repeat many
	/// times per frame.
	/// </summary>
	public void OnGUI()
	{
		// Background
		GUI.Box( new Rect( 0, 0, 1280, 720 ), string.Empty, "HowToBack" );

		// Help text
		mScrollPos = GUI.BeginScrollView( new Rect( 75,180, 1130, 360 ), mScrollPos, new Rect( 0, 0, 1050, 1300 ) );
			// The label fills the whole content rect, which is 1300 high against a 360 high
			// viewport, so the view scrolls only vertically; the content width of 1050 fits inside
			// the viewport width of 1130, so there is no horizontal scrolling.
			GUI.Label( new Rect( 0, 0, 1050, 1300 ), mHelpText);
		GUI.EndScrollView();
		
		// Back button
		if (GUI.Button( new Rect( 488, 589, 257, 101 ), "Back", "btnMed" ) )
		{
			AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mButtonDown);
			// The 'as' cast gives null when the parent is not a MainMenu, and then the Unity
			// object check below skips hiding the screen, though the sound still plays.
			MainMenu mainMenu = (mParent as MainMenu);
			if( mainMenu )
			{
				mainMenu.HideHelpScreen();
			}
		}
	}
}
