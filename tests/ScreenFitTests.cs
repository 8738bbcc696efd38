/*
 * Builds scenes under an orthographic main camera and checks, after a frame, where FitScreen pins
 * objects against a camera's view edges, how FitScreenCollider sizes a trigger box to the view
 * volume, and that FollowGameObject, FollowOtherCamera and ChangeLayer copy transform, camera
 * settings and layer. The second test changes the view after the first fit to show that one-shot
 * fits rerun only on focus, unpause or re-enable, while a fit with isOneShot off tracks every
 * frame. The last test covers where ChangeLayer takes its layer from when no target is set.
 */
using UnityEngine;
using Xunit;
using static FitScreen;

/// <summary>FitScreen, FitScreenCollider, FollowGameObject, FollowOtherCamera, ChangeLayer.</summary>
public class ScreenFitTests : World {
	Camera main;

	/// <summary>Orthographic, 5 high, at (1, 2, -10), clipping 1..101; the screen's aspect is 1.775.</summary>
	void MakeMainCamera() {
		main = Add<Camera>("Main Camera", new Vector3(1, 2, -10));
		main.tag = "MainCamera";
		main.nearClipPlane = 1;
		main.farClipPlane = 101;
	}
	static T Add<T>(string name, Vector3 position) where T : Component {
		var go = new GameObject(name);
		go.transform.position = position;
		return go.AddComponent<T>();
	}
	/// <summary>
	/// Only x and y are fitted; the z given here is kept, as each asserted position shows.
	/// </summary>
	static FitScreen Fit(float z, FitX x, FitY y) {
		FitScreen fit = Add<FitScreen>("Fit", new Vector3(0, 0, z));
		fit.fitX = x;
		fit.fitY = y;
		return fit;
	}

	[Fact]
	public void ObjectsFitTheScreenFollowAndTakeTheLayer() {
		FitScreen corner = null, edge = null, centre = null;
		Transform leader = null, follower = null;
		Camera ui = null;
		GameObject effect = null;
		Host.Build(() => {
			MakeMainCamera();
			main.gameObject.AddComponent<FitScreenCollider>();
			corner = Fit(10, FitX.Left, FitY.Top);
			edge = Fit(3, FitX.Right, FitY.Bottom);
			edge.fitCamera = Add<Camera>("Sub", Vector3.zero);
			edge.fitCamera.orthographicSize = 2;
			centre = Fit(4, FitX.Center, FitY.Center);
			leader = new GameObject("Leader").transform;
			leader.position = new Vector3(3, 4, 5);
			leader.rotation = Quaternion.Euler(0, 0, 30);
			leader.localScale = new Vector3(2, 2, 2);
			follower = Add<FollowGameObject>("Follower", Vector3.zero).transform;
			follower.GetComponent<FollowGameObject>().targetGameObjectName = "Leader";
			ui = Add<Camera>("UI Camera", Vector3.zero);
			ui.orthographic = false;
			ui.rect = new Rect(0.5f, 0.5f, 0.5f, 0.5f);
			ui.gameObject.AddComponent<FollowOtherCamera>();
			effect = Add<ChangeLayer>("Effect", Vector3.zero).gameObject;
			effect.GetComponent<ChangeLayer>().targetLayer = new GameObject("UI Root") { layer = 5 }.transform;
			new GameObject("Child").transform.parent = effect.transform;
			new GameObject("Grandchild").transform.parent = effect.transform.GetChild(0);
		});
		Host.Frame();
		// Half the width is 5 × 1.775 = 8.875, so the left edge is 1 − 8.875 = −7.875 and the top
		// is 2 + 5 = 7.
		Assert.Equal(new Vector3(-7.875f, 7, 10), corner.transform.position);
		// Fitted to the Sub camera at the origin with size 2: right is 2 × 1.775 = 3.55 and bottom
		// is −2.
		Assert.Equal(new Vector3(3.55f, -2, 3), edge.transform.position);
		Assert.Equal(new Vector3(1, 2, 4), centre.transform.position);
		BoxCollider box = main.GetComponent<BoxCollider>();
		Assert.True(box.isTrigger);
		// Width 2 × 8.875, height 2 × 5, depth far − near = 100, centred halfway along that depth.
		Assert.Equal((new Vector3(17.75f, 10, 100), new Vector3(0, 0, 50)), (box.size, box.center));
		Assert.Equal((leader.position, leader.rotation, leader.localScale), (follower.position, follower.rotation, follower.localScale));
		// The UI camera was built perspective with its own rect and ends as a copy of the main
		// camera.
		Assert.Equal((main.transform.position, true, 5f, 60f), (ui.transform.position, ui.orthographic, ui.orthographicSize, ui.fieldOfView));
		Assert.Equal((1f, 101f, main.rect), (ui.nearClipPlane, ui.farClipPlane, ui.rect));
		Assert.All(Utils.EnumGameObject(effect), go => Assert.Equal(5, go.layer));
	}

