/*
 * Reads and writes files under the app's persistent data path and fetches resource files through a
 * cache folder there. The save methods create the parent folder first and write an empty file for
 * null input, while LoadString returns null when the file is absent. DownloadFile is a coroutine
 * that tries three sources in turn: the cached copy, then the resource URL (saving a good download
 * into the cache), then CMNResources. It hands whatever it got to the callback, which may be null.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;
using DrariLia;

/// <summary>
/// 端末のファイル読み書きとファイルのダウンロード
/// </summary>
public class FileAccessor
{
	/// <summary>
	/// データの保存先
	/// </summary>
	public static string StoragePath
	{
		get { return Application.persistentDataPath; }
	}

	/// <summary>
	/// ダウンロードしたファイルのキャッシュ先
	/// </summary>
	public static string CachePath
	{
		get { return StoragePath + "/WebCache"; }
	}

	public static void SaveString(string path, string text)
	{
		CreateDirectory(path);
		File.WriteAllText(path, text ?? string.Empty);
	}

	public static void SaveBytes(string path, byte[] bytes)
	{
		CreateDirectory(path);
		File.WriteAllBytes(path, bytes ?? new byte[0]);
	}

	/// <summary>
	/// 無い時は null
	/// </summary>
	public static string LoadString(string path)
	{
		if (!File.Exists(path))
		{
			return null;
		}
		return File.ReadAllText(path, Encoding.UTF8);
	}

	public static void Delete(string path)
	{
		if (File.Exists(path))
		{
			File.Delete(path);
		}
	}

	/// <summary>
	/// キャッシュを全て削除
	/// </summary>
	public static void DeleteCacheAll()
	{
		if (Directory.Exists(CachePath))
		{
			Directory.Delete(CachePath, true);
		}
	}

	/// <summary>
	/// リソースのファイル（path.ext）を取得する。
	/// キャッシュにあればそれを、無ければリソースURLからダウンロードしてキャッシュに保存して渡す。
	/// ダウンロードできない時はアセットバンドル（無ければ Resources）から読む。
	/// </summary>
	public static IEnumerator DownloadFile(MonoBehaviour beh, string path, string ext, Action<byte[]> callback)
	{
		string fileName = path + ResourceUtil.FormatFileExtension(ext);
		string cacheFile = CachePath + "/" + fileName;
		byte[] bytes = null;

		// A cached copy is used before any network request; DeleteCacheAll is how a fresh download
		// is forced.
		if (File.Exists(cacheFile))
		{
			bytes = File.ReadAllBytes(cacheFile);
		}
		else
		{
			string url = HttpMsgPackRequest.GetResourceUrl(fileName);
			if (!string.IsNullOrEmpty(url))
			{
				WWW www = new WWW(url);
				yield return www;
				// A download is cached only when it has no error and at least one byte, so an
				// empty body counts as a failure and falls through to the local load below.
				if (string.IsNullOrEmpty(www.error) && www.bytes != null && www.bytes.Length > 0)
				{
					bytes = www.bytes;
					SaveBytes(cacheFile, bytes);
				}
				else
				{
					CMNDebug.Log("DownloadFile error (" + url + "): " + www.error);
				}
				www.Dispose();
			}
		}

		// Reached when there was no cache and the URL was empty or the download failed; the lambda
		// writes into bytes, which the callback then receives.
		if (bytes == null)
		{
			yield return beh.StartCoroutine(CMNResources.yieldLoadBytes(beh, path, (_bytes) => { bytes = _bytes; }));
		}

		if (callback != null)
		{
			callback(bytes);
		}
	}

	static void CreateDirectory(string path)
	{
		string dir = Path.GetDirectoryName(path);
		// A bare file name has an empty directory part, so nothing is created.
		if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
		{
			Directory.CreateDirectory(dir);
		}
	}
}
