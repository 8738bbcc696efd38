using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>BecameMonoBehaviour, CollisionDelegate, AllTimeWakeup, RenderFrontThanNGUI,
/// OverrideSkinnedMeshBoundCenter.</summary>
public class EngineCallbackTests : World {
	readonly List<string> calls = new();

	static GameObject Make(string name, params System.Type[] components) { return new GameObject(name, components); }
	void Note(string what, Collider self, Collider other) { calls.Add(what + " " + self.name + " " + other.name); }
	/// <summary>Two boxes overlapping at the origin; the first hands its callbacks to the test.</summary>
	void MakePair(bool trigger) {
		CollisionDelegate first = Make("Train", typeof(BoxCollider)).AddComponent<CollisionDelegate>();
		first.onCollisionEnter = (self, c) => Note("Enter", self, c.collider);
		first.onCollisionStay = (self, c) => Note("Stay", self, c.collider);
		first.onCollisionExit = (self, c) => Note("Exit", self, c.collider);
		first.onTriggerEnter = (self, c) => Note("TriggerEnter", self, c);
		first.onTriggerStay = (self, c) => Note("TriggerStay", self, c);
		first.onTriggerExit = (self, c) => Note("TriggerExit", self, c);
		// Drian's delegate has no callbacks set; unset callbacks must be skipped without an
		// exception.
		Make("Drian", typeof(BoxCollider), typeof(CollisionDelegate)).GetComponent<BoxCollider>().isTrigger = trigger;
	}
	static void MakeCamera() { Make("Camera", typeof(Camera)).transform.position = new Vector3(0, 0, -10); }

	[Fact]
	public void HelpersAnswerTheEnginesCallbacks() {
		GameObject enemy = null, front = null, skin = null;
		AllTimeWakeup wakeup = null;
		Host.Build(() => {
			MakePair(false);
			MakeCamera();
			enemy = Make("Enemy", typeof(MeshRenderer), typeof(Rigidbody), typeof(AllTimeWakeup), typeof(BecameMonoBehaviour));
			enemy.GetComponent<BecameMonoBehaviour>().behaviour = wakeup = enemy.GetComponent<AllTimeWakeup>();
			front = Make("Front", typeof(MeshRenderer), typeof(RenderFrontThanNGUI));
			Make("Group").transform.parent = front.transform;
			Make("Child", typeof(MeshRenderer)).transform.parent = front.transform;
			// Child 1 is "Child", since "Group" is child 0.
			Make("Grandchild", typeof(MeshRenderer)).transform.parent = front.transform.GetChild(1);
			skin = Make("Skin", typeof(SkinnedMeshRenderer));
			skin.GetComponent<SkinnedMeshRenderer>().localBounds = new Bounds(Vector3.one, new Vector3(2, 4, 6));
			skin.AddComponent<OverrideSkinnedMeshBoundCenter>().setCenter = new Vector3(0, 3, 0);
		});
		Bounds bounds = skin.GetComponent<SkinnedMeshRenderer>().localBounds;
		Assert.Equal((new Vector3(0, 3, 0), new Vector3(2, 4, 6)), (bounds.center, bounds.size));
		Host.Frames(2);
		// Front and its direct child get 3001. The grandchild keeps Unity's default of 2000, so
		// only one level is raised.
		Assert.Equal(new[] { 3001, 3001, 2000 }, front.GetComponentsInChildren<Renderer>().Select(r => r.material.renderQueue));
		foreach (float x in new[] { 0f, 100f, 0f }) {
			enemy.transform.position = new Vector3(x, 0, 0);
			Host.Frames(2);
			Assert.Equal(x == 0, wakeup.enabled);
			// At x 100 the enemy is out of the camera's view, so AllTimeWakeup is off and the body
			// sleeps; back at 0 it wakes.
			Assert.Equal(x != 0, enemy.rigidbody.IsSleeping());
		}
		GameObject.Find("Drian").transform.position = new Vector3(5, 0, 0);
		Host.Frame();
		// The boxes overlap for 2 + 3×2 = 8 frames, giving Enter and 7 Stays, then Exit on the
		// frame they part. Only Train's callbacks are noted.
		Assert.Equal(Enumerable.Repeat("Stay", 7).Prepend("Enter").Append("Exit").Select(c => c + " Train Drian"), calls);
	}

	[Fact]
	public void TriggersReachTheDelegatesAndUnsetOnesAreEmpty() {
		Host.Build(() => MakePair(true));
		Host.Frames(2);
		GameObject.Find("Train").transform.position = new Vector3(5, 0, 0);
		Host.Frame();
		// Only Drian is a trigger, yet Train's trigger callbacks still fire.
		Assert.Equal(new[] { "Enter", "Stay", "Exit" }.Select(c => "Trigger" + c + " Train Drian"), calls);
		Assert.DoesNotContain(Debug.logged, l => l.Key == LogType.Exception);
	}

	[Fact]
	public void WithoutTheirPartsHelpersStandAside() {
		GameObject watcher = null;
		Host.Build(() => {
			MakeCamera();
			watcher = Make("Watcher", typeof(MeshRenderer), typeof(BecameMonoBehaviour));
			Make("Bare", typeof(OverrideSkinnedMeshBoundCenter));
		});
		// With no behaviour set, it disables itself when built.
		Assert.False(watcher.GetComponent<BecameMonoBehaviour>().enabled);
		Host.Frame();
		watcher.transform.position = new Vector3(100, 0, 0);
		Host.Frame();
		// Matches the logged message as it is spelled. Moving the watcher logs nothing.
		Assert.Equal(new[] { "Not found SkeneedMeshRenderer. name: Bare" }, Debug.logged.Where(l => l.Key != LogType.Log).Select(l => l.Value));
	}
}
