/*
 * Tests the debug screen by registering a scene that builds the objects it needs, loading it, and
 * clicking immediate-mode GUI controls found in GUI.drawn at their recorded mouse positions. Open
 * fixes the mission to one rule covering held counts 0 to 18 that drops only Item_03, so every
 * success yields a known treasure. Labels joins each drawn label containing a colon, which is how
 * the counters are read back after the clicks.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The debug screen, clicked through its GUI.</summary>
public class DebugSceneTests : World {
	/// <summary>The debug scene with the kept objects as the game has them; a success always drops Item_03.</summary>
	static void Open() {
		Host.RegisterScene("DebugScene", () => {
			new GameObject("GlobalSetting").AddComponent<GlobalSetting>();
			new GameObject("SaveData").AddComponent<SaveData>();
			var ad = new GameObject("AdManager");
			ad.AddComponent<AdManager>();
			AdSoltatro soltatro = ad.AddComponent<AdSoltatro>();
			soltatro.adSoltatroRoot = new GameObject("AdSoltatro");
			soltatro.adSoltatroRoot.transform.parent = ad.transform;
			soltatro.buttons = Enumerable.Range(1, 4).Select(i => new GameObject("Button" + i, typeof(Image))).ToArray();
			foreach (GameObject b in soltatro.buttons) { b.transform.parent = soltatro.adSoltatroRoot.transform; }
			var mission = ScriptableObject.CreateInstance<Mission>();
			mission.rules = new[] { new Rule { itemNumMin = 0, itemNumMax = 18, dropItems = new[] { DropItem.Item_03 } } };
			new GameObject("DebugScene").AddComponent<DebugScene>().mission = mission;
		});
		Application.LoadLevel("DebugScene");
		Host.Frame();
	}
	static void Click(string text) {
		// The first drawn control with exactly this text is used, so of two controls with the same
		// text only the first can be hit. A mouse release there, followed by a frame, registers
		// the click.
		Input.SetMousePosition(GUI.drawn.First(d => d.text == text).mousePosition);
		Input.ReleaseMouse(0);
		Host.Frame();
	}
	static string Labels() {
		return string.Join("|", GUI.drawn.Where(d => d.control == "Label" && d.text.Contains(':')).Select(d => d.text));
	}

	[Fact]
	public void ButtonsCountResetAndLoadTheScenes() {
		Open();
		Click("Mission Success");
		Click("Mission Success");
		Click("Mission Failure");
		// Two successes and one failure make three plays, and both successes drop the same
		// Item_03, so the treasure count stays at 1.
		Assert.Equal("Boot Count: 0|Play Count: 3|Success Count: 2|Failure Count: 1|Treasure Count: 1|Item Giri: 0|Item 5sec: 0", Labels());
		Assert.True(SaveData.Instance.HoldTreasure(DropItem.Item_03));
		Click("SaveData Reset");
		Assert.Equal("Boot Count: 0|Play Count: 0|Success Count: 0|Failure Count: 0|Treasure Count: 0|Item Giri: 0|Item 5sec: 0", Labels());
		// Each scene button is clicked from a freshly loaded DebugScene, because the previous
		// click has left it. The button text is the scene name with a space before "Scene".
		foreach (string scene in new[] { "LogoScene", "TitleScene", "GameScene" }) {
			Host.RegisterScene(scene, () => { });
			Application.LoadLevel("DebugScene");
			Host.Frame();
			Click(scene.Replace("Scene", " Scene"));
			Assert.Equal(scene, Application.loadedLevelName);
		}
		// No warning or error may have been logged along the way.
		Assert.DoesNotContain(Debug.logged, l => l.Key != LogType.Log);
	}

	[Fact]
	public void TogglesFlipTheFlagsAndAddAndRemoveTreasures() {
		Open();
		// One click turns each toggle on, and a second click on the same toggle turns it off
		// again.
		foreach (string toggle in new[] { "Done Review", "Done Incentive", "Notice Other Enemy", "Item_01", "Item_12", "Item_13", "Item_15", "Item_16", "Item_18" }) {
			Click(toggle);
		}
		SaveData save = SaveData.Instance;
		Assert.True(save.Review && save.Incentive && save.NoticeOtherEnemy);
		Assert.Equal("Item_01 Item_12 Item_13 Item_15 Item_16 Item_18", string.Join(" ", save.GetHoldTreasures()));
		Click("Done Incentive");
		Click("Item_15");
		Click("Item_01");
		Assert.True(save.Review && !save.Incentive && save.NoticeOtherEnemy);
		Assert.Equal("Item_12 Item_13 Item_16 Item_18", string.Join(" ", save.GetHoldTreasures()));
		Host.Frame();
		// After a further frame redraws the GUI there are 18 item toggles, and only the four still
		// held are on.
		Assert.Equal(18, GUI.drawn.Count(d => d.control == "Toggle" && d.text.StartsWith("Item_")));
		Assert.Equal(4, GUI.drawn.Count(d => d.control == "Toggle" && d.value && d.text.StartsWith("Item_")));
	}
}
