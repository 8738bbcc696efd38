// Stand-in for the FelloPush push service: plain, the device's notification switch (on until turned off).
using UnityEngine;

public class FelloPush : MonoBehaviour {
	bool notificationsEnabled = true;

	public bool IsNotificationsEnabled() { return notificationsEnabled; }
	public void SetNotificationsEnabled(bool enabled) {
		notificationsEnabled = enabled;
		Debug.Log("FelloPush notifications " + (enabled ? "on" : "off"));
	}
}
