// The start: the host's part, which the engine and PlayMaker's graphs (assets, not rebuilt) do in the game. It
// registers builders that make what LogoScene, TitleScene, GameScene and DebugScene hold, with the real components
// wired as their scene files would, loads LogoScene (or the scene named by the first argument) and runs frames.
// Where a graph would call a component, it sends that message in the graph's order; where a graph would decide
// (the player's tap on the timer), it decides plainly and says so.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

static class Program {
	static Mission mission;

	/// <summary>
	/// Main returns 0 on success and 1 when a load misses its scene or a wait times out. From
	/// LogoScene the path runs LogoScene, then TitleScene, then GameScene, then one round; starting
	/// at TitleScene or GameScene skips the earlier steps.
	/// </summary>
	static int Main(string[] args) {
		// Application.LoadLevel calls these builders by name, so they must all be registered
		// before the first load. Each builder calls Kept first, so the scene's own objects can
		// find the camera and managers.
		Host.RegisterScene("LogoScene", () => { Kept(); LogoScene(); });
		Host.RegisterScene("TitleScene", () => { Kept(); TitleScene(); });
		Host.RegisterScene("GameScene", () => { Kept(); GameScene(); });
		Host.RegisterScene("DebugScene", () => { Kept(); new GameObject("DebugScene").AddComponent<DebugScene>().mission = MissionAsset(); });
		string first = args.Length > 0 ? args[0] : "LogoScene";
		Application.LoadLevel(first);
		// An unregistered name leaves loadedLevelName unchanged, so the run ends here with 1.
		if (Application.loadedLevelName != first) { return 1; }
		if (first == "DebugScene") {
			Host.Frame();
			Console.WriteLine("== DebugScene draws ==");
			// Only Toggle entries print their value as ": on" or ": off"; other controls print
			// just their text.
			foreach (GUI.Drawn d in GUI.drawn) { Console.WriteLine("[" + d.control + "] " + d.text + (d.control == "Toggle" ? (d.value ? ": on" : ": off") : "")); }
			return 0;
		}
		// The logo timings set below add up to 0.5 + 1 + 1 + 1 + 0.5 = 4 s, well under the 30 s
		// limit.
		if (first == "LogoScene" && !Host.RunUntil(() => Application.loadedLevelName == "TitleScene", 30f)) { return 1; }
		if (Application.loadedLevelName == "TitleScene") { Title(); }
		// Any scene other than GameScene at this point ends the run with 1.
		return Application.loadedLevelName == "GameScene" ? Round() : 1;
	}

	// ---------------------------------------------------------------- what the scenes hold

	/// <summary>The objects that every scene holds and that are kept across loads (second copies remove themselves).</summary>
	static void Kept() {
		var audio = new GameObject("AudioController");
		// AudioController.Create warns and returns null for an id missing from this list, so any
		// SE the game plays has to appear here.
		audio.AddComponent<AudioController>().audioIDs.AddRange(new[] { "DRIAN_ROLL", "DRIAN_PURUPURU", "DRIAN_BAGA", "DRIAN_PUUN", "OKOME_STEP_SHOT" });
		// This same object is handed to SoundManager as its prefab.
		Host.MakePrefab(audio);
		new GameObject("GlobalSetting").AddComponent<GlobalSetting>();
		new GameObject("SaveData").AddComponent<SaveData>();
		new GameObject("SoundManager").AddComponent<SoundManager>().audioControllerPrefab = audio;
		new GameObject("StoreManager").AddComponent<StoreManager>();
		var ads = new GameObject("AdManager");
		var root = new GameObject("AdSoltatroRoot");
		root.transform.parent = ads.transform;
		AdSoltatro soltatro = ads.AddComponent<AdSoltatro>();
		soltatro.adSoltatroRoot = root;
		// This makes the children Icon1 to Icon4 under the root, each with an Image, in that
		// order.
		soltatro.buttons = Enumerable.Range(1, 4).Select(i => Child("Icon" + i, root, typeof(Image))).ToArray();
		ads.AddComponent<AdManager>();
		new GameObject("GoogleAnalyticsManager", typeof(GoogleAnalyticsV3), typeof(GoogleAnalyticsManager));
		new GameObject("FelloPush", typeof(FelloPush), typeof(FelloDontDestroy));
		// GameScene later finds the camera by the name "Main Camera", so the name must not change.
		var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
		camera.transform.position = new Vector3(0, 0, -10);
	}

