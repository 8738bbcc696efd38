/*
 * Sends sendEvent to eventTarget whenever a Spine animation-state callback from the target's
 * SkeletonAnimation passes two plain-string filters. An empty animationName or eventName accepts
 * anything. Built-in callbacks are matched by the labels "Animation Start", "Animation End" and
 * "Animation Complete". OnEnter attaches four handlers, and the action stays unfinished so it
 * keeps listening until OnExit detaches them.
 */
using Spine;
using System.Collections.Generic;
using UnityEngine;
using AnimationState = Spine.AnimationState;
using Event = Spine.Event;

namespace HutongGames.PlayMaker.Actions {
	[Tooltip("")]
	[ActionCategory("Spine")]
	public class SpineEventObserverAction : FsmStateAction {

		[Tooltip("Where to send the event.")]
		public FsmEventTarget eventTarget;

		[RequiredField]
		[Tooltip("The event to send. NOTE: Events must be marked Global to send between FSMs.")]
		public FsmEvent sendEvent;

		/// <summary>
		/// This is the source of the Spine callbacks, while eventTarget only decides where
		/// sendEvent is delivered.
		/// </summary>
		[CheckForComponent(typeof(SkeletonAnimation))]
		[Tooltip("")]
		[RequiredField]
		public FsmOwnerDefault gameObject;

		[Tooltip("Stores to what animation name called event belogs.")]
		public string animationName;
		[Tooltip("Stores what event name was called.")]
		public string eventName;

		public List<string> animations;
		public List<string> events;

		GameObject go;
		SkeletonAnimation skeleton;

		public override void Reset() {
			eventTarget = null;
			sendEvent = null;
			animationName = string.Empty;
			eventName = string.Empty;
			animations = null;
			events = null;
		}

		public override void OnEnter() {
			var go = Fsm.GetOwnerDefaultTarget(gameObject);

			if (go != null) {
				skeleton = go.GetComponent<SkeletonAnimation>();

				// Finish runs only on failure, so a valid skeleton keeps the action alive for the
				// whole state.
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
			// Example: animationName "attack" with eventName "hit" sends only for a "hit" event
			// fired while attack is current on that track.
			if (animationName != string.Empty && animationName != state.GetCurrent(trackIndex).Animation.Name) { c = false; }
			if (eventName != string.Empty && eventName != e.Data.Name) { c = false; }
			if (c && sendEvent != null) Fsm.Event(eventTarget, sendEvent);
		}

		void HandleStart(AnimationState state, int trackIndex) {
			var c = true;
			if (animationName != string.Empty && animationName != state.GetCurrent(trackIndex).Animation.Name) { c = false; }
			if (eventName != string.Empty && eventName != "Animation Start") { c = false; }
			if (c && sendEvent != null) Fsm.Event(eventTarget, sendEvent);
		}

		void HandleEnd(AnimationState state, int trackIndex) {
			var c = true;
			if (animationName != string.Empty && animationName != state.GetCurrent(trackIndex).Animation.Name) { c = false; }
			if (eventName != string.Empty && eventName != "Animation End") { c = false; }
			if (c && sendEvent != null) Fsm.Event(eventTarget, sendEvent);
		}

		/// <summary>
		/// The loopCount argument is not checked, so every matching completion sends the event.
		/// </summary>
		void HandleComplete(AnimationState state, int trackIndex, int loopCount) {
			var c = true;
			if (animationName != string.Empty && animationName != state.GetCurrent(trackIndex).Animation.Name) { c = false; }
			if (eventName != string.Empty && eventName != "Animation Complete") { c = false; }
			if (c && sendEvent != null) Fsm.Event(eventTarget, sendEvent);
		}

		/// <summary>
		/// Detaches the handlers so callbacks stop reaching this action once the state is left.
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
