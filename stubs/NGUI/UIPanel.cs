// Stand-in for NGUI's UIPanel (NGUI not available here).

/// <summary>
/// A group of widgets drawn together: keeps its alpha and depth.
/// </summary>
public class UIPanel : UIRect
{
	float _Alpha = 1f;
	int _Depth;

	public bool softBorderPadding = true;

	public override float alpha { get { return _Alpha; } set { _Alpha = value; } }
	public int depth { get { return _Depth; } set { _Depth = value; } }
}
