// Stand-in for the AdStore SDK's JNI entry points: declared in the "jni" library, as AdStoreJavaVM is. They are
// reached only on Android and iPhone, where the SDK's native library exists.
using System;
using System.Runtime.InteropServices;

public static class AdStoreJNI {
	[DllImport("jni")] public static extern IntPtr FindClass(string name);
	[DllImport("jni")] public static extern int GetStaticMethodID(IntPtr clazz, string name, string sig);
	[DllImport("jni")] public static extern int GetStaticFieldID(IntPtr clazz, string name, string sig);
	[DllImport("jni")] public static extern IntPtr GetStaticObjectField(IntPtr clazz, int fieldID);
	[DllImport("jni")] public static extern IntPtr NewStringUTF(string bytes);
	[DllImport("jni")] public static extern IntPtr GetStringUTFChars(IntPtr str, int isCopy);
	[DllImport("jni")] public static extern void ReleaseStringUTFChars(IntPtr str, IntPtr chars);
	[DllImport("jni")] public static extern void CallStaticVoidMethod(IntPtr clazz, int methodID, IntPtr a, IntPtr b, IntPtr c);
	[DllImport("jni")] public static extern void CallStaticVoidMethod(IntPtr clazz, int methodID, IntPtr a, IntPtr b, IntPtr c, IntPtr d);
	[DllImport("jni")] public static extern IntPtr CallStaticObjectMethod(IntPtr clazz, int methodID, IntPtr a);
	[DllImport("jni")] public static extern IntPtr CallStaticObjectMethod(IntPtr clazz, int methodID, IntPtr a, IntPtr b);
}
