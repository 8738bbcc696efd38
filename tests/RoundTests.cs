/*
 * Tests GameScene and Mission against a scene built like the round scene: a GameScene root at x
 * 100 with its PlayMakerFSM, Spine children for the timer, the loading screen and the origin
 * trains, and a train prefab. The tests send GameScene the messages its FSM would send, then read
 * the results from FSM variables and received events. The shared mission has three rules: held
 * count 0 (Jk, 7 or 12 s), 1 to 2 (Drunk, 3 s) and 9 (Cat, 10 s). Its randRuleMin and randRuleMax
 * of 1 and 2 serve counts that no rule covers. Load builds the scene and runs the loading until
 * LOAD FINISH, which most tests need first.
 */
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

/// <summary>The round's set-up and loading, the mission and its conditions, the treasure drop.</summary>
public class RoundTests : World {
	GameObject root, hidden;
	GameObject[] delayed;
	SkeletonAnimation loading;
	PlayMakerFSM fsm;
	Mission mission = ScriptableObject.CreateInstance<Mission>();
	FsmVariables Vars { get { return fsm.FsmVariables; } }
	SaveData Save { get { return SaveData.Instance; } }

	/// <summary>
	/// Every rule made here drops items 01 to 03 and gives each of its missions a 0.5 s range.
	/// </summary>
	static Rule NewRule(int min, int max, EnemyType type, params int[] times) {
		return new Rule {
			itemNumMin = min, itemNumMax = max, enemyType = type, dropItems = new[] { DropItem.Item_01, DropItem.Item_02, DropItem.Item_03 },
			missions = times.Select(t => new Rule.Mission { targetTime = t, targetTimeRange = 0.5f }).ToArray() };
	}

	public RoundTests() {
		mission.rules = new[] { NewRule(0, 0, EnemyType.Jk, 7, 12), NewRule(1, 2, EnemyType.Drunk, 3), NewRule(9, 9, EnemyType.Cat, 10) };
		mission.randRuleMin = 1;
		// Held counts outside every rule's range pick rule 1 or 2 at random, as the last tests
		// check with a count of 5.
		mission.randRuleMax = 2;
	}

	/// <summary>The round scene as its file holds it: the GameScene object with its FSM and Spine children.</summary>
	void Build() {
		Host.Build(() => {
			new GameObject("GlobalSetting").AddComponent<GlobalSetting>();
			new GameObject("SaveData").AddComponent<SaveData>();
			root = new GameObject("GameScene");
			root.transform.position = new Vector3(100, 0, 0);
			fsm = root.AddComponent<PlayMakerFSM>();
			GameScene scene = root.AddComponent<GameScene>();
			// Each child sits at y 1 under the root. The origin train's -20 sets the 20-unit
			// spacing of the trains added while loading.
			SkeletonAnimation Child(string name, float x) {
				var go = new GameObject(name);
				go.transform.parent = root.transform;
				go.transform.localPosition = new Vector3(x, 1, 0);
				return go.AddComponent<SkeletonAnimation>();
			}
			scene.fsm = fsm;
			scene.mission = mission;
			scene.gameCamera = new GameObject("GameCamera").AddComponent<Camera>();
			scene.timerAnimation = Child("Timer", 0);
			scene.nowLoading = loading = Child("NowLoading", 0);
			scene.trainOriginBefore = Child("TrainBefore", 0);
			scene.trainOrigin = Child("Train", -20);
			hidden = Child("Hidden", 0).gameObject;
			hidden.SetActive(false);
			// These three start inactive and are woken during loading, while NowLoading is hidden
			// at the end.
			delayed = new[] { scene.timerAnimation.gameObject, scene.trainOriginBefore.gameObject, scene.trainOrigin.gameObject };
			var prefab = new GameObject("Train");
			prefab.AddComponent<SkeletonAnimation>();
			scene.trainPrefab = Host.MakePrefab(prefab);
		});
	}

