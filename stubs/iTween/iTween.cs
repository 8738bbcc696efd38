// Stand-in for iTween (declarations; behaviour to come).
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public static Hashtable Hash(params object[] args) { throw new System.NotImplementedException(); }
	public static void FadeTo(GameObject target, Hashtable args) { throw new System.NotImplementedException(); }
	public static void MoveTo(GameObject target, Hashtable args) { throw new System.NotImplementedException(); }
	public static void Stop(GameObject target) { throw new System.NotImplementedException(); }
}
