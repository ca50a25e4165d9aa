/*
 * Draws an on-screen debug overlay with Unity's immediate-mode GUI on top of CMNDebugDisp. Each
 * OnGUI pass returns early while the console window is shown. Otherwise it draws a top row with
 * FPS, memory and a mode button, then the sections for the current mode. The button cycles Normal
 * → Detail → Scene → Normal, and each change is reported through m_ChangeModeFunction. The public
 * static styles, cached textures, BeginContents/EndContents and DrawIntInputField are helpers for
 * building panels outside this class.
 */
using System;
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// アプリケーションデバッグ表示
/// </summary>
public class AppDebugDisp : CMNDebugDisp {
	/// <summary> 表示モード.</summary>
	public enum EDisplayMode
	{
		Normal = 0,
		Detail,
		Scene,
	}

	public EDisplayMode Mode
	{
		get{ return m_DisplayMode; }
	}

	private EDisplayMode m_DisplayMode = EDisplayMode.Normal;

	/// <summary>
	/// Optional listener that ChangeMode calls with the new mode after it is stored; ResetMode does
	/// not call it.
	/// </summary>
	public System.Action<EDisplayMode> m_ChangeModeFunction = null;

	private Vector2 m_SceneScrollPosition;


	#region Custom UI Styles

	public static GUIStyle buttonStyle
	{
		get
		{
			// GUI.skin.button is the skin's own style object, so setting fontSize here changes
			// every button drawn with the current skin, not just callers of this property.
			var style = GUI.skin.button;
			style.fontSize = CalcFontSize(40);
			return style;
		}
	}

	public static GUIStyle labelStyle
	{
		get
		{
			// A new GUIStyle is built on every get, so callers such as BeginContents can change it
			// without affecting other labels.
			var style = new GUIStyle((GUIStyle)"label")
			{
				fontSize = CalcFontSize(28)
			};
			return style;
		}
	}

	public static GUIStyle inputStyle
	{
		get
		{
			var style = new GUIStyle((GUIStyle)"label");
			style.fontSize = CalcFontSize(28);
			SetTextColor(style, Color.black);
			return style;
		}
	}

	private static Texture2D m_InputFieldTex = null;

	public static Texture2D inputFieldTex
	{
		get
		{
			// Each texture is created once, lazily, as a single 1x1 pixel and then reused; Apply
			// uploads the pixel so it can be drawn as a stretched background.
			if (m_InputFieldTex == null)
			{
				m_InputFieldTex = new Texture2D(1, 1);
				m_InputFieldTex.SetPixel(0, 0, new Color(0.70f,0.70f,0.70f));
				m_InputFieldTex.Apply();
			}
			return m_InputFieldTex;
		}
	}

	private static Texture2D m_ContentsTex;

	public static Texture2D contentsTex
	{
		get
		{
			if (m_ContentsTex == null)
			{
				m_ContentsTex = new Texture2D(1, 1);
				m_ContentsTex.SetPixel(0, 0, new Color(0.00f, 0.00f, 0.00f, 0.70f));
				m_ContentsTex.Apply();
			}
			return m_ContentsTex;
		}
	}

	private static Texture2D m_TitleTex;

	public static Texture2D titleTex
	{
		get
		{
			if (m_TitleTex == null)
			{
				m_TitleTex = new Texture2D(1, 1);
				m_TitleTex.SetPixel(0, 0, new Color(0.00f, 0.00f, 0.00f, 0.70f));
				m_TitleTex.Apply();
			}
			return m_TitleTex;
		}
	}
	#endregion

	void OnGUI()
	{
		// Each pass resizes the shared button and box styles before drawing.
		var style = GUI.skin.button;
		style.fontSize = CalcFontSize(40);

		// ConsoleWindow表示中の場合には処理しない
		if( DrawConsoleWindow() ) {
			return;
		}

		// 全体横幅
		GUILayout.BeginHorizontal(GUILayout.Width(Screen.width - 5f));

		// FPS等は共通部分
		GUIStyle boxStyle = GUI.skin.box;
		boxStyle.fontSize = CalcFontSize(40);
		DrawFPS(boxStyle);
		DrawMemory(boxStyle);

		string[] szModeString = {"Normal","Detail","Scene"};
		// 状態によってボタン内使用をかえる
		if( m_DisplayMode == EDisplayMode.Normal )
		{
			// The label shows the current mode's name, and a click moves to the next mode; e.g. in
			// Detail it shows "Detail" and switches to Scene.
			if (GUILayout.Button(szModeString[(int)m_DisplayMode], style))
				ChangeMode(EDisplayMode.Detail);
		}
		else if(m_DisplayMode == EDisplayMode.Detail )
		{
			if (GUILayout.Button(szModeString[(int)m_DisplayMode], style))
				ChangeMode(EDisplayMode.Scene);
		}
		else if(m_DisplayMode == EDisplayMode.Scene )
		{
			if (GUILayout.Button(szModeString[(int)m_DisplayMode], style))
				ChangeMode(EDisplayMode.Normal);
		}
		else
		{
			if (GUILayout.Button(szModeString[(int)m_DisplayMode], style))
				ChangeMode(EDisplayMode.Normal);
		}

		GUILayout.EndHorizontal();

		// Profile, user and app info appear in Normal and Detail; Detail adds the console log and
		// the application actions below them.
		if (m_DisplayMode == EDisplayMode.Normal || m_DisplayMode == EDisplayMode.Detail)
		{
			DrawProfile(style);

			// 全体横幅
			GUILayout.BeginHorizontal(GUILayout.Width(Screen.width - 5f));

			DrawUserInfo(style);
			DrawAppInfo(style);

			GUILayout.EndHorizontal();
		}


		if (m_DisplayMode == EDisplayMode.Detail)
		{
			// 全体横幅
			GUILayout.BeginHorizontal(GUILayout.Width(Screen.width - 5f));
			
			// 左上部分
			GUILayout.BeginVertical();
			DrawConsoleLog(style);
			GUILayout.EndVertical();
			
			// 右上部分
			GUILayout.BeginVertical();
			DrawApplication(style);
			GUILayout.EndVertical();
			
			GUILayout.EndHorizontal();
		}
		else if (m_DisplayMode == EDisplayMode.Scene)
		{
			// The scroll position is kept in a field so it persists across GUI passes.
			m_SceneScrollPosition = GUILayout.BeginScrollView(m_SceneScrollPosition);
			
			// The current scene must be an AppScene that supplies its own debug menu.
			AppScene app = SceneBase.Instance as AppScene;
			app.DrawSceneDebugMenu();
			
			GUILayout.EndScrollView();

		}
	}

