/*
 * Links PlayMaker FSMs on the same GameObject to the SaveData singleton. GetValues copies each
 * saved counter and flag, plus the treasure completion result, into FSM variables with fixed
 * names. The action methods change SaveData, which saves each change at once, or write a single
 * treasure-check result back into every FSM on the object.
 */
using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// FSM -> SaveData.
/// </summary>
public class SaveDataIF : MonoBehaviour
{
    //================================================================================
    // 定数：変数名.
    //================================================================================

    /// <summary>
    /// 起動数.
    /// </summary>
    private static readonly string NAME_BOOT_COUNT = "bootCount";

    /// <summary>
    /// プレイ数.
    /// </summary>
    private static readonly string NAME_PLAY_COUNT = "playCount";

    /// <summary>
    /// 成功数.
    /// </summary>
    private static readonly string NAME_SUCCESS_COUNT = "successCount";

    /// <summary>
    /// 失敗数.
    /// </summary>
    private static readonly string NAME_FAILURE_COUNT = "failureCount";

    /// <summary>
    /// レビュー.
    /// </summary>
    private static readonly string NAME_REVIEW = "review";

    /// <summary>
    /// 広告視聴.
    /// </summary>
    private static readonly string NAME_INCENTIVE = "incentive";

    /// <summary>
    /// 他のゲーム敵がいることを伝えたか.
    /// </summary>
    private static readonly string NAME_NOTICE_OTHER_ENEMY = "noticeOtherEnemy";

    /// <summary>
    /// ごり～ごり～の所持数.
    /// </summary>
    private static readonly string NAME_ITEM_GIRI_COUNT = "itemGiri";

    /// <summary>
    /// やる気増加の所持数.
    /// </summary>
    private static readonly string NAME_ITEM_5SEC_COUNT = "item5sec";

    /// <summary>
    /// ドロップの収集率(ハンドラのみ).
    /// </summary>
    private static readonly string NAME_COMPLETE_TREASURE = "isCompleteTreasure";

    //================================================================================
    // 描画関連.
    //================================================================================

    /// <summary>
    /// FSMの値取得.
    /// </summary>
    private void GetValues()
    {
        // Every PlayMakerFSM on this GameObject receives the same values, not only the first one
        // found.
        PlayMakerFSM[] fsms = gameObject.GetComponents<PlayMakerFSM>();
        foreach (PlayMakerFSM fsm in fsms)
        {
            GetValues(fsm);
        }
    }

    /// <summary>
    /// FSMの値取得.
    /// </summary>
    private void GetValues(PlayMakerFSM fsm)
    {
        // Each variable name below must match a variable defined in the FSM with the same type,
        // Int or Bool.
        DebugUtils.Assert(fsm != null);

        FsmVariables vars = fsm.FsmVariables;

        vars.GetFsmInt(NAME_BOOT_COUNT).Value = SaveData.Instance.BootCount;
        vars.GetFsmInt(NAME_PLAY_COUNT).Value = SaveData.Instance.PlayCount;
        vars.GetFsmInt(NAME_SUCCESS_COUNT).Value = SaveData.Instance.SuccessCount;
        vars.GetFsmInt(NAME_FAILURE_COUNT).Value = SaveData.Instance.FailureCount;
        vars.GetFsmBool(NAME_REVIEW).Value = SaveData.Instance.Review;
        vars.GetFsmBool(NAME_INCENTIVE).Value = SaveData.Instance.Incentive;
        vars.GetFsmBool(NAME_NOTICE_OTHER_ENEMY).Value = SaveData.Instance.NoticeOtherEnemy;
        vars.GetFsmInt(NAME_ITEM_GIRI_COUNT).Value = SaveData.Instance.ItemGiri;
        vars.GetFsmInt(NAME_ITEM_5SEC_COUNT).Value = SaveData.Instance.Item5sec;
        // The completion flag is computed on each refresh by checking every DropItem against the
        // held list.
        vars.GetFsmBool(NAME_COMPLETE_TREASURE).Value = SaveData.Instance.IsCompleteTreasure();
    }

    //================================================================================
    // アクション.
    //================================================================================

    /// <summary>
    /// [アクション] 起動数を増やす.
    /// </summary>
    private void AddBootCount()
    {
        // The ++ reads the current value, loading it if needed, and assigns the value plus one,
        // which the SaveData setter saves at once.
        SaveData.Instance.BootCount++;
    }

