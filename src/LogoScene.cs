/*
 * Shows a logo by fading it in and out with iTween, then loads the title scene. Start sets the
 * frame rate and makes the logo fully transparent. It then schedules both fades at once, using
 * delays so they run in sequence. The fade-out's completion callback waits endDelayTime before
 * switching scenes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LogoScene : MonoBehaviour {

	// 表示に使うオブジェクト
	public GameObject logoObj;
	// 開始までの遅延時間
	public float startDelayTime;
	// フェードインの時間
	public float fadeInTime;
	// 表示時間
	public float stopTime;
	// フェードアウトの時間
	public float fadeOutTime;
	public float endDelayTime;
	
	void Start ()
	{
		DebugUtils.Assert(logoObj != null);

		// FPS初期化
		Util.SingletonMonoBehaviour<GlobalSetting>.Instance.SetFPS(GlobalSetting.FPS.Normal);

		// 色設定
		Material logoColor = logoObj.renderer.material;
		Color col = logoColor.color;
		// Alpha starts at zero so the logo stays hidden during startDelayTime, before the fade-in
		// begins.
		col.a = 0f;
		logoColor.color = col;
		
		// フェードイン
		iTween.FadeTo(logoObj, iTween.Hash("alpha", 1f, "time", fadeInTime, "delay", startDelayTime));
        
		// フェードアウト
        iTween.FadeTo(logoObj, iTween.Hash("alpha", 0.0f, "time", fadeOutTime, "delay", startDelayTime + fadeInTime + stopTime, "oncompletetarget", this.gameObject, "oncomplete", "OnCompleteFadeOut"));
    }

    /// <summary>
    /// Called by name when the fade-out ends. The fade-out is scheduled to start at startDelayTime
    /// + fadeInTime + stopTime; for example 0.5 + 1 + 2 starts it at 3.5 s. The scene changes
    /// endDelayTime after it finishes.
    /// </summary>
    IEnumerator OnCompleteFadeOut()
    {
        yield return new WaitForSeconds(endDelayTime);

        Application.LoadLevel("TitleScene");
    }
}
