// Stand-in for Unity's immediate-mode GUI: GUI, GUISkin, GUIStyle, GUIStyleState, GUIContent, TextAnchor, FontStyle (engine not available here).
namespace UnityEngine
{
	/// <summary>
	/// Immediate-mode GUI calls; nothing is drawn and no button is ever pressed.
	/// </summary>
	public static class GUI
	{
		private static readonly GUISkin _Skin = new GUISkin();

		public static GUISkin skin { get { return _Skin; } }

		public static void Box(Rect position, string text, GUIStyle style)
		{
		}

		public static void Box(Rect position, GUIContent content, GUIStyle style)
		{
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return false;
		}
	}

	/// <summary>
	/// The styles the GUI draws with.
	/// </summary>
	public class GUISkin : Object
	{
		private readonly GUIStyle _Box = new GUIStyle();
		private readonly GUIStyle _Button = new GUIStyle();

		public GUIStyle box { get { return _Box; } }
		public GUIStyle button { get { return _Button; } }
	}

	/// <summary>
	/// How GUI text and boxes look.
	/// </summary>
	public class GUIStyle
	{
		private GUIStyleState _Normal = new GUIStyleState();

		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public bool richText;

		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			alignment = other.alignment;
			wordWrap = other.wordWrap;
			richText = other.richText;
			_Normal = new GUIStyleState { textColor = other._Normal.textColor, background = other._Normal.background };
		}

		public GUIStyleState normal { get { return _Normal; } }
	}

	/// <summary>
	/// A GUI style's look in one state.
	/// </summary>
	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	/// <summary>
	/// What a GUI element shows.
	/// </summary>
	public class GUIContent
	{
		public string text;

		public GUIContent(string text)
		{
			this.text = text;
		}
	}

	/// <summary>
	/// Where text sits in its box (Unity's values).
	/// </summary>
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	/// <summary>
	/// Text style (Unity's values).
	/// </summary>
	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldAndItalic = 3
	}
}
