// Stand-in for UnityEngine.AssetBundle: a bundle is a zip of the files under one folder of Resources, opened like Resources.Load.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		readonly Dictionary<string, byte[]> m_Files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<(string, Type), Object> m_Loaded = new Dictionary<(string, Type), Object>();

		/// <summary>Opens a zip whose entries keep their paths under Resources (e.g. Prefabs/Quest/Quest.prefab); the bundle's name is its folder's name, lower case.</summary>
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
		{
			var req = new AssetBundleCreateRequest();
			// The bundle is unzipped before the request is returned, whereas Unity loads it over
			// later frames.
			try { req.m_Bundle = FromZip(binary); }
			catch (InvalidDataException e) { Debug.LogError("Failed to decompress data for the AssetBundle: " + e.Message); }
			return req;
		}

		static AssetBundle FromZip(byte[] binary)
		{
			var b = new AssetBundle();
			string common = null;
			using (var zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
				foreach (ZipArchiveEntry e in zip.Entries)
				{
					if (e.FullName.EndsWith("/")) continue;
					using (var ms = new MemoryStream()) { e.Open().CopyTo(ms); b.m_Files[e.FullName.Replace('\\', '/')] = ms.ToArray(); }
					string dir = Path.GetDirectoryName(e.FullName.Replace('\\', '/'))?.Replace('\\', '/') ?? "";
					common = common == null ? dir : CommonFolder(common, dir);
				}
			common = common ?? "";
			b.name = common.Substring(common.LastIndexOf('/') + 1).ToLowerInvariant();
			return b;
		}
		static string CommonFolder(string a, string b)
		{
			string[] x = a.Split('/'), y = b.Split('/');
			int n = 0;
			while (n < x.Length && n < y.Length && x[n] == y[n]) n++;
			return string.Join("/", x, 0, n);
		}

		/// <summary>The entries named name.* (by file name, or by path under the bundle's folder).</summary>
		IEnumerable<(string ext, Func<byte[]> read)> Find(string assetName)
		{
			string want = assetName.Replace('\\', '/').Trim('/');
			foreach (var f in m_Files)
			{
				string noExt = f.Key.Substring(0, f.Key.Length - Path.GetExtension(f.Key).Length);
				if (string.Equals(Path.GetFileName(noExt), want, StringComparison.OrdinalIgnoreCase) || noExt.EndsWith("/" + want, StringComparison.OrdinalIgnoreCase) || string.Equals(noExt, want, StringComparison.OrdinalIgnoreCase))
				{
					byte[] data = f.Value;
					yield return (Path.GetExtension(f.Key).ToLowerInvariant(), () => data);
				}
			}
		}

		public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;
		public Object LoadAsset(string name, Type type)
		{
			var key = (name.ToLowerInvariant(), type);
			if (m_Loaded.TryGetValue(key, out Object o) && o != null) return o;
			o = Assets.Load(name, type, Find);
			if (o != null) m_Loaded[key] = o;
			return o;
		}
		public Object[] LoadAllAssets()
		{
			var list = new List<Object>();
			foreach (string path in new List<string>(m_Files.Keys))
			{
				Object o = LoadAsset(path.Substring(0, path.Length - Path.GetExtension(path).Length), typeof(Object));
				if (o != null) list.Add(o);
			}
			return list.ToArray();
		}
		/// <summary>The asset named as the bundle's folder, if there is one.</summary>
		public Object mainAsset
		{
			get
			{
				foreach (string path in m_Files.Keys)
					if (string.Equals(Path.GetFileNameWithoutExtension(path), name, StringComparison.OrdinalIgnoreCase))
						return LoadAsset(Path.GetFileNameWithoutExtension(path), typeof(Object));
				return null;
			}
		}
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (Object o in m_Loaded.Values) Engine.DestroyNow(o);
			m_Loaded.Clear();
			m_Files.Clear();
			m_Destroyed = true;
		}
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundle m_Bundle;
		public AssetBundle assetBundle => m_Bundle;
	}

	public class AssetBundleManifest : Object
	{
		internal readonly Dictionary<string, string[]> m_Dependencies = new Dictionary<string, string[]>();
		public string[] GetAllDependencies(string assetBundleName) => m_Dependencies.TryGetValue(assetBundleName, out string[] d) ? d : new string[0];
	}
}
