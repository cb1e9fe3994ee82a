// The start's scene builders: for each scene name, the objects and components the scripts find there, with the
// inspector values they need, in the plainest form. No scene files: art is a blank placeholder (an empty mesh of
// the right size, no texture).
using System;
using UnityEngine;

namespace BeeGameStart
{
	public static class Scenes
	{
		// The ground's size: the grid takes one node a 32 units of the terrain (at least 76 x 54 nodes).
		public static readonly Vector3 TerrainSize = new Vector3(2464, 1, 1760);

		public static void Register()
		{
			Engine.RegisterScene("PreLoading", PreLoading);
			Engine.RegisterScene("MainMenu", MainMenuScene);
			Engine.RegisterScene("Loading", LoadingScene);
			Engine.RegisterScene("InGame", InGameScene);
			Engine.RegisterScene("SeasonEnd", SeasonEndScene);
		}

		private static GUISkin Skin(string name)
		{
			GUISkin skin = new GUISkin();
			skin.name = name;
			return skin;
		}

		// A component added with its inspector values set before its Awake, as a scene load does.
		private static T Add<T>(GameObject go, Action<T> inspector) where T : Component
		{
			// The object is made inactive so AddComponent does not run Awake before the inspector
			// values are set. Restoring the earlier state then runs Awake, or leaves an inactive
			// object waiting.
			bool active = go.activeSelf;
			go.active = false;
			T c = go.AddComponent<T>();
			if (inspector != null)
			{
				inspector(c);
			}
			go.active = active;
			return c;
		}

		private static AudioClip Clip(string name)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			return clip;
		}

		// Every Unity scene has its Main Camera; the scripts reach it through Camera.main in every scene.
		private static GameObject MainCamera()
		{
			GameObject cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			return cam;
		}

		// The boot scene, with the singletons that the other scenes reach through GetInstance().
		public static void PreLoading()
		{
			MainCamera();
			Add<AudioManager>(new GameObject("AudioManager"), delegate(AudioManager a)
			{
				a.mButtonDown = Clip("ButtonDown");
				a.mBeeDanceGood = Clip("BeeDanceGood");
				a.mBeeDanceBad = Clip("BeeDanceBad");
				a.mBeeCreated = Clip("BeeCreated");
				a.mBuyItem = Clip("BuyItem");
				a.mEndOfSeason = Clip("EndOfSeason");
				a.mTaskMikeNew = Clip("TaskMikeNew");
				a.mTaskGenNew = Clip("TaskGenNew");
				a.mTimeAlmostUp = Clip("TimeAlmostUp");
				a.mTaskComplete1 = Clip("TaskComplete1");
				a.mTaskComplete2 = Clip("TaskComplete2");
				a.mTaskComplete3 = Clip("TaskComplete3");
				a.mTaskComplete4 = Clip("TaskComplete4");
				a.mMusicSpring = Clip("MusicSpring");
				a.mMusicSummer = Clip("MusicSummer");
				a.mMusicFall = Clip("MusicFall");
				a.mMusicWinter = Clip("MusicWinter");
			});
			Add<Users>(new GameObject("Users"), null);
			Add<Player>(new GameObject("Player"), null);
			Add<World>(new GameObject("World"), null);
			Add<Tutorial>(new GameObject("Tutorial"), delegate(Tutorial t) { t.mGuiSkin = Skin("TutorialSkin"); });
			// Added last, so the singletons above have already had their Awake.
			Add<PreLoading>(new GameObject("PreLoading"), delegate(PreLoading p) { p.mCustomSkin = Skin("LoadingSkin"); });
		}

		public static void MainMenuScene()
		{
			MainCamera();
			Add<MainMenu>(new GameObject("MainMenu"), delegate(MainMenu m) { m.mGuiSkin = Skin("MainMenuSkin"); });
		}

		public static void LoadingScene()
		{
			MainCamera();
			Add<Loading>(new GameObject("Loading"), delegate(Loading l) { l.mCustomSkin = Skin("LoadingSkin"); });
		}

		public static void SeasonEndScene()
		{
			MainCamera();
			Add<SeasonEnd>(new GameObject("SeasonEnd"), delegate(SeasonEnd s) { s.mStatSkin = Skin("StatSkin"); });
		}

		// ---- InGame ----

