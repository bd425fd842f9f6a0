// Stand-in for Unity's immediate-mode GUI: GUI, GUISkin, GUIStyle, GUIStyleState, GUIContent, TextAnchor, FontStyle (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Immediate-mode GUI calls: nothing is drawn; the texts of the current pass are kept for the
	/// host (HostShown), and a button is pressed by a touch that ends inside it.
	/// </summary>
	public static class GUI
	{
		private static readonly GUISkin _Skin = new GUISkin();
		private static readonly List<string> _Shown = new List<string>();

		public static GUISkin skin { get { return _Skin; } }

		/// <summary>Host side: the texts that the GUI pass of the last frame showed, in order.</summary>
		public static List<string> HostShown { get { return new List<string>(_Shown); } }

		/// <summary>Host side, called by the engine before each frame's OnGUI calls.</summary>
		public static void HostBeginPass()
		{
			_Shown.Clear();
		}

		public static void Box(Rect position, string text, GUIStyle style)
		{
			_Shown.Add(text);
		}

		public static void Box(Rect position, GUIContent content, GUIStyle style)
		{
			_Shown.Add(content != null ? content.text : null);
		}

		/// <summary>True in the frame that finger 0 (the mouse) is lifted inside the button (GUI y runs down from the top).</summary>
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			_Shown.Add(text);
			Vector3 mouse = Input.mousePosition;
			return Input.GetMouseButtonUp(0) && position.Contains(new Vector2(mouse.x, Screen.height - mouse.y));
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
