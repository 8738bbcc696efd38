/*
 * Reflects the saved counts of two paid items into the PlayMaker FSM and a Spine skeleton, and
 * forwards purchases. SetSlot sets the two button slots from the counts in SaveData. IsHoldItem
 * writes whether either item is held into a named FSM bool. The purchase methods pass item IDs
 * from StoreAssets to StoreManager.
 */
using UnityEngine;

public class PurchaseFSM : MonoBehaviour {

    // 参照
    public PlayMakerFSM fsm;
    public SkeletonAnimation skeleton;

    static readonly string SLOT_GIRI = "button_girigiri_pay";
    static readonly string SLOT_5SEC = "button_5sec_pay";
    static readonly string PAY_NO = "pay_no";
    static readonly string PAY_OFF = "pay_off";
    static readonly string PAY_USING = "pay_using";

	void Awake () {
        DebugUtils.Assert(fsm != null);
        DebugUtils.Assert(skeleton != null);
    }

    private void SetSlot() {
        int num_giri = Util.SingletonMonoBehaviour<SaveData>.Instance.ItemGiri;
        int num_5sec = Util.SingletonMonoBehaviour<SaveData>.Instance.Item5sec;

        // Giri takes priority: when both are held, giri shows as in use and 5sec shows as
        // unavailable. With only 5sec held, 5sec is in use. With none held, both slots show off.
        if (num_giri > 0 || num_5sec > 0) {
            if (num_giri > 0) {
                skeleton.skeleton.SetAttachment(SLOT_GIRI, PAY_USING);
                skeleton.skeleton.SetAttachment(SLOT_5SEC, PAY_NO);
            }
            else {
                skeleton.skeleton.SetAttachment(SLOT_GIRI, PAY_NO);
                skeleton.skeleton.SetAttachment(SLOT_5SEC, PAY_USING);
            }
        }
        else {
            skeleton.skeleton.SetAttachment(SLOT_GIRI, PAY_OFF);
            skeleton.skeleton.SetAttachment(SLOT_5SEC, PAY_OFF);
        }
    }

    /// <summary>
    /// valueName names the FSM bool to write. It becomes true when either count is above zero.
    /// </summary>
    void IsHoldItem (string valueName){
        bool is_hold_item = false;
        if(Util.SingletonMonoBehaviour<SaveData>.Instance.ItemGiri > 0 ||
        Util.SingletonMonoBehaviour<SaveData>.Instance.Item5sec > 0){
            is_hold_item = true;
        }
        fsm.FsmVariables.GetFsmBool(valueName).Value = is_hold_item;

    }

    // 購入処理
    void PurchaseGirigiri() {
        string itemId = StoreAssets.GIRI_SHUTTER_GOOD.ItemId;
        Util.SingletonMonoBehaviour<StoreManager>.Instance.BuyItem(itemId);
    }

    void Purchase5sec() {
        string itemId = StoreAssets.PM5_GOOD.ItemId;
        Util.SingletonMonoBehaviour<StoreManager>.Instance.BuyItem(itemId);
    }
}
