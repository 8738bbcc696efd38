// Stand-in for NGUI (the UI library): a scroll view whose content is its own transform, dragged away from where
// it started and put back by ResetPosition; a label's text. Nothing is drawn.
using UnityEngine;

public class UIScrollView : MonoBehaviour {
	Vector3 startPosition;
	bool placed;

	void Awake() { Place(); }
	void Place() {
		if (placed) { return; }
		placed = true;
		startPosition = transform.localPosition;
	}
	/// <summary>Puts the content back where it was when the scroll view woke.</summary>
	public void ResetPosition() {
		Place();
		transform.localPosition = startPosition;
	}
}
public class UILabel : MonoBehaviour {
	public string text;
}
