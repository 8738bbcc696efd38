// Stand-in for the AdGeneration ad SDK (ADGUnitySDK, ADGUnitySDK2 … 5): the ad service is not rebuilt. Each unit
// keeps its own state (the fields the game sets, loaded, paused, finished, the pop-up shown) for the host to read;
// init sends ADGReceiveAd to the object named MessageObjName, and the host's CloseInterstitial closes a shown
// pop-up and sends ADGInterstitialClose.
using UnityEngine;

public class ADGUnitySDKUnit<T> {
	public static string IOSLocationID, AndroidLocationID, AdType, Horizontal, Vertical, MessageObjName;
	public static string IOSInterLocationID, AndroidInterLocationID;
	public static float X, Y, Scale, Width, Height;
	public static int BackgroundType, CloseButtonType, Span;
	public static bool IsPercentage, IsPreventAccidentClick;
	public static int[] Margin;

	/// <summary>The host's view of the unit.</summary>
	public static bool IsLoaded, IsPaused, IsFinished, IsInterstitialLoaded, IsInterstitialShown;

	static ADGUnitySDKUnit() { Host.Resetting += Reset; }

	public static void initADG() {
		IsLoaded = true;
		IsPaused = IsFinished = false;
		Send("ADGReceiveAd", typeof(T).Name);
	}
	public static void pauseADG() { IsPaused = true; }
	public static void resumeADG() { IsPaused = false; }
	public static void showADG() { IsPaused = false; }
	public static void finishADG() { IsFinished = true; IsLoaded = false; }
	public static void changeMarginADG(int[] margin) { Margin = margin; }
	public static void changeLocationADG(int x, int y) { X = x; Y = y; }
	public static void initInterADG() { IsFinished = false; }
	public static void loadInterADG() { IsInterstitialLoaded = true; Send("ADGReceiveAd", typeof(T).Name); }
	public static void showInterADG() { IsInterstitialShown = IsInterstitialLoaded; }
	public static void finishInterADG() { IsInterstitialLoaded = IsInterstitialShown = false; }

	/// <summary>The host's: the user closes the shown pop-up.</summary>
	public static void CloseInterstitial() {
		if (!IsInterstitialShown) { return; }
		IsInterstitialShown = false;
		Send("ADGInterstitialClose", typeof(T).Name);
	}
	static void Send(string message, string text) {
		GameObject target = GameObject.Find(MessageObjName ?? "");
		if (target != null) { target.SendMessage(message, text, SendMessageOptions.DontRequireReceiver); }
	}
	static void Reset() {
		IOSLocationID = AndroidLocationID = AdType = Horizontal = Vertical = MessageObjName = IOSInterLocationID = AndroidInterLocationID = null;
		X = Y = Scale = Width = Height = 0f;
		BackgroundType = CloseButtonType = Span = 0;
		IsPercentage = IsPreventAccidentClick = false;
		Margin = null;
		IsLoaded = IsPaused = IsFinished = IsInterstitialLoaded = IsInterstitialShown = false;
	}
}
public class ADGUnitySDK : ADGUnitySDKUnit<ADGUnitySDK> { }
public class ADGUnitySDK2 : ADGUnitySDKUnit<ADGUnitySDK2> { }
public class ADGUnitySDK3 : ADGUnitySDKUnit<ADGUnitySDK3> { }
public class ADGUnitySDK4 : ADGUnitySDKUnit<ADGUnitySDK4> { }
public class ADGUnitySDK5 : ADGUnitySDKUnit<ADGUnitySDK5> { }

/// <summary>Stand-in for the display-metrics plug-in: the density is the screen's dpi over Android's 160.</summary>
public static class DisplayMetricsAndroid {
	public static float Density { get { return Screen.dpi / 160f; } }
}