		private static Mesh Box(Vector3 size)
		{
			Mesh mesh = new Mesh();
			// Only the bounds are set, centred on the origin, with no vertices.
			mesh.bounds = new Bounds(Vector3.zero, size);
			return mesh;
		}

		// an object with a placeholder renderer of that size
		private static GameObject Art(string name, Transform parent, Vector3 size)
		{
			GameObject go = new GameObject(name);
			go.AddComponent<MeshFilter>().mesh = Box(size);
			go.AddComponent<MeshRenderer>();
			if (parent != null)
			{
				go.transform.parent = parent;
				// A child sits on its parent's origin.
				go.transform.localPosition = Vector3.zero;
			}
			return go;
		}

		private static GameObject Clickable(string name, Vector3 size)
		{
			GameObject go = Art(name, null, size);
			// The collider matches the art, so clicks land where the placeholder is.
			go.AddComponent<BoxCollider>().size = size;
			return go;
		}

		private static GameObject Bee(string name)
		{
			GameObject go = Art(name, null, new Vector3(4, 4, 4));
			SphereCollider sphere = go.AddComponent<SphereCollider>();
			sphere.radius = BeeHiveGuardsGlobalState.BEE_NORMAL_COLLIDER_RADIOUS;
			sphere.isTrigger = true;
			return go;
		}

		private static GameObject Hive(string name)
		{
			GameObject go = Clickable(name, new Vector3(40, 60, 40));
			for (int i = 1; i <= 5; i++)
			{
				// Five children, hive_1 to hive_5, 30 to 70 units high (20 + 10 * i), each holding
				// a Cube.008.
				GameObject size = Art("hive_" + i, go.transform, new Vector3(40, 20 + 10 * i, 40));
				Art("Cube.008", size.transform, new Vector3(40, 4, 40));
			}
			return go;
		}

		private static GameObject Flower(string name)
		{
			GameObject go = Clickable(name, new Vector3(24, 24, 24));
			for (int i = 0; i <= 2; i++)
			{
				Art("FlowerState_" + i, go.transform, new Vector3(24, 24, 24));
			}
			return go;
		}

		private static GameObject Water()
		{
			GameObject go = Clickable("Water", new Vector3(32, 10, 32));
			Art("Water", go.transform, new Vector3(30, 2, 30));
			Art("Base", go.transform, new Vector3(32, 8, 32));
			return go;
		}

		// an alert bubble: the Alert on the root, its art a child listed on screen while shown
		private static GameObject AlertBubble(string name)
		{
			GameObject go = new GameObject(name);
			GameObject bubble = Art(name, go.transform, new Vector3(10, 10, 1));
			// On the Ignore Raycast layer, the bubble never takes a click, but its collider keeps
			// it listed on screen while shown.
			bubble.layer = InGame.IGNORE_RAYCAST_LAYER;
			bubble.AddComponent<BoxCollider>().size = new Vector3(10, 10, 1);
			go.AddComponent<Alert>();
			return go;
		}

		// a bar: the HealthBar one level down (the scripts destroy a progress bar's parent, the bar's root), its
		// art listed on screen while shown, and the Fill it scales
		private static GameObject Bar(string name)
		{
			GameObject go = new GameObject(name);
			GameObject bar = new GameObject("Bar");
			bar.transform.parent = go.transform;
			GameObject back = Art(name, bar.transform, new Vector3(30, 4, 1));
			back.layer = InGame.IGNORE_RAYCAST_LAYER;
			back.AddComponent<BoxCollider>().size = new Vector3(30, 4, 1);
			Art(HealthBar.FILL_NAME, bar.transform, new Vector3(30, 4, 1));
			bar.AddComponent<HealthBar>();
			return go;
		}

		private static GameObject Animal(string name)
		{
			// a trigger, so that the guard bees it comes near notice it
			GameObject go = Clickable(name, new Vector3(48, 48, 48));
			go.GetComponent<BoxCollider>().isTrigger = true;
			Art("Honey", go.transform, new Vector3(10, 10, 10));
			go.AddComponent<WildAnimal>();
			return go;
		}

