/*
 * Drives a running game through text commands and clicks, then checks the heads-up display's
 * widgets and Unity's Time.timeScale after each step. Each test builds a Game inside a using
 * block, so it is disposed when the test ends. Most tests start from Game.FreePlay(). The tutorial
 * and season-dialog tests go through the main menu themselves, running a few frames before and
 * after each click so the scenes can load.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace BeeGame.Tests
{
	// The in-game HUD and its buttons.
	public class HudTests
	{
		[Fact]
		public void TheClockCountsTheSeasonDownBesideSeasonMoneyPropolisAndRoyalJelly()
		{
			using (Game game = Game.FreePlay())
			{
				game.Run("wait 10");
				// If the clock starts at ten minutes, it reads 09:50 ten seconds later; the
				// pattern accepts anything from 09:40 to 09:59.
				Assert.Matches("^09:[45][0-9]$", game.Widget("Clock"));
				Assert.Equal("SPRING", game.Widget("SeasonLabel"));
				// These widgets must show the Player singleton's values as plain integer strings,
				// with no currency formatting.
				Assert.Equal(Player.GetInstance().Money.ToString(), game.Widget("Money"));
				Assert.Equal(Player.GetInstance().Propolis.ToString(), game.Widget("Propolis"));
				Assert.Equal(Player.GetInstance().RoyalJelly.ToString(), game.Widget("RoyalJelly"));
			}
		}

		[Fact]
		public void TheTutorialSpringHidesTheClockAndSaysTutorial()
		{
			using (Game game = new Game())
			{
				// Two frames let the main menu appear before Play is clicked, and four more let
				// the loading scene hand over to the game scene.
				game.Run("frames 2");
				game.Click("gui button \"Play!\"");
				game.Run("frames 4");
				Assert.Equal("TUTORIAL", game.Widget("SeasonLabel"));
				Assert.DoesNotContain("widget Clock", game.Screen());
				Assert.DoesNotContain("widget ShopButton", game.Screen());
			}
		}

		[Fact]
		public void TheSeasonDialogPausesTheGameUntilClosed()
		{
			using (Game game = new Game())
			{
				game.Run("frames 2");
				game.Click("gui button \"Free Play!\"");
				game.Run("frames 4");
				// The season's opening dialog stops time: with timeScale at 0, Time.time stays
				// fixed across the two-second wait.
				Assert.Equal(0, Time.timeScale);
				float time = Time.time;
				game.Run("wait 2");
				Assert.Equal(time, Time.time);
				game.Click("widget SpringClose");
				game.Run("frames 1");
				// Closing the dialog restores speed 1, and the frame run before this lets the
				// printout drop the dialog's close widget.
				Assert.Equal(1, Time.timeScale);
				Assert.DoesNotContain("widget SpringClose", game.Screen());
			}
		}

		[Fact]
		public void TheSpeedButtonsSetTheGameSpeed()
		{
			using (Game game = Game.FreePlay())
			{
				game.Click("widget GameSpeedFast");
				// Each speed button sets timeScale at once, with no frame run between clicks: fast
				// gives 2, very fast 4, paused 0 and normal 1.
				Assert.Equal(2, Time.timeScale);
				game.Click("widget GameSpeedVeryFast");
				Assert.Equal(4, Time.timeScale);
				game.Click("widget GameSpeedPaused");
				Assert.Equal(0, Time.timeScale);
				game.Click("widget GameSpeedNormal");
				Assert.Equal(1, Time.timeScale);
			}
		}

		[Fact]
		public void PauseResumeOptionsAndMainMenuDoTheirWork()
		{
			using (Game game = Game.FreePlay())
			{
				game.Click("widget GameSpeedFast");
				game.Click("widget PauseButton");
				Assert.Equal(0, Time.timeScale);
				game.Click("widget ResumeButton");
				// Resume returns to the speed chosen before the pause, here 2 from the fast
				// button, not to normal speed.
				Assert.Equal(2, Time.timeScale);
				game.Click("widget OptionsButton");
				game.Run("frames 1");
				// The options panel is recognised by its Credits button, which is gone again after
				// Back.
				Assert.Contains("gui button \"Credits\"", game.Screen());
				game.Click("gui button \"Back\"");
				game.Run("frames 1");
				Assert.DoesNotContain("gui button \"Credits\"", game.Screen());
				game.Click("widget MainMenuButton");
				game.Run("frames 1");
				Assert.Contains("scene MainMenu", game.Screen());
				Assert.Contains("gui button \"Play!\"", game.Screen());
			}
		}

		// leaving a game while its options show must not leave the next game's map refusing clicks
		[Fact]
		public void TheNextGameTakesClicksAfterLeavingFromTheOptions()
		{
			using (Game game = Game.FreePlay())
			{
				game.Click("widget OptionsButton");
				game.Click("widget MainMenuButton");
				game.Run("frames 2");
				game.Click("gui button \"Free Play!\"");
				game.Run("frames 4");
				game.Click("widget SpringClose");
				game.Run("wait 2");
				// Clicking the hive opens its panel, shown by a CloseButton widget; that panel is
				// the proof that the new map accepts clicks.
				game.Click("object Hive Hive");
				Assert.Contains("widget CloseButton", game.Screen());
			}
		}

		[Fact]
		public void KeysScrollTheCameraOutsideTheFirstSpring()
		{
			using (Game game = Game.FreePlay())
			{
				Transform camera = Camera.main.transform;
				Vector3 start = camera.position;
				// While year one's first spring runs, the scroll keys leave the camera where it
				// was.
				game.Run("key D 5\nkey W 5");
				Assert.Equal(start, camera.position);
				// With the year set to 2, the same keys scroll: D moves the camera 50 units on x
				// and UpArrow moves it 50 on z.
				World.GetInstance().Year = 2;
				game.Run("key D 5\nkey UpArrow 5");
				Assert.Equal(start + new Vector3(50, 0, 50), camera.position);
			}
		}
	}
}