	static void LogoScene() {
		var logo = new GameObject("Logo", typeof(MeshRenderer));
		LogoScene scene = new GameObject("LogoScene").AddComponent<LogoScene>();
		scene.logoObj = logo;
		scene.startDelayTime = 0.5f;
		// The chained assignment sets all three durations to 1 s.
		scene.fadeInTime = scene.stopTime = scene.fadeOutTime = 1f;
		scene.endDelayTime = 0.5f;
	}

	static void TitleScene() {
		var title = new GameObject("Title");
		FrontUIFSM ui = title.AddComponent<FrontUIFSM>();
		ui.fsm = title.AddComponent<PlayMakerFSM>();
		ui.skeleton = title.AddComponent<SkeletonAnimation>();
		ui.skeleton.skeletonDataAsset = Data("title_SkeletonData");
		ui.settingSkeleton = Skeleton("Setting", Data("gear_SkeletonData").Add("settei_on", 0.5f).Add("settei_off", 0.5f), title);
		ui.scrollView = Child("License", title, typeof(UIScrollView)).GetComponent<UIScrollView>();
		ui.apacheLisenceLink = Child("LicenseLink", title, typeof(UILabel)).GetComponent<UILabel>();
		ui.apacheLisenceLink.text = "http://www.apache.org/licenses/LICENSE-2.0";
		// Title and Round find this object by name, so each scene builder makes its own copy.
		new GameObject("SaveDataIF", typeof(PlayMakerFSM), typeof(SaveDataIF));
	}

