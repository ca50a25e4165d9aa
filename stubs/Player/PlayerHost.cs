// Stand-in for the Unity player: starts the engine on the game's first level, runs frames and the typed commands that stand in for the touch screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Player
{
	public class PlayerHost
	{
		public const string FirstLevel = "Title";
		readonly TextWriter m_Out;
		string m_LastScene;

		public PlayerHost(TextWriter output = null) { m_Out = output ?? Console.Out; }

		/// <summary>The active scene: the newest live object holding an AppScene (the game's scenes), else the last level loaded.</summary>
		public string Scene { get; private set; }
		public bool Quit => Engine.QuitRequested;

		/// <summary>Points the engine at the Resources folder (default: beside the program) and the data folder (default: run/data), then builds the level "Title".</summary>
		public void Start(string resourcesDir, string dataDir)
		{
			Engine.Reset();
			Engine.Start(resourcesDir ?? Path.Combine(AppContext.BaseDirectory, "Resources"), dataDir ?? Path.Combine("run", "data"));
			Assembly.Load("Game");
			Engine.SceneChanged = name => Report(name);
			Application.LoadLevel(FirstLevel);
			Report(ActiveSceneName());
		}

		public void RunFrames(int n)
		{
			for (int i = 0; i < n && !Engine.QuitRequested; i++)
			{
				Engine.Frame();
				Report(ActiveSceneName());
			}
		}

		void Report(string scene)
		{
			if (scene == null || scene == m_LastScene) return;
			m_LastScene = Scene = scene;
			m_Out.WriteLine("[scene] " + scene);
		}

		string ActiveSceneName()
		{
			Component newest = null;
			foreach (UnityEngine.Object o in Engine.LiveObjectsOfType(typeof(MonoBehaviour)))
				if (IsA(o.GetType(), "AppScene") && (newest == null || o.GetInstanceID() > newest.GetInstanceID())) newest = (Component)o;
			return newest != null ? newest.gameObject.name : Application.loadedLevelName;
		}
		static bool IsA(Type t, string name) { for (; t != null; t = t.BaseType) if (t.Name == name) return true; return false; }

		/// <summary>Runs one typed command; false once the player should stop.</summary>
		public bool Execute(string line)
		{
			List<string> words = Split(line);
			if (words.Count == 0) return true;
			try
			{
				switch (words[0])
				{
					case "wait": RunFrames(words.Count > 1 ? int.Parse(words[1]) : 1); break;
					case "call": Call(words); break;
					case "tap": Engine.Tap(); RunFrames(1); break;
					case "scene": m_Out.WriteLine("[scene] " + ActiveSceneName() + " (level " + Application.loadedLevelName + ")"); break;
					case "labels": Labels(); break;
					case "quit": return false;
					default: m_Out.WriteLine("[player] unknown command: " + words[0] + " (wait N, call <Component> <Method> [args], tap, scene, labels, quit)"); break;
				}
			}
			catch (TargetInvocationException e) { m_Out.WriteLine("[exception] " + e.InnerException); }
			catch (Exception e) { m_Out.WriteLine("[player] " + e.Message); }
			return !Engine.QuitRequested;
		}

		/// <summary>Reads commands until quit or the end of input, then runs frames until the game quits or maxFrames in all have run.</summary>
		public void Run(TextReader input, int maxFrames)
		{
			string line;
			while (input != null && (line = input.ReadLine()) != null)
				if (!Execute(line)) return;
			while (!Engine.QuitRequested && Time.frameCount < maxFrames) RunFrames(1);
		}

		/// <summary>The text of every active UILabel (NGUI's, read by reflection), with its object's path; empty labels show nothing.</summary>
		void Labels()
		{
			foreach (UnityEngine.Object o in Engine.LiveObjectsOfType(typeof(Component)))
			{
				var c = (Component)o;
				if (!IsA(c.GetType(), "UILabel") || !c.gameObject.activeInHierarchy || (c is Behaviour b && !b.enabled)) continue;
				string text = Member(c, "text")?.ToString();
				if (!string.IsNullOrEmpty(text)) m_Out.WriteLine(PathOf(c.transform) + ": " + text);
			}
		}

		static object Member(object target, string name)
		{
			const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
			PropertyInfo p = target.GetType().GetProperty(name, flags);
			if (p != null) return p.GetValue(target);
			return target.GetType().GetField(name, flags)?.GetValue(target);
		}

		static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

		// ---- call <Component> <Method> [args] ----
		void Call(List<string> words)
		{
			if (words.Count < 3) throw new ArgumentException("usage: call <Component>[#n] <Method> [args]");
			Component target = FindComponent(words[1]) ?? throw new ArgumentException("no live component " + words[1]);
			string method = words[2];
			int argc = words.Count - 3;
			foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (m.Name != method || ps.Length != argc) continue;
				var args = new object[argc];
				for (int i = 0; i < argc; i++) args[i] = Arg(words[3 + i], ps[i].ParameterType);
				object r = m.Invoke(target, args);
				if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
				else if (m.ReturnType != typeof(void)) m_Out.WriteLine("[call] " + r);
				return;
			}
			throw new ArgumentException("no public method " + target.GetType().Name + "." + method + " taking " + argc + " argument(s)");
		}

		/// <summary>A live component on an active object, as a tap reaches one, by class name; "Class#n" for the n-th (from 1).</summary>
		static Component FindComponent(string spec)
		{
			int n = 1, hash = spec.IndexOf('#');
			if (hash >= 0) { n = int.Parse(spec.Substring(hash + 1)); spec = spec.Substring(0, hash); }
			var active = new List<Component>();
			foreach (UnityEngine.Object o in Engine.LiveObjectsOfType(typeof(Component)))
			{
				var c = (Component)o;
				if ((c.GetType().Name == spec || c.GetType().FullName == spec) && c.gameObject.activeInHierarchy) active.Add(c);
			}
			return n >= 1 && n <= active.Count ? active[n - 1] : null;
		}

		static object Arg(string word, Type type)
		{
			if (type == typeof(string)) return word;
			if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
			{
				Component c = FindComponent(word) ?? throw new ArgumentException("no live component " + word);
				return type == typeof(GameObject) ? (object)c.gameObject : c;
			}
			if (type.IsEnum) return Enum.Parse(type, word, true);
			if (type == typeof(bool)) return bool.Parse(word);
			if (type == typeof(object))
			{
				if (long.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l)) return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
				if (double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return (float)d;
				return (object)FindComponent(word) ?? word;
			}
			return Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
		}

		/// <summary>Words separated by spaces; "double quotes" keep spaces in one word.</summary>
		static List<string> Split(string line)
		{
			var words = new List<string>();
			var sb = new StringBuilder();
			bool quoted = false, any = false;
			foreach (char ch in line.Trim())
			{
				if (ch == '"') { quoted = !quoted; any = true; }
				else if (ch == ' ' && !quoted) { if (any) words.Add(sb.ToString()); sb.Clear(); any = false; }
				else { sb.Append(ch); any = true; }
			}
			if (any) words.Add(sb.ToString());
			return words;
		}
	}
}
