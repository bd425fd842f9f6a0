// Stand-in for NGUI's UILabel (NGUI not available here).
using UnityEngine;

/// <summary>
/// A text widget: keeps the text and the style values the game sets (the host prints the text).
/// </summary>
public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
		Outline8,
	}

	string _Text = "";
	int _FontSize = 16;
	Effect _EffectStyle = Effect.None;
	Color _EffectColor = Color.black;
	Vector2 _EffectDistance = Vector2.one;
	bool _ApplyGradient;
	Color _GradientTop = Color.white;
	Color _GradientBottom = new Color(0.7f, 0.7f, 0.7f);
	int _SpacingX;
	int _SpacingY;
	Vector2 _ExpandOffset = Vector2.zero;

	public string text { get { return _Text; } set { _Text = value ?? ""; } }
	public int fontSize { get { return _FontSize; } set { _FontSize = value; } }
	public Effect effectStyle { get { return _EffectStyle; } set { _EffectStyle = value; } }
	public Color effectColor { get { return _EffectColor; } set { _EffectColor = value; } }
	public Vector2 effectDistance { get { return _EffectDistance; } set { _EffectDistance = value; } }
	public bool applyGradient { get { return _ApplyGradient; } set { _ApplyGradient = value; } }
	public Color gradientTop { get { return _GradientTop; } set { _GradientTop = value; } }
	public Color gradientBottom { get { return _GradientBottom; } set { _GradientBottom = value; } }
	public int spacingX { get { return _SpacingX; } set { _SpacingX = value; } }
	public int spacingY { get { return _SpacingY; } set { _SpacingY = value; } }

	/// <summary>The project's own addition to the label (copied from a UIFontStyle by UILabelCustom).</summary>
	public Vector2 expandOffset { get { return _ExpandOffset; } set { _ExpandOffset = value; } }
}
