// Stand-in for AndroidJavaClass/AndroidJavaObject: the phone's Java side (the game's native plug-in classes) done on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		readonly Type m_Class;
		readonly object m_Instance;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_Class = JavaSide.Find(className);
			// Unlike Unity, which hands the constructor arguments to the Java constructor, this
			// stub ignores args and always builds the class through its parameterless constructor.
			m_Instance = Activator.CreateInstance(m_Class, true);
		}
		protected AndroidJavaObject(string className, bool statics) { m_Class = JavaSide.Find(className); }

		public void Call(string methodName, params object[] args) => JavaSide.Invoke(m_Class, m_Instance, methodName, args);
		public T Call<T>(string methodName, params object[] args) => (T)JavaSide.Invoke(m_Class, m_Instance, methodName, args);
		public void CallStatic(string methodName, params object[] args) => JavaSide.Invoke(m_Class, null, methodName, args);
		public T CallStatic<T>(string methodName, params object[] args) => (T)JavaSide.Invoke(m_Class, null, methodName, args);
		/// <summary>
		/// Empty in this stub; Unity's Dispose releases the reference it holds to the Java object.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true) { }
	}

	/// <summary>The Java classes the game calls, each method doing its work here.</summary>
	static class JavaSide
	{
		internal static Type Find(string className)
		{
			switch (className)
			{
				case "dw.android.plugin.NativeAccessor": return typeof(NativeAccessor);
				case "dw.android.plugin.NotificationRegister": return typeof(NotificationRegister);
				case "dw.android.plugin.WebViewPlugin": return typeof(WebViewPlugin);
			}
			throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
		}

		internal static object Invoke(Type type, object instance, string methodName, object[] args)
		{
			args = args ?? new object[0];
			var flags = BindingFlags.Public | BindingFlags.NonPublic | (instance == null ? BindingFlags.Static : BindingFlags.Instance);
			// Unity picks the Java method by a signature built from the argument types, while this
			// stub takes the first method whose name and argument count match and converts each
			// argument with Convert.ChangeType, so overloads that differ only in parameter types
			// are not told apart.
			foreach (MethodInfo m in type.GetMethods(flags))
				if (m.Name == methodName && m.GetParameters().Length == args.Length)
				{
					var conv = new object[args.Length];
					ParameterInfo[] ps = m.GetParameters();
					for (int i = 0; i < args.Length; i++) conv[i] = args[i] == null ? null : Convert.ChangeType(args[i], ps[i].ParameterType);
					return m.Invoke(instance, conv);
				}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: no method with name='" + methodName + "' in class " + type.Name);
		}

		// ---- dw.android.plugin.NativeAccessor ----
		static class NativeAccessor
		{
			static string s_Clipboard = "";

			static bool IsInstalled(string scheme) => false;
			static bool LaunchApplication(string scheme) => false;
			static void OpenGooglePlay(string scheme) => Application.OpenURL("market://details?id=" + scheme);
			static string GetPackageName() => Setting("packageName", "bundleIdentifier", "applicationIdentifier", "bundleId", "package", "identifier");
			static string GetVersionName() => Setting("versionName", "bundleVersion", "appVersion", "version");
			static bool IsExternalStorage() => false;
			static long GetInternalStorageTotalSize() => Drive().TotalSize;
			static long GetInternalStorageFreeSize() => Drive().AvailableFreeSpace;
			static long GetExternalStorageTotalSize() => Drive().TotalSize;
			static long GetExternalStorageFreeSize() => Drive().AvailableFreeSpace;
			static string GetInternalStoragePath() => Application.persistentDataPath;
			static string GetExternalStoragePath() => Application.persistentDataPath;
			static string GetClipboard() => s_Clipboard;
			static void SetClipboard(string value) => s_Clipboard = value ?? "";
			static void StartVibrate(float duration) { }
			static void StopVibrate() { }
			static string GetLogCat() => "";
			/// <summary>No one is there to answer a system dialog: it is printed and answered with its negative button.</summary>
			static void OpenDialog(string target, string positive, string negative, string title, string message, string positiveButton, string negativeButton)
			{
				Debug.Log("[dialog] " + title + ": " + message + " [" + positiveButton + "/" + negativeButton + "] -> " + negativeButton);
				GameObject go = GameObject.Find(target);
				if (go != null && !string.IsNullOrEmpty(negative)) go.SendMessage(negative, "", SendMessageOptions.DontRequireReceiver);
			}

			static DriveInfo Drive()
			{
				Directory.CreateDirectory(Application.persistentDataPath);
				return new DriveInfo(Path.GetPathRoot(Application.persistentDataPath));
			}

			/// <summary>A value from Resources/Settings/ApplicationSetting.json: the first of the given keys (any case) found, at any depth.</summary>
			static string Setting(params string[] keys)
			{
				TextAsset file = Resources.Load("Settings/ApplicationSetting", typeof(TextAsset)) as TextAsset;
				if (file == null) return "";
				using (JsonDocument doc = JsonDocument.Parse(file.text))
				{
					foreach (string key in keys)
					{
						string v = FindKey(doc.RootElement, key);
						if (v != null) return v;
					}
				}
				return "";
			}
			static string FindKey(JsonElement e, string key)
			{
				if (e.ValueKind != JsonValueKind.Object) return null;
				foreach (JsonProperty p in e.EnumerateObject())
				{
					string name = p.Name.TrimStart('_');
					if (name.StartsWith("m_")) name = name.Substring(2);
					if (string.Equals(name, key, StringComparison.OrdinalIgnoreCase) && p.Value.ValueKind != JsonValueKind.Object && p.Value.ValueKind != JsonValueKind.Array)
						return p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
				}
				foreach (JsonProperty p in e.EnumerateObject())
				{
					string v = FindKey(p.Value, key);
					if (v != null) return v;
				}
				return null;
			}
		}

		// ---- dw.android.plugin.NotificationRegister ----
		static class NotificationRegister
		{
			static readonly Dictionary<int, string> s_Scheduled = new Dictionary<int, string>();
			static string s_Receiver;

			static void ScheduleLocalNotification(int id, string title, string text, string ticker, float seconds)
			{
				s_Scheduled[id] = title + ": " + text;
				Debug.Log("[notification] #" + id + " in " + seconds + " s: " + title + ": " + text);
			}
			static void CancelNotification(int id) => s_Scheduled.Remove(id);
			static void ClearAllNotifications() => s_Scheduled.Clear();
			static void Initialize(string senderId, string receiverObject) => s_Receiver = receiverObject;
			/// <summary>No push service here: the registration id is a token made on this machine.</summary>
			static void RegisterDevice()
			{
				GameObject go = s_Receiver != null ? GameObject.Find(s_Receiver) : null;
				if (go != null) go.SendMessage("OnRegisterDevice", "local-push-" + System.Guid.NewGuid().ToString("N"), SendMessageOptions.DontRequireReceiver);
			}
		}

		// ---- dw.android.plugin.WebViewPlugin ----
		class WebViewPlugin
		{
			readonly List<string> m_History = new List<string>();
			int m_Index = -1;

			void Init(string gameObjectName) { }
			void Destroy() { m_History.Clear(); m_Index = -1; }
			void SetMargins(int left, int top, int right, int bottom) { }
			void SetVisibility(bool visible) { }
			void LoadURL(string url)
			{
				if (m_Index + 1 < m_History.Count) m_History.RemoveRange(m_Index + 1, m_History.Count - m_Index - 1);
				m_History.Add(url); m_Index++;
				Debug.Log("[webview] " + url);
			}
			void PostURL(string url, string data) => LoadURL(url);
			void LoadHtml(string baseUrl, string html) => LoadURL(baseUrl);
			void GoBack() { if (m_Index > 0) m_Index--; }
			bool CanGoBack() => m_Index > 0;
			void GoForward() { if (m_Index + 1 < m_History.Count) m_Index++; }
			bool CanGoForward() => m_Index + 1 < m_History.Count;
			void Reload() { }
		}
	}
}