	static void GameScene() {
		// The camera exists only because Kept ran earlier in the same builder; calling GameScene()
		// alone would make Find return null.
		GameObject camera = GameObject.Find("Main Camera");
		PlayMakerFSM cameraFsm = camera.AddComponent<PlayMakerFSM>();
		camera.AddComponent<CameraFSM>().fsm = cameraFsm;
		Child("ScreenCollider", camera, typeof(FitScreenCollider));
		// This marker has no parent; the next line places it at x 14.
		cameraFsm.FsmVariables.GetFsmGameObject("readyCameraRightPosition").Value = Child("ReadyCameraRight", null);
		cameraFsm.FsmVariables.GetFsmGameObject("readyCameraRightPosition").Value.transform.position = new Vector3(14, 0, 0);
		// The value is read when the scene is built, so it is the camera's size before any change
		// made in play.
		cameraFsm.FsmVariables.GetFsmFloat("initOrthographicSize").Value = camera.GetComponent<Camera>().orthographicSize;

		var root = new GameObject("GameScene");
		GameScene scene = root.AddComponent<GameScene>();
		scene.fsm = root.AddComponent<PlayMakerFSM>();
		scene.gameCamera = camera.GetComponent<Camera>();
		scene.mission = MissionAsset();
		scene.timerAnimation = Skeleton("Timer", Data("timer_SkeletonData"), root);
		scene.nowLoading = Skeleton("Loading", Data("loading_SkeletonData"), root);
		Skeleton("Stage", Data("stage_SkeletonData"), root);
		SkeletonDataAsset train = Data("train_SkeletonData");
		// The trains share one data asset. trainOrigin sits at x -20, and the prefab comes from a
		// Train with no parent.
		var trains = Child("Trains", root);
		scene.trainOriginBefore = Skeleton("Train", train, trains);
		scene.trainOrigin = Skeleton("Train 00", train, trains);
		scene.trainOrigin.transform.position = new Vector3(-20, 0, 0);
		scene.trainPrefab = Host.MakePrefab(Skeleton("Train", train, null).gameObject);

		// The lengths are frame counts at 60 per second: 114/60 = 1.9 s, 48/60 = 0.8 s and 154/60
		// ≈ 2.57 s. Each tuple's time falls within the length given before it, for example 1.8 <
		// 1.9.
		SkeletonAnimation drian = Skeleton("Drian", Data("drian_SkeletonData")
			.Add("drian/rolling_start", 114 / 60f, (0.1f, "goro"), (1.8f, "start_finish"))
			.Add("drian/rolling", 48 / 60f, (0f, "goro"), (0.4f, "anim_join"))
			.Add("drian/success", 154 / 60f, (2.4f, "baga"))
			.Add("drian/fail_short", 1f, (0.2f, "buru"))
			.Add("drian/fail_long", 154 / 60f, (2.4f, "puun")), root);
		// Drian starts at x 12, to the right of the camera at x 0.
		drian.transform.position = new Vector3(12, -1, 0);
		DrianFSM roll = drian.gameObject.AddComponent<DrianFSM>();
		roll.fsm = drian.gameObject.AddComponent<PlayMakerFSM>();
		roll.skeleton = drian;

		SkeletonAnimation okome = Skeleton("Okome", Data("player_SkeletonData").Add("okome/walk", 0.5f, (0.25f, "okome/step")), root);
		okome.transform.position = new Vector3(-3, -3, 0);
		okome.gameObject.AddComponent<BoxCollider>();
		PlayerFSM player = okome.gameObject.AddComponent<PlayerFSM>();
		player.fsm = okome.gameObject.AddComponent<PlayMakerFSM>();
		player.skeleton = okome;
		player.okomeFurafuraScale = Child("FuraFura", okome.gameObject, typeof(SkeletonUtilityBone)).GetComponent<SkeletonUtilityBone>();
		player.rootBone = Child("root", okome.gameObject);
		// The player's FSM reaches the speech object only through this variable; the object sits
		// under the scene root with its own FSM.
		player.fsm.FsmVariables.GetFsmGameObject("serif").Value = Child("Serif", root, typeof(PlayMakerFSM));

		SkeletonAnimation board = Skeleton("MissionBoard", Data("mission_SkeletonData"), root);
		board.gameObject.AddComponent<PlayMakerFSM>();
		board.gameObject.AddComponent<MissionFSM>();
		SkeletonAnimation result = Skeleton("Result", Data("result_SkeletonData"), root);
		ResultFSM resultFsm = result.gameObject.AddComponent<ResultFSM>();
		resultFsm.fsm = result.gameObject.AddComponent<PlayMakerFSM>();
		resultFsm.skeleton = result;
		new GameObject("SaveDataIF", typeof(PlayMakerFSM), typeof(SaveDataIF));
	}

	/// <summary>Three rules picked by the treasures held: Jk drops Item_01-12, Drunk 13-15, Cat 16-18.</summary>
	static Mission MissionAsset() {
		// The asset is built once and reused, so DebugScene and every GameScene load share the
		// same Mission.
		if (mission != null) { return mission; }
		mission = ScriptableObject.CreateInstance<Mission>();
		// All three rules share this array. For example, a target of 12 with a range of 1 accepts
		// taps from 11 to 13 s.
		Rule.Mission[] missions = { new Rule.Mission { targetTime = 3, targetTimeRange = 0.5f },
			new Rule.Mission { targetTime = 7, targetTimeRange = 0.5f }, new Rule.Mission { targetTime = 12, targetTimeRange = 1f } };
		// The item-count bands 0–11, 12–14 and 15–17 meet with no gaps and cover 0 to 17, one
		// value per DropItem.
		mission.rules = new[] {
			new Rule { itemNumMin = 0, itemNumMax = 11, enemyType = EnemyType.Jk, missions = missions, dropItemRate = 0.5f, dropItems = Items(DropItem.Item_01, DropItem.Item_12) },
			new Rule { itemNumMin = 12, itemNumMax = 14, enemyType = EnemyType.Drunk, missions = missions, dropItemRate = 0.5f, dropItems = Items(DropItem.Item_13, DropItem.Item_15) },
			new Rule { itemNumMin = 15, itemNumMax = 17, enemyType = EnemyType.Cat, missions = missions, dropItemRate = 0.5f, dropItems = Items(DropItem.Item_16, DropItem.Item_18) },
		};
		// 0 and 2 span the indices of the three rules.
		mission.randRuleMin = 0;
		mission.randRuleMax = 2;
		return mission;
	}
	/// <summary>
	/// Enum subtraction gives an int. For Item_13 to Item_15 that is 12 to 14: Range(12, 3) yields
	/// 12, 13, 14.
	/// </summary>
	static DropItem[] Items(DropItem from, DropItem to) { return Enumerable.Range((int)from, to - from + 1).Select(i => (DropItem)i).ToArray(); }

