// Stand-in for the device: Screen, Input (no touches), SystemInfo, Caching, SleepTimeout, LayerMask, KeyCode, UnityEngine.iOS.Device.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width => 1136;
		public static int height => 640;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>No touch screen, mouse or keyboard: the player's typed commands stand in for them.</summary>
	public static class Input
	{
		public static int touchCount => 0;
		public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
		public static Vector3 mousePosition => Vector3.zero;
		/// <summary>The frame of the player's `tap` (one touch anywhere on the screen): the first button is down in that frame only.</summary>
		internal static int s_TapFrame = -1;
		public static bool GetMouseButton(int button) => button == 0 && Time.frameCount == s_TapFrame;
		public static bool GetMouseButtonDown(int button) => button == 0 && Time.frameCount == s_TapFrame;
		public static bool GetMouseButtonUp(int button) => false;
		public static float GetAxis(string axisName) => 0f;
		public static bool GetKey(KeyCode key) => false;
	}

	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, RightShift = 303, LeftShift = 304 }

	public static class SystemInfo
	{
		/// <summary>An id made once and kept in the data folder, as a device keeps its id.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "device_id");
				if (File.Exists(file)) return File.ReadAllText(file).Trim();
				string id = Guid.NewGuid().ToString("N");
				Directory.CreateDirectory(Application.persistentDataPath);
				File.WriteAllText(file, id);
				return id;
			}
		}
		public static string operatingSystem => "Android OS (" + Environment.OSVersion.VersionString + ")";
		public static string deviceModel => "Player (" + Environment.MachineName + ")";
	}

	/// <summary>The downloaded-bundle cache: the Cache folder under the data folder.</summary>
	public static class Caching
	{
		static string CacheDir => Path.Combine(Application.persistentDataPath, "Cache");
		public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
		public static long spaceOccupied
		{
			get
			{
				if (!Directory.Exists(CacheDir)) return 0;
				long total = 0;
				foreach (string f in Directory.EnumerateFiles(CacheDir, "*", SearchOption.AllDirectories)) total += new FileInfo(f).Length;
				return total;
			}
		}
		public static bool CleanCache()
		{
			if (Directory.Exists(CacheDir)) Directory.Delete(CacheDir, true);
			return true;
		}
	}

	[Serializable]
	public struct LayerMask
	{
		static readonly List<string> s_Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
		/// <summary>The built-in layers keep Unity's numbers; any other layer name gets the next free number from 8 on.</summary>
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			int i = s_Names.IndexOf(layerName);
			if (i >= 0) return i;
			if (s_Names.Count >= 32) return -1;
			s_Names.Add(layerName);
			return s_Names.Count - 1;
		}
	}
}

namespace UnityEngine.iOS
{
	public static class Device
	{
		public static void SetNoBackupFlag(string path) { }
	}
}
