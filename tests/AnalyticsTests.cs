using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

/// <summary>GoogleAnalyticsManager and the analytics FSM actions.</summary>
public class AnalyticsTests : World {
	GoogleAnalyticsV3 ga;
	PlayMakerFSM fsm;

	void Build() {
		Host.Build(() => {
			var go = new GameObject("GoogleAnalytics");
			ga = go.AddComponent<GoogleAnalyticsV3>();
			go.AddComponent<GoogleAnalyticsManager>();
		});
		Host.Frame();
	}
	/// <summary>
	/// On Android the first hit carries the device model as custom dimension 1.
	/// </summary>
	static string Model() { return "Screen cd1=" + new AndroidJavaClass("android.os.Build").GetStatic<string>("MODEL"); }
	// At run time an action's fields come from the graph; its editor-time Reset is not called.
	static GoogleAnalyticsPushScreenAction Push(string screen) {
		return new GoogleAnalyticsPushScreenAction { screen = screen };
	}

	[Fact]
	public void SessionModelScreenAndEventAreLogged() {
		Application.platform = RuntimePlatform.Android;
		Build();
		fsm = Make<PlayMakerFSM>("UI");
		var screen = new GoogleAnalyticsScreenAction();
		// Reset creates the FsmString fields before they are set.
		screen.Reset();
		screen.screen.Value = "Title";
		var ev = new GoogleAnalyticsEventAction();
		ev.Reset();
		ev.eventCategory.Value = "Setting";
		ev.eventAction.Value = "Touch";
		ev.eventLabel.Value = "Button";
		fsm.EnterState("Title", screen, ev);
		Assert.True(screen.Finished && ev.Finished);
		Host.SendToAll("OnApplicationQuit");
		Assert.Equal(new[] { "StartSession", Model(), "Screen Title", "Event Setting/Touch/Button/0", "StopSession" }, ga.hits);
	}

	[Fact]
	public void OffAndroidTheEditorModelIsSentAndPopLogsTheScreenBeneath() {
		fsm = Make<PlayMakerFSM>("UI");
		// Pushed before the manager exists, so this screen is never logged.
		fsm.EnterState("Lost", Push("Lost"));
		Build();
		var screen = new GoogleAnalyticsScreenAction();
		screen.Reset();
		screen.screen.Value = "Shop";
		fsm.EnterState("Title", Push("Title"));
		fsm.EnterState("Setting", Push("Setting"), screen);
		// Only the first pop logs, naming Title beneath Setting. The later pops find nothing
		// beneath, so "Lost" was never stacked.
		for (int i = 0; i < 3; i++) { fsm.EnterState("Back", new GoogleAnalyticsPopScreenAction()); }
		Assert.Equal(new[] { "StartSession", "Screen cd1=UnityEditor", "Screen Title", "Screen Setting", "Screen Shop", "Screen Title" }, ga.hits);
	}
}
