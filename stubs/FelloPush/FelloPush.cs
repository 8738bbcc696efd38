// Stand-in for the FelloPush push service (declarations; behaviour to come).
using UnityEngine;

public class FelloPush : MonoBehaviour {
	public bool IsNotificationsEnabled() { throw new System.NotImplementedException(); }
	public void SetNotificationsEnabled(bool enabled) { throw new System.NotImplementedException(); }
}
