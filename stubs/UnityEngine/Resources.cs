// Stand-in for UnityEngine.Resources: loads the game's Resources folder (text, settings JSON, view files, clip data) and blank art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static string s_Root = Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();

		/// <summary>The Resources folder (default: Resources/ beside the program).</summary>
		public static string Root { get => s_Root; set { s_Root = Path.GetFullPath(value); ClearCache(); } }

		internal static void ClearCache() => s_Cache.Clear();

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			var key = (path.ToLowerInvariant(), type);
			if (s_Cache.TryGetValue(key, out Object cached) && cached != null) return cached;
			Object o = Assets.Load(path, type, FindFile);
			if (o != null) s_Cache[key] = o;
			return o;
		}

		/// <summary>
		/// Unity loads in the background, but this stub loads the asset before it returns the
		/// request.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest { m_Asset = Load(path, type) };
		/// <summary>
		/// Unity frees assets nothing refers to; this stub frees nothing and keeps its cache.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

		/// <summary>The files named path.* (any extension; case is ignored), by extension.</summary>
		static IEnumerable<(string ext, Func<byte[]> read)> FindFile(string path)
		{
			string dir = s_Root;
			string[] parts = path.Replace('\\', '/').Trim('/').Split('/');
			for (int i = 0; i < parts.Length - 1; i++)
			{
				dir = Match(dir, parts[i], true);
				if (dir == null) yield break;
			}
			if (!Directory.Exists(dir)) yield break;
			string last = parts[parts.Length - 1];
			foreach (string f in Directory.GetFiles(dir))
				if (string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase) && !f.EndsWith(".meta"))
				{
					string file = f;
					yield return (Path.GetExtension(f).ToLowerInvariant(), () => File.ReadAllBytes(file));
				}
		}
		static string Match(string dir, string name, bool isDir)
		{
			string exact = Path.Combine(dir, name);
			if (Directory.Exists(exact)) return exact;
			if (!Directory.Exists(dir)) return null;
			foreach (string d in Directory.GetDirectories(dir))
				if (string.Equals(Path.GetFileName(d), name, StringComparison.OrdinalIgnoreCase)) return d;
			return null;
		}
	}

	/// <summary>Turns the files found for a path into an asset of the asked type (shared by Resources and asset bundles).</summary>
	static class Assets
	{
		static readonly Type[] s_Art = { typeof(Texture), typeof(Material), typeof(AudioClip), typeof(AnimationClip), typeof(Sprite), typeof(Shader), typeof(Mesh) };

		internal static Object Load(string path, Type type, Func<string, IEnumerable<(string ext, Func<byte[]> read)>> find)
		{
			string name = path.Substring(path.Replace('\\', '/').LastIndexOf('/') + 1);
			var files = new Dictionary<string, Func<byte[]>>();
			foreach (var f in find(path)) files[f.ext] = f.read;

			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || (type == typeof(Object) && files.ContainsKey(".prefab")))
			{
				if (!files.TryGetValue(".prefab", out Func<byte[]> view)) return null;
				GameObject go = Views.Build(System.Text.Encoding.UTF8.GetString(view()), path);
				go.name = name;
				return type == typeof(GameObject) || type == typeof(Object) ? go : (Object)go.GetComponent(type);
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(AssetBundleManifest))
			{
				if (!files.TryGetValue(".json", out Func<byte[]> json) && !files.TryGetValue(".asset", out json)) return null;
				return FromJson(type, json(), name);
			}
			foreach (Type art in s_Art)
				if (art.IsAssignableFrom(type) || type == art)
				{
					Type make = type == typeof(Texture) ? typeof(Texture2D) : type;
					// Unity loads each asset's content, but this stub returns art as blank
					// objects: only PNG or JPEG data reaches a texture, and only an .anim file
					// fills a clip.
					Object blank = make == typeof(Texture2D) ? new Texture2D(2, 2) : (Object)Activator.CreateInstance(make, true);
					blank.name = name;
					if (blank is Texture2D tex)
						foreach (var f in files) if (f.Key == ".png" || f.Key == ".jpg") tex.LoadImage(f.Value());
					if (blank is AnimationClip clip && files.TryGetValue(".anim", out Func<byte[]> anim))
						using (JsonDocument doc = JsonDocument.Parse(anim(), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
						{
							Serialization.Fill(clip, doc.RootElement, (p, t) => Resources.Load(p, t));
							clip.events = clip.events.OrderBy(e => e.time).ToArray();
						}
					return blank;
				}
			if (type == typeof(TextAsset) || type == typeof(Object))
			{
				foreach (string ext in new[] { ".txt", ".json", ".bytes", ".csv", ".xml" })
					if (files.TryGetValue(ext, out Func<byte[]> r)) return new TextAsset(r()) { name = name };
				foreach (var f in files) return new TextAsset(f.Value()) { name = name };
			}
			return null;
		}

		static Object FromJson(Type type, byte[] bytes, string name)
		{
			using (JsonDocument doc = JsonDocument.Parse(bytes, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
			{
				if (type == typeof(AssetBundleManifest))
				{
					var m = new AssetBundleManifest { name = name };
					foreach (JsonProperty p in doc.RootElement.EnumerateObject())
					{
						var deps = new List<string>();
						foreach (JsonElement d in p.Value.EnumerateArray()) deps.Add(d.GetString());
						m.m_Dependencies[p.Name] = deps.ToArray();
					}
					return m;
				}
				var so = (ScriptableObject)Activator.CreateInstance(type, true);
				so.name = name;
				Serialization.Fill(so, doc.RootElement, (p, t) => Resources.Load(p, t));
				if (so is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
				Engine.Call(so, "Awake");
				Engine.Call(so, "OnEnable");
				return so;
			}
		}
	}
}
