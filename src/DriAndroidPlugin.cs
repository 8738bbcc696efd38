/*
 * Wraps a Java plugin object for Android. The static constructor runs once, before first use. It
 * fetches the current Unity activity and builds the plugin object. Each public method then
 * forwards to a Java method and passes that activity as the first argument, returning the Java
 * result as a string or bool.
 */
using UnityEngine;

public class DriAndroidPlugin {

    private static AndroidJavaObject driAndroidPlugin;
    private static AndroidJavaObject activity;

    /// <summary>
    /// AndroidJavaClass and AndroidJavaObject need the Android runtime, so first touching this
    /// class on another platform fails here rather than in the wrapper methods.
    /// </summary>
    static DriAndroidPlugin() {
        AndroidJavaClass player_class = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activity = player_class.GetStatic<AndroidJavaObject>("currentActivity");
        driAndroidPlugin = new AndroidJavaObject("com.dalrenix.duriantrain.plugin.DriAndroidPlugin");
    }

    public static string GetExternalCacheDir() {
        return driAndroidPlugin.Call<string>("getExternalCacheDir", activity);
    }

    public static string GetExternalFilesDir() {
        return driAndroidPlugin.Call<string>("getExternalFilesDir", activity);
    }

    public static bool CopyAssetFile(string asset_file_name, string out_path) {
        // The result is whatever the Java method returns, so a false result carries no further
        // detail about the failure.
        return driAndroidPlugin.Call<bool>("copyAssetFile", activity, asset_file_name, out_path);
    }
}
