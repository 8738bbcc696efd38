/*
 * Exercises CameraFSM by sending it the messages its PlayMaker graph would send, and by stepping
 * frames with Host. The constructor gives the camera FSM references to a ready point, the drian
 * and the target train, and adds two child FitScreen components, one enabled and one not. The
 * tests then check where each move puts the camera, how it eases toward the drian, the three-dip
 * Gachoon zoom, and that following stops left of the train and after StopLookDrian.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

/// <summary>The game camera (CameraFSM).</summary>
public class CameraTests : World {
	CameraFSM cameraFsm;
	GameObject drian, train;
	FitScreen fitOn, fitOff;
	FsmVariables Vars { get { return cameraFsm.fsm.FsmVariables; } }
	float X { get { return cameraFsm.transform.position.x; } }

	public CameraTests() {
		cameraFsm = Make<CameraFSM>("GameCamera", c => {
			c.tag = "MainCamera";
			c.transform.position = new Vector3(0, 0, -10);
			c.gameObject.AddComponent<Camera>();
			c.fsm = c.gameObject.AddComponent<PlayMakerFSM>();
			// Child FitScreens whose enabled flags the zoom test watches: the enabled one must be
			// off during the zoom and back on afterwards, while the disabled one must stay off.
			FitScreen Fit(bool on) {
				var fit = new GameObject("Fit").AddComponent<FitScreen>();
				fit.transform.parent = c.transform;
				fit.enabled = on;
				return fit;
			}
			fitOn = Fit(true);
			fitOff = Fit(false);
			var vars = c.fsm.FsmVariables;
			vars.GetFsmGameObject("readyCameraRightPosition").Value = new GameObject("Right") { transform = { position = new Vector3(50, 3, 0) } };
			vars.GetFsmGameObject("drian").Value = drian = new GameObject("Drian");
			vars.GetFsmGameObject("targetTrain").Value = train = new GameObject("Train");
			vars.GetFsmFloat("initOrthographicSize").Value = 5f;
		});
		drian.transform.position = new Vector3(10, 4, 0);
		train.transform.position = new Vector3(-30, 2, 0);
	}

	[Fact]
	public void TheCameraMovesLooksAndZooms() {
		GameObject go = cameraFsm.gameObject;
		go.SendMessage("MoveReadyPosition");
		// MoveReadyPosition puts the camera's right viewport edge, not its centre, on the ready
		// point at x 50.
		Assert.Equal(50f, go.camera.ViewportToWorldPoint(new Vector3(1, 0.5f, 0)).x, 0.001f);
		go.SendMessage("MoveEnemyPosition");
		// Only x is taken from the train: its y of 2 becomes 0, and z stays at the camera's -10.
		Assert.Equal(new Vector3(-30, 0, -10), go.transform.position);
		go.SendMessage("SetDrianVector3");
		Assert.Equal(new Vector3(10, 0, -10), Vars.GetFsmVector3("drianVecter3").Value);

		go.SendMessage("StartLookDrian");
		Host.Frame();
		// One frame covers 5/60 of the 40-unit gap between the train at -30 and the drian at 10.
		Assert.Equal(-30f + 40f * 5f / 60f, X, 0.001f);
		Host.RunSeconds(3f);
		Assert.Equal(10f, X, 0.01f);

		var sizes = new List<float>();
		go.SendMessage("Gachoon");
		Assert.False(fitOn.enabled);
		// The drian is moved during the zoom so that the final check shows the camera stays at x
		// 10 instead of chasing it.
		drian.transform.position = new Vector3(20, 0, 0);
		Assert.True(Host.RunUntil(() => {
			sizes.Add(go.camera.orthographicSize);
			// FitScreen must stay off until the FSM has received COROUTINE FINISHED, and must be
			// on from then on.
			bool done = cameraFsm.fsm.Fsm.ReceivedEvents.Contains("COROUTINE FINISHED");
			Assert.Equal(done, fitOn.enabled);
			return done;
		}, 5f));
		int zooms = 0;
		// A zoom is a local minimum in the recorded sizes, and each one must reach 2.4 to 2.5
		// (about half the initial size of 5). After three of them, the size ends back at 5.
		for (int i = 1; i < sizes.Count - 1; i++) {
			if (sizes[i] < sizes[i - 1] && sizes[i] <= sizes[i + 1]) { zooms++; Assert.InRange(sizes[i], 2.4f, 2.5f); }
		}
		Assert.Equal(3, zooms);
		Assert.InRange(sizes[sizes.Count - 1], 5f, 5.1f);
		Assert.True(fitOn.enabled);
		Assert.False(fitOff.enabled);
		Assert.Equal(10f, X, 0.01f);
	}

	[Fact]
	public void TheCameraFollowsTheDrianOnlyWhileItIsRightOfTheTrain() {
		GameObject go = cameraFsm.gameObject;
		drian.transform.position = new Vector3(-40, 0, 0);
		go.SendMessage("SetDrianVector3");
		// A drian left of the train is clamped to the train's x of -30.
		Assert.Equal(new Vector3(-30, 0, -10), Vars.GetFsmVector3("drianVecter3").Value);
		go.SendMessage("StartLookDrian");
		Host.RunSeconds(3f);
		Assert.Equal(-30f, X, 0.01f);
		go.SendMessage("StopLookDrian");
		drian.transform.position = new Vector3(40, 0, 0);
		Host.RunSeconds(1f);
		// After StopLookDrian the camera ignores the drian's move to 40.
		Assert.Equal(-30f, X, 0.01f);
	}
}
