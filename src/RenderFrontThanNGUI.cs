using UnityEngine;

public class RenderFrontThanNGUI : MonoBehaviour {
	/// <summary>
	/// NGUI draws at render queue 3000, so a higher value draws this object after it.
	/// </summary>
	private const int NGUI_RENDER_QUEUE = 3000;
	[SerializeField]
	private int renderQueue = 3001;
	
	void Start() {
		// Accessing material creates a per-object copy; only direct children are updated, not
		// deeper descendants, and a child without a renderer is skipped.
		this.renderer.material.renderQueue = this.renderQueue;

		Transform trans = transform;
		for (int i = 0; i < trans.childCount; i++) {
			if (trans.GetChild(i).gameObject.renderer == null) { continue; }
			trans.GetChild(i).gameObject.renderer.material.renderQueue = this.renderQueue;
		}
	}
}
