/*
 * Runs one Spine animation command on the target's SkeletonAnimation when the state is entered,
 * reading the animation name from an FsmString so it can come from an FSM variable. Add queues the
 * animation on a track after what is already there. Set replaces the track's current animation,
 * and Reset replaces it and then updates the skeleton with zero elapsed time.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("Spine")]
	[Tooltip("")]
	public class SpineAnimationFsmAction : FsmStateAction {

		[Tooltip("")]
		[RequiredField]
		[CheckForComponent(typeof(SkeletonAnimation))]
		public FsmOwnerDefault gameObject;

		[Tooltip("")]
		public AnimationCommand animationCommand;
		[Tooltip("")]
		public FsmString animationName;
		[Tooltip("")]
		public FsmInt track;
		[RequiredField]
		[Tooltip("")]
		public FsmBool loop;
		[Tooltip("")]
		public FsmFloat delay;
		[Tooltip("")]
		public FsmFloat timeScale;
		GameObject go;
		SkeletonAnimation skeleton;

		public enum AnimationCommand {
			None,
			Add,
			Set,
			Reset
		}

		public override void Reset() {
			animationCommand = AnimationCommand.None;
			animationName = new FsmString();
			track = null;
			loop = null;
			delay = new FsmFloat { UseVariable = false, Value = 0.0f };
			timeScale = new FsmFloat { UseVariable = false, Value = 1.0f };
		}

		public override void OnEnter() {
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go != null) {
				skeleton = go.GetComponent<SkeletonAnimation>();
				if (skeleton && skeleton.valid) {
					switch (animationCommand) {
						case AnimationCommand.None:
							break;
						case AnimationCommand.Add:
							// If delay is left as None, it counts as 0.
							skeleton.state.AddAnimation(track.Value, animationName.Value, loop.Value, delay.IsNone ? 0.0f : delay.Value);
							break;
						case AnimationCommand.Set:
							skeleton.state.SetAnimation(track.Value, animationName.Value, loop.Value);
							break;
						case AnimationCommand.Reset:
							skeleton.state.SetAnimation(track.Value, animationName.Value, loop.Value);
							// The zero-time update applies the animation just set without moving
							// it forward in time.
							skeleton.Update(0);
							break;
					}
				}
				else {
					Debug.LogWarning("Not valid animation skeleton data!");
					Finish();
				}
			}
			else {
				Finish();
			}
			// Every path reaches this call, so the action completes during OnEnter.
			Finish();
		}

	}
}