	[Fact]
	public void OneShotFitsAreRedoneAfterFocusPauseOrEnableOnly() {
		FitScreen once = null, always = null;
		FitScreenCollider fit = null;
		BoxCollider box = null;
		Host.Build(() => {
			MakeMainCamera();
			box = main.gameObject.AddComponent<BoxCollider>();
			fit = main.gameObject.AddComponent<FitScreenCollider>();
			once = Fit(0, FitX.Right, FitY.Top);
			always = Fit(0, FitX.Right, FitY.Top);
			always.isOneShot = false;
		});
		Host.Frame();
		Assert.Same(box, fit.boxCollider);
		// An existing BoxCollider is reused rather than a second one added, and it is not made a
		// trigger.
		Assert.Single(main.GetComponents<BoxCollider>());
		Assert.False(box.isTrigger);
		foreach (System.Action redo in new System.Action[] {
			() => Host.SendToAll("OnApplicationFocus", true),
			() => Host.SendToAll("OnApplicationPause", false),
			() => { once.enabled = fit.enabled = false; once.enabled = fit.enabled = true; } }) {
			main.orthographicSize += 1;
			Host.Frame();
			// Right edge after the size grows, e.g. at size 6: 1 + 6 × 1.775 = 11.65.
			float right = 1 + main.orthographicSize * 1.775f;
			Assert.Equal(right, always.transform.position.x, 4);
			Assert.NotEqual(right, once.transform.position.x, 4);
			Assert.NotEqual(main.orthographicSize * 2, box.size.y);
			redo();
			Host.Frame();
			Assert.Equal(right, once.transform.position.x, 4);
			Assert.Equal(main.orthographicSize * 2, box.size.y, 4);
		}
	}

	[Fact]
	public void ChangeLayerFallsBackToTheParentThenItself() {
		GameObject child = null, grandchild = null, loneChild = null;
		Host.Build(() => {
			child = new GameObject("Child");
			child.transform.parent = new GameObject("Parent") { layer = 8 }.transform;
			grandchild = new GameObject("Grandchild");
			grandchild.transform.parent = child.transform;
			var change = child.AddComponent<ChangeLayer>();
			change.isChildren = change.isStart = false;
			loneChild = new GameObject("LoneChild");
			loneChild.transform.parent = new GameObject("Lone", typeof(ChangeLayer)) { layer = 9 }.transform;
		});
		// Before any frame the child already has the parent's layer 8 because isStart is off, and
		// isChildren off leaves the grandchild at 0; Lone has no target and no parent, so it uses
		// its own layer 9, and its child gets it only once the first frame runs.
		Assert.Equal((8, 0, 0), (child.layer, grandchild.layer, loneChild.layer));
		Host.Frame();
		Assert.Equal((8, 0, 9), (child.layer, grandchild.layer, loneChild.layer));
	}
}
