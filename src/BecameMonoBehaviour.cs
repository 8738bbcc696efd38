/*
 * Enables the assigned behaviour when this object's renderer becomes visible to any camera and
 * disables it when it goes invisible, optionally logging each switch.
 */
using UnityEngine;

public class BecameMonoBehaviour : MonoBehaviour {
	
	public bool showLog;
	public MonoBehaviour behaviour;
	
	void Awake()
	{
		// Without a target this component disables itself, so both visibility callbacks skip their
		// work.
		if (behaviour == null) enabled = false;
	}
	
	void Start()
	{
	}
	
	void OnBecameInvisible()
	{
		if (enabled) {
			
			if (showLog) Debug.Log("BecameMonoBehaviour invisible obj: " + behaviour.name +"("+ behaviour.GetType().Name +")");
			
			behaviour.enabled = false;
		}
	}
	
	void OnBecameVisible()
	{
		if (enabled) {
			
			if (showLog) Debug.Log("BecameMonoBehaviour visible obj: " + behaviour.name +"("+ behaviour.GetType().Name +")");
			
			behaviour.enabled = true;
		}
	}
}
