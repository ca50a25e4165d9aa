// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent, Event): there is no screen, so nothing is drawn or pressed.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public string name = "";
		public int fontSize;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			name = other.name; fontSize = other.fontSize; alignment = other.alignment;
			normal = new GUIStyleState { background = other.normal.background, textColor = other.normal.textColor };
		}
		public static implicit operator GUIStyle(string styleName) => GUI.skin.Find(styleName);
	}

	public class GUISkin
	{
		public GUIStyle box = new GUIStyle { name = "box" };
		public GUIStyle button = new GUIStyle { name = "button" };
		public GUIStyle label = new GUIStyle { name = "label" };
		internal GUIStyle Find(string styleName)
		{
			switch ((styleName ?? "").ToLowerInvariant())
			{
				case "box": return box;
				case "button": return button;
				default: return label;
			}
		}
	}

	public class GUIContent
	{
		public string text = "";
		public string tooltip = "";
		public Texture image;
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
	}

	public sealed class GUILayoutOption
	{
		internal readonly float m_Value;
		internal GUILayoutOption(float value) { m_Value = value; }
	}

	public static class GUI
	{
		public static GUISkin skin { get; } = new GUISkin();
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) => new GUILayoutOption(width);
		public static GUILayoutOption Height(float height) => new GUILayoutOption(height);
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		/// <summary>
		/// The scroll position comes back unchanged, since nothing scrolls in this stub.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
		public static void EndScrollView() { }
		public static void Space(float pixels) { }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		/// <summary>
		/// Always false in this stub, unlike Unity, which returns true on the frame the button is
		/// clicked.
		/// </summary>
		public static bool Button(string text, params GUILayoutOption[] options) => false;
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => false;
		/// <summary>
		/// Returns the text unchanged here, whereas Unity returns the text as the user has edited
		/// it.
		/// </summary>
		public static string TextField(string text, params GUILayoutOption[] options) => text;
		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) => text;
	}

	public class Event
	{
		public static Event current { get; } = new Event();
		public bool used { get; private set; }
		public void Use() { used = true; }
	}
}
