/*
 * Drives the running game through the shared Game harness, puts threats and weather into a Free
 * Play spring and asserts how hives, bees and animals respond. Private helpers find spawners and
 * tagged objects in the scene, build a guard bee or a wild hive the way the game does, and step
 * frames with WaitFor until a condition holds. Each test opens its own Free Play game in a using
 * block, so every test starts from a fresh game.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;
using Xunit;

namespace BeeGame.Tests
{
	// Threats, defence and weather. The first year's threats come from summer
	// on, so these tests hand them to the game's own spawners (as InGame.LoadEvent does) in a Free Play spring.
	public class ThreatTests
	{
		/// <summary>
		/// Finds the spawner object by its scene name and returns its component; if no object has
		/// that name, Find returns null and the GetComponent call throws.
		/// </summary>
		private static T Spawner<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

		private static T WithTag<T>(string tag) where T : Component
		{
			GameObject go = GameObject.FindGameObjectWithTag(tag);
			// Gives null rather than throwing when no object carries the tag, so tests can assert
			// that an animal or wasp is absent.
			return go == null ? null : go.GetComponent<T>();
		}

		private static Bee WildBee()
		{
			// Returns the first Bee-tagged object named exactly "Wild_Bee", or null when there is
			// none; it is used both to wait for a wild bee to appear and to check that it is gone.
			foreach (GameObject go in GameObject.FindGameObjectsWithTag("Bee"))
			{
				if (go.name == "Wild_Bee")
				{
					return go.GetComponent<Bee>();
				}
			}
			return null;
		}

		// runs frames until the condition holds, for at most the given game seconds
		internal static bool WaitFor(Game game, float seconds, Func<bool> condition)
		{
			// The deadline is read once from Time.time. The condition is checked before the
			// deadline, so a condition that already holds returns true without running a frame,
			// and a timeout returns false.
			float end = Time.time + seconds;
			while (!condition())
			{
				if (Time.time >= end)
				{
					return false;
				}
				game.Run("frames 1");
			}
			return true;
		}

		// a guard bee for the hive, made as HiveCreateBeeState makes one
		private static Bee Guard(Hive hive)
		{
			Bee guard = Camera.main.GetComponent<InGame>().CreateBeeGuard(new BeeSaveData(), hive);
			guard.SetPositionAndNode(hive.CurrentNode);
			// The guard's collider is made solid rather than a trigger before it is tied to the
			// hive and added to the hive's guards.
			guard.GetComponent<SphereCollider>().isTrigger = false;
			guard.BeeHive = hive;
			hive.AddGuardBee(guard);
			return guard;
		}

		// a wild hive a few nodes from the player's hive, made as a later year's spring makes one
		private static Hive WildHive()
		{
			InGame game = Camera.main.GetComponent<InGame>();
			Hive wild = game.CreateWildHive(new HiveSaveData(), HiveType.ht_WildHive);
			// The node index is built as 12 * Depth + 14; with a Depth of 20 that is node 254.
			GridNode node = game.CurrentGrid.GetNode(12 * game.CurrentGrid.Depth + 14);
			wild.SetPositionAndNode(node);
			// The node is marked occupied by the wild hive and the hive is registered with the
			// World before its EvilHiveGlobalState is set.
			node.Occupied(wild);
			World.GetInstance().AddHive(wild);
			wild.SetGlobalState(new EvilHiveGlobalState(wild, wild.SaveData.mStateMachine));
			return wild;
		}

		[Fact]
		public void APossumComesAtItsTimeWithItsAlertHurtsTheHiveTakesAJarOfHoneyAndGoesHome()
		{
			using (Game game = Game.FreePlay())
			{
				Hive hive = Game.PlayerHive();
				// Three jars' worth of clover drops go in so the later check can see exactly one
				// jar taken: 3 jars minus 1 leaves 2.
				hive.AddHoneyDrops(FlowerType.CLOVER, 3 * Hive.HONEY_DROPS_PER_JAR);
				game.Click("widget GameSpeedVeryFast");
				// a bear queued earlier for a later time does not take the possum's place
				Spawner<WildAnimalSpawner>("WildAnimalSpawner").ScheduledSpawn(1000, "0");
				Spawner<WildAnimalSpawner>("WildAnimalSpawner").ScheduledSpawn(4, "2");
				game.Run("wait 0.5");
				// Nothing may be on the field at the first check, and the animal that appears at
				// the next check is asserted to be the possum, not the bear queued at 1000.
				Assert.Null(WithTag<WildAnimal>("WildAnimal"));
				game.Run("wait 1");
				WildAnimal possum = WithTag<WildAnimal>("WildAnimal");
				Assert.Equal(WildAnimalType.WAT_POSSUM, possum.Type);
				Assert.NotNull(possum.GetComponentInChildren<HealthBar>());
				Assert.Equal(1, Metrics.GetInstance().GetMetricCount(SeasonalStats.SS_NUM_POSSUM_ATTACKS));
				Assert.Contains("object AlertPossumAttack", game.Screen());

				// The two waits must run in this order: waiting first for the attack to end would
				// pass at once, before the possum ever reached the hive.
				Assert.True(WaitFor(game, 60, () => hive.IsUnderAttack));
				Assert.True(WaitFor(game, 60, () => !hive.IsUnderAttack));
				Assert.True(hive.Health < 100);
				// The precision of 3 compares the honey totals to three decimal places.
				Assert.Equal(2 * Hive.HONEY_DROPS_PER_JAR, hive.HiveTotalHoneyDrops(), 3);
				Assert.DoesNotContain("object AlertPossumAttack", game.Screen());
				// Relies on Unity's overloaded == treating a destroyed object as null, so this
				// holds once the possum has left and been destroyed.
				Assert.True(WaitFor(game, 60, () => possum == null));
			}
		}

		[Fact]
		public void AnAnimalThatFindsNoHoneyInTheHiveItBreachedGoesHomeAtOnce()
		{
			using (Game game = Game.FreePlay())
			{
				Hive hive = Game.PlayerHive();
				Spawner<WildAnimalSpawner>("WildAnimalSpawner").ScheduledSpawn(1, "2");
				// No honey is added here, so once the animal breaches the hive the attack must end
				// within two seconds.
				Assert.True(WaitFor(game, 90, () => hive.Breached));
				Assert.True(WaitFor(game, 2, () => !hive.IsUnderAttack));
			}
		}

		[Fact]
		public void AWaspPatrolsTheFlowersAndAttacksABeeThatComesToItsFlower()
		{
			using (Game game = Game.FreePlay())
			{
				Spawner<WaspSpawner>("WaspSpawner").ScheduledSpawn(1, string.Empty);
				game.Run("wait 2");
				Bee wasp = WithTag<Bee>("Wasp");
				// The wasp's first command targets the flower it patrols, and that target is
				// asserted to be one of the World's flowers.
				MapEntity flower = ((WaspGlobalState)wasp.SaveData.mStateMachine.GlobalState).Commands[0].mTarget;
				Assert.Contains(flower as Flower, World.GetInstance().GetFlowers());

				Bee worker = Game.PlayerHive().GetWorkerBees()[0];
				List<BeeCommand> commands = new List<BeeCommand>();
				commands.Add(new BeeCommand(flower, BeeCommandTypes.GATHER_FLOWER));
				commands.Add(new BeeCommand(Game.PlayerHive(), BeeCommandTypes.DEPOSIT_GOODS));
				// Whatever the worker was doing is dropped, and it is given a global state that
				// gathers from the wasp's flower and then deposits at the player's hive.
				worker.SetCurrentState(null);
				worker.SetGlobalState(new BeeGlobalState(worker, worker.SaveData.mStateMachine, commands));
				game.Click("widget GameSpeedVeryFast");
				Assert.True(WaitFor(game, 120, () => worker.Health < worker.MaxHealth));
				// Once the worker has been hurt, the wasp is expected to be in its attack state.
				Assert.IsType<BeeAttack>(wasp.SaveData.mStateMachine.CurrentState);
			}
		}

		[Fact]
		public void ABeetleInvadesTheHiveAndHurtsItUntilTheBeekeeperCleansIt()
		{
			using (Game game = Game.FreePlay())
			{
				Hive hive = Game.PlayerHive();
				// The critter spawned with "0" is expected to be a beetle, shown by the beetle
				// alert and metric that follow.
				Spawner<CritterSpawner>("MiteSpawner").ScheduledSpawn(1, "0");
				game.Run("wait 2");
				Assert.Contains("object AlertBeetleAttack", game.Screen());
				Assert.Equal(1, Metrics.GetInstance().GetMetricCount(SeasonalStats.SS_NUM_BEETLE_ATTACKS));
				game.Run("wait 12");
				Assert.True(hive.Health < 100);

				game.Click("object Hive ");
				// One frame passes between selecting the hive and pressing the clean button.
				game.Run("frames 1");
				game.Click("widget CleanHiveButton");
				Assert.True(WaitFor(game, 60, () => !hive.HiveInvaded));
				Assert.DoesNotContain("object AlertBeetleAttack", game.Screen());
				// The health captured after cleaning must be unchanged three seconds later, which
				// shows the invasion no longer hurts the hive.
				float health = hive.Health;
				game.Run("wait 3");
				Assert.Equal(health, hive.Health);
			}
		}

		[Fact]
		public void ABeetleStripKeepsBeetlesOutButNotMites()
		{
			using (Game game = Game.FreePlay())
			{
				Hive hive = Game.PlayerHive();
				// With this powerup on the hive, the beetle spawn that follows must not invade or
				// be counted.
				hive.AddPowerup(ProductManager.Instance.GetApplicationProduct(5));
				CritterSpawner critters = Spawner<CritterSpawner>("MiteSpawner");
				critters.ScheduledSpawn(1, "0");
				game.Run("wait 2");
				Assert.False(hive.HiveInvaded);
				Assert.Equal(0, Metrics.GetInstance().GetMetricCount(SeasonalStats.SS_NUM_BEETLE_ATTACKS));

				// A second spawn with "1" must still get in as a mite, raising its alert and its
				// metric.
				critters.ScheduledSpawn(1, "1");
				game.Run("wait 2");
				Assert.Equal(CritterType.CT_MITE, hive.mInvadingCritter.Type);
				Assert.Contains("object AlertMiteAttack", game.Screen());
				Assert.Equal(1, Metrics.GetInstance().GetMetricCount(SeasonalStats.SS_NUM_MITE_ATTACKS));
			}
		}

		[Fact]
		public void AWildHiveSendsAWildBeeAgainstThePlayersHiveWhereTheBeesInsideKillIt()
		{
			using (Game game = Game.FreePlay())
			{
				Hive hive = Game.PlayerHive();
				Hive wild = WildHive();
				game.Click("widget GameSpeedVeryFast");
				Assert.True(WaitFor(game, 70, () => WildBee() != null));
				Bee bee = WildBee();
				Assert.Same(wild, bee.BeeHive);
				// The wild bee's first command must be an attack aimed at the player's hive.
				BeeCommand attack = ((BeeGlobalState)bee.SaveData.mStateMachine.GlobalState).Commands[0];
				Assert.Equal(BeeCommandTypes.ATTACK, attack.mType);
				Assert.Same(hive, attack.mTarget);
				Assert.True(WaitFor(game, 30, () => bee.SaveData.mStateMachine.CurrentState is BeeAttack));
				Assert.True(WaitFor(game, 60, () => bee == null));
				// After the fight the hive still has one worker, so the wild bee died without
				// taking a worker with it.
				Assert.Equal(1, hive.GetNumWorkerBees());
			}
		}

		[Fact]
		public void SmokingOutAWildHiveKillsItsWildBees()
		{
			using (Game game = Game.FreePlay())
			{
				Hive wild = WildHive();
				game.Click("widget GameSpeedVeryFast");
				Assert.True(WaitFor(game, 70, () => WildBee() != null));
				// Only one frame is allowed after destroying the wild hive for its wild bees to be
				// gone.
				wild.DestroyHive();
				game.Run("frames 1");
				Assert.Null(WildBee());
			}
		}

		[Fact]
		public void AGuardBeeGoesForAnAnimalThatComesToItsHiveAndHurtsIt()
		{
			using (Game game = Game.FreePlay())
			{
				Bee guard = Guard(Game.PlayerHive());
				Spawner<WildAnimalSpawner>("WildAnimalSpawner").ScheduledSpawn(1, "2");
				game.Click("widget GameSpeedVeryFast");
				Assert.True(WaitFor(game, 60, () => guard.SaveData.mStateMachine.CurrentState is BeeAttack));
				WildAnimal possum = WithTag<WildAnimal>("WildAnimal");
				// The guard must bring the possum's health below 40 within thirty seconds.
				Assert.True(WaitFor(game, 30, () => possum.Health < 40));
				// back home, it goes for the next animal too
				Assert.True(WaitFor(game, 120, () => guard.SaveData.mStateMachine.CurrentState is BeeIdleAtHiveState));
				// A second animal is scheduled only after the guard is idle at home again, so the
				// attack that follows shows the guard takes on a new target.
				Spawner<WildAnimalSpawner>("WildAnimalSpawner").ScheduledSpawn(1, "2");
				Assert.True(WaitFor(game, 60, () => guard.SaveData.mStateMachine.CurrentState is BeeAttack));
			}
		}

		[Fact]
		public void AWorkerSentAgainstAWaspByTheAttackDanceDiesFightingAndIsCounted()
		{
			using (Game game = Game.FreePlay())
			{
				Spawner<WaspSpawner>("WaspSpawner").ScheduledSpawn(1, string.Empty);
				game.Run("wait 2");
				Bee worker = Game.PlayerHive().GetWorkerBees()[0];
				worker.SetCurrentState(null);
				worker.SetGlobalState(new BeeAttackGlobalState(BeeDanceType.Attack_Wasp));
				game.Click("widget GameSpeedVeryFast");
				// Relies on Unity's null check for destroyed objects; the death must also raise
				// the worker-death metric by exactly one.
				Assert.True(WaitFor(game, 150, () => worker == null));
				Assert.Equal(1, Metrics.GetInstance().GetMetricCount(SeasonalStats.SS_NUM_WORKER_BEES_DIED));
			}
		}

		[Fact]
		public void AWorkerSentAgainstAWaspWhenThereIsNoneStaysAtWorkInItsHive()
		{
			using (Game game = Game.FreePlay())
			{
				Bee worker = Game.PlayerHive().GetWorkerBees()[0];
				worker.SetCurrentState(null);
				worker.SetGlobalState(new BeeAttackGlobalState(BeeDanceType.Attack_Wasp));
				game.Click("widget GameSpeedVeryFast");
				Assert.True(WaitFor(game, 10, () => worker.SaveData.mStateMachine.CurrentState is BeeFactoryState));
				// Asserting false means the worker stays inside the hive for the whole thirty
				// seconds.
				Assert.False(WaitFor(game, 30, () => !worker.IsInHive));
			}
		}

		[Fact]
		public void TheWeatherStaysWithinTheLevelsBoundsAndKeepsThemThroughASave()
		{
			using (Game game = Game.FreePlay())
			{
				// year 1 spring: water 40 to 60, temperature 65 to 75
				Weather weather = World.GetInstance().WorldWeather;
				List<float> temps = new List<float>();
				for (int i = 0; i < 60; i++)
				{
					game.Run("wait 1");
					Assert.InRange(weather.CurrentWater, 40, 60);
					Assert.InRange(weather.CurrentTemp, 65, 75);
					temps.Add(weather.CurrentTemp);
				}
				// The first and last samples must differ, so the weather moves within its bounds
				// instead of staying fixed.
				Assert.NotEqual(temps[0], temps[59]);

				// the world's save writes the weather through its ISerializable members
				SerializationInfo info = new SerializationInfo(typeof(Weather), new FormatterConverter());
				weather.GetObjectData(info, new StreamingContext());
				// The weather goes through a SerializationInfo round trip, and the loaded copy
				// must stay within the spring temperature bounds over twenty one-second updates.
				Weather loaded = new Weather(info, new StreamingContext());
				for (int i = 0; i < 20; i++)
				{
					Assert.InRange(loaded.CurrentTemp, 65, 75);
					loaded.Update(1);
				}
			}
		}

		[Fact]
		public void ColdWeatherSlowsTheBeesAndShowsTheColdAlertOnTheHive()
		{
			using (Game game = Game.FreePlay())
			{
				Hive hive = Game.PlayerHive();
				Bee worker = hive.GetWorkerBees()[0];
				float warm = worker.GetCalculatedVelocity();
				Weather weather = World.GetInstance().WorldWeather;
				weather.SetSeasonMin(40, 1, 30);
				weather.SetSeasonMax(60, 5, 35);
				weather.InitWeather();
				// Reinitialising with colder season bounds must cut the worker's speed to 0.9 of
				// its warm speed at once, compared to three decimal places, while the cold alert
				// appears only after some game time has passed.
				Assert.Equal(warm * 0.9f, worker.GetCalculatedVelocity(), 3);
				Assert.DoesNotContain("object AlertTooCold", game.Screen());
				game.Run("wait 11");
				Assert.Contains("object AlertTooCold", game.Screen());
			}
		}
	}
}
