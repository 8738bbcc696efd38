/*
 * Persistent singleton wrapping a GoogleAnalyticsV3 component on the same object. Awake keeps only
 * the first instance and starts a session, Start sends the device model as custom dimension 1, and
 * quitting the application stops the session. The static logging methods go through Instance, so
 * the first instance's Awake must have run before they are called.
 */
using UnityEngine;
using Util;

public class GoogleAnalyticsManager : SingletonMonoBehaviour<GoogleAnalyticsManager> {
	private static readonly int CUSTOM_DIMENSION_INDEX_MODEL = 1;

	private GoogleAnalyticsV3 googleAnalytics;

	protected void Awake ()
	{
		if (!CheckInstance()) {
			Destroy(gameObject);
			return;
		}
		
		// 破棄されないように
		DontDestroyOnLoad(gameObject);
		
		// セッション開始
		googleAnalytics = GetComponent<GoogleAnalyticsV3>();
		DebugUtils.Assert(googleAnalytics != null);
		googleAnalytics.StartSession();
	}
	
	// Use this for initialization
	void Start () {
		// カスタムディメンションのモデル情報を送信
		LogCustomDimensionModel(GetModel());
	}

	void OnApplicationQuit() {
		googleAnalytics.StopSession();
	}
	
	public static void LogCustomDimensionModel(string model)
	{
		// The model is sent as custom dimension 1 on a screen hit built without a title.
		Instance.googleAnalytics.LogScreen(new AppViewHitBuilder()
		                                   .SetCustomDimension(CUSTOM_DIMENSION_INDEX_MODEL, model));
	}
	
	public static void LogScreen(string title)
	{
		Instance.googleAnalytics.LogScreen(title);
	}
	
	public static void LogEvent(string category, string action, string label, long value = 0)
	{
		Instance.googleAnalytics.LogEvent(category, action, label, value);
	}

	public static string GetModel()
	{
		string model = "UnityEditor";
		// AndroidJavaClass reads Build.MODEL, which works only on an Android player; elsewhere the
		// "UnityEditor" default is sent.
		if (Application.platform == RuntimePlatform.Android) {
			var version = new AndroidJavaClass("android.os.Build");
			model = version.GetStatic<string>("MODEL");
		}
		return model;
	}
}
