/*
 * A static wrapper over a single Android Java class, created on first use and reused for every
 * later call. Each method calls Initialize and then forwards to a static method on that class,
 * returning its result unchanged. Methods that take a scheme name skip the native call entirely
 * for null or empty input, returning false or doing nothing.
 */
using UnityEngine;
using DrariLia;

public class NativeAccessor
{
	//--------------------------------------------------------------------------
	// Static MemberFunctions:
	//--------------------------------------------------------------------------
	private static AndroidJavaClass accessor = null;
	
	/// <summary>
	/// Creates the AndroidJavaClass only once; every later call reuses the same handle.
	/// </summary>
	private static void Initialize()
	{
		if (accessor == null) {
			accessor = new AndroidJavaClass("dw.android.plugin.NativeAccessor");
		}
	}
	
	//--------------------------------------------------------------------------
	// Static Member Functions:
	//--------------------------------------------------------------------------
	public static bool IsInstalled(string schemeName)
	{
		// For null or empty input, this returns false without touching the native side.
		if (!string.IsNullOrEmpty(schemeName)) {
			Initialize();
			return accessor.CallStatic<bool>("IsInstalled", schemeName);
		}
		return false;
	}
	
	public static bool LaunchApplication(string schemeName)
	{
		if (!string.IsNullOrEmpty(schemeName)) {
			Initialize();
			return accessor.CallStatic<bool>("LaunchApplication", schemeName);
		}
		return false;
	}

	public static void OpenStore(string schemeName)
	{
		if (!string.IsNullOrEmpty(schemeName)) {
			Initialize();
			// The native method called here is "OpenGooglePlay". With an empty scheme name,
			// nothing happens.
			accessor.CallStatic("OpenGooglePlay", schemeName);
		}
	}

	public static string GetBundleId()
	{
		Initialize();
		return accessor.CallStatic<string>("GetPackageName");
	}

	public static string GetBundleVersion()
	{
		Initialize();
		return accessor.CallStatic<string>("GetVersionName");
	}

	public static string GetScheme()
	{
		Initialize();
		// This calls the same native method as GetBundleId, so both return the same string.
		return accessor.CallStatic<string>("GetPackageName");
	}

	public static bool IsExternalStorage()
	{
		Initialize();
		return accessor.CallStatic<bool>("IsExternalStorage");
	}

	public static long GetInternalStorageTotalSize()
	{
		Initialize();
		return accessor.CallStatic<long>("GetInternalStorageTotalSize");
	}

	public static long GetExternalStorageTotalSize()
	{
		Initialize();
		return accessor.CallStatic<long>("GetExternalStorageTotalSize");
	}

	public static long GetInternalStorageFreeSize()
	{
		Initialize();
		return accessor.CallStatic<long>("GetInternalStorageFreeSize");
	}

	public static long GetExternalStorageFreeSize()
	{
		Initialize();
		return accessor.CallStatic<long>("GetExternalStorageFreeSize");
	}

	public static string GetInternalStoragePath()
	{
		Initialize();
		return accessor.CallStatic<string>("GetInternalStoragePath");
	}

	public static string GetExternalStoragePath()
	{
		Initialize();
		return accessor.CallStatic<string>("GetExternalStoragePath");
	}

	//--------------------------------------------------------------------------
	// Static Properties:
	//--------------------------------------------------------------------------
	/// <summary>
	/// クリップボードのテキスト．
	/// </summary>
	public static string Clipboard {
		get {
			Initialize();
			return accessor.CallStatic<string>("GetClipboard");
		}
		set {
			Initialize();
			// Sends the value as given; the getter reads it back through a separate native method.
			accessor.CallStatic("SetClipboard", value);
		}
	}

	/// <summary>
	/// バイブレーション．
	/// </summary>
	public static void PlayVibrate(float duration = 0.5f)
	{
		Initialize();
		// The duration is passed through as a float without any conversion here.
		accessor.CallStatic("StartVibrate", duration);
	}
	
	public static void StopVibrate()
	{
		Initialize();
		accessor.CallStatic("StopVibrate");
	}

	/// <summary>
	/// RemoteNotificationを登録する．
	/// </summary>
	public static void RegisterForRemoteNotifications()
	{
	}

	/// <summary>
	/// システムログ．
	/// </summary>
	public static string GetSystemLog() {
		Initialize();
		// Returns whatever text the native "GetLogCat" method produces.
		return accessor.CallStatic<string>("GetLogCat");
	}

	/// <summary>
	/// システムダイアログ
	/// </summary>
	public static bool OpenSystemDialog(string targetObjectName, string positiveFunctionName, string negativeFunctionName, string title, string message, string positiveButtonName, string negativeButtonName) {
		Initialize();
		// Passes the target object's name, the two handler method names, and the dialog texts as
		// given.
		accessor.CallStatic("OpenDialog", targetObjectName, positiveFunctionName, negativeFunctionName, title, message, positiveButtonName, negativeButtonName);
		// The result does not depend on the native call; it is always true once the call returns.
		return true;
	}
}
