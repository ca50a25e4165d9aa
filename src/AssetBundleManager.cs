/*
 * Downloads asset files from the server one at a time and registers them with CMNResources.
 * IsLoaded splits a file list into files already cached at the same version, which it registers at
 * once, and files still missing. LoadAll fetches the missing files in one coroutine that keeps its
 * position in m_ReadCount, so ReLoad after an error resumes at the failed file. The callbacks set
 * by LoadAll report progress, can stop the loop after each file, and decide whether an error
 * pauses it. AssetBundleDownload and DownloadBytes fetch single files outside the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using DrariLia;

/// <summary>
/// アセットバンドルのダウンロード管理
/// サーバのファイルリストのうち端末に無いものをダウンロードして Constant.AssetBundlePath/ver/ に保存し、
/// CMNResources に登録する。読み込みは AssetBundle.LoadFromMemoryAsync。
/// </summary>
public class AssetBundleManager : CMNBehaviour<AssetBundleManager>
{
	/// <summary>ダウンロードするファイル</summary>
	public FILE_LIST[] m_ReadList = null;

	/// <summary>リソースURL（SetURL）</summary>
	string m_BaseURL = string.Empty;

	/// <summary>
	/// Holds both the index of the next file in m_ReadList and the number of finished files.
	/// </summary>
	int m_ReadCount = 0;
	/// <summary>
	/// Reset to 0 after each success, so it counts consecutive failures of the current file.
	/// </summary>
	int m_ErrorCount = 0;

	Action<float> m_UpdateFunc;
	Func<FILE_LIST, bool> m_OneFunc;
	Action m_FinishFunc;
	Func<bool> m_ErrorFunc;

	/// <summary>ダウンロード済みのファイル数</summary>
	public int ReadCount
	{
		get { return m_ReadCount; }
	}

	/// <summary>連続したダウンロードエラーの回数</summary>
	public int ErrorCount
	{
		get { return m_ErrorCount; }
	}

	/// <summary>
	/// ダウンロード元のURLを設定
	/// </summary>
	public static void SetURL(string url)
	{
		if (Instance != null)
		{
			Instance.m_BaseURL = url;
		}
	}

	/// <summary>
	/// 端末に保存済みのファイルを CMNResources に登録し、無いものの一覧を callback に渡す
	/// </summary>
	public static void IsLoaded(FILE_LIST_DATA data, Action<FILE_LIST[]> callback)
	{
		List<FILE_LIST> readList = new List<FILE_LIST>();
		if (data != null && data.files != null)
		{
			foreach (FILE_LIST file in data.files)
			{
				if (file == null)
				{
					continue;
				}
				if (CMNResources.IsVersionCached(file.name + ResourceUtil.FormatFileExtension(file.type), file.ver))
				{
					CMNResources.Add(file.name, file, CMNResources.ResourcesData.TYPE.ASSET_BINARY);
				}
				else
				{
					readList.Add(file);
				}
			}
		}

		if (callback != null)
		{
			callback(readList.ToArray());
		}
	}

	/// <summary>
	/// 一覧のファイルを順にダウンロードする
	/// update:進捗(0～1) one:1ファイル終了(falseで中断) finish:全て終了 error:エラー(trueで中断、ReLoadで再開)
	/// </summary>
	public static void LoadAll(FILE_LIST[] list, Action<float> update, Func<FILE_LIST, bool> one, Action finish, Func<bool> error)
	{
		AssetBundleManager mng = Instance;
		if (mng == null)
		{
			return;
		}
		// Stops any running loop first, so two loops never share the counters.
		mng.StopAllCoroutines();
		mng.m_ReadList = list;
		mng.m_ReadCount = 0;
		mng.m_ErrorCount = 0;
		mng.m_UpdateFunc = update;
		mng.m_OneFunc = one;
		mng.m_FinishFunc = finish;
		mng.m_ErrorFunc = error;
		mng.StartCoroutine(mng.yieldLoadAll());
	}

	/// <summary>
	/// エラーで中断したダウンロードを続きから再開
	/// </summary>
	public static void ReLoad()
	{
		AssetBundleManager mng = Instance;
		if (mng == null || mng.m_ReadList == null)
		{
			return;
		}
		// Keeps m_ReadCount and the callbacks, so the loop resumes at the file that failed.
		mng.StopAllCoroutines();
		mng.m_ErrorCount = 0;
		mng.StartCoroutine(mng.yieldLoadAll());
	}

	IEnumerator yieldLoadAll()
	{
		// An empty list skips straight to the finish callback.
		while (m_ReadCount < m_ReadList.Length)
		{
			FILE_LIST file = m_ReadList[m_ReadCount];
			string fileName = CMNResources.SetFilePathNameURL(file.path, file.name) + ResourceUtil.FormatFileExtension(file.type);

			byte[] bytes = null;
			string error = null;
			yield return StartCoroutine(Download(GetURL(fileName), (_bytes, _error) => { bytes = _bytes; error = _error; }));

			if (bytes == null)
			{
				m_ErrorCount++;
				CMNDebug.LogWarning("AssetBundle download error (" + fileName + "): " + error);
				// If the error callback is null or returns false, the same file is retried after
				// one frame, with no retry limit.
				if (m_ErrorFunc != null && m_ErrorFunc())
				{
					yield break;
				}
				yield return null;
				continue;
			}

			// 新しく取得したものに置き換えて保存・登録
			CMNResources.Delete(file.name);
			CMNResources.Add(file.name, file, bytes, CMNResources.ResourcesData.TYPE.ASSET_BINARY);

			m_ErrorCount = 0;
			m_ReadCount++;
			if (m_UpdateFunc != null)
			{
				// For example, 3 of 4 files done reports 0.75.
				m_UpdateFunc((float)m_ReadCount / m_ReadList.Length);
			}
			// Returning false stops the loop without calling finish; ReLoad then continues from
			// the next file.
			if (m_OneFunc != null && !m_OneFunc(file))
			{
				yield break;
			}
		}

		if (m_FinishFunc != null)
		{
			m_FinishFunc();
		}
	}

	/// <summary>
	/// アセットバンドルを取得（端末に保存済みならそれを、無ければダウンロードして保存）
	/// </summary>
	public IEnumerator AssetBundleDownload(string url, int ver, Action<AssetBundle> callback)
	{
		// The local cache path is versioned by folder, so a new ver never reuses an old file.
		string localPath = LantaTec.Constant.AssetBundlePath + ver.ToString() + "/" + Path.GetFileName(url);
		byte[] bytes = null;

		if (File.Exists(localPath))
		{
			bytes = File.ReadAllBytes(localPath);
		}
		else
		{
			// On a failed download bytes stays null, nothing is saved, and the callback receives a
			// null bundle.
			yield return StartCoroutine(Download(GetURL(url), (_bytes, _error) => { bytes = _bytes; }));
			if (bytes != null)
			{
				FileAccessor.SaveBytes(localPath, bytes);
			}
		}

		AssetBundle bundle = null;
		if (bytes != null)
		{
			AssetBundleCreateRequest request = AssetBundle.LoadFromMemoryAsync(bytes);
			yield return request;
			bundle = request.assetBundle;
		}

		if (callback != null)
		{
			callback(bundle);
		}
	}

	/// <summary>
	/// バイナリを取得（file:// は端末のファイル）
	/// </summary>
	public IEnumerator DownloadBytes(string url, Action<byte[]> callback)
	{
		byte[] bytes = null;
		if (url.StartsWith("file://"))
		{
			string path = url.Substring("file://".Length);
			if (File.Exists(path))
			{
				bytes = File.ReadAllBytes(path);
			}
		}
		else
		{
			yield return StartCoroutine(Download(url, (_bytes, _error) => { bytes = _bytes; }));
		}

		if (callback != null)
		{
			callback(bytes);
		}
	}

	string GetURL(string fileName)
	{
		// Absolute URLs are used as-is; relative names are appended to m_BaseURL.
		if (fileName.StartsWith("http://") || fileName.StartsWith("https://"))
		{
			return fileName;
		}
		return m_BaseURL + fileName;
	}

	IEnumerator Download(string url, Action<byte[], string> callback)
	{
		WWW www = new WWW(url);
		yield return www;
		// Any error gives null bytes plus the error text, so callers test bytes for null.
		if (string.IsNullOrEmpty(www.error) && www.bytes != null)
		{
			callback(www.bytes, null);
		}
		else
		{
			callback(null, www.error);
		}
		www.Dispose();
	}
}
