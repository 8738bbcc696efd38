// Stand-in for Google Analytics (GoogleAnalyticsV3, AppViewHitBuilder): the service, plain. Session starts and
// stops and the hits (screens, events, a screen hit with its custom dimensions) are kept in order for the host
// and logged; nothing is sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour {
	static GoogleAnalyticsV3 instance;

	/// <summary>The host's: what was sent, in order ("StartSession", "Screen Title", "Event a/b/c/0", ...).</summary>
	public readonly List<string> hits = new List<string>();

	void Awake() { instance = this; }

	/// <summary>The woken one, or null.</summary>
	public static GoogleAnalyticsV3 getInstance() { return instance; }

	public void StartSession() { Hit("StartSession"); }
	public void StopSession() { Hit("StopSession"); }
	public void LogScreen(string title) { Hit("Screen " + title); }
	public void LogScreen(AppViewHitBuilder builder) {
		Hit("Screen" + string.Concat(builder.dimensions.Select(d => " cd" + d.Key + "=" + d.Value)));
	}
	public void LogEvent(string category, string action, string label, long value) {
		Hit("Event " + category + "/" + action + "/" + label + "/" + value);
	}
	void Hit(string hit) {
		hits.Add(hit);
		Debug.Log("GoogleAnalyticsV3 " + hit);
	}
}
public class AppViewHitBuilder {
	internal readonly SortedDictionary<int, string> dimensions = new SortedDictionary<int, string>();

	public AppViewHitBuilder SetCustomDimension(int index, string value) {
		dimensions[index] = value;
		return this;
	}
}