    /// <summary>
    /// [アクション] プレイ数を増やす.
    /// </summary>
    private void AddPlayCount()
    {
        SaveData.Instance.PlayCount++;
    }

    /// <summary>
    /// [アクション] プレイ数を自動で増やす.
    /// </summary>
    private void AddPlayCountAuto()
    {
        // アイテムを使ったならカウントしない
        if (SaveData.Instance.ItemGiri > 0 || SaveData.Instance.Item5sec > 0)
        {
            // The count is skipped whenever either item stock is above zero; for example, ItemGiri
            // 1 with Item5sec 0 leaves PlayCount unchanged.
            Debug.Log("AddPlayCountAuto count pass.");
            return;
        }

        AddPlayCount();
    }

    /// <summary>
    /// [アクション] 成功数を増やす.
    /// </summary>
    private void AddSuccessCount()
    {
        SaveData.Instance.SuccessCount++;
    }

    /// <summary>
    /// [アクション] 失敗数を増やす.
    /// </summary>
    private void AddFailureCount()
    {
        SaveData.Instance.FailureCount++;
    }

    /// <summary>
    /// [アクション] レビュー済み.
    /// </summary>
    private void DoneReview()
    {
        SaveData.Instance.Review = true;
    }

    /// <summary>
    /// [アクション] インセンティブ視聴済み.
    /// </summary>
    private void DoneIncentive()
    {
        SaveData.Instance.Incentive = true;
    }

    /// <summary>
    /// [アクション] 他の敵を知っている.
    /// </summary>
    private void ShowdNoticeOtherEnemy()
    {
        SaveData.Instance.NoticeOtherEnemy = true;
    }

    /// <summary>
    /// [アクション] ごり～ごり～が増える.
    /// </summary>
    private void AddGirigiri()
    {
        SaveData.Instance.ItemGiri++;
    }

    /// <summary>
    /// [アクション] やる気増加が増える.
    /// </summary>
    private void Add5sec()
    {
        SaveData.Instance.Item5sec++;
    }

    /// <summary>
    /// [アクション] アイテムを消費する.
    /// </summary>
    private void ConsumeItem()
    {
        // Only one item is used per call, and ItemGiri is used first; with stocks of 0 and 2,
        // Item5sec drops to 1, and with both at 0 nothing changes.
        if (SaveData.Instance.ItemGiri > 0)
        {
            SaveData.Instance.ItemGiri--;
        }
        else if (SaveData.Instance.Item5sec > 0)
        {
            SaveData.Instance.Item5sec--;
        }
    }

    /// <summary>
    /// [アクション] 宝物を持った敵にヒット？.
    /// </summary>
    private void HoldTreasure(int item)
    {
        // The int is cast to DropItem, and the result is written into the holdTreasure Bool of
        // every FSM on the object.
        PlayMakerFSM[] fsms = gameObject.GetComponents<PlayMakerFSM>();
        foreach (PlayMakerFSM fsm in fsms)
        {
            FsmVariables vars = fsm.FsmVariables;
            vars.GetFsmBool("holdTreasure").Value = SaveData.Instance.HoldTreasure((DropItem)item);
        }
    }

    /// <summary>
    /// [アクション] 宝物を持った敵の追加.
    /// </summary>
    private void AddHoldTreasure(int item)
    {
        // The int is cast to DropItem; a value already held is ignored by SaveData.
        SaveData.Instance.AddHoldTreasure((DropItem)item);
    }

    /// <summary>
    /// [アクション] 宝物を知っている敵にヒット？.
    /// </summary>
    private void KnowTreasure(int item)
    {
        // Works like HoldTreasure, but checks the known list and writes the knowTreasure variable.
        PlayMakerFSM[] fsms = gameObject.GetComponents<PlayMakerFSM>();
        foreach (PlayMakerFSM fsm in fsms)
        {
            FsmVariables vars = fsm.FsmVariables;
            vars.GetFsmBool("knowTreasure").Value = SaveData.Instance.KnowTreasure((DropItem)item);
        }
    }

    /// <summary>
    /// [アクション] 宝物を知っている敵の追加.
    /// </summary>
    private void AddKnowTreasure(int item)
    {
        SaveData.Instance.AddKnowTreasure((DropItem)item);
    }

    /// <summary>
    /// [アクション] リセット.
    /// </summary>
    private void Reset()
    {
        // All saved progress is cleared through SaveData; FSM variables keep their old values
        // until GetValues runs again.
        SaveData.Instance.Reset();
    }
}
