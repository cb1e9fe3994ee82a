/*
 * Each test boots its own game through the Game helper, mostly in Free Play, and disposes it at
 * the end of its using block, so the World, Metrics and Player singletons start fresh for every
 * test. Tests steer the game by clicking widgets and objects found by their prefixes in the screen
 * printout, run frames or game seconds between steps, and then check world objects such as hives,
 * bees, flowers and water alongside the printout's widget texts and widths. The private helpers
 * read a widget's width, check that a bee can be clicked alone, and click dance cells. Waits on a
 * game condition go through ThreatTests.WaitFor, and its boolean result is asserted where it
 * matters.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace BeeGame.Tests
{
	// Hives, bees and the beekeeper.
	public class HiveTests
	{
		private static BeeKeeper TheBeeKeeper()
		{
			// GameObject.Find returns null when no object has this name, and GetComponent on that
			// null then throws, so the helper needs a scene that still holds the keeper.
			return GameObject.Find("bee_keeper").GetComponent<BeeKeeper>();
		}

		private static float WidgetWidth(Game game, string name)
		{
			// The pattern takes the third number after the quoted text, the width, and matches
			// only whole non-negative numbers: "widget HiveSizeColor \"\" 10,20,24,8" gives 24,
			// while a rect printed with decimals or a minus sign fails the assert.
			Match m = Regex.Match(game.Screen(), "widget " + name + " \"[^\"]*\" [0-9]+,[0-9]+,([0-9]+),");
			Assert.True(m.Success, name + " not shown");
			return float.Parse(m.Groups[1].Value);
		}

		// whether the screen point of a bee is the bee's alone: on the screen, under no widget, and farther from the
		// other bee than two bee colliders
		private static bool AloneUnderPointer(Game game, Bee bee, Bee other)
		{
			Vector3 p = Camera.main.WorldToScreenPoint(bee.Position);
			int x = (int)p.x;
			// WorldToScreenPoint counts y up from the bottom; it is flipped against Screen.height
			// here, just as the swarm test flips it when it clicks the bee.
			int y = (int)(Screen.height - p.y);
			// A bee closer than two collider radii to the other bee could take a click meant for
			// the other, so that case counts as not alone, as does a point off the screen.
			if (x < 0 || y < 0 || x >= Screen.width || y >= Screen.height
				|| Vector3.Distance(bee.Position, other.Position) <= 2 * BeeHiveGuardsGlobalState.BEE_NORMAL_COLLIDER_RADIOUS)
			{
				return false;
			}
			// Multiline makes ^ and $ match on each printout line, so every widget's trailing
			// left,top,width,height rect is tested, including negative or fractional values.
			foreach (Match m in Regex.Matches(game.Screen(), "^widget .* (-?[0-9.]+),(-?[0-9.]+),([0-9.]+),([0-9.]+)$", RegexOptions.Multiline))
			{
				float left = float.Parse(m.Groups[1].Value), top = float.Parse(m.Groups[2].Value);
				// All four edges count as inside, so a point on a widget's border is treated as
				// covered.
				if (x >= left && x <= left + float.Parse(m.Groups[3].Value) && y >= top && y <= top + float.Parse(m.Groups[4].Value))
				{
					return false;
				}
			}
			return true;
		}

		// clicks the cells of the dance a dance option shows under its name, last cell first
		private static void DanceOption(Game game, string option)
		{
			// The option text holds a backslash followed by n, not a newline, and the second part
			// is the cell list: "Flower\\n1 2 3" gives cells 1, 2 and 3, clicked as 3, 2, 1.
			string[] cells = game.Widget(option).Split(new string[] { "\\n" }, System.StringSplitOptions.None)[1].Split(' ');
			for (int i = cells.Length - 1; i >= 0; i--)
			{
				// The trailing space keeps the prefix from matching a longer name, since Find uses
				// StartsWith and DanceButton1 would also match DanceButton13.
				game.Click("widget DanceButton" + cells[i] + " ");
			}
		}

		private static void Dance(Game game, params int[] cells)
		{
			foreach (int cell in cells)
			{
				game.Click("widget DanceButton" + cell + " ");
			}
		}

		// at very fast speed, dances the Flower command and then Clover for the hive's first worker
		private static void DanceWorkerToClover(Game game)
		{
				// Speed is set before the hive menu opens, because opening the menu pauses the
				// game and closing it brings time back at this speed.
				game.Click("widget GameSpeedVeryFast");
				game.Click("object Hive ");
				game.Click("widget BeeButton1 ");
				Dance(game, 5, 7, 8, 13, 18);
				// One second between the dances lets the menu move on to its second step, as the
				// Clover option appears only after that wait in the dance test.
				game.Run("wait 1");
				Dance(game, 5, 7, 8, 13, 15);
		}

		[Fact]
		public void TheHiveMenuShowsTheHiveAndItsBeesWhileTheGamePauses()
		{
			using (Game game = Game.FreePlay())
			{
				// With mColor at 0 the icon reads Brown, so the Red button's effect shows both on
				// the icon and as mColor 2.
				Game.PlayerHive().Data.mColor = 0;
				game.Click("object Hive ");
				// Opening the hive menu stops time at scale 0, and CloseButton brings it back to
				// 1.
				Assert.Equal(0, Time.timeScale);
				Assert.Equal(119, WidgetWidth(game, "HiveHealthColor"));
				Assert.Equal(119, WidgetWidth(game, "QueenHealthColor"));
				Assert.Equal(24, WidgetWidth(game, "HiveSizeColor"));
				// The water bar scales with the fill fraction over 119: half full gives 59.5, so
				// widths from 58.5 to 60.5 pass, which absorbs rounding.
				float water = Game.PlayerHive().Water / Game.PlayerHive().MaxWater * 119;
				Assert.InRange(WidgetWidth(game, "WaterColor"), water - 1, water + 1);
				Assert.Equal("Honey Filled:  0", game.Widget("HoneyBorder"));
				Assert.Equal("400 oz.", game.Widget("PollenAmount"));
				Assert.Equal("400 oz.", game.Widget("NectarAmount"));
				Assert.Equal(Game.PlayerHive().Propolis + " oz.", game.Widget("PropolisAmount"));
				Assert.Equal("Brown", game.Widget("HiveIcon"));
				Vector2 slot = game.Find("widget BeeButton1 ");
				// The pointer is moved over the slot and one frame is run so the tooltip can
				// update before it is read.
				game.Run("move " + slot.x + " " + slot.y + "\nframes 1");
				Assert.Equal("Command your Worker Bee", game.Widget("MHToolTip"));
				// The starting hive shows no fourth slot; after the super it does.
				Assert.DoesNotContain("widget BeeButton4 ", game.Screen());

				game.Click("widget ColorButtonRed");
				Assert.Equal("Red", game.Widget("HiveIcon"));
				Assert.Equal(2, Game.PlayerHive().Data.mColor);
				game.Click("widget CloseButton");
				Assert.Equal(1, Time.timeScale);
				Assert.DoesNotContain("widget HiveBackground", game.Screen());
			}
		}

		[Fact]
		public void AnEmptyBeeSlotMakesAWorkerAfterItsTimeWithItsAlert()
		{
			using (Game game = Game.FreePlay())
			{
				game.Click("object Hive ");
				game.Click("widget BeeButton2 ");
				// Making a worker closes the create menu and takes pollen from 400 to 350.
				game.Click("widget CreateWorkerButton");
				Assert.DoesNotContain("widget CreateBackground", game.Screen());
				Assert.Equal(350, Game.PlayerHive().GetTotalPollenInt());
				// The worker count is still 1 after 14 seconds and 2 after 15.5, which brackets
				// when the worker is made.
				game.Run("wait 14");
				Assert.Equal(1, Game.PlayerHive().GetNumWorkerBees());
				game.Run("wait 1.5");
				Assert.Equal(2, Game.PlayerHive().GetNumWorkerBees());
				Assert.Contains("object AlertWorkerCreated ", game.Screen());
				Assert.Equal(1, Metrics.GetInstance().GetMetricCount(SeasonalStats.SS_NUM_WORKER_BEES_MADE));
			}
		}

		[Fact]
		public void BeesAreMadeOnlyWithAQueenOutsideWinterAndGuardsNotInTheFirstSpring()
		{
			using (Game game = new Game())
			{
				game.Run("frames 2");
				// The Play start with its tutorial offers a worker and no guard, while the Free
				// Play start below offers a guard.
				game.Click("gui button \"Play!\"");
				game.Run("frames 4");
				game.Click("widget TutorialClose");
				game.Run("wait 2");
				game.Click("object Hive ");
				game.Click("widget BeeButton2 ");
				Assert.Contains("widget CreateWorkerButton", game.Screen());
				Assert.DoesNotContain("widget CreateGuardButton", game.Screen());
			}
			using (Game game = Game.FreePlay())
			{
				game.Click("object Hive ");
				game.Click("widget BeeButton2 ");
				Assert.Contains("widget CreateGuardButton", game.Screen());
				game.Click("widget CreateCloseButton");

				// Without an active queen, the same empty slot opens no create menu at all.
				Game.PlayerHive().RemoveActiveQueenBee();
				game.Click("object Hive ");
				game.Click("widget BeeButton2 ");
				Assert.DoesNotContain("widget CreateBackground", game.Screen());
				game.Click("widget CloseButton");
			}
			using (Game game = Game.FreePlay())
			{
				// Three season changes move the game on from its first spring to a season in which
				// the slot opens no create menu.
				World.GetInstance().ChangeSeason();
				World.GetInstance().ChangeSeason();
				World.GetInstance().ChangeSeason();
				game.Click("object Hive ");
				game.Click("widget BeeButton2 ");
				Assert.DoesNotContain("widget CreateBackground", game.Screen());
			}
		}

		[Fact]
		public void DancingTheCellsAnOptionShowsSendsTheWorkerToTheClover()
		{
			using (Game game = Game.FreePlay())
			{
				game.Click("object Hive ");
				game.Click("widget BeeButton1 ");
				Assert.Equal("Worker", game.Widget("BeeDanceMenuBackground"));
				Assert.StartsWith("Flower\\n", game.Widget("BeeDance3"));
				// A dance cell shows empty before it is danced and "*" once it has been clicked.
				Assert.Equal(string.Empty, game.Widget("DanceButton5"));
				DanceOption(game, "BeeDance3");
				Assert.Equal("*", game.Widget("DanceButton5"));
				game.Run("wait 1");
				Assert.StartsWith("Clover\\n", game.Widget("BeeDance3"));
				DanceOption(game, "BeeDance3");
				game.Run("wait 1");
				// After the second step the dance menu closes and time runs again at scale 1.
				Assert.DoesNotContain("widget BeeDanceMenuBackground", game.Screen());
				Assert.Equal(1, Time.timeScale);
				Bee bee = Game.PlayerHive().GetWorkerBees()[0];
				Assert.Equal("Clover", bee.BeeTask);
				Assert.IsType<BeeCollectGlobalState>(bee.SaveData.mStateMachine.GlobalState);
			}
		}

		[Fact]
		public void AnUnknownDanceIsRefusedAndAGuardsAttackDanceOpensItsTargets()
		{
			using (Game game = Game.FreePlay())
			{
				game.Click("object Hive ");
				game.Click("widget BeeButton1 ");
				// This sequence matches no option: after a second the menu is still on its first
				// step, the cell mark is cleared and the bee keeps its plain BeeGlobalState.
				Dance(game, 1, 2, 3, 5, 7);
				game.Run("wait 1");
				Assert.Equal("Worker", game.Widget("BeeDanceMenuBackground"));
				Assert.StartsWith("Flower\\n", game.Widget("BeeDance3"));
				Assert.Equal(string.Empty, game.Widget("DanceButton1"));
				Assert.IsType<BeeGlobalState>(Game.PlayerHive().GetWorkerBees()[0].SaveData.mStateMachine.GlobalState);
				game.Click("widget DanceCloseButton");

				game.Click("object Hive ");
				game.Click("widget BeeButton2 ");
				game.Click("widget CreateGuardButton");
				game.Click("widget GameSpeedVeryFast");
				// At very fast speed, eight game seconds are enough for the new guard to appear in
				// GetGuardBees.
				game.Run("wait 8");
				Bee guard = Game.PlayerHive().GetGuardBees()[0];
				game.Click("object Hive ");
				game.Click("widget BeeButton2 ");
				Assert.Equal("Guard", game.Widget("BeeDanceMenuBackground"));
				Assert.StartsWith("Attack\\n", game.Widget("BeeDance4"));
				DanceOption(game, "BeeDance4");
				game.Run("wait 1");
				// After the Attack step the guard's targets are offered, with Bee in the third
				// option, which sets the guard's task to Wild Bee.
				Assert.StartsWith("Bee\\n", game.Widget("BeeDance3"));
				DanceOption(game, "BeeDance3");
				game.Run("wait 1");
				Assert.Equal("Wild Bee", guard.BeeTask);
				Assert.IsType<BeeAttackGlobalState>(guard.SaveData.mStateMachine.GlobalState);
			}
		}

		[Fact]
		public void CommandedWorkersGatherPollinateAndDepositWhatTheHiveMenuShows()
		{
			using (Game game = Game.FreePlay())
			{
				Hive hive = Game.PlayerHive();
				Water water = World.GetInstance().GetWater()[0];
				DanceWorkerToClover(game);
				game.Run("wait 40");
				// Forty seconds of clover work leave every flower in the NORMAL state while honey,
				// pollen and nectar metrics all rise.
				Assert.True(World.GetInstance().GetFlowers().TrueForAll(delegate(Flower f) { return f.State == FlowerState.NORMAL; }));
				Assert.True(hive.HiveTotalHoneyDrops() > 0);
				Assert.True(Metrics.GetInstance().GetMetricCount(SeasonalStats.SS_POLLEN_COLLECTED) > 0);
				Assert.True(Metrics.GetInstance().GetMetricCount(SeasonalStats.SS_NECTOR_COLLECTED) > 0);
				// the hive is clicked while its worker is away at a flower, not in front of it nor depositing
				Bee worker = hive.GetWorkerBees()[0];
				Assert.True(ThreatTests.WaitFor(game, 60, () => worker.SaveData.mStateMachine.CurrentState is BeeCollect));
				game.Click("object Hive ");
				Assert.Equal(hive.GetTotalPollenInt() + " oz.", game.Widget("PollenAmount"));
				// Both stores start at 400, as the menu test shows, so amounts above 400 show that
				// deposits arrived.
				Assert.True(hive.GetTotalPollenInt() > 400 && hive.GetTotalNectarInt() > 400);

				float hiveWater = hive.Water;
				game.Click("widget BeeButton1 ");
				// After the dance 4, 5, 6, 7, 8 the hive's water rises, the birdbath's falls and
				// the water metric counts.
				Dance(game, 4, 5, 6, 7, 8);
				game.Run("wait 15");
				Assert.True(hive.Water > hiveWater);
				Assert.True(water.WaterAmount < water.StartWaterAmount);
				Assert.True(Metrics.GetInstance().GetMetricCount(SeasonalStats.SS_WATER_COLLECTED) > 0);
			}
		}

		[Fact]
		public void AFlowerWithoutNectarGrowsOldWhenAWorkerTakesItsLastPollen()
		{
			using (Game game = Game.FreePlay())
			{
				// Only flowers in the NORMAL state are emptied of nectar and given 20 pollen; the
				// list is kept to find the one whose pollen runs out.
				List<Flower> flowers = World.GetInstance().GetFlowers().FindAll(delegate(Flower f) { return f.State == FlowerState.NORMAL; });
				foreach (Flower flower in flowers)
				{
					flower.Nector = 0;
					flower.Pollen = 20;
				}
				DanceWorkerToClover(game);
				Assert.True(ThreatTests.WaitFor(game, 80, () => !flowers.TrueForAll(delegate(Flower f) { return f.Pollen > 0; })));
				// The flower whose pollen reached zero, having no nectar, has turned OLD.
				Assert.Equal(FlowerState.OLD, flowers.Find(delegate(Flower f) { return f.Pollen == 0; }).State);
			}
		}

		[Fact]
		public void AWorkerAtAFlowerWithoutPollenTakesTheNectarTheFlowerLosesAndDepositsItInTheHive()
		{
			using (Game game = Game.FreePlay())
			{
				Hive hive = Game.PlayerHive();
				Flower flower = World.GetInstance().GetClosestFlower(hive, FlowerType.COUNT, FlowerState.NORMAL);
				flower.Pollen = 0;
				float nectar = flower.Nector;
				Bee worker = hive.GetWorkerBees()[0];
				List<BeeCommand> commands = new List<BeeCommand>();
				commands.Add(new BeeCommand(flower, BeeCommandTypes.GATHER_FLOWER));
				commands.Add(new BeeCommand(hive, BeeCommandTypes.DEPOSIT_GOODS));
				// The current state is cleared before the new global state is set with the
				// gather-then-deposit command list.
				worker.SetCurrentState(null);
				worker.SetGlobalState(new BeeGlobalState(worker, worker.SaveData.mStateMachine, commands));
				game.Click("widget GameSpeedVeryFast");
				Assert.True(ThreatTests.WaitFor(game, 60, () => worker.GetAvailableSpace() <= 0));
				// Nectar is conserved: what the flower lost equals what the worker now carries of
				// that flower's type.
				Assert.Equal(nectar, flower.Nector + worker.GetNector(flower.Type));

				// it deposits inside the hive only, then goes back to the flower
				bool outside = false;
				// The predicate runs on each sampled step, and outside gathers any moment the
				// worker was depositing while not in the hive.
				Assert.True(ThreatTests.WaitFor(game, 60, delegate()
				{
					outside |= worker.SaveData.mStateMachine.CurrentState is BeeDeposit && !worker.IsInHive;
					return worker.SaveData.mStateMachine.CurrentState is BeeCollect && worker.GetAvailableSpace() > 0;
				}));
				Assert.False(outside);
			}
		}

		[Fact]
		public void ACollectorKeepsItsRoundToAYoungFlowerThroughItsRecheckAndDepositsInTheHiveOnly()
		{
			using (Game game = Game.FreePlay())
			{
				Bee worker = Game.PlayerHive().GetWorkerBees()[0];
				worker.SetCurrentState(null);
				worker.SetGlobalState(new BeeCollectGlobalState(BeeDanceType.Flower_Clover));
				BeeCollectGlobalState state = (BeeCollectGlobalState)worker.SaveData.mStateMachine.GlobalState;
				List<BeeCommand> commands = state.Commands;
				// The BeeCollectGlobalState built for Flower_Clover puts POLLENATE_FLOWER as its
				// second command, whose target is the flower checked below.
				Assert.Equal(BeeCommandTypes.POLLENATE_FLOWER, commands[1].mType);
				bool outside = false;
				// The predicate never returns true, so WaitFor spends the full 20 seconds as a
				// sampling loop and its result is ignored.
				ThreatTests.WaitFor(game, 20, delegate()
				{
					outside |= worker.SaveData.mStateMachine.CurrentState is BeeDeposit && !worker.IsInHive;
					return false;
				});
				Assert.Equal(FlowerState.YOUNG, ((Flower)commands[1].mTarget).State);
				// Assert.Same shows the state kept the very same list object through its recheck.
				Assert.Same(commands, state.Commands);
				Assert.False(outside);
			}
		}

		[Fact]
		public void TheBeekeeperWalksToAClickedNodeMarkedByTheRedDot()
		{
			using (Game game = Game.FreePlay())
			{
				game.Click("object bee_keeper ");
				// Once the keeper is selected, a click on the ground places the red dot; after ten
				// seconds the dot is gone and the keeper stands within 5 screen pixels of it.
				game.Run("click 700 500");
				Assert.Contains("object RedDot ", game.Screen());
				Vector2 dot = game.Find("object RedDot ");
				game.Run("wait 10");
				Assert.DoesNotContain("object RedDot ", game.Screen());
				Vector2 keeper = game.Find("object bee_keeper ");
				Assert.InRange(keeper.x, dot.x - 5, dot.x + 5);
				Assert.InRange(keeper.y, dot.y - 5, dot.y + 5);
			}
		}

		[Fact]
		public void CollectedHoneyBarsBecomeJarsThatTheSeasonPaysFor()
		{
			using (Game game = Game.FreePlay())
			{
				Hive hive = Game.PlayerHive();
				hive.AddHoneyDrops(FlowerType.CLOVER, 20);
				hive.AddHoneyDrops(FlowerType.CLOVER, 20);
				hive.AddHoneyDrops(FlowerType.CLOVER, 10);
				game.Click("object Hive ");
				// Drops of 20, 20 and 10 make 50, which the menu shows as two filled jars.
				Assert.Equal("Honey Filled:  2", game.Widget("HoneyBorder"));
				game.Click("widget CollectFromHiveButton");
				game.Run("wait 4");
				Assert.Contains("object ProgressBar ", game.Screen());
				game.Run("wait 6");
				Assert.DoesNotContain("object ProgressBar ", game.Screen());
				Assert.Equal(2, hive.GetNumberHoneyBars());
				Assert.Equal(30, hive.HiveTotalHoneyDrops());
				Assert.Equal(1, Metrics.GetInstance().GetMetricCount(SeasonalStats.SS_HONEY_COLLECTED));
				// CalcSeasonEarnings pays the season's 10 once; a second call returns 0.
				Assert.Equal(10, Player.GetInstance().CalcSeasonEarnings());
				Assert.Equal(0, Player.GetInstance().CalcSeasonEarnings());
			}
		}

		[Fact]
		public void TheBeekeeperRepairsReinforcesAndTakesOutASpentMiteStrip()
		{
			using (Game game = Game.FreePlay())
			{
				Hive hive = Game.PlayerHive();
				game.Click("object Hive ");
				Assert.DoesNotContain("widget RepairHiveButton", game.Screen());
				Assert.DoesNotContain("widget ReinforceHiveButton", game.Screen());
				Assert.DoesNotContain("widget RemoveMiteStripButton", game.Screen());
				game.Click("widget CloseButton");

				hive.Health = 90;
				Player.GetInstance().Propolis = 1000;
				// Health 90, 1000 propolis and this application product are set up so that, after
				// 40 fast seconds, each of the three hive buttons has something to do.
				hive.AddPowerup(ProductManager.Instance.GetApplicationProduct(3));
				game.Click("widget GameSpeedVeryFast");
				game.Run("wait 40");
				Assert.True(hive.NeedsMiteStripRemoved());
				// The hive is clicked again before each button, and after ten seconds health is
				// 100, the hive is reinforced and all 1000 propolis is spent.
				game.Click("object Hive ");
				game.Click("widget RepairHiveButton");
				game.Click("object Hive ");
				game.Click("widget ReinforceHiveButton");
				game.Click("object Hive ");
				game.Click("widget RemoveMiteStripButton");
				game.Run("wait 10");
				Assert.Equal(100, hive.Health);
				Assert.True(hive.IsReinforced());
				Assert.Equal(0, Player.GetInstance().Propolis);
				Assert.False(hive.NeedsMiteStripRemoved());
			}
		}

		[Fact]
		public void SplittingTakesTheSpareQueenAndHalfTheWorkersToAnEmptyHive()
		{
			using (Game game = Game.FreePlay())
			{
				Hive hive = Game.PlayerHive();
				InGame inGame = Camera.main.GetComponent<InGame>();
				game.Click("object Hive ");
				// The split button is absent until the hive has a spare queen and a second worker.
				Assert.DoesNotContain("widget SplitHiveButton", game.Screen());
				game.Click("widget CloseButton");

				hive.AddWorkerBee(inGame.CreateBeeWorker(new BeeSaveData(), hive));
				hive.AddQueenBee(inGame.CreateBeeQueen(new BeeSaveData(), BeeType.QUEEN_REGULAR));
				Hive empty = inGame.CreateHive(new HiveSaveData(), HiveType.ht_Player, 1);
				// Node indexes run x * Depth + z, so this node is at x 12, z 18.
				empty.SetPositionAndNode(inGame.CurrentGrid.GetNode(12 * inGame.CurrentGrid.Depth + 18));
				World.GetInstance().AddHive(empty);
				game.Click("object Hive ");
				game.Click("widget SplitHiveButton");
				game.Run("wait 4");
				Assert.Contains("object ProgressBar ", game.Screen());
				game.Run("wait 25");
				Assert.True(empty.HasQueenBee());
				// The two workers end up one in each hive, the queen moves to the empty hive and
				// no inactive queen stays behind.
				Assert.Equal(1, empty.GetNumWorkerBees());
				Assert.Equal(1, hive.GetNumWorkerBees());
				Assert.Null(hive.GetInactiveQueen());
			}
		}

		[Fact]
		public void ASuperFromTheBeekeeperGivesTheHiveASlotForOneMoreBee()
		{
			using (Game game = Game.FreePlay())
			{
				Hive hive = Game.PlayerHive();
				// The keeper carries the upgrade product to the hive; a progress bar is up by six
				// seconds and by eleven the hive's size is 2.
				TheBeeKeeper().OnHandleItem(ProductManager.Instance.GetUpgradeProduct(7), hive);
				game.Run("wait 6");
				Assert.Contains("object ProgressBar ", game.Screen());
				game.Run("wait 5");
				Assert.Equal(2, hive.Size);
				game.Click("object Hive ");
				// The size bar doubles from 24 at size 1 to 48 at size 2, and the menu gains a
				// fourth bee slot but not a fifth.
				Assert.Equal(48, WidgetWidth(game, "HiveSizeColor"));
				Assert.Contains("widget BeeButton4 ", game.Screen());
				Assert.DoesNotContain("widget BeeButton5 ", game.Screen());
			}
		}

		[Fact]
		public void ASuperForAHiveThatIsGoneLeavesTheBeekeeperFreeToWalk()
		{
			using (Game game = Game.FreePlay())
			{
				TheBeeKeeper().OnHandleItem(ProductManager.Instance.GetUpgradeProduct(7), Game.PlayerHive());
				// The hive is destroyed after the keeper takes the item; the test then checks that
				// a later click still moves the keeper.
				Game.PlayerHive().DestroyHive();
				game.Run("wait 8");
				Vector3 keeper = TheBeeKeeper().Position;
				game.Click("object bee_keeper ");
				game.Run("click 700 500\nwait 2");
				Assert.NotEqual(keeper, TheBeeKeeper().Position);
			}
		}

		[Fact]
		public void ASwarmingBeeTheBeekeeperCollectsStaysWithTheHiveAndOneLeftAloneDies()
		{
			using (Game game = Game.FreePlay())
			{
				Hive hive = Game.PlayerHive();
				game.Click("object Hive ");
				game.Click("widget BeeButton2 ");
				game.Click("widget CreateWorkerButton");
				// no young flower: the clover worker's recheck finds no second flower and looks for new commands
				World.GetInstance().GetFlowers().ForEach(delegate(Flower f) { f.State = FlowerState.NORMAL; });
				DanceWorkerToClover(game);
				Bee clover = hive.GetWorkerBees()[0];
				// The second worker started at the create button appears within 20 seconds.
				Assert.True(ThreatTests.WaitFor(game, 20, () => hive.GetNumWorkerBees() == 2));
				// With water at 0 the swarm chance is recalculated before TryToSwarm, after which
				// both workers are swarming.
				hive.Water = 0;
				hive.CalculateSwarmChance();
				hive.TryToSwarm();
				float swarmStart = Time.time;
				game.Run("wait 1");
				Assert.Contains("object AlertSwarmInProgress ", game.Screen());
				// Index 1 is the newly made worker; index 0 is the clover worker taken earlier.
				Bee bee = hive.GetWorkerBees()[1];
				Assert.True(bee.IsSwarming && clover.IsSwarming);
				// a swarming bee stops now and then: click it then, where only it is under the pointer
				Vector3 last = Vector3.zero;
				// Up to 40 rounds of four frames wait for the bee to stand still between two
				// samples and be alone under the pointer; after 160 frames it is clicked anyway.
				for (int i = 0; i < 40 && (bee.Position != last || !AloneUnderPointer(game, bee, clover)); i++)
				{
					last = bee.Position;
					game.Run("frames 4");
				}
				Vector3 p = Camera.main.WorldToScreenPoint(bee.Position);
				game.Run("click " + (int)p.x + " " + (int)(Screen.height - p.y));
				// Water is restored and the chance recalculated so a new swarm does not start
				// while the left-alone bee is watched.
				hive.Water = 100;
				hive.CalculateSwarmChance();
				// the clover worker left alone goes on swarming through its global state's recheck, then dies
				Assert.True(ThreatTests.WaitFor(game, 25, () => Time.time - swarmStart > 25));
				Assert.True(clover.SaveData.mStateMachine.CurrentState is BeeSwarm);
				Assert.True(ThreatTests.WaitFor(game, 60, () => Metrics.GetInstance().GetMetricCount(SeasonalStats.SS_NUM_WORKER_BEES_DIED) > 0));
				Assert.Equal(1, hive.GetNumWorkerBees());
				Assert.Same(bee, hive.GetWorkerBees()[0]);
				Assert.False(bee.IsSwarming);
				// Exactly one worker died, the clicked bee is the one that remains, and it is no
				// longer swarming.
				Assert.Equal(1, Metrics.GetInstance().GetMetricCount(SeasonalStats.SS_NUM_WORKER_BEES_DIED));
				// the dead bee left the hive's count once, so the next swarm sends the bee that stayed
				Assert.Equal(hive.GetAllBees(false).Count, hive.TotalNumBees);
				hive.Water = 0;
				hive.CalculateSwarmChance();
				// A second swarm, started the same way, sends the remaining worker.
				hive.TryToSwarm();
				game.Run("wait 1");
				Assert.True(hive.GetWorkerBees()[0].IsSwarming);
			}
		}

		[Fact]
		public void AHiveWithMoreBeesThanOneGroupSendsEveryBeeOnTheSwarm()
		{
			using (Game game = Game.FreePlay())
			{
				Hive hive = Game.PlayerHive();
				InGame inGame = Camera.main.GetComponent<InGame>();
				// Size 2 with three added workers and the starting one gives four workers, and
				// every one is swarming straight after TryToSwarm with no frames run.
				hive.Size = 2;
				for (int i = 0; i < 3; i++)
				{
					hive.AddWorkerBee(inGame.CreateBeeWorker(new BeeSaveData(), hive));
				}
				hive.Water = 0;
				hive.CalculateSwarmChance();
				hive.TryToSwarm();
				Assert.True(hive.GetWorkerBees().TrueForAll(delegate(Bee bee) { return bee.IsSwarming; }));
			}
		}

		[Fact]
		public void WaterAndFlowerDialogsShowTheirGaugesAndRefillSendsTheBeekeeper()
		{
			using (Game game = Game.FreePlay())
			{
				Water water = World.GetInstance().GetWater()[0];
				// At 40 percent of its start amount the birdbath's water gauge is 95 wide.
				water.WaterAmount = water.StartWaterAmount * 0.4f;
				game.Click("object Water ");
				Assert.Equal(0, Time.timeScale);
				Assert.Equal("Birdbath", game.Widget("ResourceBackground"));
				Assert.Equal("Water:", game.Widget("ResourceGuageBorder1"));
				Assert.Equal(95, WidgetWidth(game, "ResourceGuageBar1"));
				// The refill button closes the dialog, restarts time and sends the keeper, who has
				// the water back at its start amount within twelve seconds.
				game.Click("widget ResourceButton");
				Assert.Equal(1, Time.timeScale);
				game.Run("wait 12");
				Assert.Equal(water.StartWaterAmount, water.WaterAmount);

				game.Click("object Clover ");
				Assert.Equal("Clover", game.Widget("ResourceBackground"));
				Assert.Equal("Nectar:", game.Widget("ResourceGuageBorder1"));
				Assert.Equal("Pollen:", game.Widget("ResourceGuageBorder2"));
				// A flower's dialog shows nectar and pollen gauges but no refill button.
				Assert.DoesNotContain("widget ResourceButton ", game.Screen());
				game.Click("widget ResourceCloseButton");
				Assert.Equal(1, Time.timeScale);
			}
		}

		[Fact]
		public void TheHiveMakesHoneyFromAsMuchPollenAsNectarOfAFlower()
		{
			using (Game game = Game.FreePlay())
			{
				Hive hive = Game.PlayerHive();
				// The game is paused so that drops change only through the GenerateHoney calls
				// below.
				game.Click("widget GameSpeedPaused");
				float drops = hive.HiveTotalHoneyDrops();
				hive.AddHoneyNectorRecived(FlowerType.CLOVER, 10);
				hive.AddHoneyPollenRecived(FlowerType.CLOVER, 3);
				hive.AddHoneyNectorRecived(FlowerType.BUCKWHEAT, 2);
				// Clover has 10 nectar and 3 pollen, buckwheat 2 nectar and no pollen, so one call
				// adds 3 drops, all from clover.
				hive.GenerateHoney();
				Assert.Equal(drops + 3, hive.HiveTotalHoneyDrops());
				hive.AddHoneyPollenRecived(FlowerType.CLOVER, 30);
				hive.GenerateHoney();
				hive.GenerateHoney();
				hive.GenerateHoney();
				// Clover is left with 7 nectar and gets 30 pollen; three calls add 7 more, capped
				// by the nectar, for 10 in all.
				Assert.Equal(drops + 10, hive.HiveTotalHoneyDrops());
			}
		}

		[Fact]
		public void BeeFoodFillsTheBottomJarOfAHiveThatHasNoJarLeft()
		{
			using (Game game = Game.FreePlay())
			{
				Hive hive = Game.PlayerHive();
				// an animal taking honey from the empty bottom jar takes the jar away
				hive.RemoveHoneyDrops(1);
				// Removing one drop leaves the hive with no jars at all.
				Assert.Equal(0, hive.GetNumberHoneyBars());
				hive.AddPowerup(ProductManager.Instance.GetApplicationProduct(13));
				Assert.Equal(1, hive.GetNumberHoneyBars());
				// The application product then gives the hive one jar holding HONEY_DROPS_PER_JAR
				// drops.
				Assert.Equal(Hive.HONEY_DROPS_PER_JAR, hive.HiveTotalHoneyDrops());
			}
		}
	}
}
