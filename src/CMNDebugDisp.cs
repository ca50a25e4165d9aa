/*
 * Base MonoBehaviour for debug overlays. Subclasses call the protected Draw methods from their
 * IMGUI code to show FPS, managed memory, scene and time, and a console log. The console log is
 * static, shared by every instance and by the CMNDebug wrappers, and capped at CONSOLE_LOG_MAX
 * lines. Update keeps the FPS figure current, and the Clear methods wipe downloaded data, save
 * data or the log.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LantaTec;

/// <summary>
/// デバッグ表示の基底（FPS・メモリ・コンソールログ・キャッシュとセーブデータの消去）
/// </summary>
public class CMNDebugDisp : MonoBehaviour
{
	/// <summary>フォントサイズの基準にする画面の高さ</summary>
	const float BASE_SCREEN_HEIGHT = 1136f;
	/// <summary>
	/// When the log grows past this many lines, the oldest ones are dropped.
	/// </summary>
	const int CONSOLE_LOG_MAX = 100;

	/// <summary>
	/// Static, so the log lasts across overlay instances and can be filled before any overlay
	/// exists.
	/// </summary>
	static List<string> s_ConsoleLog = new List<string>();

	bool m_ConsoleWindowEnable = false;
	Vector2 m_ConsoleScrollPosition;
	int m_FrameCount = 0;
	float m_FpsTime = 0f;
	float m_Fps = 0f;

	/// <summary>
	/// コンソールログに追加（古いものから消える）
	/// </summary>
	public static void AddConsoleLog(string message)
	{
		s_ConsoleLog.Add(message);
		// The 101st message removes the entry at index 0, the oldest, so at most 100 are kept.
		if (s_ConsoleLog.Count > CONSOLE_LOG_MAX)
		{
			s_ConsoleLog.RemoveAt(0);
		}
	}

	/// <summary>
	/// 画面の高さに合わせたフォントサイズ
	/// </summary>
	public static int CalcFontSize(int size)
	{
		// Scales size by Screen.height / 1136 and rounds. For example, 20 on a 568-pixel-high
		// screen gives 10. The result is never below 1.
		return Mathf.Max(1, Mathf.RoundToInt(size * Screen.height / BASE_SCREEN_HEIGHT));
	}

	public static void SetTextColor(GUIStyle style, Color color)
	{
		style.normal.textColor = color;
	}

	void Update()
	{
		m_FrameCount++;
		float now = Time.realtimeSinceStartup;
		// Frames are counted for at least one real second and then averaged. realtimeSinceStartup
		// ignores timeScale, so slow motion does not change the figure. For example, 75 frames
		// over 1.25 s gives 60.
		if (now - m_FpsTime >= 1f)
		{
			m_Fps = m_FrameCount / (now - m_FpsTime);
			m_FrameCount = 0;
			m_FpsTime = now;
		}
	}

	public virtual void Disable()
	{
		gameObject.SetActive(false);
	}

	protected void DrawFPS(GUIStyle style)
	{
		GUILayout.Label(string.Format("FPS:{0:F1}", m_Fps), style);
	}

	protected void DrawMemory(GUIStyle style)
	{
		// GC.GetTotalMemory(false) reports managed heap bytes without forcing a collection first.
		GUILayout.Label(string.Format("Mem:{0:F1}MB", GC.GetTotalMemory(false) / (1024f * 1024f)), style);
	}

	/// <summary>
	/// 実行中のシーンと時間
	/// </summary>
	protected void DrawProfile(GUIStyle style)
	{
		GUILayout.Label(string.Format("Scene:{0} Time:{1:F1} TimeScale:{2}", AppScene.ActiveSceneName, Time.time, Time.timeScale), style);
	}

	/// <summary>
	/// コンソールログを開くボタン
	/// </summary>
	protected void DrawConsoleLog(GUIStyle style)
	{
		if (GUILayout.Button("ConsoleLog(" + s_ConsoleLog.Count + ")", style))
		{
			m_ConsoleWindowEnable = true;
		}
	}

	/// <summary>
	/// コンソールログ画面（表示中は true）
	/// </summary>
	protected bool DrawConsoleWindow()
	{
		// Returning false tells the caller the window is closed, so it can draw its normal overlay
		// instead.
		if (!m_ConsoleWindowEnable)
		{
			return false;
		}
		GUIStyle style = GUI.skin.button;
		if (GUILayout.Button("Close", style))
		{
			m_ConsoleWindowEnable = false;
		}
		// The scroll position is kept in a field so that it stays the same from one OnGUI call to
		// the next.
		m_ConsoleScrollPosition = GUILayout.BeginScrollView(m_ConsoleScrollPosition);
		foreach (string log in s_ConsoleLog)
		{
			GUILayout.Label(log, (GUIStyle)"label");
		}
		GUILayout.EndScrollView();
		return true;
	}

	protected void ClearConsoleLog()
	{
		s_ConsoleLog.Clear();
	}

	/// <summary>
	/// ダウンロードしたデータを全て消す
	/// </summary>
	protected void ClearCache()
	{
		// Loaded resources are unloaded first, and then the engine cache, the cached files and the
		// asset bundle directory are deleted.
		CMNResources.UnloadAll(true);
		Caching.CleanCache();
		FileAccessor.DeleteCacheAll();
		CMNUtil.DeleteDirectory(Constant.AssetBundlePath);
	}

	/// <summary>
	/// セーブデータを全て消して初期化
	/// </summary>
	protected void ClearSaveData()
	{
		SaveDataAccessor.Clear();
	}

	protected void QuitApplication()
	{
		Application.Quit();
	}
}
