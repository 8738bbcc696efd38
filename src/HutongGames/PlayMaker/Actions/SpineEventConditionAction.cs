/*
 * Sends conditionEvent to this FSM when a Spine animation-state callback from the target's
 * SkeletonAnimation passes optional filters. OnEnter attaches four handlers and OnExit detaches
 * them, so matching only happens while the state is active. Each handler starts from a match and
 * rejects it in two cases: a non-empty animationName differs from the animation on the callback's
 * track, or a non-empty eventName differs from the Spine event name or the built-in label. An
 * empty filter accepts anything.
 */
using Spine;
using System.Collections.Generic;
using UnityEngine;
using AnimationState = Spine.AnimationState;
using Event = Spine.Event;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("Spine")]
	[Tooltip("")]
	public class SpineEventConditionAction : FsmStateAction {

		[Tooltip("")]
		[RequiredField]
		[CheckForComponent(typeof(SkeletonAnimation))]
		public FsmOwnerDefault gameObject;

		[Tooltip("Stores to what animation name called event belogs.")]
		public string animationName;
		[Tooltip("Stores what event name was called.")]
		public string eventName;
		[Tooltip("Stores loops count.")]
		public FsmInt loopCount;

		[Tooltip("Stores loops count.")]
		public FsmEvent conditionEvent;

		public List<string> animations;
		public List<string> events;

		GameObject go;
		SkeletonAnimation skeleton;

		public override void Reset() {
			animationName = string.Empty;
			eventName = string.Empty;
			// Created as a variable reference with value 1. HandleComplete skips the loop check
			// while this is None.
			loopCount = new FsmInt { UseVariable = true, Value = 1 };

			animations = null;
			events = null;

			conditionEvent = null;
		}

		public override void OnEnter() {
			var go = Fsm.GetOwnerDefaultTarget(gameObject);

			if (go != null) {
				skeleton = go.GetComponent<SkeletonAnimation>();

				if (skeleton && skeleton.valid) {
					skeleton.state.Start += HandleStart;
					skeleton.state.End += HandleEnd;
					skeleton.state.Complete += HandleComplete;
					skeleton.state.Event += HandleEvent;
				}
				else {
					Debug.LogWarning("Not valid animation skeleton data!");
					Finish();
				}
			}
			else {
				Finish();
			}
		}

        /// <summary>
        /// Example: animationName "" and eventName "step" fire on any "step" event on any track.
        /// Setting animationName to "walk" limits this to steps while walk is current.
        /// </summary>
        void HandleEvent(AnimationState state, int trackIndex, Event e) {
			var c = true;
			if (animationName != string.Empty && animationName != state.GetCurrent(trackIndex).Animation.Name) { c = false; }
			if (eventName != string.Empty && eventName != e.Data.Name) { c = false; }
			if (c && conditionEvent != null) Fsm.Event(conditionEvent);
		}

		void HandleStart(AnimationState state, int trackIndex) {
			var c = true;
			if (animationName != string.Empty && animationName != state.GetCurrent(trackIndex).Animation.Name) { c = false; }
			// Setting eventName to "Animation Start" lets this handler pass, while the
			// custom-event handler rejects everything not named exactly that.
			if (eventName != string.Empty && eventName != "Animation Start") { c = false; }
			if (c && conditionEvent != null) Fsm.Event(conditionEvent);
		}

		void HandleEnd(AnimationState state, int trackIndex) {
			var c = true;
			if (animationName != string.Empty && animationName != state.GetCurrent(trackIndex).Animation.Name) { c = false; }
			if (eventName != string.Empty && eventName != "Animation End") { c = false; }
			if (c && conditionEvent != null) Fsm.Event(conditionEvent);
		}

		void HandleComplete(AnimationState state, int trackIndex, int loopCount) {
			var c = true;
			// Example: loopCount 3 fires only when Spine reports a completion count of 3.
			if (!this.loopCount.IsNone && loopCount != this.loopCount.Value) { c = false; }
			if (animationName != string.Empty && animationName != state.GetCurrent(trackIndex).Animation.Name) { c = false; }
			if (eventName != string.Empty && eventName != "Animation Complete") { c = false; }
			if (c && conditionEvent != null) Fsm.Event(conditionEvent);
		}

		/// <summary>
		/// Removes the four handlers added in OnEnter. If OnEnter found no valid skeleton, this
		/// check fails and nothing is removed.
		/// </summary>
		public override void OnExit() {
			if (skeleton && skeleton.valid) {
				skeleton.state.Start -= HandleStart;
				skeleton.state.End -= HandleEnd;
				skeleton.state.Complete -= HandleComplete;
				skeleton.state.Event -= HandleEvent;
			}
		}

	}
}
