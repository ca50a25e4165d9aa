// Stand-in for UnityEngine.Application: the player's state (levels, data folder, platform, quit).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string s_DataPath = Path.Combine(Directory.GetCurrentDirectory(), "run", "data");

		public static bool isPlaying => true;
		/// <summary>
		/// Fixed at Android in this stub, whatever machine it runs on; Unity reports the platform
		/// actually running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static string loadedLevelName { get; private set; } = "";
		public static string persistentDataPath => s_DataPath;

		internal static void SetDataPath(string path)
		{
			s_DataPath = Path.GetFullPath(path);
			Directory.CreateDirectory(s_DataPath);
			PlayerPrefs.Reload();
		}

		/// <summary>Builds Scenes/&lt;name&gt;.prefab from the Resources folder as the new level (at the end of the frame), keeping what DontDestroyOnLoad marked.</summary>
		public static void LoadLevel(string name) => Engine.RequestLevel(name);

		internal static void BuildLevel(string name)
		{
			Engine.DestroySceneObjects();
			loadedLevelName = name;
			GameObject level = Resources.Load("Scenes/" + name, typeof(GameObject)) as GameObject;
			if (level == null) Debug.LogError("Level '" + name + "' couldn't be loaded: no view Scenes/" + name + ".prefab");
			else Views.Place(level, name);
			Engine.SceneChanged?.Invoke(name);
		}

		/// <summary>
		/// This stub only logs the URL; Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("[OpenURL] " + url);

		public static void Quit()
		{
			Debug.Log("[Quit]");
			foreach (Object o in Engine.LiveObjectsOfType(typeof(MonoBehaviour))) Engine.Call(o, "OnApplicationQuit");
			Engine.QuitRequested = true;
		}
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
}
