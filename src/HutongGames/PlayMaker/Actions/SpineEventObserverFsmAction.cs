/*
 * Watches the target's SkeletonAnimation and sends sendEvent to eventTarget whenever a Spine
 * animation-state callback passes two filters. The animation filter is an FsmString read on every
 * callback, so changing the variable while the state is active affects the next callback. The
 * event-name filter is a plain string, with fixed labels for start, end and complete. OnEnter
 * attaches four handlers and OnExit detaches them through the shared skeleton field. The action
 * finishes early only when the target or its skeleton is unusable.
 */
using Spine;
using System.Collections.Generic;
using UnityEngine;
using AnimationState = Spine.AnimationState;
using Event = Spine.Event;

namespace HutongGames.PlayMaker.Actions {
	[Tooltip("")]
	[ActionCategory("Spine")]
	public class SpineEventObserverFsmAction : FsmStateAction {

		[Tooltip("Where to send the event.")]
		public FsmEventTarget eventTarget;
		
		[Tooltip("The event to send. NOTE: Events must be marked Global to send between FSMs.")]
		[RequiredField]
		public FsmEvent sendEvent;
		
		[CheckForComponent(typeof(SkeletonAnimation))]
		[RequiredField]
		[Tooltip("")]
		public FsmOwnerDefault gameObject;
		
		[Tooltip("Stores to what animation name called event belogs.")]
		public FsmString animationName;
		[Tooltip("Stores what event name was called.")]
		public string eventName;

		public List<string> animations;
		public List<string> events;

		GameObject go;
		SkeletonAnimation skeleton;

		public override void Reset() {
			eventTarget = null;
			sendEvent = null;
			// A non-null FsmString is needed because the handlers read animationName.Value
			// directly.
			animationName = new FsmString();
			eventName = string.Empty;
			animations = null;
			events = null;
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

		void HandleEvent(AnimationState state, int trackIndex, Event e) {
			var c = true;
			// Example: with the variable holding "run" and eventName empty, every Spine event
			// during run on that track sends. Setting the variable to empty removes the animation
			// filter.
			if (animationName.Value != string.Empty && animationName.Value != state.GetCurrent(trackIndex).Animation.Name) { c = false; }
			if (eventName != string.Empty && eventName != e.Data.Name) { c = false; }
			if (c && sendEvent != null) Fsm.Event(eventTarget, sendEvent);
		}

		void HandleStart(AnimationState state, int trackIndex) {
			var c = true;
			if (animationName.Value != string.Empty && animationName.Value != state.GetCurrent(trackIndex).Animation.Name) { c = false; }
			if (eventName != string.Empty && eventName != "Animation Start") { c = false; }
			if (c && sendEvent != null) Fsm.Event(eventTarget, sendEvent);
		}

		void HandleEnd(AnimationState state, int trackIndex) {
			var c = true;
			if (animationName.Value != string.Empty && animationName.Value != state.GetCurrent(trackIndex).Animation.Name) { c = false; }
			if (eventName != string.Empty && eventName != "Animation End") { c = false; }
			if (c && sendEvent != null) Fsm.Event(eventTarget, sendEvent);
		}

		/// <summary>
		/// Spine's loop count is ignored, so each matching completion sends the event.
		/// </summary>
		void HandleComplete(AnimationState state, int trackIndex, int loopCount) {
			var c = true;
			if (animationName.Value != string.Empty && animationName.Value != state.GetCurrent(trackIndex).Animation.Name) { c = false; }
			if (eventName != string.Empty && eventName != "Animation Complete") { c = false; }
			if (c && sendEvent != null) Fsm.Event(eventTarget, sendEvent);
		}

		/// <summary>
		/// Undoes the subscriptions made in OnEnter.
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
