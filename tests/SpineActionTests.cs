/*
 * Each test builds a skeleton whose walk lasts one second with foot at 0 s and step at 0.5 s, plus
 * a half-second jump with no events, and puts a PlayMakerFSM on the same object. The Spine FSM
 * actions are entered as FSM states on that owner, animations advance with Host frames, and
 * results are read from the FSM's received events, its variables and track 0 of the animation
 * state. A second FSM, Target, only receives what the observer actions send.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

/// <summary>The Spine FSM actions on the owner's skeleton.</summary>
public class SpineActionTests : World {
	PlayMakerFSM fsm, target;
	SkeletonAnimation spine;
	List<string> Received { get { return fsm.Fsm.ReceivedEvents; } }
	/// <summary>
	/// A default owner option means the FSM's own object, here the skeleton's.
	/// </summary>
	static readonly FsmOwnerDefault owner = new FsmOwnerDefault();

	public SpineActionTests() {
		var data = ScriptableObject.CreateInstance<SkeletonDataAsset>().Add("walk", 1f, (0f, "foot"), (0.5f, "step")).Add("jump", 0.5f);
		spine = Make<SkeletonAnimation>("Spine", s => {
			s.skeletonDataAsset = data;
			fsm = s.gameObject.AddComponent<PlayMakerFSM>();
		});
		target = Make<PlayMakerFSM>("Target");
	}
	string Current { get { return spine.state.GetCurrent(0)?.Animation.Name; } }

	[Fact]
	public void AnAnimationSetByTheFsmSendsItsEventsBack() {
		var set = new SpineAnimationFsmAction { gameObject = owner, animationCommand = SpineAnimationFsmAction.AnimationCommand.Set, animationName = "walk", track = 0, loop = true };
		FsmString anim = fsm.FsmVariables.GetFsmString("anim"), name = fsm.FsmVariables.GetFsmString("event");
		FsmInt loops = fsm.FsmVariables.GetFsmInt("loops");
		var events = new SpineEventAction {
			gameObject = owner, animationName = anim, eventName = name, loopCount = loops,
			animationStart = new FsmEvent("START"), animationComplete = new FsmEvent("COMPLETE"), animationEnd = new FsmEvent("END"),
			events = new List<SpineEventAction.AnimEvent> { new SpineEventAction.AnimEvent { Key = "step", Value = new FsmEvent("STEP") } } };
		fsm.EnterState("Walk", events, set);
		// Set applies its animation and finishes at once, while the event action stays active and
		// has already reported the start.
		Assert.True(set.Finished);
		Assert.Equal(new[] { "START" }, Received);
		Host.RunSeconds(2.1f);
		// Only step is mapped, so foot sends nothing; each completed loop sends COMPLETE.
		Assert.Equal(new[] { "START", "STEP", "COMPLETE", "STEP", "COMPLETE" }, Received);
		Assert.Equal(("walk", "Animation Complete", 2), (anim.Value, name.Value, loops.Value));
		Host.Frames(30);
		Assert.Equal("step", name.Value);
		fsm.EnterState("Idle");
		Host.RunSeconds(2f);
		// The one further STEP came during the 30 frames; once the state is left, no more events
		// arrive.
		Assert.Equal(6, Received.Count);
	}

	[Fact]
	public void AddQueuesSetReplacesAndResetAppliesAtOnce() {
		SpineAnimationAction Action(SpineAnimationAction.AnimationCommand command, string name, float delay = 0f) {
			return new SpineAnimationAction { gameObject = owner, animationCommand = command, animationName = name, track = 0, loop = false, delay = delay };
		}
		fsm.EnterState("A", Action(SpineAnimationAction.AnimationCommand.Add, "jump"));
		fsm.EnterState("B", Action(SpineAnimationAction.AnimationCommand.Add, "walk"));
		// Add queues behind the current entry, so walk starts only when the half-second jump ends.
		Assert.Equal("jump", Current);
		Host.RunSeconds(0.6f);
		Assert.Equal("walk", Current);
		fsm.EnterState("C", Action(SpineAnimationAction.AnimationCommand.Set, "jump"));
		Assert.Equal("jump", Current);
		var heard = new List<string>();
		spine.state.Event += (s, i, e) => heard.Add(e.Data.Name);
		fsm.EnterState("D", Action(SpineAnimationAction.AnimationCommand.Set, "walk"));
		// Set replaces the entry without firing walk's time-zero foot event, while Reset below
		// applies it at once.
		Assert.Empty(heard);
		fsm.EnterState("E", Action(SpineAnimationAction.AnimationCommand.Reset, "walk"));
		Assert.Equal(new[] { "foot" }, heard);
		fsm.EnterState("F", Action(SpineAnimationAction.AnimationCommand.Add, "jump", 0.2f));
		Host.RunSeconds(0.25f);
		// With its 0.2 s delay the queued jump takes over by 0.25 s although walk lasts a second.
		Assert.Equal("jump", Current);

		spine.skeletonDataAsset = null;
		fsm.EnterState("G", Action(SpineAnimationAction.AnimationCommand.Set, "walk"));
		// Without skeleton data the action logs and leaves the current animation in place.
		Assert.Equal("jump", Current);
		Assert.Contains(Debug.logged, l => l.Value == "Not valid animation skeleton data!");
	}

	[Fact]
	public void TheConditionPassesOnlyWhatMatchesItsFilters() {
		SpineEventConditionAction Condition(string anim, string name, int? loops = null) {
			// Each condition sends an event named animation/event/loops, so the list below shows
			// which filters passed; an empty filter, and a loop count with UseVariable set, match
			// anything.
			return new SpineEventConditionAction { gameObject = owner, animationName = anim, eventName = name, conditionEvent = new FsmEvent(anim + "/" + name + "/" + loops),
				loopCount = loops == null ? new FsmInt { UseVariable = true } : loops.Value };
		}
		// The conditions are checked in the listed order for every event, so the catch-all reports
		// first each time, and the jump filter never passes while walk plays.
		fsm.EnterState("Watch", Condition("", ""), Condition("walk", "step"), Condition("jump", ""), Condition("", "Animation Start"),
			Condition("walk", "Animation Complete", 2), Condition("", "Animation End"));
		spine.state.SetAnimation(0, "walk", true);
		Host.RunSeconds(2.1f);
		spine.state.ClearTrack(0);
		// Start; foot, step, foot, complete 1; step, foot, complete 2; end.
		Assert.Equal(new[] { "//", "/Animation Start/", "//", "//", "walk/step/", "//", "//", "//", "walk/step/", "//", "//", "walk/Animation Complete/2", "//", "/Animation End/" }, Received);
	}

	[Fact]
	public void TheObserversSendToTheirTarget() {
		var to = new FsmEventTarget { target = FsmEventTarget.EventTarget.GameObject, gameObject = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = target.gameObject } };
		// The FsmString is read on every event, so changing its value below changes what the
		// observer lets through.
		FsmString filter = "jump";
		fsm.EnterState("Watch",
			new SpineEventObserverAction { gameObject = owner, eventTarget = to, sendEvent = new FsmEvent("STEP"), animationName = "walk", eventName = "step" },
			new SpineEventObserverFsmAction { gameObject = owner, eventTarget = to, sendEvent = new FsmEvent("DONE"), animationName = filter, eventName = "Animation Complete" });
		spine.state.SetAnimation(0, "walk", false);
		Host.RunSeconds(1.1f);
		filter.Value = "walk";
		spine.state.SetAnimation(0, "walk", false);
		Host.RunSeconds(1.1f);
		// Walk runs twice without looping: STEP is sent each time, DONE only the second time, once
		// the filter matches walk.
		Assert.Equal(new[] { "STEP", "STEP", "DONE" }, target.Fsm.ReceivedEvents);
		// Everything goes to the Target object and nothing to the skeleton's own FSM.
		Assert.Empty(Received);
	}

	[Fact]
	public void ResetRebuildsAndTheSkinComesFromTheStringOrTheChoice() {
		spine.state.SetAnimation(0, "walk", true);
		Spine.AnimationState old = spine.state;
		fsm.EnterState("Reset", new SpineResetAction { gameObject = owner });
		// Reset replaces the animation state with a new one that has nothing on track 0.
		Assert.NotSame(old, spine.state);
		Assert.Null(spine.state.GetCurrent(0));

		SpineSetSkinAction Skin(string name, string choice) { return new SpineSetSkinAction { gameObject = owner, skinName = name, skinSelect = choice }; }
		fsm.EnterState("Night", Skin("night", "daytime"));
		Assert.Equal("night", spine.skeleton.Skin.Name);
		fsm.EnterState("Day", Skin("", "daytime"));
		Assert.Equal("daytime", spine.skeleton.Skin.Name);
		fsm.EnterState("None", Skin("", "<None>"));
		// skinName wins when it is set; otherwise skinSelect is used, and <None> leaves the skin
		// as it was.
		Assert.Equal("daytime", spine.skeleton.Skin.Name);
	}
}
