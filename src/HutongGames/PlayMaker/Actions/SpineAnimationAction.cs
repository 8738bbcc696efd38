/*
 * Runs one Spine animation command on the target's SkeletonAnimation when the state is entered,
 * then finishes. The animation name comes from a plain string field. Add queues the animation on a
 * track after what is already there. Set replaces the track's current animation, and Reset does
 * the same and then updates the skeleton with zero elapsed time. None leaves everything unchanged.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("Spine")]
	[Tooltip("")]
	public class SpineAnimationAction : FsmStateAction {

		[CheckForComponent(typeof(SkeletonAnimation))]
		[RequiredField]
		[Tooltip("")]
		public FsmOwnerDefault gameObject;

		[Tooltip("")]
		public AnimationCommand animationCommand;
		[Tooltip("")]
		public FsmString animationFsm;
		[Tooltip("")]
		public string animationName;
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
			animationFsm = new FsmString(string.Empty);
			animationName = string.Empty;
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
							// A delay set to None is passed as 0, so the queued animation gets no
							// extra wait.
							skeleton.state.AddAnimation(track.Value, animationName, loop.Value, delay.IsNone ? 0.0f : delay.Value);
							break;
						case AnimationCommand.Set: 
							skeleton.state.SetAnimation(track.Value, animationName, loop.Value); 
							break;
						case AnimationCommand.Reset:
							skeleton.state.SetAnimation(track.Value, animationName, loop.Value);
							// The zero-time update applies the newly set animation to the skeleton
							// at once, without advancing it.
							skeleton.Update(0);
							break;
					}
				}
				else {
					Debug.LogWarning("Not valid animation skeleton data!");
				}
			}

			Finish();
		}

	}
}
