/*
 * Runs the gameplay scene around a PlayMaker FSM, with private methods that write and read its
 * named variables and send its events. Awake hides every active child Spine object except the
 * loading animation. Loading then reactivates them one every 0.1 s, clones enough trains for the
 * farthest door, hides the loader and sends LOAD FINISH. UpdateMission picks a rule from the
 * held-treasure count and writes enemy type, target time, tolerance, shutter time and skin.
 * AdjustMissionCondition applies item effects, the drop lottery passes its result through the
 * dropItem variable, and SavePrevMission and IsSkipMissionEffect compare consecutive rules.
 */
using Util;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameScene : MonoBehaviour {
	// 閉まるシャッターは最大1秒
	private const float SHUTTER_CLOSE_TIME = 1f;
	// ガタガタするシャッターは1秒未満
	private const float GIRIGIRI_SHUTTER_TIME = 1f;
	// ミッション終了後の誤差範囲
	private const float GOSA_RANGE_TIME = 1f;

	
	// PlayMakerコンポーネント
	public PlayMakerFSM fsm;

	public UnityEngine.Camera gameCamera;
	
	// タイマー
	public SkeletonAnimation timerAnimation; 



	// ミッション条件
	public Mission mission;



	// 列車プレハブ
	public Object trainPrefab;

	// 扉が最も手前にある列車
	public SkeletonAnimation trainOriginBefore;

	// 扉が最も後ろにある列車
	public SkeletonAnimation trainOrigin; 


	// ローディング
	public SkeletonAnimation nowLoading;

	// 生成した列車を管理
	private List<SkeletonAnimation> trainAnimations;

	// FSMに使われているミッション条件
	private Rule nowRule;
	private Rule.Mission nowMission;

	// ひとつ前に使われたミッション条件
	private Rule prevRule;
	private Rule.Mission prevMission;



	// 開始時に非アクティブする
	private List<GameObject> delayActiveObjects;

	#region Unity Method
	
	void Awake()
	{
		DebugUtils.Assert(fsm != null);
		DebugUtils.Assert(gameCamera != null);
		DebugUtils.Assert(timerAnimation != null);
		DebugUtils.Assert(mission != null);
		DebugUtils.Assert(trainPrefab != null);
		DebugUtils.Assert(trainOrigin != null);
		DebugUtils.Assert(trainOriginBefore != null);

		delayActiveObjects = new List<GameObject>();
		// Only objects active in themselves are collected, so children that start inactive stay
		// inactive after loading.
		SkeletonAnimation[] skeletonAnimations = GetComponentsInChildren<SkeletonAnimation>();
		foreach (SkeletonAnimation skeletonAnimation in skeletonAnimations)
		{
			if (skeletonAnimation.gameObject.activeSelf)
			{
				delayActiveObjects.Add(skeletonAnimation.gameObject);
			}
		}

		// ローディングは除外
		delayActiveObjects.Remove(nowLoading.gameObject);

		Debug.Log("Delay Active Object Num: " + delayActiveObjects.Count);
		foreach (GameObject obj in delayActiveObjects)
		{
			if (obj.activeSelf)
			{
				obj.SetActive(false);
			}
		}
	}

	void Start()
	{
		SingletonMonoBehaviour<GlobalSetting>.Instance.SetFPS(GlobalSetting.FPS.Normal);
		SingletonMonoBehaviour<GlobalSetting>.Instance.SetSleepTime(SleepTimeout.NeverSleep);
	}

	void Update ()
	{
	}

	void OnGUI ()
	{
		// The DEBUG button appears only in development builds and uses the same 960x640 scaling as
		// DebugScene.
		if (UnityEngine.Debug.isDebugBuild) {
			float scale_x = Screen.width / 960f;
			float scale_y = Screen.height / 640f;
			Matrix4x4 mScale = Matrix4x4.Scale (new Vector3 (scale_x, scale_y, 1f));
			GUI.matrix = mScale;
		
			if (GUI.Button (new Rect (5, 595, 80, 40), "DEBUG")) {
				Application.LoadLevel ("DebugScene");
			}
		}
	}

	#endregion


	#region PlayMakerMethod

	// FSM用の変数初期化
	private void InitVariables()
	{
		HutongGames.PlayMaker.FsmVariables variables = fsm.Fsm.Variables;

		// 敵の種類
		variables.GetFsmInt("ENEMY_TYPE_JK").Value = (int)EnemyType.Jk;
		variables.GetFsmInt("ENEMY_TYPE_DRUNK").Value = (int)EnemyType.Drunk;
		variables.GetFsmInt("ENEMY_TYPE_CAT").Value = (int)EnemyType.Cat;
		
		// カメラ
		variables.GetFsmGameObject("gameCamera").Value = gameCamera.gameObject;
		
		// 表示用列車
		variables.GetFsmGameObject("okomeTrain").Value = trainOriginBefore.gameObject;
	}

	private void StartLoading()
	{
		nowLoading.state.SetAnimation(0, "loading", true);

		StartCoroutine(Loading());
	}

	private IEnumerator Loading()
	{
		yield return new WaitForSeconds(0.1f);

		// One object is reactivated every 0.1 s to spread the work over frames; with 20 objects,
		// this phase alone takes about 2 s.
		foreach (GameObject obj in delayActiveObjects)
		{
			obj.SetActive(true);
			yield return new WaitForSeconds(0.1f);
		}
		
		// Waits for all trains to be instantiated before hiding the loader and sending LOAD
		// FINISH, so trainAnimations is filled by the time the FSM gets that event.
		yield return StartCoroutine(InstantiateTrains());

		yield return new WaitForSeconds(0.1f);

		nowLoading.gameObject.SetActive(false);
		fsm.SendEvent("LOAD FINISH");
	}

	private IEnumerator InstantiateTrains()
	{
		yield return new WaitForSeconds(0.1f);

		// 必要な列車数取得
		int max_door = mission.GetFarDoorNum() + 1; // 最大扉位置 + 1

		// 二つの列車の距離を計算
		Vector3 distance = trainOrigin.transform.position - trainOriginBefore.transform.position;
		// distance is the spacing between the two reference trains, added repeatedly to step each
		// new train along the line.
		Vector3 pos = trainOrigin.transform.localPosition;

		// 列車分のサイズで最初を確保しておく
		trainAnimations = new List<SkeletonAnimation>(max_door);
		// trainOrigin is reused as index 0, so only max_door - 1 clones are made; with a farthest
		// door of 4, max_door is 5 and the clones fill indexes 1 to 4.
		trainAnimations.Add(trainOrigin);

		// 元々ある列車が1個目の列車なので+1
		pos += distance;
		for (int i = 1; i < max_door; i++)
		{
			GameObject obj = Instantiate(trainPrefab) as GameObject;
			// Replaces Unity's clone suffix with a space and a two-digit index, so the third
			// clone's name ends in 03.
			obj.name = obj.name.Replace("(Clone)", " " + string.Format ("{0:00}", i));
			obj.transform.parent = trainOrigin.transform.parent;
			obj.transform.position = Vector3.zero;
			// 重なりが発生することがあるので、それを防ぐため Z軸のみ初期化時に少しずつズラす（0.0001 単位）
			obj.transform.localPosition = new Vector3(pos.x, pos.y, pos.z + (i * 0.0001f));
			trainAnimations.Add(obj.GetComponent<SkeletonAnimation>());

			pos += distance;
			yield return new WaitForSeconds(0.1f);
		}
	}

	// ミッション条件を使用する
	private void UpdateMission()
	{
		// ミッション条件を更新、クリア
		nowRule = mission.GetRule(SingletonMonoBehaviour<SaveData>.Instance.GetHoldTreasures().Count);
		nowMission = nowRule.GetMission ();

		// FSMに使用する変数へ値を代入
		HutongGames.PlayMaker.FsmVariables variables = fsm.Fsm.Variables;

		variables.GetFsmInt("enemyType").Value = (int)nowRule.enemyType;
		variables.GetFsmInt("missionTime").Value = nowMission.targetTime;
		// -1 marks that no drop has been drawn yet; AddDropTreasure ignores negative values.
		variables.GetFsmInt("dropItem").Value = -1;

		variables.GetFsmFloat("missionTimeRange").Value = nowMission.targetTimeRange;
		variables.GetFsmFloat("shutterCloseTime").Value = SHUTTER_CLOSE_TIME;

		HutongGames.PlayMaker.FsmString skin = variables.GetFsmString("skin");
		// Enemy types other than these three leave the skin variable as it was.
		switch (nowRule.enemyType)
		{
		case EnemyType.Jk:
			skin.Value = "daytime";
			break;
		case EnemyType.Drunk:
			skin.Value = "night";
			break;
		case EnemyType.Cat:
			skin.Value = "twilight";
			break;
		}

		variables.GetFsmGameObject("adTrain").Value = trainOriginBefore.gameObject;

	}

	private void RetryMission()
	{
		HutongGames.PlayMaker.FsmVariables variables = fsm.Fsm.Variables;

		// ミッション条件はそのまま
		variables.GetFsmFloat("missionTimeRange").Value = nowMission.targetTimeRange;
		variables.GetFsmFloat("shutterCloseTime").Value = SHUTTER_CLOSE_TIME;
	}

	private void AdjustMissionCondition()
	{
		float shutterCloseTime = SHUTTER_CLOSE_TIME;
		float missionTimeRange = nowMission.targetTimeRange;

		// ItemGiri takes precedence, so when both counts are positive only the shutter time
		// changes; for a target time of 10, the shutter starts closing at 9. Neither count is
		// decremented here.
		if (SingletonMonoBehaviour<SaveData>.Instance.ItemGiri > 0)
		{
			// ガタガタはシャッターが少しでも閉まって欲しいから、目標時間より手前で閉め始める
			shutterCloseTime = nowMission.targetTime - GIRIGIRI_SHUTTER_TIME;
		}
		else if (SingletonMonoBehaviour<SaveData>.Instance.Item5sec > 0)
		{
			// 誤差範囲を差し替える
			missionTimeRange = GOSA_RANGE_TIME;
		}
		else
		{
		}
		
		HutongGames.PlayMaker.FsmVariables variables = fsm.Fsm.Variables;
		variables.GetFsmFloat("missionTimeRange").Value = missionTimeRange;
		variables.GetFsmFloat("shutterCloseTime").Value = shutterCloseTime;
	}

	private void SetTargetTrain()
	{
		// Door numbers start at 1 and list indexes at 0, so door 1 selects trainOrigin.
		// InstantiateTrains must have finished, and the door must not exceed max_door.
		int doorNum = nowMission.DoorNum() - 1; // 列車アレイ番号は0オリジン
		GameObject target = trainAnimations[doorNum].gameObject;
		
		HutongGames.PlayMaker.FsmVariables variables = fsm.FsmVariables;
		variables.GetFsmGameObject("targetTrain").Value = target;
	}

	private void LotDropTreasure(int rank)
	{
		DropItem? dropItem = nowRule.LotDropItem(
			SingletonMonoBehaviour<SaveData>.Instance.GetHoldTreasures().ToArray(), rank);

		// DropItemがlot_time==0の状態だと、Nullableがnullになるので、露骨に数値を入れておく
		int dropItemId = -1;
		if (dropItem != null)
		{
			dropItemId = (int)dropItem.Value;
		}

		// FSMへ渡す
		fsm.Fsm.Variables.GetFsmInt("dropItem").Value = dropItemId;
	}

	private void AddDropTreasure()
	{
		int dropItemId = fsm.Fsm.Variables.GetFsmInt ("dropItem").Value;

		// 負の値は当選無し扱い
		if (dropItemId >= 0) {
			SingletonMonoBehaviour<SaveData>.Instance.AddHoldTreasure((DropItem)dropItemId);
		}
	}

    private void FastFPS()
	{
		// Fast and Normal set the target frame rate to 60 and 30 through GlobalSetting.
		SingletonMonoBehaviour<GlobalSetting>.Instance.SetFPS(GlobalSetting.FPS.Fast);
	}

    private void NormalFPS()
    {
		SingletonMonoBehaviour<GlobalSetting>.Instance.SetFPS(GlobalSetting.FPS.Normal);
    }

	private void SavePrevMission()
	{
		// Both are cleared first, so a null current value also clears the previous one.
		prevRule = null;
		prevMission = null;

		if (nowRule != null)
		{
			prevRule = nowRule;
		}
		if (nowMission != null)
		{
			prevMission = nowMission;
		}
	}

	private void IsSkipMissionEffect()
	{
		string eventStr = "MISSION EFFECT NOT SKIP";
		// The effect is skipped only when both rules exist and share an enemy type. This compares
		// the last SavePrevMission snapshot with the current rule, so it is meaningful only if
		// SavePrevMission ran before UpdateMission replaced nowRule.
		if (prevRule != null && nowRule != null && prevRule.enemyType == nowRule.enemyType)
		{
			eventStr = "MISSION EFFECT SKIP";
		}

		fsm.SendEvent(eventStr);
	}

	private void GetAnalyticsMissionID(string varName)
	{
		int missionNo = mission.GetMissionNo(nowMission);
		// Writes a two-digit mission label into the named FSM string; mission number 7 gives
		// Misson07.
		fsm.Fsm.Variables.GetFsmString(varName).Value = string.Format("Misson{0:00}", missionNo);
	}

	#endregion
}
