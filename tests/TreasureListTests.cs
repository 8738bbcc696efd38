/*
 * Builds a treasure list scene: the kept managers, a main camera at z −10, a TreasureListFSM with
 * two skeletons, a large back collider, a back button, two page holders each carrying six item
 * buttons and two arrows, and four page dots with a marker. Finger turns a world point into screen
 * pixels and feeds it as a touch or a mouse press for one frame; Tap and Swipe chain those calls
 * and then wait 0.8 s so slides settle. Open drives Init and Show and forces the FSM into Touch
 * Wait before the tests tap, swipe and read pages, slots, events and analytics hits.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The treasure list (TreasureListFSM).</summary>
public class TreasureListTests : World {
	TreasureListFSM list;
	PlayMakerFSM fsm;
	GoogleAnalyticsV3 ga;

	public TreasureListTests() {
		Host.Build(() => {
			new GameObject("GlobalSetting", typeof(GlobalSetting));
			new GameObject("SaveData", typeof(SaveData));
			new GameObject("AdManager", typeof(AdManager));
			new GameObject("SoundManager").AddComponent<SoundManager>().audioControllerPrefab =
				Host.MakePrefab(new GameObject("AudioController", typeof(AudioController)));
			var analytics = new GameObject("GoogleAnalytics");
			ga = analytics.AddComponent<GoogleAnalyticsV3>();
			analytics.AddComponent<GoogleAnalyticsManager>();
			new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0f, 0f, -10f);
			GameObject go = new GameObject("TreasureList");
			list = go.AddComponent<TreasureListFSM>();
			list.fsm = fsm = go.AddComponent<PlayMakerFSM>();
			list.skeleton = Child(go, "list", 0f, 0f).AddComponent<SkeletonAnimation>();
			list.skeletonLayer = Child(go, "layer", 0f, 0f).AddComponent<SkeletonAnimation>();
			// It sits one unit behind the buttons, so a ray from the camera meets a button first.
			list.backCollider = Box(go, "BackCollider", 0f, 0f, 20f);
			list.backCollider.transform.localPosition = new Vector3(0f, 0f, 1f);
			list.backButton = Box(go, "Back", -7f, 4f, 1.5f);
			list.listPosition0 = Child(go, "list0", 0f, 0f).AddComponent<SkeletonUtilityBone>();
			list.listPosition1 = Child(go, "list1", 0f, 0f).AddComponent<SkeletonUtilityBone>();
			list.arrows_0 = Arrows(list.listPosition0.gameObject);
			list.arrows_1 = Arrows(list.listPosition1.gameObject);
			list.buttons_0 = Buttons(list.listPosition0.gameObject);
			list.buttons_1 = Buttons(list.listPosition1.gameObject);
			list.pageControls = Enumerable.Range(0, 4).Select(i => Child(go, "page" + i, i - 1.5f, -4.5f)).ToArray();
			list.pageControlOn = Child(go, "pageOn", 0f, 0f);
		});
		Host.Frame();
	}
	static GameObject Child(GameObject parent, string name, float x, float y) {
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}
	static GameObject Box(GameObject parent, string name, float x, float y, float size) {
		GameObject go = Child(parent, name, x, y);
		go.AddComponent<BoxCollider>().size = new Vector3(size, size, 1f);
		return go;
	}
	static GameObject[] Arrows(GameObject root) { return new[] { Box(root, "prev", -6f, 0f, 1.5f), Box(root, "next", 6f, 0f, 1.5f) }; }
	static GameObject[] Buttons(GameObject root) {
		// Two rows of three: x −4, 0 and 4, at y 1.5 for items 0 to 2 and y −1.5 for items 3 to 5.
		return Enumerable.Range(0, 6).Select(i => Box(root, "item" + i, -4f + 4f * (i % 3), i < 3 ? 1.5f : -1.5f, 2f)).ToArray();
	}

	/// <summary>One frame of the finger (or the mouse) at a world point in front of the camera.</summary>
	static void Finger(bool mouse, TouchPhase phase, float x, float y = 0f) {
		// Viewport coordinates scaled by the screen size give the pixel position the input reads.
		Vector3 v = Camera.main.WorldToViewportPoint(new Vector3(x, y, 0f));
		var p = new Vector3(v.x * Screen.width, v.y * Screen.height, 0f);
		// Touch mode sets a single touch; the mouse position is set in both modes, and the button
		// is pressed on Began and released on Ended.
		if (!mouse) { Input.SetTouches(new Touch { position = p, phase = phase }); }
		Input.SetMousePosition(p);
		if (mouse && phase == TouchPhase.Began) { Input.PressMouse(0); }
		if (mouse && phase == TouchPhase.Ended) { Input.ReleaseMouse(0); }
		Host.Frame();
	}
	static void Tap(bool mouse, float x, float y = 0f) {
		Finger(mouse, TouchPhase.Began, x, y);
		Finger(mouse, TouchPhase.Ended, x, y);
		Host.RunSeconds(0.8f);
	}
	static void Swipe(bool mouse, float fromX, float toX) {
		Finger(mouse, TouchPhase.Began, fromX);
		Finger(mouse, TouchPhase.Moved, toX);
		Finger(mouse, TouchPhase.Ended, toX);
		Host.RunSeconds(0.8f);
	}
	void Open() {
		Send("Init");
		Send("Show");
		Host.Frame();
		// Forced so that TouchWait runs as if the FSM had reached that state.
		fsm.ActiveStateName = "Touch Wait";
		Send("TouchWait");
	}
	void Send(string method) { list.gameObject.SendMessage(method); }
	/// <summary>
	/// The marker sits on the current dot, so its index is the page; −1 when it sits on none.
	/// </summary>
	int Page() { return list.pageControls.ToList().FindIndex(p => p.transform.position == list.pageControlOn.transform.position); }

	[Fact]
	public void ShowsTheItemsAndTapsAndSwipesTurnThePages() {
		SaveData.Instance.AddHoldTreasure(DropItem.Item_01);
		Send("Init");
		Assert.False(list.backButton.activeSelf);
		Assert.Same(list.backButton, fsm.FsmVariables.GetFsmGameObject("backButton").Value);
		Open();
		var slots = list.skeleton.skeleton.attachments;
		Assert.Equal(new[] { "treasure_icon_base", "treasure_icon_text_01", "item_01", "treasure_icon_new" },
			new[] { slots["thumb_base_01"], slots["thumb_item_name_01"], slots["thumb_item_image_01"], slots["thumb_new_01"] });
		Assert.Equal(new[] { "treasure_icon_no", "treasure_icon_hatena", "item_02_none", "item_07_none" },
			new[] { slots["thumb_base_02"], slots["thumb_hatena_02"], slots["thumb_item_image_02"], slots["thumb_item_image_11"] });
		Assert.Equal("title_otakara", list.skeletonLayer.skeleton.attachments["title"]);
		Assert.Equal("item_list_show", list.skeleton.state.GetCurrent(0).Animation.Name);

		// Item 0 is held, so tapping it reports TOUCH TREASURE and stores index 0; item 1 is not
		// held and gives TOUCH TREASURE NO.
		Tap(true, -4f, 1.5f);
		Assert.Equal(0, fsm.FsmVariables.GetFsmInt("tapTreasure").Value);
		Tap(false, 0f, 1.5f);
		// A three-unit drag to the left turns to the next page.
		Swipe(true, 2f, -1f);
		Assert.Equal(1, Page());
		Tap(false, 6f);
		Assert.Equal(2, Page());
		Swipe(false, 2f, -1f);
		Assert.Equal(3, Page());
		// The next arrow on the last page wraps to the first.
		Tap(true, 6f);
		Assert.Equal(0, Page());
		Assert.Equal(0f, list.listPosition0.transform.localPosition.x, 0.01f);
		// The page now showing is at x 0; the other holder waits at −14.
		Assert.Equal(-14f, list.listPosition1.transform.localPosition.x, 0.01f);
		Tap(true, -7f, 4f);
		Assert.Equal(new[] { "SHOW FINISH", "TOUCH TREASURE", "TOUCH TREASURE NO", "TOUCH BACK" }, fsm.Fsm.ReceivedEvents);
		Assert.Equal(new[] { "Touch/Item-01", "Touch/Item-02", "Page Change/Page2", "Page Change/Page3", "Page Change/Page4", "Page Change/Page1" },
			ga.hits.Where(h => h.StartsWith("Event")).Select(h => h.Split('/')[1] + "/" + h.Split('/')[2]));
	}

	[Fact]
	public void AShortDragIsNeitherATapNorATurnAndThePageSlidesBack() {
		Open();
		Finger(false, TouchPhase.Began, -4f, 1.5f);
		Finger(false, TouchPhase.Moved, -2.5f, 1.5f);
		// While the finger is down, the page follows it by the 1.5 units dragged.
		Assert.Equal(1.5f, list.listPosition0.transform.localPosition.x, 0.01f);
		Finger(false, TouchPhase.Ended, -2.5f, 1.5f);
		Host.RunSeconds(0.8f);
		// On release the drag is too short to turn the page or count as a tap, and the page slides
		// back.
		Assert.Equal(0, Page());
		Assert.Equal(0f, list.listPosition0.transform.localPosition.x, 0.01f);
		Assert.Equal(new[] { "SHOW FINISH" }, fsm.Fsm.ReceivedEvents);
		// A second finger joins the drag, then every finger lifts at once: the next touch ends it, the one after taps.
		Finger(false, TouchPhase.Began, 0f, 1.5f);
		Input.SetTouches(new Touch { phase = TouchPhase.Moved }, new Touch { phase = TouchPhase.Began });
		Host.Frames(2);
		Tap(false, 0f, 1.5f);
		Tap(false, -7f, 4f);
		Assert.Equal(new[] { "SHOW FINISH", "TOUCH BACK" }, fsm.Fsm.ReceivedEvents);
	}

	[Fact]
	public void TheAdPageShowsTheRectangleInsteadOfTheBanner() {
		foreach (DropItem item in System.Enum.GetValues(typeof(DropItem))) { SaveData.Instance.AddHoldTreasure(item); }
		AdManager.Instance.ShowBanner();
		Open();
		var title = list.skeletonLayer.skeleton.attachments;
		Assert.Equal("otakara_comp_show", list.skeletonLayer.state.GetCurrent(0).Animation.Name);
		Assert.Equal("title_comp", title["title"]);
		// A rightward swipe on page 0 goes back to the last page, which holds the ad.
		Swipe(true, -1f, 2f);
		Assert.Equal(3, Page());
		Assert.Equal("title_comp_PR", title["title"]);
		Assert.Null(list.skeleton.skeleton.attachments["thumb_item_image_11"]);
		Assert.False(ADGUnitySDK2.IsPaused);
		// On the ad page the rectangle SDK runs and the banner one is paused; returning to page 0
		// reverses both.
		Assert.True(ADGUnitySDK.IsPaused);
		Swipe(false, 2f, -1f);
		Assert.Equal(0, Page());
		Assert.Equal("title_comp", title["title"]);
		Assert.True(ADGUnitySDK2.IsPaused);
		Assert.False(ADGUnitySDK.IsPaused);
	}

	[Fact]
	public void HiddenRestoresTheFrameRateAndTheFarPlane() {
		Open();
		Assert.Equal(30, Application.targetFrameRate);
		Host.RunSeconds(0.2f);
		// Just past z 0, where the list sits, as seen from the camera at z −10.
		Assert.Equal(10.001f, Camera.main.farClipPlane, 0.0001f);
		AdManager.Instance.HideBanner();
		fsm.ActiveStateName = "Hidden";
		Send("Hidden");
		Assert.Equal(15, Application.targetFrameRate);
		// Hidden undoes what Open changed: the frame rate, the far plane and the banner's pause.
		Assert.Equal(1000f, Camera.main.farClipPlane);
		Assert.False(ADGUnitySDK.IsPaused);
		Assert.False(list.buttons_0[0].activeSelf);
		Assert.Equal("item_list_hidden", list.skeleton.state.GetCurrent(0).Animation.Name);
		Assert.Equal("HIDDEN FINISH", fsm.Fsm.ReceivedEvents.Last());
	}
}