	void Load() {
		Build();
		Host.Frame();
		root.SendMessage("InitVariables");
		root.SendMessage("StartLoading");
		// Three seconds bound the loading, so the test fails instead of hanging if LOAD FINISH
		// never comes.
		Assert.True(Host.RunUntil(() => fsm.Fsm.ReceivedEvents.Contains("LOAD FINISH"), 3f));
	}

	[Fact]
	public void LoadingWakesTheSceneOneByOneAndAddsTheTrains() {
		Build();
		Assert.All(delayed, go => Assert.False(go.activeSelf));
		Assert.True(loading.gameObject.activeSelf);
		Host.Frame();
		Assert.Equal(30, Application.targetFrameRate);
		// Starting the scene sets 30 fps and keeps the screen from sleeping.
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);

		root.SendMessage("InitVariables");
		// InitVariables writes the enemy type constants (0, 1 and 2 for Jk, Drunk and Cat), the
		// camera and the okome train into the FSM.
		Assert.Equal(new[] { 0, 1, 2 }, new[] { "JK", "DRUNK", "CAT" }.Select(t => Vars.GetFsmInt("ENEMY_TYPE_" + t).Value));
		Assert.Equal("GameCamera", Vars.GetFsmGameObject("gameCamera").Value.name);
		Assert.Same(delayed[1], Vars.GetFsmGameObject("okomeTrain").Value);

		root.SendMessage("StartLoading");
		Assert.Equal("loading", loading.state.GetCurrent(0).Animation.Name);
		Host.RunSeconds(0.15f);
		// After 0.15 s only the timer is awake, so the three objects are activated one after
		// another, not all at once.
		Assert.Equal(new[] { true, false, false }, delayed.Select(go => go.activeSelf));
		Assert.True(Host.RunUntil(() => fsm.Fsm.ReceivedEvents.Contains("LOAD FINISH"), 3f));
		Assert.All(delayed, go => Assert.True(go.activeSelf));
		Assert.False(loading.gameObject.activeSelf || hidden.activeSelf);
		// GetFarDoorNum() is 3 (12 s): three more trains, 20 apart as the origin trains are.
		for (int i = 1; i <= 4; i++) {
			GameObject train = GameObject.Find("Train 0" + i);
			Assert.Equal(i < 4, train != null);
			if (train == null) { continue; }
			Assert.Same(root.transform, train.transform.parent);
			// Train i sits at x 80 - 20i, which is the origin train's world x of 80 (root 100 plus
			// local -20) less 20 per train. Its z is 0.0001 higher per train.
			Assert.Equal(new Vector3(80 - 20 * i, 1, i * 0.0001f), train.transform.position);
		}

