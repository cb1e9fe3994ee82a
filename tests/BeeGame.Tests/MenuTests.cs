/*
 * Boots the game to its main menu and clicks through the menu's buttons. It checks the scene
 * names, labels and buttons in the screen printout, and the side effects of each choice: the
 * start-mode flag, the starting money, the audio settings, the saved user files, the audio manager
 * singleton and the quit request. ShowsLoadingMessage accepts any one of a fixed set of tips, so
 * the check holds whichever tip is shown.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace BeeGame.Tests
{
	// Boot, the main menu and its screens.
	public class MenuTests
	{
		/// <summary>
		/// Every tip the loading screen may show; a screen passes ShowsLoadingMessage if any one of
		/// them appears.
		/// </summary>
		private static readonly string[] LoadingMessages = {
			"Remember to keep plenty of water in your hives.", "You can use the mini map to see where things are in the level.",
			"Bee Kind To Animals.", "Bee Yourself.", "Bee Happy.", "Bee, All that you can Bee!", "Bee Mine." };

		private static bool ShowsLoadingMessage(string screen)
		{
			foreach (string message in LoadingMessages)
			{
				// A tip counts only as a gui label with the MOL style, so the same text in any
				// other element does not match.
				if (screen.Contains("gui label \"" + message + "\" MOL"))
				{
					return true;
				}
			}
			return false;
		}

		[Fact]
		public void BootShowsALoadingMessageThenTheMainMenuByItself()
		{
			using (Game game = new Game())
			{
				// On boot, the first frame shows a loading tip and the second shows the main menu,
				// with no click in between.
				game.Run("frames 1");
				Assert.True(ShowsLoadingMessage(game.Screen()));
				game.Run("frames 1");
				string screen = game.Screen();
				Assert.Contains("scene MainMenu", screen);
				Assert.Contains("gui button \"Play!\" btnMed", screen);
				Assert.Contains("gui label \"Version:  1.0.2 (62)\"", screen);
			}
		}

		[Fact]
		public void PlayStartsANewGameThroughTheLoadingScreen()
		{
			using (Game game = new Game())
			{
				game.Run("frames 2");
				game.Click("gui button \"Play!\"");
				game.Run("frames 1");
				Assert.Contains("scene Loading", game.Screen());
				Assert.True(ShowsLoadingMessage(game.Screen()));
				game.Run("frames 2");
				Assert.Contains("scene InGame", game.Screen());
				// Play starts the tutorial game: DemoClicked stays false and the season label
				// reads TUTORIAL.
				Assert.False(InGame.DemoClicked);
				Assert.Contains("widget SeasonLabel \"TUTORIAL\"", game.Screen());
			}
		}

		[Fact]
		public void FreePlayStartsANewGameWithTenThousandMoreMoney()
		{
			using (Game game = new Game())
			{
				game.Run("frames 2");
				game.Click("gui button \"Free Play!\"");
				game.Run("frames 4");
				Assert.True(InGame.DemoClicked);
				Assert.Contains("widget SeasonLabel \"SPRING\"", game.Screen());
				// 10500 is the 500 that a new tutorial game starts with (see
				// ADamagedSaveStartsANewGame in SeasonTests) plus ten thousand.
				Assert.Contains("widget Money \"10500\"", game.Screen());
			}
		}

		[Fact]
		public void HowToPlayShowsTheHelpAndBackReturns()
		{
			using (Game game = new Game())
			{
				game.Run("frames 2");
				game.Click("gui button \"How to Play\"");
				game.Run("frames 1");
				Assert.Contains("gui label \"BeeCraft Help", game.Screen());
				game.Click("gui button \"Back\"");
				game.Run("frames 1");
				Assert.DoesNotContain("BeeCraft Help", game.Screen());
				Assert.Contains("gui button \"Play!\"", game.Screen());
			}
		}

		[Fact]
		public void OptionsSetVolumeAndSoundAndMusicAndBackSavesUsers()
		{
			using (Game game = new Game())
			{
				game.Run("frames 2");
				game.Click("gui button \"Options\"");
				// Both raw clicks are at y 273, first at x 916 and then at x 363; after the later,
				// leftward click the listener's volume is below 0.05.
				game.Run("frames 1\nclick 916 273\nclick 363 273\nframes 1");
				Assert.True(AudioListener.volume < 0.05f);
				game.Click("gui button \"Sound:  On\"");
				game.Click("gui button \"Music:  On\"");
				game.Run("frames 1");
				Assert.Contains("gui button \"Sound:  Off\"", game.Screen());
				Assert.Contains("gui button \"Music:  Off\"", game.Screen());
				Assert.True(AudioManager.GetInstance().IsSoundMuted && AudioManager.GetInstance().IsMusicMuted);
				game.Click("gui button \"Credits\"");
				game.Run("frames 1");
				Assert.Contains("gui label \"Producers:\" CreditsTitles", game.Screen());
				game.Click("gui button \"Back\"");
				game.Run("frames 1");
				Assert.Contains("gui button \"Credits\"", game.Screen());
				// Coming back from the credits does not write users.bcs; the options screen's own
				// Back does.
				Assert.False(File.Exists(Path.Combine(game.DataFolder, "users.bcs")));
				game.Click("gui button \"Back\"");
				game.Run("frames 1");
				Assert.True(File.Exists(Path.Combine(game.DataFolder, "users.bcs")));
				Assert.Contains("gui button \"Play!\"", game.Screen());
			}
		}

		[Fact]
		public void AnotherScenesAudioManagerLeavesThePlayingMusicToTheKeptOne()
		{
			using (Game game = Game.FreePlay())
			{
				AudioManager audio = AudioManager.GetInstance();
				// A second AudioManager is made as if another scene had brought one. After a frame
				// the first is still the singleton and its music still plays. The newcomer has
				// been destroyed, which Unity's overloaded == reports as equal to null.
				AudioManager copy = new GameObject("AudioManager").AddComponent<AudioManager>();
				game.Run("frames 1");
				Assert.Same(audio, AudioManager.GetInstance());
				Assert.False(audio.IsMusicPaused);
				Assert.True(copy == null);
			}
		}

		[Fact]
		public void ContinueShowsOnlyWhenTheMatchingSavesExist()
		{
			using (Game game = new Game())
			{
				game.Run("frames 2");
				// With no saves on disk, no Continue button of any kind is shown.
				Assert.DoesNotContain("Continue", game.Screen());
				string user = Path.Combine(game.DataFolder, "John_Doe");
				// Empty files are enough here, so the menu tests that the files exist, not what
				// they hold; reloading the MainMenu scene makes it look again.
				File.WriteAllText(Path.Combine(user, "player.bcs"), "");
				File.WriteAllText(Path.Combine(user, "world.bcs"), "");
				Application.LoadLevel("MainMenu");
				game.Run("frames 2");
				Assert.Contains("gui button \"Continue!\"", game.Screen());
				Assert.Contains("gui button \"New Game\"", game.Screen());
				Assert.Contains("gui button \"Free Play!\"", game.Screen());
				// The demo_ pair belongs to free play and adds the Continue Free! and New Free
				// buttons.
				File.WriteAllText(Path.Combine(user, "demo_player.bcs"), "");
				File.WriteAllText(Path.Combine(user, "demo_world.bcs"), "");
				Application.LoadLevel("MainMenu");
				game.Run("frames 2");
				Assert.Contains("gui button \"Continue Free!\"", game.Screen());
				Assert.Contains("gui button \"New Free\"", game.Screen());
			}
		}

		[Fact]
		public void QuitEndsTheProgram()
		{
			using (Game game = new Game())
			{
				game.Run("frames 2");
				Vector2 quit = game.Find("gui button \"Quit\"");
				// The click on the Quit button's found point goes through Program.Run with a
				// throwaway writer. The run must report false, and the engine must record the quit
				// request.
				Assert.False(BeeGameStart.Program.Run("click " + quit.x + " " + quit.y, new StringWriter()));
				Assert.True(Engine.QuitRequested);
			}
		}
	}
}
