/*
 * Tells the FSM which used item to show: GIRI when that count is positive, else 5SEC when
 * positive, otherwise NOT SHOW.
 */
using UnityEngine;

public class UsedItemFSM : MonoBehaviour {

	public PlayMakerFSM fsm;

	void Awake()
	{
		DebugUtils.Assert(fsm != null);
	}

	void GetShowItem()
	{
		//きり
		if (Util.SingletonMonoBehaviour<SaveData>.Instance.ItemGiri > 0) {
			fsm.SendEvent("GIRI");
			return;
		}

		//５秒
		if (Util.SingletonMonoBehaviour<SaveData>.Instance.Item5sec > 0) {
			fsm.SendEvent("5SEC");
			return;
		}

		fsm.SendEvent("NOT SHOW");
	}
}
