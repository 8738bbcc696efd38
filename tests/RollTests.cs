using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The roll to the target train (DrianFSM).</summary>
public class RollTests : World {
	DrianFSM drian;
	readonly List<(float time, string name)> started = new List<(float, string)>();

	/// <summary>The drian 20 right of the target train; its rolling loop raises the given event half way.</summary>
	void Build(params (float, string)[] rollingEvents) {
		var data = ScriptableObject.CreateInstance<SkeletonDataAsset>()
			.Add("drian/rolling_start", 1.9f).Add("drian/rolling", 0.8f, rollingEvents);
		drian = Make<DrianFSM>("Drian", d => {
			d.transform.position = new Vector3(20, 1, 2);
			d.fsm = d.gameObject.AddComponent<PlayMakerFSM>();
			d.skeleton = d.gameObject.AddComponent<SkeletonAnimation>();
			d.skeleton.skeletonDataAsset = data;
			d.fsm.FsmVariables.GetFsmGameObject("targetTrain").Value = new GameObject("Train 01");
		});
		drian.skeleton.state.Start += (s, i) => started.Add((Time.time, s.GetCurrent(i).Animation.Name));
	}

	/// <summary>Runs one roll with the FSM's timer result to its end, then stops it as the FSM does.</summary>
	void Roll(int result) {
		started.Clear();
		drian.fsm.FsmVariables.GetFsmInt("result").Value = result;
		int finished = Debug.logged.Count(l => l.Value == "CoMoveDrian Finish");
		drian.gameObject.SendMessage("StartMoveDrian");
		Assert.True(Host.RunUntil(() => Debug.logged.Count(l => l.Value == "CoMoveDrian Finish") > finished, 15f));
		drian.gameObject.SendMessage("StopMoveDrian");
	}

	float WaitAfterRolling() {
		Roll(0);
		return started.Single(s => s.name == "drian/success").time - started.Single(s => s.name == "drian/rolling").time;
	}

	static object Handlers(Spine.AnimationState state, string name) {
		return typeof(Spine.AnimationState).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(state);
	}

	[Fact]
	public void TheDrianRollsOntoTheTrainAndLetsGoOfItsSkeleton() {
		Build((0.4f, "anim_join"));
		Roll(0);
		Assert.Equal(new[] { "drian/rolling_start", "drian/rolling", "drian/success" }, started.Select(s => s.name));
		Assert.Equal(0f, drian.transform.position.x, 0.1f);
		Assert.Null(Handlers(drian.skeleton.state, "Event"));
		Assert.Null(Handlers(drian.skeleton.state, "End"));
		Host.Frames(10);
		Assert.Equal(0f, drian.transform.position.x, 0.1f);
	}

	[Fact]
	public void TheResultPicksTheEndingAndTheStopHaltsTheRoll() {
		Build();
		Roll(1);
		Assert.Equal("drian/fail_long", started.Last().name);
		Assert.Equal(0f, drian.transform.position.x, 0.1f);
		Roll(-1);
		Assert.Equal("drian/fail_short", started.Last().name);
		// Rolled 10 in the start, to 7.2 in the loop, then on while waiting (1.2 s at 4.5 a second).
		Assert.Equal(7.2f - 5.4f, drian.transform.position.x, 0.3f);

		drian.gameObject.SendMessage("StartMoveDrian");
		Host.RunSeconds(0.5f);
		drian.gameObject.SendMessage("StopMoveDrian");
		float x = drian.transform.position.x;
		Assert.InRange(x, 17f, 18f);
		Host.RunSeconds(1f);
		Assert.Equal(x, drian.transform.position.x);
	}

	[Fact]
	public void AJoinEventCutsTheWaitShort() {
		Build();
		// No event: the loop (0.62 s to 7.2) and the whole wait (1.2 s).
		Assert.Equal(1.82f, WaitAfterRolling(), 0.05f);
		Build((0.4f, "anim_join"));
		Assert.Equal(1.2f, WaitAfterRolling(), 0.05f);
		Build((0.4f, "start_finish"));
		Assert.Equal(1.2f, WaitAfterRolling(), 0.05f);
		Build((0.4f, "other"));
		Assert.Equal(1.82f, WaitAfterRolling(), 0.05f);
	}
}