		public static void InGameScene()
		{
			// the ground: the grid lays out 77 x 55 nodes from the terrain, the first at (-1007, -880); the collider
			// covers all but the rim, so the rim's nodes find no ground and are blocked, and every node a pointer
			// finds on the ground has its six neighbours
			GameObject ground = new GameObject("Ground");
			// Kept inactive until the terrain art and collider are in place, so Grid's Awake finds
			// them.
			ground.active = false;
			Art("Terrain", ground.transform, TerrainSize);
			Art("Water1", ground.transform, new Vector3(64, 1, 64));
			Mesh groundMesh = new Mesh();
			// Spans x -991 to 1409 and z -860 to 840, with its top at y 0. The rim nodes at x
			// -1007 and 1425 and at z -880 and 848 fall outside it, while the next ones in (-975,
			// 1393, -848, 816) fall inside.
			groundMesh.bounds = new Bounds(new Vector3(209, -5, -10), new Vector3(2400, 10, 1700));
			ground.AddComponent<MeshCollider>().sharedMesh = groundMesh;
			ground.AddComponent<Grid>();
			ground.active = true;

			// prefab templates
			Engine.BuildingPrefabs = true;
			GameObject healthBar = Bar("HealthBar");
			GameObject progressBar = Bar("ProgressBar");
			// A third template with the same name, kept apart so that only the keeper gets a copy
			// of it.
			GameObject beekeeperBar = Bar("ProgressBar");
			GameObject floatingText = Art("FloatingText", null, new Vector3(20, 5, 1));
			floatingText.AddComponent<TextMesh>();
			GameObject bear = Animal("Bear");
			GameObject possum = Animal("Possum");
			GameObject raccoon = Animal("Raccoon");
			GameObject beetle = Clickable("Beetle", new Vector3(6, 6, 6));
			beetle.AddComponent<Critter>();
			GameObject mite = Clickable("Mite", new Vector3(2, 2, 2));
			mite.AddComponent<Critter>();
			Engine.BuildingPrefabs = false;

			// the bee keeper, with his progress bar and animation clips
			GameObject keeper = Clickable("bee_keeper", new Vector3(16, 40, 16));
			keeper.tag = "BeeKeeper";
			// Inactive until its bar, animation clips and skin are in place, so BeeKeeper's Awake
			// finds them.
			keeper.active = false;
			GameObject bar = (GameObject)UnityEngine.Object.Instantiate(beekeeperBar);
			bar.transform.parent = keeper.transform;
			// Puts the bar 50 units above the keeper's origin, over the 40-unit-high collider.
			bar.transform.localPosition = new Vector3(0, 50, 0);
			Animation anim = keeper.AddComponent<Animation>();
			foreach (string clip in new string[] { "Idle", "Walking", "Standing", "Working", "Bear_Shoo" })
			{
				anim.AddClip(new AnimationClip(), clip);
			}
			keeper.AddComponent<BeeKeeper>().mSkin = Skin("BeeKeeperSkin");
			keeper.active = true;

			// the beekeeper's heading: listed on screen while its renderer is on, never in the way of a click
			GameObject redDot = Art("RedDot", null, new Vector3(8, 1, 8));
			redDot.layer = InGame.IGNORE_RAYCAST_LAYER;
			redDot.AddComponent<BoxCollider>().size = new Vector3(8, 1, 8);
			Add<RedDot>(redDot, null);

			Add<CritterSpawner>(new GameObject("MiteSpawner"), delegate(CritterSpawner s)
			{
				s.mBeetlePrefab = beetle;
				s.mMitePrefab = mite;
			});
			Add<WaspSpawner>(new GameObject("WaspSpawner"), null);
			Add<WildAnimalSpawner>(new GameObject("WildAnimalSpawner"), delegate(WildAnimalSpawner s)
			{
				s.mBearPrefab = bear;
				s.mPossumPrefab = possum;
				s.mRaccoonPrefab = raccoon;
			});

			GameObject minimap = new GameObject("Minimap_Camera");
			minimap.AddComponent<Camera>().enabled = false;

			new GameObject("ClickManager").AddComponent<ClickManager>();

			GameObject cam = MainCamera();
			cam.transform.position = CameraStart;
			cam.transform.rotation = Quaternion.Euler(CameraPitch, 0, 0);
			// The camera stays inactive while Store and InGame are added, so both Awake only after
			// InGame's fields are filled.
			cam.active = false;
			Add<Store>(cam, delegate(Store s) { s.mStoreSkin = Skin("StoreSkin"); });
			Engine.BuildingPrefabs = true;
			// The objects InGamePrefabs makes are built as templates, like those above.
			InGamePrefabs(cam.AddComponent<InGame>(), healthBar, progressBar, floatingText);
			Engine.BuildingPrefabs = false;
			cam.active = true;
		}

