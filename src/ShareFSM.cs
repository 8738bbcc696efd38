/*
 * Picks the FSM branch after a banner tap from the saved incentive flag and play count, sending
 * SHOW or NOT SHOW to the assigned FSM; the FSM and skeleton must be set in the inspector.
 */
using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// シェア用FSM.
/// </summary>
public class ShareFSM : MonoBehaviour
{
    /// <summary>
    /// FSMコンポーネント.
    /// UnityinspectorからSET(Self).
    /// </summary>
    public PlayMakerFSM fsm;

    /// <summary>
    /// スケルトンコンポーネント.
    /// UnityinspectorからSET(Self).
    /// </summary>
    public SkeletonAnimation skeleton;

    //================================================================================
    // 描画.
    //================================================================================

    /// <summary>
    /// 起こされたら最初に.
    /// </summary>
    private void Awake()
    {
        // コンポーネント関連
        DebugUtils.Assert(fsm != null);
        DebugUtils.Assert(skeleton != null);
    }

    //================================================================================
    // その他.
    //================================================================================

    /// <summary>
    /// 広告バナー タップ後 OK / NGどちらに進むか.
    /// </summary>
    void CheckShow() {
        // Once the incentive flag is true, the result is always NOT SHOW, whatever the play count.
        if (!SaveData.Instance.Incentive) {
            // SHOW fires at play count 4, then at counts of 8 or more where the count minus 4 is a
            // multiple of 7, which gives 11, 18, 25 and so on; 8 gives a remainder of 4, so it
            // does not show.
            if (SaveData.Instance.PlayCount == 4                                 //4回目
               || (SaveData.Instance.PlayCount > 0 && SaveData.Instance.PlayCount >=8 && (SaveData.Instance.PlayCount - 4) % 7 == 0)  //11回目以降から7セットごとに発動
               ) {
                fsm.SendEvent("SHOW");
            }
            else {
                fsm.SendEvent("NOT SHOW");
            }
        }
        else {
            fsm.SendEvent("NOT SHOW");
        }
    }
}
