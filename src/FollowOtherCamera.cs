/*
 * Makes the camera on this object mirror another camera each LateUpdate. Position, rotation,
 * projection, clip planes and viewport rect each have their own flag.
 */
using UnityEngine;

public class FollowOtherCamera : MonoBehaviour {
	public Camera targetCamera = null;
	public bool followPosition = true;
	public bool followRotation = true;
	public bool followProjection = true;
	public bool followClipping = true;
	public bool followViewport = true;

	private Camera selfCamera;

	void Start() {
		selfCamera = GetComponent<Camera>();
		DebugUtils.Assert(selfCamera != null);
	}
	void LateUpdate() {
		// The source camera is chosen anew every frame, so with no target set it follows whatever
		// Camera.main is at that moment.
		Camera camera = targetCamera;
		if (targetCamera == null) {
			camera = Camera.main;
		}
		if (followPosition) {
			selfCamera.transform.position = camera.transform.position;
		}
		if (followRotation) {
			selfCamera.transform.rotation = camera.transform.rotation;
		}
		if (followProjection) {
			// Orthographic size and field of view are both copied in either mode, so both stay
			// matched if the mode later changes.
			selfCamera.orthographic = camera.orthographic;
			selfCamera.orthographicSize = camera.orthographicSize;
			selfCamera.fieldOfView = camera.fieldOfView;
		}
		if (followClipping) {
			selfCamera.farClipPlane = camera.farClipPlane;
			selfCamera.nearClipPlane = camera.nearClipPlane;
		}
		if (followViewport) {
			selfCamera.rect = camera.rect;
		}
	}
}