		Host.RegisterScene("DebugScene", () => { });
		// The scene draws a DEBUG button, and clicking it loads DebugScene.
		GUI.Drawn debug = GUI.drawn.Single(d => d.text == "DEBUG");
		Input.SetMousePosition(debug.mousePosition);
		Input.ReleaseMouse(0);
		Host.Frame();
		Assert.Equal("DebugScene", Application.loadedLevelName);
	}

	[Fact]
	public void TheMissionComesFromTheRuleOfTheHeldCountAndGoesToTheFsm() {
		Load();
		root.SendMessage("UpdateMission");
		// Held count 0 selects rule 0, whose two missions are 7 and 12 s, and which one is picked
		// is random.
		int time = Vars.GetFsmInt("missionTime").Value;
		Assert.Contains(time, new[] { 7, 12 });
		Assert.Equal(0, Vars.GetFsmInt("enemyType").Value);
		// dropItem stays -1 until LotDropTreasure draws a treasure.
		Assert.Equal(-1, Vars.GetFsmInt("dropItem").Value);
		Assert.Equal(0.5f, Vars.GetFsmFloat("missionTimeRange").Value);
		// With no items held, shutterCloseTime starts at 1 and the range keeps the rule's 0.5.
		Assert.Equal(1f, Vars.GetFsmFloat("shutterCloseTime").Value);
		Assert.Equal("daytime", Vars.GetFsmString("skin").Value);
		Assert.Same(delayed[1], Vars.GetFsmGameObject("adTrain").Value);
		// Door 2 (7 s) is the first train made, door 3 (12 s) the second.
		root.SendMessage("SetTargetTrain");
		Assert.Equal(time == 7 ? "Train 01" : "Train 02", Vars.GetFsmGameObject("targetTrain").Value.name);
		// The message argument names the FSM string to fill. Missions are numbered from 1 across
		// all rules in order, so 7 s is 1 and 12 s is 2.
		root.SendMessage("GetAnalyticsMissionID", "id");
		Assert.Equal(time == 7 ? "Misson01" : "Misson02", Vars.GetFsmString("id").Value);
		root.SendMessage("FastFPS");
		Assert.Equal(60, Application.targetFrameRate);
		root.SendMessage("NormalFPS");
		Assert.Equal(30, Application.targetFrameRate);
	}

	[Fact]
	public void GiriComesBefore5SecAndRetryRestoresTheMission() {
		Load();
		Save.ItemGiri = 1;
		Save.Item5sec = 1;
		root.SendMessage("UpdateMission");
		int time = Vars.GetFsmInt("missionTime").Value;
		// With both items held, Giri takes precedence: the shutter closes one second before the
		// mission time, and the range stays at 0.5.
		root.SendMessage("AdjustMissionCondition");
		Assert.Equal(time - 1f, Vars.GetFsmFloat("shutterCloseTime").Value);
		Assert.Equal(0.5f, Vars.GetFsmFloat("missionTimeRange").Value);
		Save.ItemGiri = 0;
		// With only 5sec held, the shutter returns to 1 and the range widens to 1.
		root.SendMessage("AdjustMissionCondition");
		Assert.Equal(1f, Vars.GetFsmFloat("shutterCloseTime").Value);
		Assert.Equal(1f, Vars.GetFsmFloat("missionTimeRange").Value);
		// RetryMission puts back the rule's 0.5 range.
		root.SendMessage("RetryMission");
		Assert.Equal(0.5f, Vars.GetFsmFloat("missionTimeRange").Value);
		Save.Item5sec = 0;
		root.SendMessage("AdjustMissionCondition");
		Assert.Equal(0.5f, Vars.GetFsmFloat("missionTimeRange").Value);
	}

	[Fact]
	public void TheEffectIsSkippedOnlyWhenTheEnemyTypeRepeats() {
		Load();
		root.SendMessage("UpdateMission");
		root.SendMessage("IsSkipMissionEffect");
		// SavePrevMission stores the mission that the next IsSkipMissionEffect compares with. The
		// first check has nothing stored, and the second again draws Jk at held count 0, so only
		// the second skips.
		root.SendMessage("SavePrevMission");
		root.SendMessage("UpdateMission");
		root.SendMessage("IsSkipMissionEffect");
		root.SendMessage("SavePrevMission");
		// Holding Item_05 raises the held count to 1, which picks the Drunk rule, so the enemy
		// type changes, the effect plays, and the skin turns to night.
		Save.AddHoldTreasure(DropItem.Item_05);
		root.SendMessage("UpdateMission");
		root.SendMessage("IsSkipMissionEffect");
		Assert.Equal("night", Vars.GetFsmString("skin").Value);
		Assert.Equal(new[] { "MISSION EFFECT NOT SKIP", "MISSION EFFECT SKIP", "MISSION EFFECT NOT SKIP" },
			fsm.Fsm.ReceivedEvents.Where(e => e.StartsWith("MISSION")));
	}

	[Fact]
	public void ADropNotYetHeldIsLotAndSaved() {
		Load();
		Save.AddHoldTreasure(DropItem.Item_01);
		root.SendMessage("UpdateMission");
		// With Item_01 held, only 02 and 03 are left to draw. The seed fixes the draw, but the
		// test accepts either.
		Random.seed = 1;
		root.SendMessage("LotDropTreasure", 0);
		int drop = Vars.GetFsmInt("dropItem").Value;
		Assert.Contains((DropItem)drop, new[] { DropItem.Item_02, DropItem.Item_03 });
		root.SendMessage("AddDropTreasure");
		Assert.True(Save.HoldTreasure((DropItem)drop));
		Save.AddHoldTreasure(DropItem.Item_02);
		Save.AddHoldTreasure(DropItem.Item_03);
		root.SendMessage("LotDropTreasure", 0);
		// With all three drops held there is nothing left to draw, so dropItem is -1 and
		// AddDropTreasure adds nothing.
		Assert.Equal(-1, Vars.GetFsmInt("dropItem").Value);
		root.SendMessage("AddDropTreasure");
		Assert.Equal(3, Save.GetHoldTreasures().Count);
	}

	[Fact]
	public void TheRuleIsPickedByTheHeldCountElseAtRandomInItsRange() {
		// A held count inside a rule's min to max range selects that rule directly.
		Assert.Same(mission.rules[0], mission.GetRule(0));
		Assert.Same(mission.rules[1], mission.GetRule(2));
		Assert.Same(mission.rules[2], mission.GetRule(9));
		Random.seed = 3;
		// Count 5 falls between the rules, and over 50 draws only rules 1 and 2 appear.
		Assert.Equal(new[] { mission.rules[1], mission.rules[2] }, Enumerable.Range(0, 50).Select(_ => mission.GetRule(5)).Distinct().OrderBy(r => r.enemyType));
		// The farthest door is the one for the 12 s mission.
		Assert.Equal(3, mission.GetFarDoorNum());
		// Door numbers by target time: 0 and 4 give door 1, 5 gives door 2, and 14 gives door 3.
		Assert.Equal(new[] { 1, 1, 2, 3 }, new[] { 0, 4, 5, 14 }.Select(t => new Rule.Mission { targetTime = t }.DoorNum()));
		Assert.Equal(4, mission.GetMissionNo(mission.rules[2].missions[0]));
		// A mission that belongs to no rule gets 9999.
		Assert.Equal(9999, mission.GetMissionNo(new Rule.Mission()));
		mission.rules = new[] { NewRule(0, 0, EnemyType.Jk) };
		// With no missions in any rule, GetFarDoorNum returns -1.
		Assert.Equal(-1, mission.GetFarDoorNum());
	}

	[Fact]
	public void TheRankTableSetsTheDropRateUnderTheRuleRate() {
		Rule rule = NewRule(0, 0, EnemyType.Jk);
		Random.seed = 7;
		// The fraction of 4000 draws that yield an item when nothing is held yet.
		float Rate(int rank) { return Enumerable.Range(0, 4000).Count(_ => rule.LotDropItem(new DropItem[0], rank) != null) / 4000f; }
		// Expected rates for ranks -1 to 5, indexed by rank + 1. The 0.03 margin allows for
		// sampling spread.
		float[] table = { 1f, 1f, 0.85f, 0.6f, 0.3f, 0.15f, 0.15f };
		for (int rank = -1; rank <= 5; rank++) { Assert.InRange(Rate(rank), table[rank + 1] - 0.03f, table[rank + 1] + 0.03f); }
		rule.dropItemRate = 1f;
		Assert.Equal(1f, Rate(4));
		rule.dropItemRate = 0.5f;
		// A rule rate of 0.5 combines with rank 4's 0.15 as 0.5 + 0.5 × 0.15 = 0.575.
		Assert.InRange(Rate(4), 0.5f + 0.5f * 0.15f - 0.03f, 0.5f + 0.5f * 0.15f + 0.03f);
		// Passing every drop item as already held leaves nothing to draw.
		Assert.Null(rule.LotDropItem(rule.dropItems, 0));
	}
}
