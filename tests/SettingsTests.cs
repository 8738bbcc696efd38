/*
 * Checks GlobalSetting's frame rate and sleep calls, and the singleton behaviour shared by the
 * kept managers. A boot scene is loaded twice, and afterwards each type must have exactly one
 * instance, the first one, with no exceptions logged. The last test shows that Instance reads null
 * and logs an error when no object of the type exists.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Util;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>GlobalSetting and every SingletonMonoBehaviour.</summary>
public class SettingsTests : World {
	[Fact]
	public void FpsSetsTheFrameRateAndSleepTimeIsRestored() {
		GlobalSetting setting = Make<GlobalSetting>("GlobalSetting");
		Assert.Equal(GlobalSetting.FPS.Slow, setting.GetFPS());
		Host.Frame();
		// The default Slow setting gives 15 frames a second, so one frame advances time by 1/15 s.
		Assert.Equal(1f / 15, Time.deltaTime, 5);
		SingletonMonoBehaviour<GlobalSetting>.Instance.SetFPS(GlobalSetting.FPS.Fast);
		Host.Frame();
		Assert.Equal(1f / 60, Time.deltaTime, 5);
		setting.SetSleepTime(SleepTimeout.NeverSleep);
		Assert.Equal(-1, Screen.sleepTimeout);
		setting.SetDefaultSleepTime();
		Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
	}

	/// <summary>The kept objects as the first scene holds them; loading it again makes second copies.</summary>
	static void Boot() {
		var audio = new GameObject("AudioController");
		audio.AddComponent<AudioController>();
		// The AudioController becomes a prefab handed to SoundManager, not a live scene object.
		Host.MakePrefab(audio);
		new GameObject("GlobalSetting").AddComponent<GlobalSetting>();
		new GameObject("SaveData").AddComponent<SaveData>();
		new GameObject("SoundManager").AddComponent<SoundManager>().audioControllerPrefab = audio;
		new GameObject("StoreManager").AddComponent<StoreManager>();
		var ads = new GameObject("AdManager");
		var root = new GameObject("AdSoltatroRoot");
		AdSoltatro soltatro = ads.AddComponent<AdSoltatro>();
		soltatro.adSoltatroRoot = root;
		soltatro.buttons = Enumerable.Range(1, 4).Select(i => new GameObject("Button" + i, typeof(Image))).ToArray();
		ads.AddComponent<AdManager>();
		var analytics = new GameObject("GoogleAnalyticsManager", typeof(GoogleAnalyticsV3));
		analytics.AddComponent<GoogleAnalyticsManager>();
		new GameObject("FelloPush", typeof(FelloPush), typeof(FelloDontDestroy));
	}

	[Fact]
	public void ASecondCopyDestroysItselfAndTheFirstSurvivesALoad() {
		Type[] singletons = { typeof(GlobalSetting), typeof(SaveData), typeof(SoundManager), typeof(StoreManager),
			typeof(AdManager), typeof(GoogleAnalyticsManager), typeof(FelloDontDestroy) };
		Host.RegisterScene("Boot", Boot);
		Application.LoadLevel("Boot");
		// Captured before the first frame, so the comparison below proves the originals are the
		// survivors and the second copies are the ones removed.
		Object[] first = singletons.Select(Object.FindObjectOfType).ToArray();
		Host.Frame();
		Application.LoadLevel("Boot");
		Host.Frame();
		for (int i = 0; i < singletons.Length; i++) {
			Object[] all = Object.FindObjectsOfType(singletons[i]);
			Assert.Single(all);
			Assert.Same(first[i], all[0]);
		}
		Assert.Same(first[1], SaveData.Instance);
		Assert.DoesNotContain(Debug.logged, l => l.Key == LogType.Exception);
	}

	[Fact]
	public void InstanceWithoutOneInTheSceneIsNullAndLogged() {
		// No host build has run in this test, so the scene holds no GlobalSetting.
		Assert.Null(SingletonMonoBehaviour<GlobalSetting>.Instance);
		Assert.Contains(Debug.logged, l => l.Key == LogType.Error && l.Value.Contains("GlobalSetting"));
	}
}
