// Stand-in for NGUI (declarations; behaviour to come).
using UnityEngine;

public class UIScrollView : MonoBehaviour {
	public void ResetPosition() { throw new System.NotImplementedException(); }
}
public class UILabel : MonoBehaviour {
	public string text;
}
