// Stand-in for Google Analytics (declarations; behaviour to come).
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour {
	public static GoogleAnalyticsV3 getInstance() { throw new System.NotImplementedException(); }
	public void StartSession() { throw new System.NotImplementedException(); }
	public void StopSession() { throw new System.NotImplementedException(); }
	public void LogScreen(string title) { throw new System.NotImplementedException(); }
	public void LogScreen(AppViewHitBuilder builder) { throw new System.NotImplementedException(); }
	public void LogEvent(string category, string action, string label, long value) { throw new System.NotImplementedException(); }
}
public class AppViewHitBuilder {
	public AppViewHitBuilder SetCustomDimension(int index, string value) { throw new System.NotImplementedException(); }
}
