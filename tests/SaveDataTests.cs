/*
 * Drives the save store two ways: through SaveDataIF messages, which forward each action to the
 * SaveData singleton and copy its values into every PlayMakerFSM on the same object, and directly
 * through SaveData's properties. Restart resets the host and makes a fresh SaveData, so whatever
 * reads back the same afterwards was kept by the save file rather than by memory. State flattens
 * every value into one string so that whole snapshots can be compared.
 */
using System;
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

/// <summary>SaveData on the save file and SaveDataIF as the FSMs call it.</summary>
public class SaveDataTests : World {
	/// <summary>
	/// Two FSMs sit on the object so the GetValues check can show the values land in each one, not
	/// only in the first that GetComponent finds.
	/// </summary>
	static GameObject Scene() {
		GameObject go = null;
		Host.Build(() => {
			new GameObject("SaveData").AddComponent<SaveData>();
			go = new GameObject("SaveDataIF");
			go.AddComponent<PlayMakerFSM>();
			go.AddComponent<PlayMakerFSM>().FsmName = "Other";
			go.AddComponent<SaveDataIF>();
		});
		return go;
	}
	/// <summary>
	/// Gives the counts, then the three flags, the completion flag, and the held and known lists
	/// comma-joined; two empty lists leave the two trailing spaces seen in the empty snapshot.
	/// </summary>
	static string State(SaveData s) {
		return string.Join(" ", s.BootCount, s.PlayCount, s.SuccessCount, s.FailureCount, s.ItemGiri, s.Item5sec,
			s.Review, s.Incentive, s.NoticeOtherEnemy, s.IsCompleteTreasure(), string.Join(",", s.GetHoldTreasures()), string.Join(",", s.GetKnowTreasures()));
	}
	static SaveData Restart() {
		Host.Reset();
		return Make<SaveData>("SaveData");
	}

	[Fact]
	public void SaveDataIFRunsTheActionsAndWritesEveryFsmOnItsObject() {
		GameObject go = Scene();
		foreach (string action in new[] { "AddBootCount", "AddPlayCount", "AddPlayCount", "AddSuccessCount", "AddFailureCount",
			"DoneReview", "DoneIncentive", "ShowdNoticeOtherEnemy", "AddGirigiri", "Add5sec", "Add5sec", "GetValues" }) {
			go.SendMessage(action);
		}
		go.SendMessage("AddHoldTreasure", (int)DropItem.Item_03);
		go.SendMessage("AddKnowTreasure", (int)DropItem.Item_04);
		// Item_03 was added as held but only Item_04 as known, so holdTreasure ends true and
		// knowTreasure false.
		go.SendMessage("HoldTreasure", (int)DropItem.Item_03);
		go.SendMessage("KnowTreasure", (int)DropItem.Item_03);
		foreach (PlayMakerFSM fsm in go.GetComponents<PlayMakerFSM>()) {
			FsmVariables v = fsm.FsmVariables;
			Assert.Equal(new[] { 1, 2, 1, 1, 1, 2 }, new[] { "bootCount", "playCount", "successCount", "failureCount", "itemGiri", "item5sec" }.Select(n => v.GetFsmInt(n).Value));
			Assert.Equal(new[] { true, true, true, false, true, false },
				new[] { "review", "incentive", "noticeOtherEnemy", "isCompleteTreasure", "holdTreasure", "knowTreasure" }.Select(n => v.GetFsmBool(n).Value));
		}
		go.SendMessage("Reset");
		go.SendMessage("GetValues");
		Assert.Equal(0, go.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmInt("playCount").Value);
		Assert.False(go.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmBool("review").Value);
	}

	[Fact]
	public void EverythingSurvivesARestartAndResetClearsAll() {
		SaveData save = Make<SaveData>("SaveData");
		string empty = State(save);
		save.BootCount = 1; save.PlayCount = 2; save.SuccessCount = 3; save.FailureCount = 4; save.ItemGiri = 5; save.Item5sec = 6;
		save.Review = save.Incentive = save.NoticeOtherEnemy = true;
		// Adding every item in reverse puts Item_18 first in the held list; the repeated Item_01
		// on the next line is not appended again, as the snapshot's tail shows.
		foreach (DropItem item in Enum.GetValues(typeof(DropItem)).Cast<DropItem>().Reverse()) { save.AddHoldTreasure(item); }
		save.AddHoldTreasure(DropItem.Item_01);
		save.AddKnowTreasure(DropItem.Item_07);
		save.AddKnowTreasure(DropItem.Item_02);
		save.AddKnowTreasure(DropItem.Item_09);
		// The known list keeps the order of adding, so removing Item_02 leaves Item_07,Item_09.
		save.RemoveKnowTreasure(DropItem.Item_02);
		string full = State(save);
		Assert.Contains("True True True True Item_18,Item_17", full);
		Assert.EndsWith("Item_02,Item_01 Item_07,Item_09", full);

		save = Restart();
		Assert.Equal(full, State(save));
		save.RemoveHoldTreasure(DropItem.Item_10);
		Assert.False(save.IsCompleteTreasure());
		// The removal made before this restart is kept too.
		Assert.False(Restart().HoldTreasure(DropItem.Item_10));

		SaveData.Instance.Reset();
		Assert.Equal(empty, State(SaveData.Instance));
		Assert.Equal("0 0 0 0 0 0 False False False False  ", empty);
		Assert.Equal(empty, State(Restart()));
	}

	[Fact]
	public void ConsumeItemUsesGiriFirstAndAutoPlayCountSkipsWhileAnItemIsHeld() {
		GameObject go = Scene();
		SaveData.Instance.ItemGiri = 1;
		SaveData.Instance.Item5sec = 1;
		var seen = new System.Collections.Generic.List<string>();
		// With one of each item, round one skips the auto count and spends giri, round two skips
		// and spends 5sec, and round three counts with nothing held, giving 0 1 0, 0 0 0 and 0 0
		// 1.
		for (int i = 0; i < 3; i++) {
			go.SendMessage("AddPlayCountAuto");
			go.SendMessage("ConsumeItem");
			seen.Add(SaveData.Instance.ItemGiri + " " + SaveData.Instance.Item5sec + " " + SaveData.Instance.PlayCount);
		}
		go.SendMessage("AddPlayCountAuto");
		Assert.Equal(new[] { "0 1 0", "0 0 0", "0 0 1" }, seen);
		Assert.Equal(2, SaveData.Instance.PlayCount);
	}
}
