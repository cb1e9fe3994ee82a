/*
 * Opens the store from the HUD, buys shelf items by clicking computed screen points, and checks
 * how each bought item is placed or used. Buildings and plants are built where the pointer clicks,
 * after a delay. Hive items are carried over by the beekeeper, and tools act on wild hives and
 * animals. A bad target or a right click refunds the price. Buy is the shared path: it opens the
 * store, selects a shelf place, clicks Buy, then moves the pointer to the target and waits before
 * the test clicks.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace BeeGame.Tests
{
	// The store, placing what was bought, and using items on hives and animals.
	public class StoreTests
	{
		// shelf places of Products.xml's products
		private const int HIVE = 0, BEETLE_STRIP = 4, SUPER = 6, QUEEN = 8, WORKER = 9, BIRD_BATH = 11, SMOKER = 13, CLOVER = 15, REPELLENT = 16;

		private static void OpenStore(Game game)
		{
			game.Click("widget ShopButton");
			// One frame lets the store's GUI draw before the screen is read or clicked.
			game.Run("frames 1");
		}

		// the centre of a shelf place: six a row
		private static string Shelf(int place)
		{
			// Places run left to right, six a row, with centres 110 pixels apart starting at 505,
			// 315. Place 8 is column 2, row 1, so its centre is 725 425.
			return (505 + 110 * (place % 6)) + " " + (315 + 110 * (place / 6));
		}

		// buys the product of a shelf place and leaves the pointer at the point where it is used
		private static void Buy(Game game, int place, Vector2 at)
		{
			OpenStore(game);
			game.Run("click " + Shelf(place) + "\nframes 1");
			game.Click("gui button \"Buy\"");
			// After the pointer moves to the target, the 0.6-second wait gives the carried item
			// time to reach it before the test clicks.
			game.Run("frames 1\nmove " + at.x + " " + at.y + "\nwait 0.6");
		}

		// the screen point of a free node of open ground near the first year's hive
		private static Vector2 FreeGround()
		{
			Grid grid = GameObject.Find("Ground").GetComponent<Grid>();
			// The node index is 12 * Depth + 18 on the Ground grid; its world position is
			// projected to the screen.
			Vector3 p = Camera.main.WorldToScreenPoint(grid.GetNode(12 * grid.Depth + 18).WorldPosition);
			// Unity's screen y grows upward, so it is flipped against Screen.height to match the
			// top-left coordinates the click commands use; rounding gives the whole numbers the
			// printout uses.
			return new Vector2((float)System.Math.Round(p.x), (float)System.Math.Round(Screen.height - p.y));
		}

		// whether the printout shows a thing of the prefix at the point
		private static bool ShownAt(Game game, string prefix, Vector2 at)
		{
			// A thing's point is printed as x,y after its prefix, so this matches only when the
			// thing sits at exactly those coordinates.
			return game.Screen().Contains(prefix + " " + at.x + "," + at.y);
		}

		[Fact]
		public void TheShopButtonOpensTheStoreWhoseItemsShowTheirNamePriceAndDescription()
		{
			using (Game game = Game.FreePlay())
			{
				OpenStore(game);
				// The open store stops time, and Done brings it back to 1.
				Assert.Equal(0, Time.timeScale);
				string screen = game.Screen();
				Assert.Contains("gui box \"\" Background 0,0,1280,720", screen);
				// Each item is counted by its Description button with an empty label; the count
				// must equal the size of the hive-products category.
				int items = screen.Split("gui button \"\" Description").Length - 1;
				Assert.Equal(ProductManager.Instance.GetProductsByCategory(Category.Cat_Hive_Products).Length, items);

				game.Run("move " + Shelf(SUPER) + "\nframes 1");
				Assert.Contains("gui label \"Super\" Tooltip", game.Screen());
				game.Run("click " + Shelf(SUPER) + "\nframes 1");
				screen = game.Screen();
				Assert.Contains("gui label \"Super\" Title", screen);
				Assert.Contains("gui label \"Adds a super to a hive: more room for honey and bees.\" Description", screen);
				// The super costs 75, the amount the next test sees taken from 100.
				Assert.Contains("gui label \"Price: $75.00\" Total", screen);

				game.Click("gui button \"Done\"");
				game.Run("frames 1");
				Assert.DoesNotContain("Background", game.Screen());
				Assert.Equal(1, Time.timeScale);
			}
		}

		[Fact]
		public void BuyTakesThePriceOnlyWhenThePlayerHasTheMoney()
		{
			using (Game game = Game.FreePlay())
			{
				Player.GetInstance().Money = 100;
				OpenStore(game);
				// With 100 money, the product selected when the store opens, priced 150, shows its
				// price in the red style. Its button reads Need More Money, takes nothing and
				// leaves the store open.
				Assert.Contains("gui label \"Price: $150.00\" TotalRed", game.Screen());
				game.Click("gui button \"Need More Money\"");
				game.Run("frames 1");
				Assert.Equal(100, Player.GetInstance().Money);
				Assert.Contains("Background", game.Screen());

				game.Run("click " + Shelf(SUPER) + "\nframes 1");
				game.Click("gui button \"Buy\"");
				game.Run("frames 1");
				// Buying the super takes 75 from 100, which leaves 25, and closes the store.
				Assert.Equal(25, Player.GetInstance().Money);
				Assert.DoesNotContain("Background", game.Screen());
				Assert.Equal(1, Time.timeScale);
			}
		}

		[Fact]
		public void HivesAndWaterCannotBeBoughtPast24()
		{
			using (Game game = Game.FreePlay())
			{
				InGame inGame = Camera.main.GetComponent<InGame>();
				// Twenty-three hives join the player's existing one.
				for (int i = 1; i < 24; i++)
				{
					World.GetInstance().AddHive(inGame.CreateHive(new HiveSaveData(), HiveType.ht_Player, 1));
				}
				// Water sources are added until there are 24.
				for (int i = World.GetInstance().GetNumWater(); i < 24; i++)
				{
					World.GetInstance().AddWater(inGame.CreateWater(new WaterSaveData()));
				}
				int money = Player.GetInstance().Money;
				OpenStore(game);
				// At the limit, none of these three places can be bought: the money is unchanged
				// and the store stays open each time.
				foreach (int place in new int[] { HIVE, HIVE + 1, BIRD_BATH })
				{
					game.Run("click " + Shelf(place) + "\nframes 1");
					game.Click("gui button \"Buy\"");
					game.Run("frames 1");
					Assert.Equal(money, Player.GetInstance().Money);
					Assert.Contains("Background", game.Screen());
				}
			}
		}

		[Fact]
		public void ABoughtHiveFollowsThePointerAndIsBuiltWhereItIsPlaced()
		{
			using (Game game = Game.FreePlay())
			{
				int hives = World.GetInstance().GetNumHives();
				Vector2 at = FreeGround();
				// left on the Buy button's point, over the ground's rim, the ghost throws nothing
				TextWriter stderr = Console.Error;
				StringWriter errors = new StringWriter();
				// Console.Error is redirected around the purchase and restored before the check,
				// so anything logged while the ghost sits over the rim can be searched.
				Console.SetError(errors);
				Buy(game, HIVE, new Vector2(581, 639));
				Console.SetError(stderr);
				Assert.DoesNotContain("[exception]", errors.ToString());
				game.Run("move " + at.x + " " + at.y + "\nwait 0.6");
				Assert.True(ShownAt(game, "object Hive Hive", at));

				game.Run("click " + at.x + " " + at.y + "\nframes 1");
				// The click starts construction: a progress bar shows, and the hive is neither
				// drawn there nor counted. Ten seconds later it is drawn at that point and
				// counted.
				Assert.Contains("object ProgressBar", game.Screen());
				Assert.False(ShownAt(game, "object Hive Hive", at));
				Assert.Equal(hives, World.GetInstance().GetNumHives());
				game.Run("wait 10");
				Assert.True(ShownAt(game, "object Hive Hive", at));
				Assert.DoesNotContain("object ProgressBar", game.Screen());
				Assert.Equal(hives + 1, World.GetInstance().GetNumHives());
			}
		}

		[Fact]
		public void AWaterSourceOrFlowerJoinsTheWorldOnceBuilt()
		{
			using (Game game = Game.FreePlay())
			{
				int water = World.GetInstance().GetWater().Count;
				int flowers = World.GetInstance().GetFlowers().Count;
				Vector2 at = FreeGround();
				Buy(game, BIRD_BATH, at);
				game.Run("click " + at.x + " " + at.y + "\nframes 1");
				// The clover goes 100 pixels to the right, off the bird bath's node.
				at.x += 100;
				Buy(game, CLOVER, at);
				// Five seconds after the clover is placed, both it and the bird bath are built and
				// counted.
				game.Run("click " + at.x + " " + at.y + "\nwait 5");
				Assert.Equal(water + 1, World.GetInstance().GetWater().Count);
				Assert.Equal(flowers + 1, World.GetInstance().GetFlowers().Count);
			}
		}

		[Fact]
		public void PlacingOnAnOccupiedNodeOrARightClickCancelsWithARefund()
		{
			using (Game game = Game.FreePlay())
			{
				int money = Player.GetInstance().Money;
				Vector2 hive = game.Find("object Hive Hive");
				Buy(game, BIRD_BATH, hive);
				// The bird bath's 50 is taken when it is bought. Clicking the hive's occupied node
				// refunds it and keeps the place-item image up, with no water built there.
				Assert.Equal(money - 50, Player.GetInstance().Money);
				game.Run("click " + hive.x + " " + hive.y + "\nframes 1");
				Assert.Equal(money, Player.GetInstance().Money);
				Assert.Contains("widget PlaceItemImage", game.Screen());
				Assert.DoesNotContain("object Water Water " + hive.x + "," + hive.y, game.Screen());

				Vector2 at = FreeGround();
				Buy(game, BIRD_BATH, at);
				// A right click also refunds; six seconds later only the starting water exists, so
				// nothing was built.
				game.Run("rclick " + at.x + " " + at.y + "\nframes 1");
				Assert.Equal(money, Player.GetInstance().Money);
				Assert.False(ShownAt(game, "object Water Water", at));
				game.Run("wait 6");
				Assert.Single(World.GetInstance().GetWater());
			}
		}

		[Fact]
		public void TheBeeKeeperWalksToTheHiveAndPutsTheSuperAndTheStripOnIt()
		{
			using (Game game = Game.FreePlay())
			{
				Vector2 hive = game.Find("object Hive Hive");
				BeeKeeper keeper = GameObject.FindGameObjectWithTag("BeeKeeper").GetComponent<BeeKeeper>();
				Vector3 start = keeper.Position;
				// The super is given before the strip. The hive reaches size 2 about eight seconds
				// after the strip's click, and the strip is on about four seconds later.
				Buy(game, SUPER, hive);
				game.Run("click " + hive.x + " " + hive.y + "\nframes 1");
				Buy(game, BEETLE_STRIP, hive);
				game.Run("click " + hive.x + " " + hive.y + "\nwait 3");
				Assert.NotEqual(start, keeper.Position);
				// The keeper's progress bar stays shown while the jobs run and is off after the
				// last one.
				Assert.True(keeper.Progress.ShowConstant);
				Assert.Equal(1, Game.PlayerHive().Size);
				game.Run("wait 5");
				Assert.Equal(2, Game.PlayerHive().Size);
				Assert.False(Game.PlayerHive().HasBeetleStrip());
				game.Run("wait 4");
				Assert.False(keeper.Progress.ShowConstant);
				Assert.True(Game.PlayerHive().HasBeetleStrip());
			}
		}

		[Fact]
		public void AHiveThatCannotTakeTheBeesOrARightClickCancelsWithARefund()
		{
			using (Game game = Game.FreePlay())
			{
				Hive target = Game.PlayerHive();
				Vector2 hive = game.Find("object Hive Hive");
				int money = Player.GetInstance().Money;
				Buy(game, QUEEN, hive);
				// The queen cannot be placed on this hive, so its price is refunded and the
				// place-item image stays up.
				game.Run("click " + hive.x + " " + hive.y + "\nframes 1");
				Assert.Equal(money, Player.GetInstance().Money);
				Assert.Contains("widget PlaceItemImage", game.Screen());

				// a hive of size 1 takes 3 bees: it has one worker, two more are made and the third bought is refunded
				Assert.Equal(Hive.GetNumTroops(1), target.TotalNumBees + 2);
				for (int i = 0; i < 3; i++)
				{
					Buy(game, WORKER, hive);
					game.Run("click " + hive.x + " " + hive.y + "\nframes 1");
				}
				// Three workers at 20 each cost 60, and the refund of the third gives back 20,
				// which leaves money − 40.
				Assert.Equal(money - 40, Player.GetInstance().Money);
				game.Run("wait 10");
				// Ten seconds on, the two workers made bring the hive to the troop count for size
				// 1.
				Assert.Equal(Hive.GetNumTroops(1), target.TotalNumBees);

				Buy(game, WORKER, hive);
				game.Run("rclick " + hive.x + " " + hive.y + "\nframes 1");
				// Cancelling with a right click refunds this fourth worker, so the money is as
				// before.
				Assert.Equal(money - 40, Player.GetInstance().Money);
			}
		}

		[Fact]
		public void TheSmokerDestroysAWildHiveAndTheRepellentDrivesOffAnAnimal()
		{
			using (Game game = Game.FreePlay())
			{
				InGame inGame = Camera.main.GetComponent<InGame>();
				Hive wild = inGame.CreateWildHive(new HiveSaveData(), HiveType.ht_WildHive);
				// The wild hive is put on node 12 * Depth + 14 and marks that node occupied before
				// joining the world; one frame lets it be drawn, so Find can locate it.
				wild.SetPositionAndNode(inGame.CurrentGrid.GetNode(12 * inGame.CurrentGrid.Depth + 14));
				wild.CurrentNode.Occupied(wild);
				World.GetInstance().AddHive(wild);
				game.Run("frames 1");
				Vector2 at = game.Find("object EvilHive EvilHive");
				Buy(game, SMOKER, at);
				game.Run("click " + at.x + " " + at.y + "\nwait 20");
				// The wild hive has been destroyed, so Unity's bool conversion of it gives false.
				Assert.False(wild);

				// The spawner is called with arguments 0 and "0"; thirty seconds later an object
				// tagged WildAnimal is printed as a Bear.
				GameObject.Find("WildAnimalSpawner").GetComponent<WildAnimalSpawner>().ScheduledSpawn(0, "0");
				game.Run("wait 30");
				WildAnimal bear = GameObject.FindGameObjectWithTag("WildAnimal").GetComponent<WildAnimal>();
				at = game.Find("object Bear WildAnimal");
				Buy(game, REPELLENT, at);
				game.Run("click " + at.x + " " + at.y + "\nframes 2");
				Assert.Equal(0, bear.Health);
				// The repellent drops the bear's health to 0 and puts its global state into
				// retreat.
				Assert.True((bear.SaveData.mStateMachine.GlobalState as WildAnimalGlobalState).IsRetreating());
			}
		}
	}
}
