// Stand-in for NGUI's UIWidget (NGUI not available here).
using UnityEngine;

/// <summary>
/// A drawn rectangle: keeps the colour, size, depth and pivot the game sets.
/// </summary>
public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	Color _Color = Color.white;
	int _Width = 100;
	int _Height = 100;
	int _Depth;
	Pivot _Pivot = Pivot.Center;

	public Color color { get { return _Color; } set { _Color = value; } }

	/// <summary>The alpha is the colour's alpha, as in NGUI.</summary>
	public override float alpha
	{
		get { return _Color.a; }
		set { _Color.a = value; }
	}

	public int width { get { return _Width; } set { _Width = value; } }
	public int height { get { return _Height; } set { _Height = value; } }
	public int depth { get { return _Depth; } set { _Depth = value; } }
	public Pivot pivot { get { return _Pivot; } set { _Pivot = value; } }

	/// <summary>No art here, so the size stays as it is.</summary>
	public virtual void MakePixelPerfect()
	{
	}
}