		// the camera looks down on the first year's hive, flowers and water, near enough for the scripts' 1000 unit
		// raycasts to reach the ground it shows, with the bottom of the screen (the store's Buy button) over it
		public static readonly Vector3 CameraStart = new Vector3(-650, 450, -940);
		public const float CameraPitch = 55;

		private static void InGamePrefabs(InGame game, GameObject healthBar, GameObject progressBar, GameObject floatingText)
		{
			game.mFlowerWildObject = Flower("Flower");
			game.mCloverFlowerObject = Flower("Clover");
			game.mTupeloFlowerObject = Flower("Tupelo");
			game.mBluckwheatFlowerObject = Flower("Buckwheat");
			game.mHiveObject = Hive("Hive");
			game.mWildHiveObject = Hive("WildHive");
			game.mBeeWorkerObject = Bee("Worker_Bee");
			game.mBeeGuardObject = Bee("Guard_Bee");
			game.mBeeWildObject = Bee("Wild_Bee");
			game.mWaspObject = Bee("Wasp");
			// a wasp walks its path at ground height, below the flying bees (y 50): its trigger reaches up to them
			game.mWaspObject.GetComponent<SphereCollider>().radius = 60;
			game.mWaterTempObject = Water();
			game.mFogOfWarParticle = Art("FogOfWar", null, new Vector3(32, 32, 32));
			game.mFogOfWarParticle.AddComponent<SphereCollider>().isTrigger = true;
			game.mBasicFloatingText = floatingText;
			game.mHealthBarGraphic = healthBar;
			game.mProgressBarGraphic = progressBar;
			game.mAlertLowWaterGraphic = AlertBubble("AlertLowWater");
			game.mAlertPollinatedGraphic = AlertBubble("AlertPollinated");
			game.mAlertDeathGraphic = AlertBubble("AlertDeath");
			game.mAlertHarvestGraphic = AlertBubble("AlertHarvest");
			game.mAlertAttackGraphic = AlertBubble("AlertAttack");
			game.mAlertTooColdGraphic = AlertBubble("AlertTooCold");
			game.mAlertBeetleAttackGraphic = AlertBubble("AlertBeetleAttack");
			game.mAlertMiteAttackGraphic = AlertBubble("AlertMiteAttack");
			game.mAlertSwarmIminiteGraphic = AlertBubble("AlertSwarmImminent");
			game.mAlertSwarmInProgressGraphic = AlertBubble("AlertSwarmInProgress");
			game.mAlertBearAttackGraphic = AlertBubble("AlertBearAttack");
			game.mAlertPossomAttackGraphic = AlertBubble("AlertPossumAttack");
			game.mAlertRaccoonAttackGraphic = AlertBubble("AlertRaccoonAttack");
			game.mHoneyJarGraphic = Art("HoneyJar", null, new Vector3(6, 8, 6));
			game.mHoneyFillGraphic = Art("HoneyFill", null, new Vector3(6, 8, 6));
			game.mAlertWorkerCreated = AlertBubble("AlertWorkerCreated");
			game.mAlertGuardCreated = AlertBubble("AlertGuardCreated");
			game.mAlertQueenCreated = AlertBubble("AlertQueenCreated");
			game.mAlertHoneyCollected = AlertBubble("AlertHoneyCollected");
			game.mAlertPropolisCollected = AlertBubble("AlertPropolisCollected");
			game.mAlertSuperAdded = AlertBubble("AlertSuperAdded");
			game.mAlertSuperDuperAdded = AlertBubble("AlertSuperDuperAdded");
			game.mAlertCollectNectar = AlertBubble("AlertCollectNectar");
			game.mAlertCollectPollen = AlertBubble("AlertCollectPollen");
			game.mAlertCollectWater = AlertBubble("AlertCollectWater");
			game.mEntityGui2 = Skin("EntityGui2");
			game.mMiniMapSkin = Skin("MiniMapSkin");
			game.mMenuSkin = Skin("MenuSkin");
		}
	}
}
