using UnityEngine;
using Util;
using Xunit;

/// <summary>Job 24: GlobalSetting and the singletons.</summary>
public class SettingsTests : World {
	[Fact]
	public void FpsSetsTheFrameRateAndSleepTimeIsRestored() {
		GlobalSetting setting = Make<GlobalSetting>("GlobalSetting");
		Assert.Equal(GlobalSetting.FPS.Slow, setting.GetFPS());
		Host.Frame();
		Assert.Equal(1f / 15, Time.deltaTime, 5);
		SingletonMonoBehaviour<GlobalSetting>.Instance.SetFPS(GlobalSetting.FPS.Fast);
		Host.Frame();
		Assert.Equal(1f / 60, Time.deltaTime, 5);
		setting.SetSleepTime(SleepTimeout.NeverSleep);
		Assert.Equal(-1, Screen.sleepTimeout);
		setting.SetDefaultSleepTime();
		Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
	}

	[Fact]
	public void ASecondCopyDestroysItselfAndTheFirstSurvivesALoad() {
		Host.RegisterScene("Boot", () => new GameObject("SaveData").AddComponent<SaveData>());
		Application.LoadLevel("Boot");
		SaveData first = SaveData.Instance;
		Application.LoadLevel("Boot");
		Host.Frame();
		Assert.Same(first, SaveData.Instance);
		Assert.Single(Object.FindObjectsOfType<SaveData>());
		Assert.True(first.gameObject);
	}
}
