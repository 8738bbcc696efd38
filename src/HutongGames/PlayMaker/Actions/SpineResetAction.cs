/*
 * Calls Reset on the target's SkeletonAnimation when the state is entered, logging a warning
 * instead if the component is missing or not valid, and always finishes at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	[Tooltip("")]
	[ActionCategory("Spine")]
	public class SpineResetAction : FsmStateAction {

		[CheckForComponent(typeof(SkeletonAnimation))]
		[RequiredField]
		[Tooltip("")]
		public FsmOwnerDefault gameObject;

		public override void Reset() {
		}

		public override void OnEnter() {
			var go = Fsm.GetOwnerDefaultTarget(gameObject);

			if (go != null) {
				var skeleton = go.GetComponent<SkeletonAnimation>();
				if (skeleton && skeleton.valid) skeleton.Reset();
				else Debug.LogWarning("Not valid animation skeleton data!");
			}
			Finish();
		}

	}
}
