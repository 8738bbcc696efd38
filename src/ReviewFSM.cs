/*
 * Decides whether to show a store-rating prompt and opens the store page. CheckShow sends SHOW or
 * NOT SHOW to the FSM from saved data. ExecReview opens the app's store page and sends a finished
 * event one second later.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReviewFSM : MonoBehaviour {

	// 参照
    public PlayMakerFSM fsm;
    public SkeletonAnimation skeleton;
	
	void Awake () {
        DebugUtils.Assert(fsm != null);
        DebugUtils.Assert(skeleton != null);
	}

    // レビュー表示チェック
    private void CheckShow() {
        if (!Util.SingletonMonoBehaviour<SaveData>.Instance.Review)
        {
            int successCount = Util.SingletonMonoBehaviour<SaveData>.Instance.SuccessCount;
            // Shows on every fifth success (5, 10, 15, and so on) while the saved flag is false; a
            // count of zero is excluded.
            if (successCount > 0 && successCount % 5 == 0)
            {
                fsm.SendEvent("SHOW");
                return;
            }
        }
        fsm.SendEvent("NOT SHOW");
    }

    // レビューを実行
    private void ExecReview() {

        // ストアへ遷移
        string url = string.Format("market://details?id={0}", "com.dalrenix.duriantrain");
        Application.OpenURL(url);
        Debug.Log("ExecReview url: " + url);

        // ここで一度抜ける
        StartCoroutine(DelayedExecReviewFinish());
    }
    /// <summary>
    /// The one-second delay gives the store page time to open before the FSM moves on.
    /// </summary>
    private System.Collections.IEnumerator DelayedExecReviewFinish() {
        yield return new WaitForSeconds(1.0f);
        fsm.SendEvent("EXEC REVIEW FINISHED");
    }
}
