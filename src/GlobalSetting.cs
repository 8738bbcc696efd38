/*
 * Persistent singleton that sets the target frame rate from the FPS enum and the screen sleep
 * timeout; any duplicate instance destroys itself in Awake.
 */
using UnityEngine;
using Util;

// FPSやスリープまわりを制御する
public class GlobalSetting : SingletonMonoBehaviour<GlobalSetting>
{
	public enum FPS {
		Fast = 60,
		Normal = 30,
		Slow = 15
	};

	// プライベート
	private FPS fps;
	
	#region Unity Method
	
	// Use this for initialization
	protected void Awake ()
	{
		if (!CheckInstance()) {
			Destroy(gameObject);
			return;
		}
		
		// 破棄されないように
		DontDestroyOnLoad(gameObject);

		// デフォルトでフレームレート15に
		QualitySettings.vSyncCount = 0;
		// A fixed step of 0.1 s runs physics 10 times per second.
		Time.fixedDeltaTime = 0.1f;
		SetFPS(FPS.Slow);
	}

	#endregion

	#region Public Method
	
	// フレームレートを取得
	public FPS GetFPS()
	{
		return fps;
	}
	
	// フレームタイミングを設定
	public void SetFPS(FPS fps)
	{
		this.fps = fps;
		// The enum values are frame rates, so the cast gives 60, 30 or 15.
		Application.targetFrameRate = (int)fps;
	}

	// スリープ時間を設定
	public void SetSleepTime(int sec)
	{
		Screen.sleepTimeout = sec;
	}

	public void SetDefaultSleepTime()
	{
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}

	#endregion
}
