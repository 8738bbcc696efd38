/*
 * Stores the player's counters, flags, item stock and two treasure lists through ES2, as a single
 * instance that survives scene loads. Each value sits in a nullable cache field that stays null
 * until its property or getter is first read; the first read loads the stored value, falling back
 * to 0, false or an empty list when nothing is stored or loading throws. Setters and the
 * Add/Remove treasure methods update the cache first and then write to storage at once. Reset
 * clears every cache field and deletes every stored entry, so the next read yields the defaults.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// セーブデータ.
/// </summary>
public class SaveData : Util.SingletonMonoBehaviour<SaveData>
{
    //================================================================================
    // 定数：ファイルとタグ
    //================================================================================

    /// <summary>
    /// セーブファイル名.
    /// </summary>
    private static readonly string FILE = "duriantrain.save";

    /// <summary>
    /// 暗号化を行うか.
    /// </summary>
    private static readonly string ENCRYPT = "false";

    /// <summary>
    /// 暗号化キー.
    /// </summary>
    private static readonly string ENCRYPT_PW = "o5a2m1";

    /// <summary>
    /// 起動した回数.
    /// </summary>
    private static readonly string BOOT_COUNT_TAG = "8e9yOA";

    /// <summary>
    /// プレイした回数.
    /// </summary>
    private static readonly string PLAY_COUNT_TAG = "3u25QC";

    /// <summary>
    /// 逃げ切りに成功した回数.
    /// </summary>
    private static readonly string SUCCESS_COUNT_TAG = "j0mnp";

    /// <summary>
    /// 逃げ切りに失敗した回数.
    /// </summary>
    private static readonly string FAILURE_COUNT_TAG = "stklsi";

    /// <summary>
    /// レビューを行ったか.
    /// </summary>
    private static readonly string REVIEW_TAG = "3skv4s";

    /// <summary>
    /// 広告視聴を行ったか.
    /// </summary>
    private static readonly string INCENTIVE_TAG = "3y6l6i";

    /// <summary>
    /// 他のバリエーションで敵がいることを伝えたか.
    /// </summary>
    private static readonly string NOTICE_OTHER_ENEMY_TAG = "x317p8";

    /// <summary>
    /// ごり〜ごり〜の所持数.
    /// </summary>
    private static readonly string ITEM_GIRIGIRI_TAG = "k78d22";

    /// <summary>
    /// タイム増加の所持数.
    /// </summary>
    private static readonly string ITEM_5SEC_TAG = "c5mxmq";

    /// <summary>
    /// 宝物を持っているか.
    /// </summary>
    private static readonly string HOLD_TREASURE_TAG = "ypdel8";

    /// <summary>
    /// 宝物を知っているか.
    /// </summary>
    private static readonly string KNOW_TREASURE_TAG = "snp6eh";

    //================================================================================
    // 変数：キャッシュ.
    //================================================================================

    private int? bootCount;

    /// <summary>
    /// Like bootCount above, this field and the ones below are null until their property is first
    /// read, and null marks the value as not yet loaded. Once set, a field is never reloaded from
    /// storage until Reset clears it.
    /// </summary>
    private int? playCount;

    private int? successCount;

    private int? failureCount;

    private bool? review;

    private bool? incentive;

    private bool? noticeOtherEnemy;

    private int? itemGiri;

    private int? item5sec;

    /// <summary>
    /// The treasure lists are cached as raw ints, the form they are saved in, and are converted to
    /// DropItem only when handed out.
    /// </summary>
    private List<int> holdTreasures;

    private List<int> knowTreasures;

    //================================================================================
    // 描画.
    //================================================================================

    /// <summary>
    /// 起こされたら.
    /// </summary>
    protected void Awake()
    {
        // When CheckInstance reports that another instance already exists, this object is
        // destroyed so only one SaveData remains; the early return skips DontDestroyOnLoad for the
        // copy being removed.
        if (!CheckInstance())
        {
            // 重複は削除する
            Destroy(gameObject);
            return;
        }
        // Keeps the surviving instance alive across scene loads, so the caches outlive any single
        // scene.
        DontDestroyOnLoad(gameObject);
    }

    //================================================================================
    // API
    //================================================================================

    static string getID(string tag)
    {
        // The password gets the tag appended, so each stored value has its own password built from
        // the shared key.
        string pw = ENCRYPT_PW + "_" + tag;
        // Every identifier begins with the same FILE name and carries the encrypt flag, the
        // per-tag password and the tag as query-style parameters, so entries differ only by tag.
        return string.Format("{0}?encrypt={1}&password={2}&tag={3}", FILE, ENCRYPT, pw, tag);
    }

    /// <summary>
    /// [プロパティ] 起動回数.
    /// </summary>
    public int BootCount
    {
        get
        {
            // The null check makes loading happen once; later reads return the cached number
            // without touching storage.
            if (!bootCount.HasValue)
            {
                // The default is cached before the load, so a missing entry or a load that throws
                // leaves 0 in place and is not retried on the next read.
                bootCount = 0;
                if (ES2.Exists(getID(BOOT_COUNT_TAG)))
                {
                    try
                    {
                        bootCount = ES2.Load<int>(getID(BOOT_COUNT_TAG));
                    }
                    catch (Exception e)
                    {
                        // A failed load is only logged; the property still returns the default 0.
                        Debug.LogError(e.ToString());
                    }
                }
            }
            return bootCount.Value;
        }
        set
        {
            // A statement such as BootCount++ first calls the getter, which may load the value,
            // then calls this setter; with a stored 3, the setter receives 4.
            Debug.Log("bootCount: " + value);

            bootCount = value;
            // Each assignment is written at once. This save is not inside a try block, so an
            // exception from it reaches the caller after the cache already holds the new value.
            ES2.Save(bootCount.Value, getID(BOOT_COUNT_TAG));
        }
    }

    /// <summary>
    /// [プロパティ] プレイ回数.
    /// </summary>
    public int PlayCount
    {
        // The same load-once, write-on-set pattern as BootCount, stored under the play-count tag.
        get
        {
            if (!playCount.HasValue)
            {
                playCount = 0;
                if (ES2.Exists(getID(PLAY_COUNT_TAG)))
                {
                    try
                    {
                        playCount = ES2.Load<int>(getID(PLAY_COUNT_TAG));
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.ToString());
                    }
                }
            }
            return playCount.Value;
        }
        set
        {
            Debug.Log("playCount: " + value);

            playCount = value;
            ES2.Save(playCount.Value, getID(PLAY_COUNT_TAG));
        }
    }

    /// <summary>
    /// [プロパティ] 逃げ切れた回数.
    /// </summary>
    public int SuccessCount
    {
        // The same pattern, under the success tag, with a default of 0.
        get
        {
            if (!successCount.HasValue)
            {
                successCount = 0;
                if (ES2.Exists(getID(SUCCESS_COUNT_TAG)))
                {
                    try
                    {
                        successCount = ES2.Load<int>(getID(SUCCESS_COUNT_TAG));
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.ToString());
                    }
                }
            }
            return successCount.Value;
        }
        set
        {
            Debug.Log("successCount: " + value);

            successCount = value;
            ES2.Save(successCount.Value, getID(SUCCESS_COUNT_TAG));
        }
    }

    /// <summary>
    /// [プロパティ] 捕まった回数.
    /// </summary>
    public int FailureCount
    {
        // The same pattern, under the failure tag, with a default of 0.
        get
        {
            if (!failureCount.HasValue)
            {
                failureCount = 0;
                if (ES2.Exists(getID(FAILURE_COUNT_TAG)))
                {
                    try
                    {
                        failureCount = ES2.Load<int>(getID(FAILURE_COUNT_TAG));
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.ToString());
                    }
                }
            }
            return failureCount.Value;
        }
        set
        {
            Debug.Log("failureCount: " + value);

            failureCount = value;
            ES2.Save(failureCount.Value, getID(FAILURE_COUNT_TAG));
        }
    }

    /// <summary>
    /// [プロパティ] レビュー.
    /// </summary>
    public bool Review
    {
        get
        {
            // A boolean flag that defaults to false when nothing is stored or loading fails;
            // otherwise it follows the same pattern as the counters.
            if (!review.HasValue)
            {
                review = false;
                if (ES2.Exists(getID(REVIEW_TAG)))
                {
                    try
                    {
                        review = ES2.Load<bool>(getID(REVIEW_TAG));
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.ToString());
                    }
                }
            }
            return review.Value;
        }
        set
        {
            Debug.Log("review: " + value);

            review = value;
            ES2.Save(review.Value, getID(REVIEW_TAG));
        }
    }

    /// <summary>
    /// [プロパティ] 広告視聴.
    /// </summary>
    public bool Incentive
    {
        get
        {
            // Same as Review, under the incentive tag.
            if (!incentive.HasValue)
            {
                incentive = false;
                if (ES2.Exists(getID(INCENTIVE_TAG)))
                {
                    try
                    {
                        incentive = ES2.Load<bool>(getID(INCENTIVE_TAG));
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.ToString());
                    }
                }
            }
            return incentive.Value;
        }
        set
        {
            Debug.Log("incentive: " + value);

            incentive = value;
            ES2.Save(incentive.Value, getID(INCENTIVE_TAG));
        }
    }

    /// <summary>
    /// [プロパティ] 他のゲーム敵がいること.
    /// </summary>
    public bool NoticeOtherEnemy
    {
        get
        {
            // Same as Review, under the notice tag.
            if (!noticeOtherEnemy.HasValue)
            {
                noticeOtherEnemy = false;
                if (ES2.Exists(getID(NOTICE_OTHER_ENEMY_TAG)))
                {
                    try
                    {
                        noticeOtherEnemy = ES2.Load<bool>(getID(NOTICE_OTHER_ENEMY_TAG));
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.ToString());
                    }
                }
            }
            return noticeOtherEnemy.Value;
        }
        set
        {
            Debug.Log("noticeOtherEnemy: " + value);

            noticeOtherEnemy = value;
            ES2.Save(noticeOtherEnemy.Value, getID(NOTICE_OTHER_ENEMY_TAG));
        }
    }

    /// <summary>
    /// [プロパティ] ごり〜ごり〜.
    /// </summary>
    public int ItemGiri
    {
        get
        {
            // The item stock counter follows the counter pattern; callers elsewhere decrement it
            // only while it is above 0.
            if (!itemGiri.HasValue)
            {
                itemGiri = 0;
                if (ES2.Exists(getID(ITEM_GIRIGIRI_TAG)))
                {
                    try
                    {
                        itemGiri = ES2.Load<int>(getID(ITEM_GIRIGIRI_TAG));
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.ToString());
                    }
                }
            }
            return itemGiri.Value;
        }
        set
        {
            Debug.Log("itemGiri: " + value);

            itemGiri = value;
            ES2.Save(itemGiri.Value, getID(ITEM_GIRIGIRI_TAG));
        }
    }

    /// <summary>
    /// [プロパティ] やる気増加.
    /// </summary>
    public int Item5sec
    {
        get
        {
            // Same as ItemGiri, under the ITEM_5SEC_TAG tag.
            if (!item5sec.HasValue)
            {
                item5sec = 0;
                if (ES2.Exists(getID(ITEM_5SEC_TAG)))
                {
                    try
                    {
                        item5sec = ES2.Load<int>(getID(ITEM_5SEC_TAG));
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.ToString());
                    }
                }
            }
            return item5sec.Value;
        }
        set
        {
            Debug.Log("item5sec: " + value);

            item5sec = value;
            ES2.Save(item5sec.Value, getID(ITEM_5SEC_TAG));
        }
    }

    /// <summary>
    /// [API] 宝物を持った敵を取得.
    /// </summary>
    public List<DropItem> GetHoldTreasures()
    {
        // The list is loaded only the first time; Add and Remove call this method just for that
        // loading side effect.
        if (holdTreasures == null)
        {
            holdTreasures = new List<int>();
            if (ES2.Exists(getID(HOLD_TREASURE_TAG)))
            {
                try
                {
                    // The empty list created above is replaced only if the load succeeds, so a
                    // failed load leaves an empty cache.
                    holdTreasures = ES2.LoadList<int>(getID(HOLD_TREASURE_TAG));
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
        }
        // The result is a new list on every call, so callers that change it do not alter the
        // cache; each stored int is cast to DropItem without checking that it names a defined
        // member.
        List<DropItem> d = new List<DropItem>(holdTreasures.Count);
        foreach (int i in holdTreasures)
        {
            d.Add((DropItem)i);
        }
        return d;
    }

    /// <summary>
    /// [API] 宝物を持った敵にヒット？.
    /// </summary>
    public bool HoldTreasure(DropItem value)
    {
        // Each check builds a full converted copy of the cached list before searching it.
        List<DropItem> list = GetHoldTreasures();
        return list.Contains(value);
    }

    /// <summary>
    /// [API] 宝物を持った敵の追加.
    /// </summary>
    public void AddHoldTreasure(DropItem value)
    {
        // Makes sure the cache is loaded; the returned copy is not needed here.
        if (holdTreasures == null)
        {
            GetHoldTreasures();
        }
        // Adding a value that is already present returns without saving, so the stored list never
        // holds duplicates added through this method.
        if (holdTreasures.Exists(i => (i == (int)value)))
        {
            return;
        }
        holdTreasures.Add((int)value);

        Debug.Log("holdTreasures: " + Utils.ToString(holdTreasures));

        try
        {
            // The whole list is rewritten on each change; a save failure is logged while the
            // in-memory addition stays.
            ES2.Save(holdTreasures, getID(HOLD_TREASURE_TAG));
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    /// <summary>
    /// [API] 宝物を持った敵の削除.
    /// </summary>
    public void RemoveHoldTreasure(DropItem value)
    {
        if (holdTreasures == null)
        {
            GetHoldTreasures();
        }
        // RemoveAll drops every copy of the value, and the list is saved even when nothing
        // matched.
        holdTreasures.RemoveAll(i => (i == (int)value));

        Debug.Log("holdTreasures: " + Utils.ToString(holdTreasures));

        try
        {
            ES2.Save(holdTreasures, getID(HOLD_TREASURE_TAG));
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    /// <summary>
    /// [API] 宝物を知っている敵を取得.
    /// </summary>
    public List<DropItem> GetKnowTreasures()
    {
        // Loads once in the same way as GetHoldTreasures and returns a fresh DropItem copy of the
        // cache.
        if (knowTreasures == null)
        {
            knowTreasures = new List<int>();
            if (ES2.Exists(getID(KNOW_TREASURE_TAG)))
            {
                try
                {
                    knowTreasures = ES2.LoadList<int>(getID(KNOW_TREASURE_TAG));
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
        }
        List<DropItem> d = new List<DropItem>(knowTreasures.Count);
        foreach (int i in knowTreasures)
        {
            d.Add((DropItem)i);
        }
        return d;
    }

    /// <summary>
    /// [API] 宝物を知っている敵にヒット？.
    /// </summary>
    public bool KnowTreasure(DropItem value)
    {
        // Builds a converted copy on each call, then checks whether it contains the value.
        List<DropItem> list = GetKnowTreasures();
        return list.Contains(value);
    }

    /// <summary>
    /// [API] 宝物を知っている敵の追加.
    /// </summary>
    public void AddKnowTreasure(DropItem value)
    {
        if (knowTreasures == null)
        {
            GetKnowTreasures();
        }
        // A value that is already known returns early without a save.
        if (knowTreasures.Exists(i => (i == (int)value)))
        {
            return;
        }
        knowTreasures.Add((int)value);

        Debug.Log("knowTreasures: " + Utils.ToString(knowTreasures));

        try
        {
            ES2.Save(knowTreasures, getID(KNOW_TREASURE_TAG));
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    /// <summary>
    /// [API] 宝物を知っている敵の削除.
    /// </summary>
    public void RemoveKnowTreasure(DropItem value)
    {
        if (knowTreasures == null)
        {
            GetKnowTreasures();
        }
        // Removes all matches and saves whether or not anything changed.
        knowTreasures.RemoveAll(i => (i == (int)value));

        Debug.Log("knowTreasures: " + Utils.ToString(knowTreasures));

        try
        {
            ES2.Save(knowTreasures, getID(KNOW_TREASURE_TAG));
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    /// <summary>
    /// [API] コンプリートかどうか.
    /// </summary>
    public bool IsCompleteTreasure()
    {
        // Starts as true, so an enum with no members counts as complete.
        bool check = true;
        // Every defined DropItem must be in the held list, and the loop does not stop at the first
        // miss; for example, with three members and two held, the result is false.
        foreach (DropItem v in Enum.GetValues(typeof(DropItem)))
        {
            if (!HoldTreasure(v))
            {
                check = false;
            }
        }
        return check;
    }

    /// <summary>
    /// [API] リセット.
    /// </summary>
    public void Reset()
    {
        // The caches are cleared first, so the next read of each property goes back to storage.
        bootCount = null;
        playCount = null;
        successCount = null;
        failureCount = null;
        review = null;
        incentive = null;
        noticeOtherEnemy = null;
        itemGiri = null;
        item5sec = null;
        holdTreasures = null;
        knowTreasures = null;

        // After these deletions the stored entries no longer exist, so the reloads that follow
        // fall back to 0, false or an empty list.
        ES2.Delete(getID(BOOT_COUNT_TAG));
        ES2.Delete(getID(BOOT_COUNT_TAG));
        ES2.Delete(getID(PLAY_COUNT_TAG));
        ES2.Delete(getID(SUCCESS_COUNT_TAG));
        ES2.Delete(getID(FAILURE_COUNT_TAG));
        ES2.Delete(getID(REVIEW_TAG));
        ES2.Delete(getID(INCENTIVE_TAG));
        ES2.Delete(getID(NOTICE_OTHER_ENEMY_TAG));
        ES2.Delete(getID(ITEM_GIRIGIRI_TAG));
        ES2.Delete(getID(ITEM_5SEC_TAG));
        ES2.Delete(getID(HOLD_TREASURE_TAG));
        ES2.Delete(getID(KNOW_TREASURE_TAG));
    }
}
