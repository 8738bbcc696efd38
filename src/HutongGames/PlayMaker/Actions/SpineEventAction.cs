/*
 * Forwards Spine animation-state callbacks from the target's SkeletonAnimation into this FSM while
 * the state is active. OnEnter subscribes four handlers to the skeleton's AnimationState, and
 * OnExit removes the same four through the shared skeleton field. Each handler stores the
 * animation now playing on the callback's track, plus a label or event name, into optional
 * variables and then sends an FSM event. For custom Spine events, the events list is searched by
 * name.
 */
using Spine;
using System.Collections.Generic;
using UnityEngine;
using AnimationState = Spine.AnimationState;
using Event = Spine.Event;

namespace HutongGames.PlayMaker.Actions {
	[Tooltip("")]
	[ActionCategory("Spine")]
	public class SpineEventAction : FsmStateAction {

		[RequiredField]
		[Tooltip("")]
		[CheckForComponent(typeof(SkeletonAnimation))]
		public FsmOwnerDefault gameObject;

		[Tooltip("Stores to what animation name called event belogs.")]
		[UIHint(UIHint.Variable)]
		public FsmString animationName;
		[Tooltip("Stores what event name was called.")]
		[UIHint(UIHint.Variable)]
		public FsmString eventName;
		[Tooltip("Stores loops count.")]
		[UIHint(UIHint.Variable)]
		public FsmInt loopCount;

		[Tooltip("")]
		public FsmEvent animationStart;
		[Tooltip("")]
		public FsmEvent animationEnd;
		[Tooltip("")]
		public FsmEvent animationComplete;

		
		[HideInInspector]
		[CompoundArray("Float Switches", "Less Than", "Send Event")]
		public FsmString[] spineEventName;
		public FsmEvent[] sendEventName;

		public List<AnimEvent> events;

		GameObject go;
		SkeletonAnimation skeleton;

		/// <summary>
		/// Pairs a Spine event name (Key) with the FSM event (Value) to send when a Spine event of
		/// that name fires.
		/// </summary>
		[System.Serializable]
		public class AnimEvent {
			public FsmEvent Value;
			public FsmString Key = new FsmString();
		}

		public override void Reset() {
			animationName = null;
			eventName = null;
			loopCount = null;

			animationStart = null;
			animationEnd = null;
			animationComplete = null;

			events = null;

			spineEventName = null;
			sendEventName = null;
		}

		public override void OnEnter() {
			var go = Fsm.GetOwnerDefaultTarget(gameObject);

			if (go != null) {
				skeleton = go.GetComponent<SkeletonAnimation>();

				// On success Finish is not called, so the action keeps running and listening until
				// the state exits.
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
		/// Every list entry whose Key equals e.Data.Name sends its event, in list order. Two
		/// entries with the same key therefore both fire.
		/// </summary>
		void HandleEvent(AnimationState state, int trackIndex, Event e) {
			if (animationName != null) animationName.Value = state.GetCurrent(trackIndex).Animation.Name;
			if (eventName != null) eventName.Value = e.Data.Name;

			foreach (var obj in events) {
				if (obj.Value != null && obj.Key.Value == e.Data.Name) {
					Fsm.Event(obj.Value);
				}
			}
		}

		/// <summary>
		/// The fixed label lets one eventName variable tell built-in callbacks apart from custom
		/// Spine event names.
		/// </summary>
		void HandleStart(AnimationState state, int trackIndex) {
			if (animationName != null) animationName.Value = state.GetCurrent(trackIndex).Animation.Name;
			if (eventName != null) eventName.Value = "Animation Start";
			if (animationStart != null) Fsm.Event(animationStart);
		}

		void HandleEnd(AnimationState state, int trackIndex) {
			if (animationName != null) animationName.Value = state.GetCurrent(trackIndex).Animation.Name;
			if (eventName != null) eventName.Value = "Animation End";
			if (animationEnd != null) Fsm.Event(animationEnd);
		}

		/// <summary>
		/// The parameter hides the field, hence this.loopCount. The count is stored before
		/// animationComplete is sent, so transitions already see it.
		/// </summary>
		void HandleComplete(AnimationState state, int trackIndex, int loopCount) {
			if (animationName != null) animationName.Value = state.GetCurrent(trackIndex).Animation.Name;
			if (eventName != null) eventName.Value = "Animation Complete";
			if (this.loopCount != null) this.loopCount.Value = loopCount;
			if (animationComplete != null) Fsm.Event(animationComplete);
		}

		/// <summary>
		/// Detaches what OnEnter attached. Without this, the AnimationState would keep calling
		/// these handlers after the state is left.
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
