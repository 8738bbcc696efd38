/*
 * Pins this object to a screen edge, corner or center. Start turns the chosen alignment into
 * viewport coordinates, and LateUpdate moves the object there through fitCamera or the main
 * camera. In one-shot mode it fits once, and again after each enable, focus change or pause.
 */
using UnityEngine;

public class FitScreen : MonoBehaviour {
	public enum FitX {
		Left, Center, Right,
	}
	public enum FitY {
		Top, Center, Bottom,
	}
	public FitX fitX = FitX.Center;
	public FitY fitY = FitY.Center;
	public bool isOneShot = true;
	public Camera fitCamera = null;

	Vector3 initPosition;
	bool done = false;
	float x;
	float y;

	void OnEnable() {
		done = false;
	}
	void OnApplicationFocus(bool focusStatus) {
		done = false;
	}
	void OnApplicationPause(bool pauseStatus) {
		done = false;
	}
	void Awake() {
		done = false;
	}

	void Start() {
		initPosition = transform.position;

		switch (fitX) {
		case FitX.Left:
			x = 0;
			break;
		case FitX.Right:
			x = 1;
			break;
		case FitX.Center:
			x = 0.5f;
			break;
		}

		switch (fitY) {
		case FitY.Top:
			y = 1;
			break;
		case FitY.Bottom:
			y = 0;
			break;
		case FitY.Center:
			y = 0.5f;
			break;
		}
	}
	void LateUpdate() {
		if (done && isOneShot) { return; }
		DoFit();
		done = true;
	}

	public void DoFit() {
		Camera camera = fitCamera;
		if (camera == null) { camera = Camera.main; }
		if (camera != null) {
			float z = initPosition.z;
			// The start z goes in as the viewport depth, which is the distance from the camera,
			// and the world z is then reset to it; Right and Top give viewport (1, 1).
			Vector3 pos = camera.ViewportToWorldPoint(new Vector3(x, y, z));
			pos = new Vector3(pos.x, pos.y, z);
			transform.position = pos;
		}
	}
}