	/// <summary>
	/// Each call makes a new asset, so two skeletons share data only when they are given the same
	/// instance, as the trains are.
	/// </summary>
	static SkeletonDataAsset Data(string name) {
		SkeletonDataAsset data = ScriptableObject.CreateInstance<SkeletonDataAsset>();
		data.name = name;
		return data;
	}
	static SkeletonAnimation Skeleton(string name, SkeletonDataAsset data, GameObject parent) {
		SkeletonAnimation skeleton = Child(name, parent, typeof(SkeletonAnimation)).GetComponent<SkeletonAnimation>();
		skeleton.skeletonDataAsset = data;
		return skeleton;
	}
	/// <summary>
	/// With a null parent the object stays at the scene root.
	/// </summary>
	static GameObject Child(string name, GameObject parent, params Type[] components) {
		var go = new GameObject(name, components);
		if (parent != null) { go.transform.parent = parent.transform; }
		return go;
	}

	// ---------------------------------------------------------------- what the graphs do

	/// <summary>The title's graph: count the boot, show the title and the push switch; the player taps start.</summary>
	static void Title() {
		Host.Frame();
		GameObject save = GameObject.Find("SaveDataIF"), title = GameObject.Find("Title");
		// The boot count is added before GetValues, so the count printed below includes this boot.
		save.SendMessage("AddBootCount");
		save.SendMessage("GetValues");
		title.SendMessage("SetTitleSlot");
		title.SendMessage("UpdatePushSlot");
		Host.RunSeconds(1f);
		Console.WriteLine("== TitleScene == boot count " + save.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmInt("bootCount").Value);
		Application.LoadLevel("GameScene");
	}