	private void ChangeMode(EDisplayMode mode)
	{
		m_DisplayMode = mode;
		if( m_ChangeModeFunction != null ) {
			m_ChangeModeFunction(m_DisplayMode);
		}
	}

	/// <summary>
	/// Returns to Normal without notifying m_ChangeModeFunction, unlike a button click.
	/// </summary>
	public void ResetMode()
	{
		m_DisplayMode = EDisplayMode.Normal;
	}

	/// <summary>
	/// デバッグ表示Disable
	/// </summary>
	public override void Disable()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// デバッグメニュー(ユーザ情報)
	/// </summary>
	protected virtual void DrawUserInfo(GUIStyle style)
	{
		// The style is copied so left alignment does not leak into the shared button style.
		GUIStyle style_y = new GUIStyle(style);
		style_y.alignment = TextAnchor.MiddleLeft;

		// A user id of 0 is shown as "---".
		string id = RuntimeData.UserId == 0 ? "---" : RuntimeData.UserId.ToString();
		GUILayout.Label(string.Format("UserID:{0}", id), style_y);
	}

	/// <summary>
	/// デバッグメニュー(アプリ情報)
	/// </summary>
	protected virtual void DrawAppInfo(GUIStyle style)
	{
	}

	/// <summary>
	/// デバッグ情報(アプリケーション)
	/// </summary>
	protected void DrawApplication( GUIStyle style )
	{
		if (GUILayout.Button("Clear ConsoleLog", style))
			ClearConsoleLog();
		if (GUILayout.Button("Clear Cache", style))
			ClearCache();
		if (GUILayout.Button("Clear SaveData", style))
			ClearSaveData();
		if (GUILayout.Button("Finish Tutorial", style))
		{
            // Marks three tutorial ids as finished, each passing true.
            AppUtil.TutorialFinish(1000, true);
            AppUtil.TutorialFinish(1010, true);
            AppUtil.TutorialFinish(9999, true);
        }
		if (GUILayout.Button("Quit Application", style))
		{
			QuitApplication();
		}
	}

	/// <summary>
	/// ポップアップ数のデバッグ表示
	/// </summary>
	protected void DrawPopupCount()
	{
		string szMsg = "PopupCount=" + WindowBase.g_PopupZCount.ToString();
		GUILayout.Label(szMsg);
	}

	/// <summary>
	/// コンテント表示開始
	/// </summary>
	public static void BeginContents(string _title)
	{
		// Opens a vertical group that EndContents closes, so the two must be called in pairs
		// within the same GUI pass.
		GUILayout.BeginVertical(new GUIStyle((GUIStyle)"box")
		{
			normal = { background = contentsTex }
		});
		GUIStyle title = labelStyle;
		title.normal.background = titleTex;
		GUILayout.Label("◆" + _title, title);
		GUILayout.Space(10);
	}

	/// <summary>
	/// コンテント表示終了
	/// </summary>
	public static void EndContents()
	{
		GUILayout.EndVertical();
	}

	public static int DrawIntInputField(int _value,string _label = "")
	{
		int buf = _value;
		
		GUILayout.BeginHorizontal();
		if(!string.IsNullOrEmpty(_label) ) {
			// The label width grows with text length; e.g. 3 characters at a font size of 30 give
			// 90 pixels.
			GUILayout.Label(_label,labelStyle,GUILayout.Width( _label.Length * labelStyle.fontSize));
		}

		GUILayout.BeginHorizontal(new GUIStyle((GUIStyle)"box")
		{
			normal = { background = inputFieldTex }
		});
		// int.TryParse writes 0 into buf on failure, so an emptied or non-numeric field returns 0,
		// not the previous value.
		int.TryParse(GUILayout.TextField(buf.ToString(),inputStyle),out buf);
		GUILayout.EndHorizontal();

		GUILayout.EndHorizontal();

		return buf;
	}
}
