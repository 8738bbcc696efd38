/*
 * Declares Unity lifecycle methods and ad callback receivers, all with empty bodies, so invoking
 * any of them changes no state.
 */
using UnityEngine;

public class GameFeatObserver : MonoBehaviour
{
	void Awake()
	{
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	void OnDisable()
	{
	}

	// 表示したとき
	void didShowGameFeat(string msg)
	{
	}

	// 閉じたとき
	void didCloseGameFeat(string msg)
	{
	}

	// 全画面広告で表示したとき
	void didShowGameFeatPopup(string msg)
	{
	}

	// 全画面広告で閉じたとき
	void didCloseGameFeatPopup(string msg)
	{
	}

	// 全画面広告取得時にエラーがあった
	void failGameFeatPopupData(string msg)
	{
	}



	void OnGUI()
	{
	}

	private void loadGF()
	{
	}
}
