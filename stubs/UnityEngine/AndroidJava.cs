// Stand-in for UnityEngine's Android Java bridge. The device's Java side is not rebuilt: only
// UnityPlayer.currentActivity, Build.MODEL (this machine's model) and the game's plug-in methods exist, doing
// their work on this machine's folders; any other class, field or method throws as a missing Java member does.
// Off Android (Application.platform) there is no Java side: making a Java object throws, as in the engine.
using System;
using System.IO;

namespace UnityEngine {
	public class AndroidJavaException : Exception {
		public AndroidJavaException(string message) : base(message) { }
	}

	public class AndroidJavaObject {
		const string Player = "com.unity3d.player.UnityPlayer", Build = "android.os.Build", Activity = "android.app.Activity";
		const string Plugin = "com.dalrenix.duriantrain.plugin.DriAndroidPlugin";
		readonly string className;

		public AndroidJavaObject(string className, params object[] args) {
			if (Application.platform != RuntimePlatform.Android) {
				throw new AndroidJavaException("No Java side on " + Application.platform + ": " + className);
			}
			if (className != Player && className != Build && className != Activity && className != Plugin) {
				throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
			}
			this.className = className;
		}

		public T GetStatic<T>(string fieldName) {
			if (className == Player && fieldName == "currentActivity") { return (T)(object)new AndroidJavaObject(Activity); }
			if (className == Build && fieldName == "MODEL") { return (T)(object)Model(); }
			throw new AndroidJavaException("java.lang.NoSuchFieldError: " + className + "." + fieldName);
		}

		/// <summary>The plug-in's getExternalCacheDir, getExternalFilesDir and copyAssetFile (from the bundled
		/// StreamingAssets folder; false when the asset or the copy fails).</summary>
		public T Call<T>(string methodName, params object[] args) {
			if (className == Plugin && methodName == "getExternalCacheDir") { return (T)(object)Directory.CreateDirectory(Application.temporaryCachePath).FullName; }
			if (className == Plugin && methodName == "getExternalFilesDir") { return (T)(object)Directory.CreateDirectory(Application.persistentDataPath).FullName; }
			if (className == Plugin && methodName == "copyAssetFile") {
				try {
					File.Copy(Path.Combine(Application.streamingAssetsPath, (string)args[1]), (string)args[2], true);
					return (T)(object)true;
				} catch (IOException) {
					return (T)(object)false;
				}
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: " + className + "." + methodName);
		}

		static string Model() {
			const string dmi = "/sys/devices/virtual/dmi/id/product_name";
			return File.Exists(dmi) ? File.ReadAllText(dmi).Trim() : Environment.MachineName;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) { }
	}
}
