/*
 * Builds a title screen with FrontUIFSM, its two skeletons, a scroll view at y 2 and a link label,
 * then sends it the FSM's messages and checks the title attachment, the restored scroll position,
 * the opened URL, and the push toggle with its analytics hits.
 */
using UnityEngine;
using Xunit;

/// <summary>The title screen (FrontUIFSM).</summary>
public class TitleTests : World {
	[Fact]
	public void SlotsScrollLinkAndPushSwitch() {
		const string url = "http://www.apache.org/licenses/LICENSE-2.0";
		FrontUIFSM ui = null;
		GoogleAnalyticsV3 ga = null;
		Host.Build(() => {
			var analytics = new GameObject("GoogleAnalytics");
			ga = analytics.AddComponent<GoogleAnalyticsV3>();
			analytics.AddComponent<GoogleAnalyticsManager>();
			new GameObject("FelloPush", typeof(FelloPush), typeof(FelloDontDestroy));
			ui = new GameObject("FrontUI").AddComponent<FrontUIFSM>();
			ui.fsm = ui.gameObject.AddComponent<PlayMakerFSM>();
			ui.skeleton = new GameObject("front").AddComponent<SkeletonAnimation>();
			ui.settingSkeleton = new GameObject("setting").AddComponent<SkeletonAnimation>();
			ui.scrollView = new GameObject("Scroll View").AddComponent<UIScrollView>();
			ui.scrollView.transform.localPosition = new Vector3(0f, 2f, 0f);
			ui.apacheLisenceLink = new GameObject("Link").AddComponent<UILabel>();
			ui.apacheLisenceLink.text = url;
		});
		Host.Frame();
		GameObject go = ui.gameObject;
		go.SendMessage("SetTitleSlot");
		Assert.Equal("title_drian", ui.skeleton.skeleton.attachments["title"]);
		go.SendMessage("SetTitleSlotSetting");
		Assert.Equal("title_settei", ui.skeleton.skeleton.attachments["title"]);
		ui.scrollView.transform.localPosition = new Vector3(0f, -7f, 0f);
		go.SendMessage("ResetScrollPosition");
		// Reset returns to the position set before the first frame, not to zero.
		Assert.Equal(new Vector3(0f, 2f, 0f), ui.scrollView.transform.localPosition);
		go.SendMessage("OnClickApacheLisenceLink");
		Assert.Equal(new[] { url }, Application.openedURLs);

		var played = new System.Collections.Generic.List<string>();
		for (int i = 0; i < 3; i++) {
			go.SendMessage("UpdatePushSlot");
			played.Add(ui.settingSkeleton.state.GetCurrent(0).Animation.Name);
			// Each change flips push, so the played animation alternates, starting from on.
			if (i < 2) { go.SendMessage("ChangePushSetting"); }
		}
		Assert.Equal(new[] { "settei_on", "settei_off", "settei_on" }, played);
		// The two toggles record the third and fourth hits, each naming the setting switched to.
		Assert.Equal(new[] { "Event Setting/Touch/Button-PUSH-ON/0", "Event Setting/Touch/Button-PUSH-OFF/0" }, ga.hits.GetRange(2, 2));
	}
}