	/// <summary>One round as the game's graph runs it. The player's tap on the timer is the graph's input: here it
	/// falls at random within a second and a half of the target time.</summary>
	static int Round() {
		// Round talks to the scene's components only by SendMessage and FSM variables, in the
		// order its graph would use.
		GameScene scene = Object.FindObjectOfType<GameScene>();
		PlayMakerFSM fsm = scene.fsm;
		var vars = fsm.FsmVariables;
		Host.Frame();
		scene.SendMessage("InitVariables");
		scene.SendMessage("StartLoading");
		// The round waits up to 20 s for LOAD FINISH on the scene's FSM and ends with 1 if it
		// never comes.
		if (!Host.RunUntil(() => fsm.Fsm.ReceivedEvents.Contains("LOAD FINISH"), 20f)) { return 1; }
		GameObject camera = GameObject.Find("Main Camera"), drian = GameObject.Find("Drian"), okome = GameObject.Find("Okome");
		GameObject board = GameObject.Find("MissionBoard"), result = GameObject.Find("Result"), save = GameObject.Find("SaveDataIF");
		GameObject.Find("SoundManager").SendMessage("ConvertSEEvents");

		scene.SendMessage("UpdateMission");
		scene.SendMessage("AdjustMissionCondition");
		int target = vars.GetFsmInt("missionTime").Value;
		float range = vars.GetFsmFloat("missionTimeRange").Value;
		var boardVars = board.GetComponent<PlayMakerFSM>().FsmVariables;
		// Each FSM keeps its own variables, so the mission time and range are copied to the board
		// before SetMissionSlot reads them.
		boardVars.GetFsmInt("missionTime").Value = target;
		boardVars.GetFsmFloat("missionTimeRange").Value = range;
		board.SendMessage("SetMissionSlot");
		scene.SendMessage("SetTargetTrain");
		GameObject train = vars.GetFsmGameObject("targetTrain").Value;

		var cameraVars = camera.GetComponent<PlayMakerFSM>().FsmVariables;
		// The camera's FSM gets the chosen train and Drian in the same way before it moves.
		cameraVars.GetFsmGameObject("targetTrain").Value = train;
		cameraVars.GetFsmGameObject("drian").Value = drian;
		// The camera moves to the ready position, then the enemy, then back, with 1 s between
		// moves.
		camera.SendMessage("MoveReadyPosition");
		Host.RunSeconds(1f);
		camera.SendMessage("MoveEnemyPosition");
		Host.RunSeconds(1f);
		camera.SendMessage("MoveReadyPosition");

		PlayMakerFSM okomeFsm = okome.GetComponent<PlayMakerFSM>();
		okomeFsm.ActiveStateName = "Timer";
		okome.SendMessage("StartMove");
		// For example, with a target of 7 and a range of 0.5: a tap at 7.3 gives an error of 0.3
		// and success (0); 6.2 gives -0.8, short (-1); 8.0 gives +1.0, long (1).
		float tap = target + UnityEngine.Random.Range(-1.5f, 1.5f);
		Host.RunSeconds(tap);
		okomeFsm.ActiveStateName = "Roll";
		float error = tap - target;
		int outcome = Mathf.Abs(error) <= range ? 0 : error < 0 ? -1 : 1;

		var drianVars = drian.GetComponent<PlayMakerFSM>().FsmVariables;
		drianVars.GetFsmGameObject("targetTrain").Value = train;
		// Drian's FSM reads the outcome as -1, 0 or 1 to pick its ending.
		drianVars.GetFsmInt("result").Value = outcome;
		camera.SendMessage("StartLookDrian");
		drian.SendMessage("StartMoveDrian");
		// The round waits up to 60 s for Drian's move to log its finish before stopping it and the
		// camera.
		Host.RunUntil(() => Debug.logged.Any(l => l.Value == "CoMoveDrian Finish"), 60f);
		drian.SendMessage("StopMoveDrian");
		camera.SendMessage("StopLookDrian");

		result.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmInt("missionTime").Value = target;
		result.SendMessage("SetMissionDistance");
		if (outcome == 0) {
			// The grade is (int)(|error| / range × 4). For an error of 0.3 and a range of 0.5 that
			// is (int)2.4 = 2; it can reach 4 only when the error equals the range.
			scene.SendMessage("LotDropTreasure", (int)(Mathf.Abs(error) / range * 4f));
			scene.SendMessage("AddDropTreasure");
			save.SendMessage("AddSuccessCount");
		} else {
			save.SendMessage("AddFailureCount");
		}
		save.SendMessage("AddPlayCountAuto");
		save.SendMessage("GetValues");
		scene.SendMessage("GetAnalyticsMissionID", "missionID");

		var saved = save.GetComponent<PlayMakerFSM>().FsmVariables;
		// A negative dropItem means nothing dropped.
		int drop = vars.GetFsmInt("dropItem").Value;
		Console.WriteLine("== GameScene round ==");
		Console.WriteLine("mission: " + vars.GetFsmString("missionID").Value + " (" + (EnemyType)vars.GetFsmInt("enemyType").Value + ", "
			+ target + " s +/- " + range + " s, target train " + train.name + ")");
		Console.WriteLine(string.Format("tap: {0:0.00} s -> {1}, drian stopped at x {2:0.0} (train at x {3:0.0})", tap,
			outcome == 0 ? "success" : outcome < 0 ? "fail (short)" : "fail (long)", drian.transform.position.x, train.transform.position.x));
		Console.WriteLine("drop: " + (drop < 0 ? "none" : ((DropItem)drop).ToString()));
		Console.WriteLine("counts: boot " + saved.GetFsmInt("bootCount").Value + ", play " + saved.GetFsmInt("playCount").Value
			+ ", success " + saved.GetFsmInt("successCount").Value + ", failure " + saved.GetFsmInt("failureCount").Value
			+ ", treasures " + SaveData.Instance.GetHoldTreasures().Count);
		// An exception logged anywhere in the run makes the result 1, even after a round that
		// completed.
		return Debug.logged.Any(l => l.Key == LogType.Exception) ? 1 : 0;
	}
}
