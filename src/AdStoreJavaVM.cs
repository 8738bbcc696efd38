/*
 * Exposes static extern functions imported from the native jni library, named after Java VM
 * invocation calls such as thread attachment.
 */
using System.Runtime.InteropServices;

public class AdStoreJavaVM
{

	[DllImport ("jni")]
	public static extern int DestroyJavaVM ();

	[DllImport ("jni")]
	public static extern int AttachCurrentThread ();

	[DllImport ("jni")]
	public static extern int DetachCurrentThread ();

	[DllImport ("jni")]
	public static extern int GetEnv (int version);

	[DllImport ("jni")]
	public static extern int AttachCurrentThreadAsDaemon ();

}
