/*
 * Runs the logo scene with half-second start and end delays and one second each for fade-in, hold
 * and fade-out. It samples the logo material's alpha every half second and checks that the frame
 * rate is set to 30 and that TitleScene loads only once the whole 4-second sequence is over.
 */
using UnityEngine;
using Xunit;

/// <summary>The logo sequence.</summary>
public class LogoTests : World {
	[Fact]
	public void LogoFadesInHoldsFadesOutThenLoadsTheTitle() {
		Host.RegisterScene("TitleScene", () => new GameObject("Title"));
		GameObject logo = null;
		Host.Build(() => {
			new GameObject("GlobalSetting").AddComponent<GlobalSetting>();
			logo = new GameObject("Logo", typeof(MeshRenderer));
			LogoScene s = new GameObject("LogoScene").AddComponent<LogoScene>();
			s.logoObj = logo;
			s.startDelayTime = s.endDelayTime = 0.5f;
			s.fadeInTime = s.stopTime = s.fadeOutTime = 1f;
		});
		Host.Frame();
		Assert.Equal(30, Application.targetFrameRate);
		// Every half second from the start: delay, fade in, hold, fade out, then endDelayTime.
		foreach (float a in new[] { 0f, 0f, 0.5f, 1f, 1f, 1f, 0.5f, 0f }) {
			Assert.Equal(a, logo.renderer.material.color.a, 0.05f);
			Assert.Null(GameObject.Find("Title"));
			Host.RunSeconds(0.5f);
		}
		// The eight samples use up exactly the 4 seconds, and the extra 0.1 s passes the end of
		// endDelayTime so the load has happened.
		Host.RunSeconds(0.1f);
		Assert.Equal("TitleScene", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("Title"));
	}
}
