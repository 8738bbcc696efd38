/*
 * Builds an AudioController prefab with a fixed set of sound IDs and five-second clips, a
 * SoundManager that takes it, and a SoundIF that FSMs message. Tests play SE and BGM through
 * SoundIF, hook Spine skeletons so their events play sounds after ConvertSEEvents, and find the
 * resulting AudioObjects by ID, timing their fades with Host.RunSeconds. SoundManager keeps its
 * event-to-sound table static, so the test that edits it removes its entry again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Sound (SoundIF, SoundManager and its Spine SE table).</summary>
public class SoundTests : World {
	GameObject soundIF, manager;

	public SoundTests() {
		Host.Build(() => {
			var prefab = new GameObject("AudioController");
			AudioController controller = prefab.AddComponent<AudioController>();
			controller.audioIDs.AddRange(new[] { "BUTTON_POSITIVE", "DOOR_OPEN", "JK_STEP", "OKOME_STEP_SHOT", "ITEM_DROP", "BGM_TITLE", "BGM_GAME" });
			controller.clipLength = 5f;
			manager = new GameObject("SoundManager");
			manager.AddComponent<SoundManager>().audioControllerPrefab = Host.MakePrefab(prefab);
			soundIF = new GameObject("SoundIF");
			soundIF.AddComponent<SoundIF>();
		});
	}

	static AudioObject Playing(string id) { return Object.FindObjectsOfType<AudioObject>().SingleOrDefault(a => a.audioID == id); }
	static int Count { get { return Object.FindObjectsOfType<AudioObject>().Length; } }

	/// <summary>
	/// Every skeleton built here shares the two one-second animations and the given timed events;
	/// the data asset's name is the first part of each SE table key.
	/// </summary>
	SkeletonAnimation Skeleton(string data, params (float, string)[] events) {
		return Make<SkeletonAnimation>(data, s => {
			s.skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>().Add("JK/escape", 1f, events).Add("JK/wait", 1f, events);
			s.skeletonDataAsset.name = data;
		});
	}

	[Fact]
	public void TheFsmPlaysSoundsAndSpineEventsPlayTheirSe() {
		Assert.Equal("AudioController", manager.transform.GetChild(0).name);
		soundIF.SendMessage("PlaySE", "BUTTON_POSITIVE");
		soundIF.SendMessage("PlayBGM", "BGM_TITLE");
		Assert.Equal(2, Count);
		Assert.Equal(1f, Playing("BGM_TITLE").volume);
		// 5.1 s outlasts the five-second clip, so the SE is gone while the BGM is still playing.
		Host.RunSeconds(5.1f);
		Assert.Null(Playing("BUTTON_POSITIVE"));
		Assert.NotNull(Playing("BGM_TITLE"));

		SkeletonAnimation stage = Skeleton("stage_SkeletonData", (0.5f, "door_open"));
		SkeletonAnimation title = Skeleton("title_SkeletonData");
		manager.SendMessage("ConvertSEEvents");
		title.state.SetAnimation(0, "button_nani_on", false);
		Assert.NotNull(Playing("BUTTON_POSITIVE"));
		stage.state.SetAnimation(0, "JK/wait", false);
		Host.RunSeconds(0.5f);
		Assert.NotNull(Playing("DOOR_OPEN"));
		// The BGM plus the two Spine SEs.
		Assert.Equal(3, Count);
	}

	[Fact]
	public void TheSeTableMatchesWildcardsThenTheAnimationAndStepsStopEarly() {
		SkeletonAnimation stage = Skeleton("stage_SkeletonData", (0.1f, "jk_step"), (0.2f, "door_open"));
		SkeletonAnimation player = Skeleton("player_SkeletonData", (0.1f, "okome/step"), (0.2f, "door_open"));
		manager.SendMessage("ConvertSEEvents");
		// Converting twice must not double the handlers: Playing would throw on a second sound
		// with the same ID.
		manager.SendMessage("ConvertSEEvents");
		// An exact key beside the stage's door_open wildcard: the wildcard is looked up first.
		var table = (Dictionary<string, string>)typeof(SoundManager).GetField("skeletonEventSE", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		table["stage_SkeletonData+JK/wait+door_open"] = "BGM_GAME";
		stage.state.SetAnimation(0, "JK/wait", false);
		player.state.SetAnimation(0, "JK/wait", false);
		// The static table outlives this test, so the finally removes the extra key even when a
		// check fails.
		try { Host.RunSeconds(0.3f); } finally { table.Remove("stage_SkeletonData+JK/wait+door_open"); }
		// jk_step plays only on JK/escape; door_open only on the stage; okome/step on any animation.
		Assert.Equal(new[] { "DOOR_OPEN", "OKOME_STEP_SHOT" }, Object.FindObjectsOfType<AudioObject>().Select(a => a.audioID).OrderBy(a => a));
		stage.state.SetAnimation(0, "JK/escape", false);
		Host.RunSeconds(0.15f);
		AudioObject step = Playing("JK_STEP");
		Assert.Equal(3, Count);
		stage.state.SetAnimation(0, "item/wait", false);
		stage.state.SetAnimation(0, "item/other", false);
		// The two item animations add a single sound, ITEM_DROP, between them.
		Assert.Equal(4, Count);

		// A step sound starts to fade after 1.5 s and is gone 0.5 s later; other SEs play on.
		Host.RunSeconds(1.6f);
		// The step fired 0.05 s before this run, so it is now 1.65 s old: 0.15 s into its 0.5 s
		// fade.
		Assert.InRange(step.volume, 0.5f, 0.8f);
		Assert.True(step.isFadingOut);
		Host.RunSeconds(0.45f);
		// A destroyed Unity object compares false.
		Assert.False(step);
		Assert.NotNull(Playing("ITEM_DROP"));

		soundIF.SendMessage("PlaySE", "NONE");
		Assert.Contains(Debug.logged, l => l.Key == LogType.Warning && l.Value.Contains("NONE"));
	}

	[Fact]
	public void TheSameBgmPlaysOnAndASwitchCrossFades() {
		soundIF.SendMessage("PlayBGM", "BGM_TITLE");
		AudioObject title = Playing("BGM_TITLE");
		Host.RunSeconds(10f);
		soundIF.SendMessage("PlayBGM", "BGM_TITLE");
		Assert.Same(title, Playing("BGM_TITLE"));
		soundIF.SendMessage("PlayBGM", "BGM_GAME");
		AudioObject game = Playing("BGM_GAME");
		// The new BGM starts silent and rises while the old one falls, both at half volume halfway
		// through a one-second cross-fade.
		Assert.Equal(0f, game.volume);
		Host.RunSeconds(0.5f);
		Assert.True(title.isFadingOut);
		Assert.Equal(0.5f, title.volume, 0.02f);
		Assert.Equal(0.5f, game.volume, 0.02f);
		Host.RunSeconds(0.55f);
		Assert.False(title);
		Assert.Equal(1f, game.volume);

		// Stopping a BGM that is not playing leaves the current one alone.
		soundIF.SendMessage("StopBGM", "BGM_TITLE");
		Host.RunSeconds(2f);
		Assert.Equal(1f, game.volume);
		soundIF.SendMessage("StopBGM", "BGM_GAME");
		Assert.True(game.isFadingOut);
		// A second stop of a fading BGM does not delay its removal past the one-second fade.
		soundIF.SendMessage("StopBGM", "BGM_GAME");
		Host.RunSeconds(1.05f);
		Assert.False(game);
	}
}
