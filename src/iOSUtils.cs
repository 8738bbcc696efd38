/*
 * Static platform helpers. bundleID, platform and pathForResource return null, screenScale returns
 * 1, width and height come from Unity's Screen, and openURL does nothing.
 */
using UnityEngine;

public class iOSUtils {

    public static string bundleID() {
        return null;
    }

    public static string platform() {
        return null;
    }

    public static float screenScale() {
        return 1.0f;
    }

    public static float screenWidth() {
        return Screen.width;
    }

    public static float screenHeight() {
        return Screen.height;
    }

    public static string pathForResource(string name, string extension) {
        return null;
    }

    public static void openURL(string url) {
    }
}
