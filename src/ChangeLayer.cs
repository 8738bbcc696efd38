/*
 * Copies a layer onto this object, and optionally onto its children, taking it from targetLayer,
 * else the parent, else itself; isStart picks whether this runs in Start or Awake.
 */
using UnityEngine;

public class ChangeLayer : MonoBehaviour {

	public Transform targetLayer;
	public bool isChildren = true;
	public bool isStart = true;

	void Awake()
	{
		if (!isStart) {
			Exec();
		}
	}

	void Start()
	{
		if (isStart) {
			Exec();
		}
	}

	void Exec()
	{
		//移動対象のレイヤー
		Transform layer = this.targetLayer;
		if (layer == null) {
			//親の取得
			layer = gameObject.transform.parent;
			if (layer == null) {
				//自身の取得
				layer = transform;
			}
		}
		//対象のレイヤーに変更
		Utils.SetLayer(gameObject, layer.gameObject.layer, isChildren);
	}
}
