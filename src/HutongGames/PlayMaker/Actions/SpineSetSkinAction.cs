/*
 * Changes the skin of the target's Spine skeleton when the state is entered, then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	[Tooltip("")]
	[ActionCategory("Spine")]
	public class SpineSetSkinAction : FsmStateAction {

		[RequiredField]
		[CheckForComponent(typeof(SkeletonAnimation))]
		[Tooltip("")]
		public FsmOwnerDefault gameObject;

		[Tooltip("")]
		public FsmString skinName;
		[Tooltip("")]
		public string skinSelect;

		public override void Reset() {
			skinName = new FsmString(string.Empty);
			skinSelect = string.Empty;
		}

		public override void OnEnter() {
			var go = Fsm.GetOwnerDefaultTarget(gameObject);

			if (go != null) {
				var skeleton = go.GetComponent<SkeletonAnimation>();

				if (skeleton && skeleton.valid) {
					// skinName takes priority when it is non-empty. Otherwise skinSelect is used,
					// unless it is empty or "<None>", in which case the skin stays as it is.
					// Example: skinName "" and skinSelect "red" sets "red".
					if (skinName.Value != string.Empty) {
						skeleton.skeleton.SetSkin(skinName.Value);
					}
					else if (skinSelect != string.Empty && skinSelect != "<None>") {
						skeleton.skeleton.SetSkin(skinSelect);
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
