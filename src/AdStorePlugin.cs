/*
 * Bridges Unity C# calls to static methods of a Java UnityConnector class through JNI. Each public
 * method checks Application.platform, picks the Android or iOS access code, and forwards to a
 * private helper. On the macOS editor and on unlisted platforms nothing is called, and the string
 * methods return null. Each helper attaches the thread, finds the connector class, looks up a
 * static method by name and JNI signature, then calls it with the current Unity activity followed
 * by the arguments as Java strings. No state is kept between calls: the class, method and field
 * are looked up again every time.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;


public class AdStorePlugin : MonoBehaviour
{
	public AdStorePlugin(){
	}


	private static void _setConfig(string deviceIdType, bool hash){
		// The thread is attached before any lookup, since JNI lookups and calls are made from a
		// thread attached to the VM.
		AdStoreJavaVM.AttachCurrentThread ();
		IntPtr clazz = getConnector ();
		// The descriptor must match the Java declaration exactly: an Activity and two Strings,
		// returning void (V).
		int methodID = AdStoreJNI.GetStaticMethodID(clazz, "init", "(Landroid/app/Activity;Ljava/lang/String;Ljava/lang/String;)V");
		// bool.ToString gives "True" or "False", so ToLower sends "true" or "false" as the third
		// Java string.
		AdStoreJNI.CallStaticVoidMethod(clazz, methodID, getActibity(), AdStoreJNI.NewStringUTF(deviceIdType), AdStoreJNI.NewStringUTF(hash.ToString().ToLower()));
	}

	/// <summary>
	/// Same call pattern as _setConfig, targeting the Java track method with the access code and
	/// scheme.
	/// </summary>
	private static void _track(string accessCode, string scheme){
		AdStoreJavaVM.AttachCurrentThread ();
		IntPtr clazz = getConnector ();
		int methodID = AdStoreJNI.GetStaticMethodID(clazz, "track", "(Landroid/app/Activity;Ljava/lang/String;Ljava/lang/String;)V");
		AdStoreJNI.CallStaticVoidMethod(clazz, methodID, getActibity(), AdStoreJNI.NewStringUTF(accessCode), AdStoreJNI.NewStringUTF(scheme));
	}

	private static void _event(string accessCode, string eventCode){
		AdStoreJavaVM.AttachCurrentThread ();
		IntPtr clazz = getConnector ();
		// Same descriptor as init and track: Activity plus two Strings, returning void.
		int methodID = AdStoreJNI.GetStaticMethodID(clazz, "event", "(Landroid/app/Activity;Ljava/lang/String;Ljava/lang/String;)V");
		AdStoreJNI.CallStaticVoidMethod(clazz, methodID, getActibity(), AdStoreJNI.NewStringUTF(accessCode), AdStoreJNI.NewStringUTF(eventCode));
	}

	private static void _eventWithMemberId(string accessCode, string eventCode, string memberId){
		AdStoreJavaVM.AttachCurrentThread ();
		IntPtr clazz = getConnector ();
		// Same Java name "event" as _event, but this descriptor has three Strings, so it selects
		// the overload that also takes the member id.
		int methodID = AdStoreJNI.GetStaticMethodID(clazz, "event", "(Landroid/app/Activity;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V");
		AdStoreJNI.CallStaticVoidMethod(clazz, methodID, getActibity(), AdStoreJNI.NewStringUTF(accessCode), AdStoreJNI.NewStringUTF(eventCode), AdStoreJNI.NewStringUTF(memberId));
	}

	private static void _addCourse(string accessCode, string courseCode, string memberId){
		AdStoreJavaVM.AttachCurrentThread ();
		IntPtr clazz = getConnector ();
		// The concatenated pieces form one descriptor: Activity plus three Strings, returning
		// void; addCourse, changeCourse and removeCourse all share it.
		int methodID = AdStoreJNI.GetStaticMethodID(clazz, "addCourse", "(Landroid/app/Activity;Ljava/lang/String;"+
															"Ljava/lang/String;"+
															"Ljava/lang/String;)V");
		AdStoreJNI.CallStaticVoidMethod(clazz, methodID, getActibity(),
												AdStoreJNI.NewStringUTF(accessCode),
												AdStoreJNI.NewStringUTF(courseCode),
												AdStoreJNI.NewStringUTF(memberId));
	}

	private static void _changeCourse(string accessCode, string courseCode, string memberId){
		AdStoreJavaVM.AttachCurrentThread ();
		IntPtr clazz = getConnector ();
		// Same descriptor as addCourse; only the Java method name differs.
		int methodID = AdStoreJNI.GetStaticMethodID(clazz, "changeCourse", "(Landroid/app/Activity;Ljava/lang/String;"+
																			"Ljava/lang/String;"+
																			"Ljava/lang/String;)V");
		AdStoreJNI.CallStaticVoidMethod(clazz, methodID, getActibity(),
												AdStoreJNI.NewStringUTF(accessCode),
												AdStoreJNI.NewStringUTF(courseCode),
												AdStoreJNI.NewStringUTF(memberId));
	}

	private static void _removeCourse(string accessCode, string courseCode, string memberId){
		AdStoreJavaVM.AttachCurrentThread ();
		IntPtr clazz = getConnector ();
		// Same descriptor as addCourse; only the Java method name differs.
		int methodID = AdStoreJNI.GetStaticMethodID(clazz, "removeCourse", "(Landroid/app/Activity;Ljava/lang/String;"+
																			"Ljava/lang/String;"+
																			"Ljava/lang/String;)V");
		AdStoreJNI.CallStaticVoidMethod(clazz, methodID, getActibity(),
												AdStoreJNI.NewStringUTF(accessCode),
												AdStoreJNI.NewStringUTF(courseCode),
												AdStoreJNI.NewStringUTF(memberId));
	}

	private static string _getBrowserUrl(string accessCode, string scheme){
		AdStoreJavaVM.AttachCurrentThread ();
		IntPtr clazz = getConnector ();
		// The Java method takes an Activity and one String and returns a String, so the call
		// passes the activity and the access code.
		int methodID = AdStoreJNI.GetStaticMethodID(clazz, "getBrowserUrl", "(Landroid/app/Activity;Ljava/lang/String;)Ljava/lang/String;");
		// CallStaticObjectMethod returns a handle to the Java string, which is read into native
		// characters next.
		IntPtr str = AdStoreJNI.CallStaticObjectMethod(clazz, methodID, getActibity(), AdStoreJNI.NewStringUTF(accessCode));
		IntPtr pStr = AdStoreJNI.GetStringUTFChars (str, 0);
		// The managed copy is made before ReleaseStringUTFChars, because the pointer is no longer
		// valid after release.
		string ret_str = Marshal.PtrToStringAnsi(pStr);
		AdStoreJNI.ReleaseStringUTFChars(str, pStr);
		return ret_str;		
	}

	private static string _getDeviceId(){
		AdStoreJavaVM.AttachCurrentThread ();
		IntPtr clazz = getConnector ();
		// Takes only the Activity; the returned Java string is copied and released the same way as
		// in _getBrowserUrl.
		int methodID = AdStoreJNI.GetStaticMethodID(clazz, "getDeviceId", "(Landroid/app/Activity;)Ljava/lang/String;");
		IntPtr str = AdStoreJNI.CallStaticObjectMethod(clazz, methodID, getActibity());
		IntPtr pStr = AdStoreJNI.GetStringUTFChars (str, 0);
		string ret_str = Marshal.PtrToStringAnsi(pStr);
		AdStoreJNI.ReleaseStringUTFChars(str, pStr);
		return ret_str;		
	}

	public static void setConfig(string deviceIdType, bool hash){
		// Android and the iPhone player both reach the same helper; the editor branch is empty and
		// other platforms fall through doing nothing.
		if (Application.platform == RuntimePlatform.OSXEditor) {
		} else if (Application.platform == RuntimePlatform.Android) {
			_setConfig(deviceIdType, hash);
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_setConfig(deviceIdType, hash);
		}
	}

	public static void track(string iOSAccessCode, string androidAccessCode, string scheme)
	{
		// Selects the access code by platform: androidAccessCode on Android, iOSAccessCode on the
		// iPhone player.
		if (Application.platform == RuntimePlatform.OSXEditor) {
		} else if (Application.platform == RuntimePlatform.Android) {
			_track(androidAccessCode, scheme);
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_track(iOSAccessCode, scheme);
		}
	}

	public static void doEvent(string iOSAccessCode, string androidAccessCode, string eventCode) 
	{
		if (Application.platform == RuntimePlatform.OSXEditor) {
		} else if (Application.platform == RuntimePlatform.Android) {
			_event(androidAccessCode, eventCode);
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_event(iOSAccessCode, eventCode);
		}
	}

	/// <summary>
	/// Routes to _eventWithMemberId, which selects the Java overload with a third String.
	/// </summary>
	public static void doEvent(string iOSAccessCode, string androidAccessCode, string eventCode, string memberId) 
	{
		if (Application.platform == RuntimePlatform.OSXEditor) {
		} else if (Application.platform == RuntimePlatform.Android) {
			_eventWithMemberId(androidAccessCode, eventCode, memberId);
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_eventWithMemberId(iOSAccessCode, eventCode, memberId);
		}
	}

	/// <summary>
	/// Forwards to _addCourse with the platform's access code; the course and member ids are passed
	/// through unchanged.
	/// </summary>
	public static void addCourse(string iOSAccessCode, string androidAccessCode, string courseCode, string memberId)
	{
		if (Application.platform == RuntimePlatform.OSXEditor) {
		} else if (Application.platform == RuntimePlatform.Android) {
			_addCourse(androidAccessCode, courseCode, memberId);
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_addCourse(iOSAccessCode, courseCode, memberId);
		}
	}

	public static void changeCourse(string iOSAccessCode, string androidAccessCode, string courseCode, string memberId)
	{
		if (Application.platform == RuntimePlatform.OSXEditor) {
		} else if (Application.platform == RuntimePlatform.Android) {
			_changeCourse(androidAccessCode, courseCode, memberId);
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_changeCourse(iOSAccessCode, courseCode, memberId);
		}
	}

	public static void removeCourse(string iOSAccessCode, string androidAccessCode, string courseCode, string memberId)
	{
		if (Application.platform == RuntimePlatform.OSXEditor) {
		} else if (Application.platform == RuntimePlatform.Android) {
			_removeCourse(androidAccessCode, courseCode, memberId);
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_removeCourse(iOSAccessCode, courseCode, memberId);
		}
	}

	public static string getBrowserUrl(string iOSAccessCode, string androidAccessCode, string scheme)
	{
		if (Application.platform == RuntimePlatform.OSXEditor) {
			// Null is returned here and, through the final return, on any platform not listed.
			return null;
		} else if (Application.platform == RuntimePlatform.Android) {
			return _getBrowserUrl(androidAccessCode, scheme);
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			return _getBrowserUrl(iOSAccessCode, scheme);
		}
		return null;
	}

	public static string getDeviceId()
	{
		if (Application.platform == RuntimePlatform.OSXEditor) {
			return null;
		} else if (Application.platform == RuntimePlatform.Android) {
			// Both mobile platforms use the same helper, since there is no access code to choose.
			return _getDeviceId();
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			return _getDeviceId();
		}
		return null;
	}

	private static IntPtr getConnector(){
		// FindClass takes the slash-separated JNI class name; the result is not cached, so every
		// helper looks it up again.
		return AdStoreJNI.FindClass("jp/adstore/tracking/android/unity/UnityConnector");
	}

	/// <summary>
	/// Reads the static field UnityPlayer.currentActivity; the object it returns is passed as the
	/// first argument to every connector method.
	/// </summary>
	private static IntPtr getActibity(){
		IntPtr clazz = AdStoreJNI.FindClass("com/unity3d/player/UnityPlayer");
		// The field descriptor names the android.app.Activity type, matching the first parameter
		// in each connector signature.
		int fieldID = AdStoreJNI.GetStaticFieldID(clazz, "currentActivity", "Landroid/app/Activity;");
		return AdStoreJNI.GetStaticObjectField(clazz, fieldID);
	}


}
