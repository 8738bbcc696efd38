// Stand-ins for UnityEngine's Time, Application, Screen, QualitySettings, SleepTimeout, Debug and Resources.
// The setters and lists that Unity lacks are the host's: it sets the device up and reads what the game did.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine {
	public static class Time {
		/// <summary>One frame's time: 1 / Application.targetFrameRate, or 1/60 while no rate is set.</summary>
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;

		internal static void BeginFrame() {
			int rate = Application.targetFrameRate;
			deltaTime = 1f / (rate > 0 ? rate : 60);
			time += deltaTime;
			frameCount++;
		}
		internal static void Reset() { deltaTime = 0f; time = 0f; frameCount = 0; fixedDeltaTime = 0.02f; }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application {
		public static int targetFrameRate = -1;
		/// <summary>This machine's platform; the host may set another to run a device branch.</summary>
		public static RuntimePlatform platform = Local();
		/// <summary>Where saves go; the host may point it at another folder.</summary>
		public static string persistentDataPath = DefaultDataPath();
		public static string temporaryCachePath = Path.Combine(Path.GetTempPath(), "unity3d", "Assembly-CSharp");
		/// <summary>The app's bundled files (the host's folder).</summary>
		public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>The host's record of the URLs the game opened, in order.</summary>
		public static readonly List<string> openedURLs = new List<string>();

		public static void OpenURL(string url) {
			openedURLs.Add(url);
			Debug.Log("Application.OpenURL: " + url);
		}
		/// <summary>Destroys what is not kept and builds the scene the host registered under that name
		/// (at the end of the frame when asked for during one).</summary>
		public static void LoadLevel(string name) { Host.LoadLevel(name); }

		static RuntimePlatform Local() {
			if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) { return RuntimePlatform.WindowsPlayer; }
			return RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
		}
		static string DefaultDataPath() {
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity3d", "Assembly-CSharp");
		}
		internal static void Reset() {
			targetFrameRate = -1;
			platform = Local();
			loadedLevelName = "";
			openedURLs.Clear();
		}
	}

	/// <summary>The device's screen; the host sets its size and density.</summary>
	public static class Screen {
		public static int width = 1136, height = 640;
		public static float dpi = 326f;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		internal static void Reset() { width = 1136; height = 640; dpi = 326f; sleepTimeout = SleepTimeout.SystemSetting; }
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class QualitySettings {
		public static int vSyncCount = 1;
	}

	public enum LogType { Error, Warning, Log, Exception }

	/// <summary>Writes to the console and keeps what was logged for the host to read.</summary>
	public static class Debug {
		/// <summary>On in the editor and in development builds; the host may turn it off as a release build.</summary>
		public static bool isDebugBuild = true;
		public static readonly List<KeyValuePair<LogType, string>> logged = new List<KeyValuePair<LogType, string>>();

		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
		static void Write(LogType type, object message) {
			string text = message == null ? "Null" : message.ToString();
			logged.Add(new KeyValuePair<LogType, string>(type, text));
			(type == LogType.Log ? Console.Out : Console.Error).WriteLine(type == LogType.Log ? text : type + ": " + text);
		}
		internal static void Reset() { isDebugBuild = true; logged.Clear(); }
	}

	/// <summary>Assets the host put under a path, as a Resources folder holds them.</summary>
	public static class Resources {
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		/// <summary>The host's: puts an asset (a prefab, say) under a path.</summary>
		public static void Add(string path, Object asset) { assets[path] = asset; }
		public static Object Load(string path) { return assets.TryGetValue(path, out Object asset) ? asset : null; }
		public static Object Load(string path, Type systemTypeInstance) {
			Object asset = Load(path);
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}
		internal static void Reset() { assets.Clear(); }
	}
}
