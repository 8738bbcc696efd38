/*
 * Plays sound effects and background music through AudioController, and turns Spine skeleton
 * animation events into sound effects. PlayBGM and StopBGM track one current music object in
 * playingBGM and crossfade over FADE_TIME when the track changes. ConvertSEEvents scans the root
 * objects for SkeletonAnimation components, hooks their start, end, complete and custom events,
 * and records each animation state's skeleton data name. The handlers pass state, track and event
 * name to GetAudioID, which builds "skeleton+animation+event" keys for the skeletonEventSE table
 * and hands any match to PlaySE. The instance survives scene loads and owns the AudioController
 * child it creates in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Util;

/// <summary>
/// SoundManager.
/// </summary>
public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
	/// <summary>
	/// Whether to write the debug logs.
	/// </summary>
	private static readonly bool DEBUG_SHOW_LOG = false;

	/// <summary>
	/// The fade time.
	/// </summary>
	private static readonly float FADE_TIME = 1.0f;

	/// <summary>
	/// The audio controller prefab.
	/// </summary>
	public Object audioControllerPrefab;

	/// <summary>
	/// The global volume.
	/// </summary>
	private float globalVolume;

	/// <summary>
	/// The playing BGM.
	/// </summary>
	private AudioObject playingBGM;

	/// <summary>
	/// The skeleton animations.
	/// </summary>
	private List<SkeletonAnimation> skeletonAnimations;

	/// <summary>
	/// The skeleton animation names.
	/// </summary>
	private Dictionary<Spine.AnimationState, string> skeletonAnimationNames;

	/// <summary>
	/// The event format.
	/// </summary>
	private static readonly string EVENT_FORMAT = "{0}+{1}+{2}";

	/// <summary>
	/// The wildcard.
	/// </summary>
	private static readonly string WILDCARD = "*";

	/// <summary>
	/// The animation start event.
	/// </summary>
	private static readonly string ANIM_START_EVENT = "Animation Start";

	/// <summary>
	/// The animation end event.
	/// </summary>
	private static readonly string ANIM_END_EVENT = "Animation End";

	/// <summary>
	/// The animation complete event.
	/// </summary>
	private static readonly string ANIM_COMPLETE_EVENT = "Animation Complete";

	/// <summary>
	/// The skeleton event SE.
	/// </summary>
	private static readonly Dictionary<string, string> skeletonEventSE
			= new Dictionary<string, string>() {
				{ string.Format(EVENT_FORMAT, "title_SkeletonData", "button_nani_on", ANIM_START_EVENT), "BUTTON_POSITIVE" },
				{ string.Format(EVENT_FORMAT, "title_SkeletonData", "button_otakara_on", ANIM_START_EVENT), "BUTTON_POSITIVE" },
				{ string.Format(EVENT_FORMAT, "title_SkeletonData", "button_osusume_on", ANIM_START_EVENT), "BUTTON_POSITIVE" },
				{ string.Format(EVENT_FORMAT, "gear_SkeletonData", "gear_on", ANIM_START_EVENT), "BUTTON_POSITIVE" },

				{ string.Format(EVENT_FORMAT, "stage_SkeletonData", WILDCARD, "door_open"), "DOOR_OPEN" },
				{ string.Format(EVENT_FORMAT, "stage_SkeletonData", "JK/wait", "jk_wait_se"), "JK_WAIT" },
				{ string.Format(EVENT_FORMAT, "stage_SkeletonData", "JK/escape", "jk_escape_se"), "JK_ESCAPE" },
				{ string.Format(EVENT_FORMAT, "stage_SkeletonData", "JK/escape", "jk_step"), "JK_STEP" },
				{ string.Format(EVENT_FORMAT, "stage_SkeletonData", "drunken/wait", "drunk_wait_se"), "DRUNK_WAIT" },
				{ string.Format(EVENT_FORMAT, "stage_SkeletonData", "drunken/escape", "drunk_escape_se"), "DRUNK_ESCAPE" },
				{ string.Format(EVENT_FORMAT, "stage_SkeletonData", "drunken/escape", "drunk_step"), "DRUNK_STEP" },
				{ string.Format(EVENT_FORMAT, "stage_SkeletonData", "cat/wait", "cat_wait_se"), "CAT_WAIT" },
				{ string.Format(EVENT_FORMAT, "stage_SkeletonData", "cat/escape", "cat_escape_se"), "CAT_ESCAPE" },
				{ string.Format(EVENT_FORMAT, "stage_SkeletonData", "cat/escape", "cat_step"), "CAT_STEP" },
				{ string.Format(EVENT_FORMAT, "stage_SkeletonData", "item/wait", ANIM_START_EVENT), "ITEM_DROP" },

				{ string.Format(EVENT_FORMAT, "drian_SkeletonData", WILDCARD, "goro"), "DRIAN_ROLL" },
				{ string.Format(EVENT_FORMAT, "drian_SkeletonData", WILDCARD, "buru"), "DRIAN_PURUPURU" },
				{ string.Format(EVENT_FORMAT, "drian_SkeletonData", WILDCARD, "baga"), "DRIAN_BAGA" },
				{ string.Format(EVENT_FORMAT, "drian_SkeletonData", WILDCARD, "puun"), "DRIAN_PUUN" },

				{ string.Format(EVENT_FORMAT, "player_SkeletonData", WILDCARD, "okome/throw_se"), "THROW" },
				{ string.Format(EVENT_FORMAT, "player_SkeletonData", WILDCARD, "okome/success_se"), "RESULT_SUCCESS" },
				{ string.Format(EVENT_FORMAT, "player_SkeletonData", WILDCARD, "okome/success_just_se"), "RESULT_SUCCESS_JUST" },
				{ string.Format(EVENT_FORMAT, "player_SkeletonData", WILDCARD, "okome/step"), "OKOME_STEP_SHOT" },
				{ string.Format(EVENT_FORMAT, "player_SkeletonData", WILDCARD, "okome/rank"), "RANK_KIRAKIRA" },

				{ string.Format(EVENT_FORMAT, "timer_SkeletonData", WILDCARD, "shutter_close_start"), "SHUTTER_CLOSE" },
				{ string.Format(EVENT_FORMAT, "timer_SkeletonData", WILDCARD, "shutter_open_start"), "SHUTTER_OPEN" },
				{ string.Format(EVENT_FORMAT, "timer_SkeletonData", "play", ANIM_START_EVENT), "BUTTON_01" },
				{ string.Format(EVENT_FORMAT, "timer_SkeletonData", "stop", ANIM_START_EVENT), "BUTTON_01" },

				{ string.Format(EVENT_FORMAT, "mission_SkeletonData", WILDCARD, "se_02"), "FONT_02" },
				{ string.Format(EVENT_FORMAT, "mission_SkeletonData", WILDCARD, "se_04"), "FONT_04" },
				{ string.Format(EVENT_FORMAT, "mission_SkeletonData", WILDCARD, "se_05"), "FONT_05" },

				{ string.Format(EVENT_FORMAT, "layer_SkeletonData", WILDCARD, "swish_pan_se"), "SWISHPAN" },

				{ string.Format(EVENT_FORMAT, "result_SkeletonData", WILDCARD, "result_fail_se"), "RESULT_FAILURE" },
				{ string.Format(EVENT_FORMAT, "result_SkeletonData", "next_on", ANIM_START_EVENT), "BUTTON_POSITIVE" },
				{ string.Format(EVENT_FORMAT, "result_SkeletonData", "once_on", ANIM_START_EVENT), "BUTTON_POSITIVE" },
				{ string.Format(EVENT_FORMAT, "result_SkeletonData", "treasure_on", ANIM_START_EVENT), "BUTTON_POSITIVE" },
				
				{ string.Format(EVENT_FORMAT, "dialog_purchase_SkeletonData", "girigiri_on", ANIM_START_EVENT), "BUTTON_POSITIVE" },
				{ string.Format(EVENT_FORMAT, "dialog_purchase_SkeletonData", "5sec_on", ANIM_START_EVENT), "BUTTON_POSITIVE" },
				{ string.Format(EVENT_FORMAT, "dialog_purchase_SkeletonData", "item_close_on", ANIM_START_EVENT), "BUTTON_NEGATIVE" },
				{ string.Format(EVENT_FORMAT, "dialog_purchase_SkeletonData", "item_twi_on", ANIM_START_EVENT), "BUTTON_POSITIVE" },
				{ string.Format(EVENT_FORMAT, "dialog_purchase_SkeletonData", "item_FB_on", ANIM_START_EVENT), "BUTTON_POSITIVE" },
				{ string.Format(EVENT_FORMAT, "dialog_purchase_SkeletonData", "item_LINE_on", ANIM_START_EVENT), "BUTTON_POSITIVE" },
				{ string.Format(EVENT_FORMAT, "dialog_purchase_SkeletonData", "no_treasure_close_on", ANIM_START_EVENT), "BUTTON_NEGATIVE" },
				{ string.Format(EVENT_FORMAT, "dialog_purchase_SkeletonData", "next_enemy_close_on", ANIM_START_EVENT), "BUTTON_NEGATIVE" },
				{ string.Format(EVENT_FORMAT, "dialog_purchase_SkeletonData", "reveiw_button1_on", ANIM_START_EVENT), "BUTTON_POSITIVE" },
				{ string.Format(EVENT_FORMAT, "dialog_purchase_SkeletonData", "reveiw_button2_on", ANIM_START_EVENT), "BUTTON_NEGATIVE" },
				{ string.Format(EVENT_FORMAT, "dialog_purchase_SkeletonData", "reveiw_button3_on", ANIM_START_EVENT), "BUTTON_NEGATIVE" },

				{ string.Format(EVENT_FORMAT, "dialog_purchase_SkeletonData", "chance_button_on", ANIM_START_EVENT), "BUTTON_NEGATIVE" },
				{ string.Format(EVENT_FORMAT, "dialog_purchase_SkeletonData", "chance_twi_on", ANIM_START_EVENT), "BUTTON_POSITIVE" },
				{ string.Format(EVENT_FORMAT, "dialog_purchase_SkeletonData", "chance_FB_on", ANIM_START_EVENT), "BUTTON_POSITIVE" },
				{ string.Format(EVENT_FORMAT, "dialog_purchase_SkeletonData", "chance_LINE_on", ANIM_START_EVENT), "BUTTON_POSITIVE" },
				
				{ string.Format(EVENT_FORMAT, "dialog_purchase_SkeletonData", "submit_SNS_submit_on", ANIM_START_EVENT), "BUTTON_POSITIVE" },
				{ string.Format(EVENT_FORMAT, "dialog_purchase_SkeletonData", "submit_SNS_cancel_on", ANIM_START_EVENT), "BUTTON_NEGATIVE" },
			};

	/// <summary>
	/// Callback that PlaySE runs right after starting a sound, given the AudioObject that
	/// AudioController.Play returned; onPlaySE keys these callbacks by audio ID.
	/// </summary>
	private delegate void OnPlaySE(AudioObject play_obj);

	/// <summary>
	/// The on play SE.
	/// </summary>
	private static readonly Dictionary<string, OnPlaySE> onPlaySE
			= new Dictionary<string, OnPlaySE>() {
				{"JK_STEP", (AudioObject play_obj) => { play_obj.Stop(0.5f, 1.5f); } },
				{"DRUNK_STEP", (AudioObject play_obj) => { play_obj.Stop(0.5f, 1.5f); } },
				{"CAT_STEP", (AudioObject play_obj) => { play_obj.Stop(0.5f, 1.5f); } },
			};

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected void Awake()
	{
		// A second manager is destroyed here before it instantiates anything, so only the kept
		// instance creates an audio controller child.
		if (!CheckInstance()) {
			Destroy(gameObject);
			return;
		}
		// The audio controller becomes a child of this object below, so keeping this root across
		// scene loads keeps the controller too.
		DontDestroyOnLoad(gameObject);

		// 初期化

		GameObject audioController = (GameObject)Instantiate(audioControllerPrefab);
		// Instantiate appends "(Clone)" to the name, so the prefab's name is copied back.
		audioController.transform.name = audioControllerPrefab.name;
		// Parenting under the manager ties the controller's lifetime to the manager's.
		audioController.transform.parent = gameObject.transform;
		audioController.transform.localPosition = Vector3.zero;

		// Caches the controller's global volume once, after the controller exists.
		globalVolume = AudioController.GetGlobalVolume();
	}

	/// <summary>
	/// Only logs the pause state; playback is not touched here.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		Debug.Log("SoundManager#OnApplicationPause pauseStatus: " + pauseStatus);
	}

	/// <summary>
	/// 効果音を再生
	/// </summary>
	/// <param name="audioID">Audio ID.</param>
	public void PlaySE(string audioID)
	{
		if (DEBUG_SHOW_LOG) {
			Debug.Log ("PlaySE audioID: " + audioID);
		}

		// The returned object is what any follow-up callback in onPlaySE acts on.
		AudioObject play_obj = AudioController.Play(audioID);

		OnPlaySE on_play_func = null;
		// Only IDs listed in onPlaySE get post-processing; for JK_STEP, DRUNK_STEP and CAT_STEP
		// the new sound is passed straight to Stop(0.5f, 1.5f).
		if (onPlaySE.TryGetValue (audioID, out on_play_func)) {
			on_play_func (play_obj);
		}
	}

	/// <summary>
	/// BGMを再生
	/// </summary>
	/// <param name="audioID">Audio ID.</param>
	public void PlayBGM(string audioID)
	{
		if (DEBUG_SHOW_LOG) {
			Debug.Log ("PlayBGM audioID: " + audioID);
		}

		// True only when another track was playing, so the first track ever played starts without
		// a FadeIn call.
		bool isDelayFadeIn = false;
		// Example: "A" is playing and PlayBGM("B") is called; A fades out over 1 second, B starts,
		// and B fades in over the same 1 second.
		if (playingBGM != null) {
			// 同じBGMならスルー.
			if (playingBGM.audioID == audioID) {
				// Asking for the track already held in playingBGM does not restart it.
				return;
			}
			// フェードアウトさせた後、フェードインさせる.
			playingBGM.FadeOut(FADE_TIME);
			playingBGM = null;
			isDelayFadeIn = true;
		}

		// PlayMusic starts the new track while the old one may still be fading out.
		playingBGM = AudioController.PlayMusic(audioID);
		if (isDelayFadeIn) {
			playingBGM.FadeIn(FADE_TIME);
		}
	}

	/// <summary>
	/// BGMを停止
	/// </summary>
	/// <param name="audioID">Audio ID.</param>
	public void StopBGM(string audioID)
	{
		if (DEBUG_SHOW_LOG) {
			Debug.Log ("StopBGM audioID: " + audioID);
		}

		// With no current track, the call does nothing.
		if (playingBGM != null) {
			// 停止させたいBGMなら止める.
			if (playingBGM.audioID == audioID) {
				// A track already fading out is left alone, and playingBGM keeps pointing at it.
				if (!playingBGM.isFadingOut) {
					playingBGM.FadeOut(FADE_TIME);
					// Clearing the field lets the next PlayBGM start without a crossfade.
					playingBGM = null;
				}
			}
			// 違うBGMなら止めない.
			else {
				// A request to stop a track other than the current one is ignored.
				return;
			}
		}
	}

	/// <summary>
	/// Gets the audio ID.
	/// </summary>
	/// <returns>The audio ID.</returns>
	/// <param name="state">State.</param>
	/// <param name="trackIndex">Track index.</param>
	/// <param name="e">Event name.</param>
	private string GetAudioID(Spine.AnimationState state, int trackIndex, string e)
	{
		// The indexer throws if this state was not registered by ConvertSEEvents.
		string skeleton = skeletonAnimationNames[state];
		
		// Uses the animation currently on the track that raised the event, so the same event name
		// can map to different sounds per animation.
		string anim = state.GetCurrent(trackIndex).Animation.Name;

		if (DEBUG_SHOW_LOG) {
			Debug.Log("GetAudioID skeleton: " + skeleton + ", anim: " + anim + ", event: " + e);
		}

		string audioID = null;
		// Lookup runs from most general to most specific and stops at the first hit: "*+*+e", then
		// "skeleton+*+e", then "skeleton+anim+e".
		if (!skeletonEventSE.TryGetValue(string.Format(EVENT_FORMAT, WILDCARD, WILDCARD, 
			e), out audioID)) {
			if (!skeletonEventSE.TryGetValue(string.Format(EVENT_FORMAT, skeleton, WILDCARD,
				e), out audioID)) {
				// Example: skeleton "stage_SkeletonData", animation "JK/escape", event "jk_step"
				// misses the first two keys and matches "stage_SkeletonData+JK/escape+jk_step",
				// giving "JK_STEP". On a miss TryGetValue leaves audioID null, so the empty branch
				// returns null.
				if (!skeletonEventSE.TryGetValue(string.Format(EVENT_FORMAT, skeleton, anim,
					e), out audioID)) {
				}
			}
		}

		return audioID;
	}
	
	/// <summary>
	/// SkeletonAnimationのイベントを実音声に変換する
	/// 既存のものは全て削除して、新たにセットされる
	/// </summary>
	private void ConvertSEEvents()
	{
		// 既存のものは全て削除する
		if (skeletonAnimations != null) {
			// Unhooking the previous set first keeps a rescan from attaching the same handler
			// twice and playing each sound twice.
			foreach (var skeletonAnimation in skeletonAnimations) {
				skeletonAnimation.state.Start -= OnAnimationStart;
				skeletonAnimation.state.End -= OnAnimationEnd;
				skeletonAnimation.state.Complete -= OnAnimationComplete;
				skeletonAnimation.state.Event -= OnAnimationEvent;
			}

			skeletonAnimations = null;
			skeletonAnimationNames = null;
		}
		
		// Every call rebuilds both collections from the objects found now, so components added
		// later need another call.
		IList<GameObject> targets = Utils.FindRootGameObjects();
		skeletonAnimations = new List<SkeletonAnimation>();
		skeletonAnimationNames = new Dictionary<Spine.AnimationState, string>();
		// The loop variable hides the component's own gameObject property inside this loop.
		foreach (GameObject gameObject in targets)
		{
			// 子の子も含む全てのSkeleton Animationを探す
			SkeletonAnimation[] elements = gameObject.GetComponentsInChildren<SkeletonAnimation>(); 
			
			// Each state gets all four handlers; each handler then resolves its own pseudo-event
			// or custom event name.
			foreach (var element in elements)
			{
				// それぞれのエントリーを繋げる
				element.state.Start += OnAnimationStart;
				element.state.End += OnAnimationEnd;
				element.state.Complete += OnAnimationComplete;
				element.state.Event += OnAnimationEvent;
				// 登録
				skeletonAnimations.Add(element);
				// Dictionary.Add throws if the same AnimationState is registered twice; the stored
				// name is the skeleton data asset's name, which is the first part of each table
				// key.
				skeletonAnimationNames.Add(element.state, element.skeletonDataAsset.name);
			}
		}
	}
	
	/// <summary>
	/// SkeletonAnimation上でイベントが発生した時の処理
	/// </summary>
	private void OnAnimationEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		// イベント名を取得する
		string eventName = e.Data.Name;

		// Custom timeline events are matched by their event data name, for example "door_open".
		string audioID = GetAudioID (state, trackIndex, eventName);
		// A null ID means no table entry matched, and the event stays silent.
		if (audioID != null) {
			// 該当する名前の音声を再生する
			SoundManager.Instance.PlaySE(audioID);
		}
	}
	
	/// <summary>
	/// SkeletonAnimation上で再生が開始された時の処理
	/// </summary>
	private void OnAnimationStart(Spine.AnimationState state, int trackIndex)
	{
		// Start has no event name of its own, so the "Animation Start" pseudo-event is used; this
		// drives the button sounds such as "title_SkeletonData+button_nani_on+Animation Start".
		string audioID = GetAudioID (state, trackIndex, ANIM_START_EVENT);
		if (audioID != null) {
			// Animation Startイベントの音声を再生する
			SoundManager.Instance.PlaySE (audioID);
		}
	}
	
	/// <summary>
	/// SkeletonAnimation上で先頭ループが終了した時の処理
	/// </summary>
	private void OnAnimationEnd(Spine.AnimationState state, int trackIndex)
	{
		// Looked up under the "Animation End" pseudo-event name.
		string audioID = GetAudioID (state, trackIndex, ANIM_END_EVENT);
		if (audioID != null) {
			SoundManager.Instance.PlaySE(audioID);
		}
	}
	
	/// <summary>
	/// SkeletonAnimation上でループが終了した時の処理
	/// </summary>
	private void OnAnimationComplete(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		// Looked up under the "Animation Complete" pseudo-event name; loopCount plays no part in
		// the lookup.
		string audioID = GetAudioID (state, trackIndex, ANIM_COMPLETE_EVENT);
		if (audioID != null) {
			SoundManager.Instance.PlaySE(audioID);
		}
	}

}
