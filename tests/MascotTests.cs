/*
 * Checks the mascot's PlayerFSM while its PlayMaker FSM stays in the "Okome" state. In that state
 * the mascot plays Spine animations, sends SERIF events to the speech FSM, walks (shown by the
 * furafura bone's scale flag) and pops back in front of the Timer. The constructor builds the
 * camera, a trigger box named ScreenCollider, the Timer and the mascot. It then records each
 * started animation in played, seeds Random and sends StartMove. LeaveState switches the state
 * away and checks that everything stops and the mascot is back at start.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The mascot (PlayerFSM) while its FSM stays in one state.</summary>
public class MascotTests : World {
	PlayerFSM okome;
	PlayMakerFSM serif;
	readonly List<string> played = new List<string>();
	/// <summary>
	/// The start point lies inside the 1 by 1 ScreenCollider centred at (0, -1).
	/// </summary>
	static readonly Vector3 start = new Vector3(0.2f, -1, 0);

	public MascotTests() {
		Host.Build(() => {
			var cam = new GameObject("Camera") { tag = "MainCamera" };
			cam.AddComponent<Camera>();
			cam.transform.position = new Vector3(0, 0, -10);
			var screen = new GameObject("ScreenCollider").AddComponent<BoxCollider>();
			screen.isTrigger = true;
			screen.size = new Vector3(1, 1, 100);
			screen.transform.position = new Vector3(0, -1, 0);
			new GameObject("Timer").transform.position = new Vector3(0, 0, 5);
			serif = new GameObject("Serif").AddComponent<PlayMakerFSM>();
			var go = new GameObject("Okome");
			go.transform.position = start;
			go.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 0.1f);
			okome = go.AddComponent<PlayerFSM>();
			okome.fsm = go.AddComponent<PlayMakerFSM>();
			okome.fsm.ActiveStateName = "Okome";
			okome.fsm.FsmVariables.GetFsmGameObject("serif").Value = serif.gameObject;
			okome.skeleton = go.AddComponent<SkeletonAnimation>();
			okome.okomeFurafuraScale = new GameObject("Furafura").AddComponent<SkeletonUtilityBone>();
			okome.okomeFurafuraScale.transform.parent = go.transform;
			okome.rootBone = new GameObject("Root");
			okome.rootBone.transform.parent = go.transform;
			okome.rootBone.transform.localPosition = new Vector3(0.3f, 0, 0);
		});
		okome.skeleton.state.Start += (s, i) => played.Add(s.GetCurrent(i).Animation.Name);
		// A fixed seed makes the random choices, and so the run, the same every time.
		Random.seed = 5;
		Host.Frame();
		okome.gameObject.SendMessage("StartMove");
	}

	/// <summary>
	/// Leaving the state must freeze the mascot: over ten more seconds no animation or speech event
	/// is added, it stands at start and the walking flag is off. The counts are taken one frame
	/// after the switch, so anything the switch itself sets off is excluded.
	/// </summary>
	void LeaveState() {
		okome.fsm.ActiveStateName = "Next";
		Host.Frame();
		int count = played.Count + serif.Fsm.ReceivedEvents.Count;
		Host.RunSeconds(10f);
		Assert.Equal(count, played.Count + serif.Fsm.ReceivedEvents.Count);
		Assert.Equal(start, okome.transform.position);
		Assert.False(okome.okomeFurafuraScale.scale);
	}

	[Fact]
	public void TheMascotTalksWalksOffPopsBackAndStopsWithItsState() {
		bool walked = false;
		Vector3 popped = Vector3.zero;
		Assert.True(Host.RunUntil(() => {
			walked |= okome.okomeFurafuraScale.scale;
			if (played.LastOrDefault() == "okome_doup") { popped = okome.transform.position; }
			return played.Contains("okome/ready");
		}, 120f));
		Assert.True(walked);
		// Back at the camera's centre less the root bone, at the start height, just before the Timer.
		Assert.Equal(new Vector3(-0.3f, -1, 4.99f), popped);
		Assert.Subset(new HashSet<string> { "okome/up", "okome/up_look", "okome/up_not_look", "okome/down", "okome/down_look",
			"okome/down_not_look", "okome/look", "okome/walk", "okome_doup", "okome/ready" }, played.ToHashSet());
		Assert.Contains("okome/walk", played);
		Assert.NotEmpty(serif.Fsm.ReceivedEvents);
		Assert.All(serif.Fsm.ReceivedEvents, e => Assert.StartsWith("SERIF ", e));
		// A little over a second after "okome/ready", the mascot stands at start again.
		Host.RunSeconds(1.1f);
		Assert.Equal(start, okome.transform.position);
		LeaveState();
	}

	[Fact]
	public void LeavingTheStateMidWalkBringsTheMascotBack() {
		// Stops as soon as the mascot is walking and has left start, so the state is left in the
		// middle of a walk.
		Assert.True(Host.RunUntil(() => okome.okomeFurafuraScale.scale && okome.transform.position != start, 120f));
		LeaveState();
	}
}
