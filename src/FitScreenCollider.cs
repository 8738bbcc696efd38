/*
 * Sizes a box collider to the main camera's view, spanning from the near clip plane to the far
 * one. Start finds the collider, or adds one as a trigger. Fitting runs once, or every frame, and
 * re-runs after each enable, focus change or pause.
 */
using UnityEngine;

public class FitScreenCollider : MonoBehaviour {
	public BoxCollider boxCollider;
	public bool isOneShot = true;

	bool done = false;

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
		if (boxCollider == null) {
			boxCollider = GetComponent<BoxCollider>();
			if (boxCollider == null) {
				boxCollider = gameObject.AddComponent<BoxCollider>();
				boxCollider.isTrigger = true;
			}
		}
		DebugUtils.Assert(boxCollider != null);
	}
	void Update() {
		if (done && isOneShot) { return; }
		DoFit();
		done = true;
	}

	public void DoFit() {
		Camera camera = Camera.main;
		if (camera != null) {
			// Viewport points at depth zero lie on the camera's own plane, which spans the visible
			// area for an orthographic camera.
			Vector3 leftbottom = camera.ViewportToWorldPoint(new Vector3(0, 0, 0));
			Vector3 rightbottom = camera.ViewportToWorldPoint(new Vector3(1, 0, 0));
			Vector3 lefttop = camera.ViewportToWorldPoint(new Vector3(0, 1, 0));
			float width = Vector3.Distance(leftbottom, rightbottom);
			float height = Vector3.Distance(leftbottom, lefttop);
			float depth = camera.farClipPlane - camera.nearClipPlane;
			// With near 0.3 and far 1000, depth is 999.7 and the center sits at z 499.85 in this
			// object's local space.
			boxCollider.center = new Vector3(0, 0, depth / 2f);
			boxCollider.size = new Vector3(width, height, depth);
		}
	}
}
