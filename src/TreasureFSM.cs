using UnityEngine;

/// <summary>
/// 宝物. ItemAnalyticsID holds one entry per DropItem, the two-digit number of its item_{0:00} name.
/// </summary>
public class TreasureFSM : MonoBehaviour
{
	public static readonly string[] ItemAnalyticsID = {
		"01", "02", "03", "04", "05", "06", "07", "08", "09",
		"10", "11", "12", "13", "14", "15", "16", "17", "18",
	};
}
