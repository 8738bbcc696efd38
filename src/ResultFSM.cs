/*
 * Shows the mission's missionTime value as two digits on the result skeleton, picking each slot's
 * attachment as "re_" plus a digit.
 */
using UnityEngine;

public class ResultFSM : MonoBehaviour {
	
    // 参照
    public PlayMakerFSM fsm;
	public SkeletonAnimation skeleton;

    private readonly string[] distanceSlots = new string[] { 
        "re_num1", "re_num2" };

    private readonly string distanceBase = "re_";
    
    void Awake () {
        DebugUtils.Assert(fsm != null);
        DebugUtils.Assert(skeleton != null);
	}

    /// <summary>
    /// ミッションの追い越し距離（km）をセットする
    /// </summary>
    private void SetMissionDistance()
    {
        // ミッション遠隔距離
        int distance = fsm.FsmVariables.GetFsmInt("missionTime").Value;

        // "{0:00}" pads to two digits. For example, 5 gives "05", which hides the tens slot and
        // shows "re_5", and 12 shows "re_1" and "re_2".
        string spDistance = string.Format("{0:00}", distance);
        skeleton.skeleton.SetAttachment(distanceSlots[0], 
            (spDistance[0] != '0') ? (distanceBase + spDistance[0]) : null);
        skeleton.skeleton.SetAttachment(distanceSlots[1], 
            (distanceBase + spDistance[1]));
    }
}
