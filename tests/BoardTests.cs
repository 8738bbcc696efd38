/*
 * Drives the mission board and the result board through SendMessage, then reads which Spine
 * attachment each named slot holds, to check how a time and a time range are split into digit
 * images. The mission test also checks that the board takes its values from the unnamed
 * PlayMakerFSM, not the one renamed "Effect".
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The mission board's and the result board's digit attachments.</summary>
public class BoardTests : World {
	[Fact]
	public void TheMissionBoardShowsTimeAndRangeFromTheFsmNamedFsm() {
		SkeletonAnimation board = null;
		PlayMakerFSM fsm = null;
		Host.Build(() => {
			var go = new GameObject("Mission");
			// A decoy FSM holding 99, so a board that read the wrong FSM would show a different
			// time.
			PlayMakerFSM other = go.AddComponent<PlayMakerFSM>();
			other.FsmName = "Effect";
			other.FsmVariables.GetFsmInt("missionTime").Value = 99;
			fsm = go.AddComponent<PlayMakerFSM>();
			board = go.AddComponent<SkeletonAnimation>();
			go.AddComponent<MissionFSM>();
		});
		fsm.FsmVariables.GetFsmInt("missionTime").Value = 12;
		fsm.FsmVariables.GetFsmFloat("missionTimeRange").Value = 0.5f;
		board.gameObject.SendMessage("SetMissionSlot");
		// A time of 12 fills the small and big pairs with 1 and 2, and a range of 0.5 is written
		// across the three middle slots as 0, 5, 0.
		Assert.Equal(new Dictionary<string, string> {
			["small1"] = "small_1", ["small2"] = "small_2", ["big1"] = "big_1", ["big2"] = "big_2",
			["middle1"] = "middle_0", ["middle2"] = "middle_5", ["middle3"] = "middle_0" }, board.skeleton.attachments);

		fsm.FsmVariables.GetFsmInt("missionTime").Value = 7;
		fsm.FsmVariables.GetFsmFloat("missionTimeRange").Value = 1.25f;
		board.gameObject.SendMessage("SetMissionSlot");
		// A one-digit time of 7 leaves both tens slots null, and 1.25 fills the middle slots as 1,
		// 2, 5.
		Assert.Equal(new[] { null, "small_7", null, "big_7", "middle_1", "middle_2", "middle_5" },
			new[] { "small1", "small2", "big1", "big2", "middle1", "middle2", "middle3" }.Select(s => board.skeleton.attachments[s]));
	}

	[Fact]
	public void TheResultBoardShowsTheMissionTime() {
		var result = Make<ResultFSM>("Result", r => {
			r.fsm = r.gameObject.AddComponent<PlayMakerFSM>();
			r.skeleton = r.gameObject.AddComponent<SkeletonAnimation>();
		});
		result.fsm.FsmVariables.GetFsmInt("missionTime").Value = 15;
		result.gameObject.SendMessage("SetMissionDistance");
		// 15 splits into re_1 for the tens slot and re_5 for the ones slot, and at 4 the tens slot
		// is cleared.
		Assert.Equal("re_1", result.skeleton.skeleton.attachments["re_num1"]);
		Assert.Equal("re_5", result.skeleton.skeleton.attachments["re_num2"]);
		result.fsm.FsmVariables.GetFsmInt("missionTime").Value = 4;
		result.gameObject.SendMessage("SetMissionDistance");
		Assert.Null(result.skeleton.skeleton.attachments["re_num1"]);
		Assert.Equal("re_4", result.skeleton.skeleton.attachments["re_num2"]);
	}
}
