// Stand-in of the game's resource server: asset bundles (a zip of the Resources files that one bundle name covers) and the file list that names them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
	public class Bundles
	{
		private readonly string m_Root;
		private readonly Dictionary<string, byte[]> m_Zips = new Dictionary<string, byte[]>();
		private readonly List<FILE_LIST> m_List = new List<FILE_LIST>();

		/// <summary>The version folder of the bundle URLs: it changes whenever a bundle's content does.</summary>
		public string Folder { get; private set; }

		/// <summary>
		/// Groups every file under the Resources folder by the bundle name the client's own
		/// CMNResources gives its load path (e.g. Prefabs/Common/CmnHeader -> common), and zips each
		/// group with the paths relative to the Resources folder.
		/// </summary>
		public Bundles(string resourcesDir)
		{
			m_Root = resourcesDir;
			var groups = new SortedDictionary<string, List<string>>(StringComparer.Ordinal);
			if (Directory.Exists(resourcesDir))
			{
				foreach (string file in Directory.GetFiles(resourcesDir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
				{
					string rel = Path.GetRelativePath(resourcesDir, file).Replace('\\', '/');
					string name = BundleName(rel);
					if (name == null)
					{
						continue;
					}
					if (!groups.TryGetValue(name, out var files))
					{
						groups[name] = files = new List<string>();
					}
					files.Add(rel);
				}
			}

			var all = new StringBuilder();
			foreach (var group in groups)
			{
				byte[] zip = Zip(group.Value, out string hash);
				m_Zips[group.Key] = zip;
				all.Append(hash);
				m_List.Add(new FILE_LIST {
					name = group.Key,
					type = "unity3d",
					ver = Convert.ToInt32(hash.Substring(0, 7), 16),
					size = zip.Length,
					hash = hash,
				});
			}
			Folder = "v" + Hash(Encoding.ASCII.GetBytes(all.ToString())).Substring(0, 8);
		}

		/// <summary>
		/// The bundle a Resources file belongs to: CMNResources.GetBundleName of its load path (the
		/// path without extension). A path the client cannot map (too few segments) belongs to none.
		/// </summary>
		private static string BundleName(string rel)
		{
			string dir = Path.GetDirectoryName(rel).Replace('\\', '/');
			string path = (dir.Length > 0 ? dir + "/" : "") + Path.GetFileNameWithoutExtension(rel);
			try
			{
				return CMNResources.GetBundleName(path);
			}
			catch (IndexOutOfRangeException)
			{
				return null;
			}
		}

		private byte[] Zip(List<string> files, out string hash)
		{
			var content = new MemoryStream();
			var ms = new MemoryStream();
			using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			{
				foreach (string rel in files)
				{
					byte[] data = File.ReadAllBytes(Path.Combine(m_Root, rel));
					ZipArchiveEntry entry = zip.CreateEntry(rel);
					using (Stream s = entry.Open())
					{
						s.Write(data, 0, data.Length);
					}
					byte[] relBytes = Encoding.UTF8.GetBytes(rel);
					content.Write(relBytes, 0, relBytes.Length);
					content.Write(data, 0, data.Length);
				}
			}
			hash = Hash(content.ToArray());
			return ms.ToArray();
		}

		private static string Hash(byte[] data)
		{
			return Convert.ToHexString(SHA256.HashData(data)).ToLowerInvariant();
		}

		/// <summary>The file list as FILELIST_* sends it: FILE_LIST_DATA as JSON.</summary>
		public string FileListJson(string version)
		{
			var data = new FILE_LIST_DATA {
				app = "game",
				ver = version,
				type = CMNResources.GetPlatformName(),
				folder = Folder,
				diskSize = m_List.Sum(f => (long)f.size).ToString(),
				files = m_List.ToArray(),
			};
			return LitJson.JsonMapper.ToJson(data);
		}

		/// <summary>
		/// A file under resource/: a bundle by its URL (folder/platform/name.unity3d), else a file
		/// of the Resources folder by its relative path, else for missing art (a .png: a banner, say)
		/// a blank 1x1 PNG; null when there is none.
		/// </summary>
		public byte[] GetFile(string path)
		{
			if (path.EndsWith(".unity3d") && m_Zips.TryGetValue(Path.GetFileNameWithoutExtension(path), out byte[] zip))
			{
				return zip;
			}
			string full = Path.GetFullPath(Path.Combine(m_Root, path));
			if (full.StartsWith(Path.GetFullPath(m_Root)) && File.Exists(full))
			{
				return File.ReadAllBytes(full);
			}
			return path.EndsWith(".png") ? BlankPng : null;
		}

		private static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
	}
}
