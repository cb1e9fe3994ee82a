/*
 * Plays seasons through to their end and checks what the season-end screen shows, what is saved
 * and paid, and what the next season loads. It also covers continuing after the program boots
 * again, a damaged save, tutorial missions built from XML, scripted and random levels, and the
 * minimap. The helpers hold the common paths: NewGame reaches the tutorial spring with its dialog
 * closed, EndSeason forces the clock to run out, Continue moves to the next season and closes its
 * dialog, and Restart clears engine and static state before booting. Tests set up each case by
 * changing the World, Player, Metrics, Users and Tutorial singletons directly, then check the
 * screen.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using BeeGameStart;
using UnityEngine;
using Xunit;

namespace BeeGame.Tests
{
	// The season's end, saving and continuing, the tutorial and its missions, the levels and the minimap.
	public class SeasonTests
	{
		/// <summary>
		/// The InGame component on the main camera holds the season clock, the grid and the factory
		/// methods; it is looked up fresh on each call rather than cached, so it follows scene
		/// loads.
		/// </summary>
		private static InGame InGameOf() { return Camera.main.GetComponent<InGame>(); }

		// a new game's tutorial spring, the tutorial dialog closed
		private static Game NewGame()
		{
			Game game = new Game();
			game.Run("frames 2");
			game.Click("gui button \"Play!\"");
			game.Run("frames 4");
			game.Click("widget TutorialClose");
			return game;
		}

		// lets the season's clock run out at its next tick, and shows the season-end screen
		private static void EndSeason(Game game)
		{
			// Setting the season length to the time already passed leaves no time remaining, so a
			// clock tick within the half-second wait ends the season; the extra frame lets the
			// SeasonEnd scene load.
			InGameOf().mSeasonTime = InGameOf().TimePassed();
			game.Run("wait 0.5\nframes 1");
			Assert.Contains("scene SeasonEnd", game.Screen());
		}

		// Continue on the season-end screen, and the next season's dialog closed
		private static void Continue(Game game, string season)
		{
			game.Click("gui button \"Continue\"");
			// Five frames take the season-end screen through loading into the next InGame scene,
			// whose opening dialog is named after the season, for example SummerClose.
			game.Run("frames 5");
			game.Click("widget " + season + "Close");
		}

		// the program started again on the same saves
		private static void Restart(Game game)
		{
			// The static InGame flags outlive a scene, so they are cleared along with the engine
			// before booting again on the same data folder.
			Engine.Reset();
			InGame.ResumeClicked = false;
			InGame.DemoClicked = false;
			Program.Boot();
			game.Run("frames 2");
		}

		private static string UserFile(Game game, string name) { return Path.Combine(game.DataFolder, "John_Doe", name); }

		[Fact]
		public void TheSeasonEndsWithItsStatisticsAndContinueLoadsTheNextSeason()
		{
			using (Game game = Game.FreePlay())
			{
				game.Run("wait 3");
				// In the first three seconds of free play, no mission button appears.
				Assert.DoesNotContain("ActiveMissionButton", game.Screen());
				EndSeason(game);
				string screen = game.Screen();
				// A free-play season with nothing done shows every statistic at zero, with money
				// formatted as dollars and cents.
				foreach (string label in new string[] { "Year: 1", "Season: SPRING", "Pollen Collected: 0", "Honey Collected: 0",
					"Total Money Earned: $0.00", "Bear Attacks: 0", "Mite Invasions: 0", "Worker Bees Created: 0", "Queen Bees Died: 0" })
				{
					Assert.Contains("gui label \"" + label + "\"", screen);
				}
				// Ending a free-play season writes these four demo_ files to the user's folder; if
				// one is missing, its name is the assertion message.
				foreach (string file in new string[] { "demo_world.bcs", "demo_player.bcs", "demo_metrics.bcs", "demo_tutorial.bcs" })
				{
					Assert.True(File.Exists(UserFile(game, file)), file);
				}
				game.Click("gui button \"Continue\"");
				game.Run("frames 5");
				Assert.Contains("scene InGame", game.Screen());
				Assert.Contains("widget SeasonLabel \"SUMMER\"", game.Screen());
				Assert.Equal(Season.SUMMER, World.GetInstance().CurrentSeason);
			}
		}

		[Fact]
		public void TheTutorialSpringEndsWithFewerStatisticsAndMainMenuSavesTheNextSeason()
		{
			using (Game game = NewGame())
			{
				EndSeason(game);
				string screen = game.Screen();
				// The tutorial spring's end screen lists pollen and worker bees only, with no
				// honey, attack or death figures.
				Assert.Contains("gui label \"Pollen Collected: 0\"", screen);
				Assert.Contains("gui label \"Worker Bees Created: 0\"", screen);
				Assert.DoesNotContain("Honey Collected", screen);
				Assert.DoesNotContain("Attack Statistics", screen);
				Assert.DoesNotContain("Worker Bees Died", screen);
				// Leaving through Main Menu still keeps the season: the menu offers Continue!, the
				// tutorial file exists, and the world has already moved on to summer.
				game.Click("gui button \"Main Menu\"");
				game.Run("frames 2");
				Assert.Contains("scene MainMenu", game.Screen());
				Assert.Contains("gui button \"Continue!\"", game.Screen());
				Assert.True(File.Exists(UserFile(game, "tutorial.bcs")));
				Assert.Equal(Season.SUMMER, World.GetInstance().CurrentSeason);
			}
		}

		[Fact]
		public void SeasonsFollowEachOtherAndWinterEndsTheYear()
		{
			using (Game game = new Game())
			{
				game.Run("frames 2");
				World world = World.GetInstance();
				// ChangeSeason steps from the starting spring through summer, fall and winter back
				// to spring. The pollen count raised before each change must read zero after it,
				// so every change resets the seasonal metrics.
				Season[] order = { Season.SUMMER, Season.FALL, Season.WINTER, Season.SPRING };
				foreach (Season season in order)
				{
					Metrics.GetInstance().IncrementMetricCount(SeasonalStats.SS_POLLEN_COLLECTED);
					world.ChangeSeason();
					Assert.Equal(season, world.CurrentSeason);
					Assert.Equal(0, Metrics.GetInstance().GetMetricCount(SeasonalStats.SS_POLLEN_COLLECTED));
				}
				// Passing from winter into spring raises the year from 1 to 2.
				Assert.Equal(2, world.Year);
			}
		}

		[Fact]
		public void TheSeasonPaysForHoneyJarsAndFullHoneyBars()
		{
			using (Game game = Game.FreePlay())
			{
				Player player = Player.GetInstance();
				player.AddHoneyJar(0);
				player.AddHoneyJar(3);
				Hive hive = World.GetInstance().GetPlayerHives()[0];
				// Index 1 of the first honey bar's amounts is set to 20; the payment checked below
				// counts this as one full bar.
				hive.Data.mHoney[0].mAmounts[1] = 20;
				int money = player.Money;
				EndSeason(game);
				// jars: 5 + 20; the hive's full bar: 5000 + 250 a super
				Assert.Equal(money + 25 + 5250, player.Money);
				// Harvest Earnings shows only the jar money, 25. The total adds the hive's 5250:
				// 25 + 5250 = 5275, shown as $5,275.00.
				Assert.Contains("gui label \"Harvest Earnings: 25\"", game.Screen());
				Assert.Contains("gui label \"Total Money Earned: $5,275.00\"", game.Screen());
				// Once paid, both the player's and the world's season earnings read 0.
				Assert.Equal(0, player.CalcSeasonEarnings());
				Assert.Equal(0, World.GetInstance().CalcSeasonEarnings());
			}
		}

		// what a player sees of the world: where each thing is and what it holds
		private static List<string> WorldState()
		{
			// Each entry is a plain string keyed by grid node, so the lists taken before saving
			// and after reloading can be compared with Contains, in any order.
			List<string> state = new List<string>();
			foreach (Hive hive in World.GetInstance().GetPlayerHives())
			{
				state.Add("hive " + hive.Data.mGridNodeIndex + " workers " + hive.GetNumWorkerBees() + " guards " + hive.GetNumGuardBees() + " queens " + hive.NumberOfQueens);
			}
			foreach (Flower flower in World.GetInstance().GetFlowers())
			{
				state.Add("flower " + flower.Data.mGridNodeIndex + " " + flower.Type + " " + flower.Nector);
			}
			foreach (Water water in World.GetInstance().GetWater())
			{
				state.Add("water " + water.Data.mGridNodeIndex + " " + water.WaterAmount);
			}
			foreach (FogOfWar fog in World.GetInstance().GetFog())
			{
				state.Add("fog " + fog.Data.mGridNodeIndex);
			}
			return state;
		}

		[Fact]
		public void ContinueRebuildsTheUsersSavedWorldAfterARestart()
		{
			using (Game game = Game.FreePlay())
			{
				// users.bcs names the user whose folder holds the saves
				Users.GetInstance().CurrentUserName = "Ann";
				Users.GetInstance().Save();
				// The first water, the first flower, a fog piece on node 700 and a hives-built
				// metric of 3 all get values a fresh level would not have. Seeing them after the
				// reload shows the saved content came back.
				World.GetInstance().GetWater()[0].WaterAmount = 321;
				World.GetInstance().GetFlowers()[0].Nector = 111;
				// CreateFogOfWar makes the fog object, SetPositionAndNode puts it on node 700, and
				// AddFogOfWar registers it with the world so it is among the saved things.
				FogOfWar fog = InGameOf().CreateFogOfWar(new FogOfWarSaveData());
				fog.SetPositionAndNode(InGameOf().CurrentGrid.GetNode(700));
				World.GetInstance().AddFogOfWar(fog);
				Metrics.GetInstance().SetMetricCount(GameStats.GS_NUM_HIVES_BUILT, 3);
				EndSeason(game);
				// Money is changed after the season has ended, so 1234 shows up after Continue
				// only if leaving through Main Menu saves again.
				Player.GetInstance().Money = 1234;
				List<string> saved = WorldState();
				game.Click("gui button \"Main Menu\"");
				game.Run("frames 2");

				Assert.True(File.Exists(Path.Combine(game.DataFolder, "Ann", "demo_world.bcs")));
				// The program boots again on the same folder; Continue Free! is offered because
				// the named user's demo files exist.
				Restart(game);
				game.Click("gui button \"Continue Free!\"");
				game.Run("frames 4");
				Assert.Contains("widget SeasonLabel \"SUMMER\"", game.Screen());
				Assert.Contains("widget Money \"1234\"", game.Screen());
				Assert.Equal(3, Metrics.GetInstance().GetMetricCount(GameStats.GS_NUM_HIVES_BUILT));
				List<string> loaded = WorldState();
				foreach (string thing in saved)
				{
					Assert.Contains(thing, loaded);
				}
				// These two entries check the snapshot itself: the player's hive at node 395, with
				// one worker and one queen, and the added fog must both be in it.
				Assert.Contains("hive 395 workers 1 guards 0 queens 1", saved);
				Assert.Contains("fog 700", saved);
			}
		}

		[Fact]
		public void ADamagedSaveStartsANewGame()
		{
			using (Game game = new Game())
			{
				// The user folder is made before boot, with world and player files that do not
				// hold a valid save. The menu offers Continue!, but loading falls back to a new
				// tutorial game with 500 money.
				Directory.CreateDirectory(Path.Combine(game.DataFolder, "John_Doe"));
				File.WriteAllText(UserFile(game, "world.bcs"), "damaged");
				File.WriteAllText(UserFile(game, "player.bcs"), "damaged");
				game.Run("frames 2");
				game.Click("gui button \"Continue!\"");
				game.Run("frames 4");
				Assert.Contains("widget SeasonLabel \"TUTORIAL\"", game.Screen());
				Assert.Contains("widget Money \"500\"", game.Screen());
				game.Click("widget TutorialClose");
				game.Run("wait 3");
				// The first mission still appears after three seconds, so the tutorial also
				// started fresh.
				Assert.Contains("widget ActiveBoxTitle \"Welcome to your apiary!\"", game.Screen());
			}
		}

		[Fact]
		public void TheTutorialsMissionsShowCompletePayAndAreNotShownAgain()
		{
			using (Game game = new Game())
			{
				game.Run("frames 2");
				game.Click("gui button \"Play!\"");
				game.Run("frames 4");
				// The tutorial dialog holds time at 0 until it is closed.
				Assert.Contains("widget TutorialText", game.Screen());
				Assert.Equal(0, Time.timeScale);
				game.Click("widget TutorialClose");
				Assert.Equal(1, Time.timeScale);
				// The tutorial spring shows no minimap.
				Assert.DoesNotContain("MinimapClick", game.Screen());
				game.Run("wait 3");
				Assert.Contains("widget ActiveBoxTitle \"Welcome to your apiary!\"", game.Screen());
				Assert.Contains("widget ActiveBoxReward \"Reward: $100\"", game.Screen());
				// An offered mission also stops time, until its button accepts it.
				Assert.Equal(0, Time.timeScale);
				game.Click("widget ActiveBoxButton");
				Assert.Equal(1, Time.timeScale);
				// Clicking the clover opens its resource panel. Closing the panel fulfils the
				// first mission, and within a second its completion box shows, with the next
				// mission not yet offered.
				game.Click("object Clover");
				game.Run("frames 1");
				game.Click("widget ResourceCloseButton");
				game.Run("wait 1");
				Assert.Contains("widget CompleteBoxTitle \"Mission complete: Welcome to your apiary!\"", game.Screen());
				Assert.DoesNotContain("Make a worker bee", game.Screen());
				int money = Player.GetInstance().Money;
				game.Click("widget CompleteBoxButton");
				// The reward of 100 is paid when the completion box's button is clicked.
				Assert.Equal(money + 100, Player.GetInstance().Money);
				game.Run("wait 1");
				Assert.Contains("widget ActiveBoxTitle \"Make a worker bee\"", game.Screen());
				game.Click("widget ActiveBoxButton");
				// the tutorial's missions hold the season's clock until they are done
				Assert.True(InGameOf().PauseClock);
				// The pause is lifted by hand so EndSeason can end the season.
				InGameOf().PauseClock = false;

				EndSeason(game);
				game.Click("gui button \"Continue\"");
				game.Run("frames 5");
				Assert.Contains("widget SeasonLabel \"SUMMER\"", game.Screen());
				// In the next season the unfinished mission is offered again and the finished one
				// is not.
				Assert.Contains("widget ActiveBoxTitle \"Make a worker bee\"", game.Screen());
				Assert.DoesNotContain("Welcome to your apiary!", game.Screen());
			}
		}

		/// <summary>
		/// Builds a Mission from one XML element, whose Requirements, Conditions and Rewards the
		/// tests vary, and sets its parent to the Tutorial singleton.
		/// </summary>
		private static Mission MakeMission(string xml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			Mission mission = new Mission(doc.DocumentElement);
			mission.mParent = Tutorial.GetInstance();
			return mission;
		}

		[Fact]
		public void AMissionShowsInItsSeasonWhenItsTimeAndMetricsAllow()
		{
			using (Game game = Game.FreePlay())
			{
				Mission mission = MakeMission("<Tutorial Name='T'><Requirements><Time Year='1' Passed='3' Season='SPRING'/>" +
					"<Metric Type='0' Value='2' Comparison='&gt;='/><Metric Type='3' Value='0' Comparison='=='/></Requirements></Tutorial>");
				// The Time element is matched against the world's year and season. Year 1 SPRING
				// matches the free-play start and SUMMER does not, while Year 0 with WINTER still
				// passes in spring.
				Assert.True(mission.IsThisLevel());
				Assert.False(MakeMission("<Tutorial Name='L'><Requirements><Time Year='1' Passed='0' Season='SUMMER'/></Requirements></Tutorial>").IsThisLevel());
				Assert.True(MakeMission("<Tutorial Name='E'><Requirements><Time Year='0' Passed='0' Season='WINTER'/></Requirements></Tutorial>").IsThisLevel());

				Metrics metrics = Metrics.GetInstance();
				metrics.SetMetricCount(SeasonalStats.SS_NUM_WORKER_BEES_MADE, 2);
				// The metric is already at 2, but Passed='3' is not yet met; the 1.5-second wait
				// meets it.
				Assert.False(mission.IsAbleToShow());
				game.Run("wait 1.5");
				Assert.True(mission.IsAbleToShow());
				// All metric rules must hold at once: 1 worker bee made fails the >= 2 rule, and
				// then honey at 1 fails the == 0 rule.
				metrics.SetMetricCount(SeasonalStats.SS_NUM_WORKER_BEES_MADE, 1);
				Assert.False(mission.IsAbleToShow());
				metrics.SetMetricCount(SeasonalStats.SS_NUM_WORKER_BEES_MADE, 2);
				metrics.SetMetricCount(SeasonalStats.SS_HONEY_COLLECTED, 1);
				Assert.False(mission.IsAbleToShow());

				// a game metric is read as such, not as the season's of the same number
				Mission built = MakeMission("<Tutorial Name='B'><Requirements><Metric_Global Type='4' Value='1' Comparison='&gt;='/></Requirements></Tutorial>");
				metrics.SetMetricCount(GameStats.GS_NUM_HIVES_BUILT, 1);
				Assert.True(built.IsAbleToShow());
			}
		}

		[Fact]
		public void AMissionCompletesOnceWhenItsSeasonAndGameMetricsHold()
		{
			using (Game game = Game.FreePlay())
			{
				Mission mission = MakeMission("<Tutorial Name='T'><Conditions><Metric_Global Type='4' Value='0' Comparison='&gt;'/>" +
					"<Metric Type='4' Value='10' Comparison='&lt;'/><Metric Type='1' Value='1' Comparison='!='/></Conditions>" +
					"<Rewards><Money Amount='70'/></Rewards></Tutorial>");
				// The Money reward's Amount is read into mReward when the mission is built.
				Assert.Equal(70, mission.mReward);
				Metrics metrics = Metrics.GetInstance();
				// The conditions fail one by one: 0 hives built fails > 0; pollen 10 fails < 10;
				// guard bees 1 fails != 1. With hives 1, pollen 9 and guards 2, all of them hold.
				metrics.SetMetricCount(GameStats.GS_NUM_HIVES_BUILT, 0);
				Assert.False(mission.Complete());
				metrics.SetMetricCount(GameStats.GS_NUM_HIVES_BUILT, 1);
				metrics.SetMetricCount(SeasonalStats.SS_POLLEN_COLLECTED, 10);
				Assert.False(mission.Complete());
				metrics.SetMetricCount(SeasonalStats.SS_POLLEN_COLLECTED, 9);
				metrics.SetMetricCount(SeasonalStats.SS_NUM_GUARD_BEES_MADE, 1);
				Assert.False(mission.Complete());
				metrics.SetMetricCount(SeasonalStats.SS_NUM_GUARD_BEES_MADE, 2);
				Assert.True(mission.Complete());
				// A second call returns false after a success, so the mission completes only once.
				Assert.False(mission.Complete());
			}
		}

		/// <summary>
		/// Counts the live objects carrying the tag, such as the wild hives tagged EvilHive.
		/// </summary>
		private static int CountTagged(string tag) { return GameObject.FindGameObjectsWithTag(tag).Length; }

		[Fact]
		public void YearOnesSeasonsAreScriptedAndLaterYearsRandom()
		{
			using (Game game = Game.FreePlay())
			{
				EndSeason(game);
				Continue(game, "Summer");
				// summer of ScriptedLevels.xml: three buckwheat flowers, a clover and a water besides the spring's
				Assert.Equal(600, InGameOf().mSeasonTime);
				Assert.Equal(3, World.GetInstance().GetFlowers().FindAll(f => f.Type == FlowerType.BUCKWHEAT).Count);
				Assert.Equal(7, World.GetInstance().GetFlowers().Count);
				Assert.Equal(2, World.GetInstance().GetWater().Count);

				EndSeason(game);
				// An extra ChangeSeason before Continue skips fall, so the next season loaded is
				// winter, which runs 480 seconds.
				World.GetInstance().ChangeSeason();
				Continue(game, "Winter");
				Assert.Equal(Season.WINTER, World.GetInstance().CurrentSeason);
				Assert.Equal(480, InGameOf().mSeasonTime);
				int flowers = World.GetInstance().GetFlowers().Count;

				// Winter's end starts year 2, whose spring is random: it adds 5 to 9 flowers and
				// places one or two wild hives.
				EndSeason(game);
				Continue(game, "Spring");
				Assert.Equal(2, World.GetInstance().Year);
				Assert.Equal(Season.SPRING, World.GetInstance().CurrentSeason);
				Assert.Equal(600, InGameOf().mSeasonTime);
				Assert.InRange(World.GetInstance().GetFlowers().Count - flowers, 5, 9);
				Assert.InRange(CountTagged("EvilHive"), 1, 2);

				// a random fall adds 2-4 tupelos
				EndSeason(game);
				// Summer's tupelo count is the baseline that year 2's random fall is measured
				// against.
				Continue(game, "Summer");
				int tupelos = World.GetInstance().GetFlowers().FindAll(f => f.Type == FlowerType.TUPELO).Count;
				EndSeason(game);
				Continue(game, "Fall");
				Assert.InRange(World.GetInstance().GetFlowers().FindAll(f => f.Type == FlowerType.TUPELO).Count - tupelos, 2, 4);
			}
		}

		[Fact]
		public void ARandomSpringGetsItsWildHivesAlsoWhenThePlayerHasNoHive()
		{
			using (Game game = Game.FreePlay())
			{
				// With the player's hive destroyed and three seasons skipped by hand, Continue
				// loads year 2's random spring, which must still place wild hives.
				Game.PlayerHive().DestroyHive();
				EndSeason(game);
				World.GetInstance().ChangeSeason();
				World.GetInstance().ChangeSeason();
				World.GetInstance().ChangeSeason();
				Continue(game, "Spring");
				Assert.Equal(2, World.GetInstance().Year);
				Assert.InRange(CountTagged("EvilHive"), 1, 2);
			}
		}

		[Fact]
		public void ClickingTheMinimapMovesTheCameraThere()
		{
			using (Game game = Game.FreePlay())
			{
				Transform camera = Camera.main.transform;
				Vector3 start = camera.position;
				// Find gives the widget's centre, 1180, 77.5. With the middle 100, 77.5 from its
				// top left, the map spans x 1080 to 1280 and y 0 to 155.
				Vector2 map = game.Find("widget MinimapClick ");
				Assert.Equal(new Vector2(1180, 77.5f), map);
				// its edge is not the map
				game.Run("click 1083 3");
				Assert.Equal(start, camera.position);
				// the map's middle (100, 77.5 from its top left) is x 0, z (57.5 / 115) * 1250 - 1050
				game.Run("click 1180 77.5");
				Assert.Equal(new Vector3(0, start.y, -425), camera.position);
				// its corners are held to the ground's
				game.Run("click 1086 6");
				Assert.Equal(new Vector3(-825, start.y, 275), camera.position);
				game.Run("click 1274 149");
				Assert.Equal(new Vector3(825, start.y, -1050), camera.position);
			}
		}
	}
}
