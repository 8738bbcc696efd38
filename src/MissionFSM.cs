/*
 * Shows a mission's numbers on a Spine skeleton. It reads missionTime (int) and missionTimeRange
 * (float) from the FSM named "FSM", formats them into fixed digit strings, and sets each slot's
 * attachment to a prefix plus one digit character. A leading zero in the two-digit values hides
 * its slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionFSM : MonoBehaviour {
    
    // 参照
    private PlayMakerFSM fsm;
    private SkeletonAnimation skeleton;

    /// <summary>
    /// Each slot array pairs with the matching base prefix below, and the attachment name is prefix
    /// + digit, such as "small_7".
    /// </summary>
    private readonly string[] distanceSlots = new string[] { 
        "small1", "small2" };
    private readonly string[] timeSlots = new string[] { 
        "big1", "big2" };
    private readonly string[] rangeSlots = new string[] { 
        "middle1", "middle2", "middle3" };

    private readonly string distanceBase = "small_";
    private readonly string timeBase = "big_";
    private readonly string rangeBase = "middle_";

	void Awake () {
		
        // 参照
        List<PlayMakerFSM> fsm_list = new List<PlayMakerFSM>(GetComponents<PlayMakerFSM>());
        // Several PlayMakerFSM components can sit on this object, so the one whose FSM is named
        // "FSM" is picked.
        fsm = fsm_list.Find(i => i.Fsm.Name == "FSM");
        DebugUtils.Assert(fsm != null);
        skeleton = GetComponent<SkeletonAnimation>();
        DebugUtils.Assert(skeleton != null);
	}

    /// <summary>
    /// ミッションの追い越し距離（km）、ドア（秒）、ドア時間誤差をセットする
    /// </summary>
    private void SetMissionSlot() {
        // ミッション遠隔距離
        int distance = fsm.FsmVariables.GetFsmInt("missionTime").Value;
        float range = fsm.FsmVariables.GetFsmFloat("missionTimeRange").Value;

        // "{0:00}" pads to two digits: 7 gives "07", so the tens slot gets null and is hidden, and
        // the ones slot shows "small_7". Only the first two characters are read, so 100 or more
        // shows just its first two digits.
        string spDistance = string.Format("{0:00}", distance);
        skeleton.skeleton.SetAttachment(distanceSlots[0],
            (spDistance[0] != '0') ? (distanceBase + spDistance[0]) : null);
        skeleton.skeleton.SetAttachment(distanceSlots[1],
            (distanceBase + spDistance[1]));


        // ミッション時間
        string spTime = string.Format("{0:00}", distance);
        skeleton.skeleton.SetAttachment(timeSlots[0],
            (spTime[0] != '0') ? (timeBase + spTime[0]) : null);
        skeleton.skeleton.SetAttachment(timeSlots[1],
            (timeBase + spTime[1]));

        // ミッション誤差時間
        string spRange = string.Format("{0:0.00}", range);
        skeleton.skeleton.SetAttachment(rangeSlots[0],
            (rangeBase + spRange[0]));
        skeleton.skeleton.SetAttachment(rangeSlots[1],
            (rangeBase + spRange[2]));
        skeleton.skeleton.SetAttachment(rangeSlots[2],
            (rangeBase + spRange[3]));
    }
}
