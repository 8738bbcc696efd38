/*
 * Calls WakeUp on the attached rigidbody every frame, keeping it awake.
 */
using UnityEngine;

public class AllTimeWakeup : MonoBehaviour {
	
	void Update()
	{
		rigidbody.WakeUp();
	}
}
