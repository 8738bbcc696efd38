using Util;

public class FelloDontDestroy : SingletonMonoBehaviour<FelloDontDestroy> {
	// Use this for initialization
	protected void Awake () {
		// A second instance from a reloaded scene destroys itself so only the first survives scene
		// loads.
		if (!CheckInstance()) {
			Destroy(gameObject);
			return;
		}

		// 破棄されないように
		DontDestroyOnLoad(gameObject);
	}
}
