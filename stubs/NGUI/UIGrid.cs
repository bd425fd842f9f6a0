// Stand-in for NGUI's UIGrid (NGUI not available here).
using UnityEngine;

/// <summary>
/// Lays out its children in cells of cellWidth x cellHeight, from the top left, along the
/// arrangement, maxPerLine to a line (0 = one line), at Start and on the Update after repositionNow.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	[System.NonSerialized] bool _Reposition;

	public bool repositionNow
	{
		set { if (value) _Reposition = true; }
	}

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (_Reposition) Reposition();
	}

	/// <summary>Places the children in order; inactive ones are skipped when hideInactive.</summary>
	public void Reposition()
	{
		_Reposition = false;
		int x = 0;
		int y = 0;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (hideInactive && !child.gameObject.activeSelf) continue;

			float depth = child.localPosition.z;
			child.localPosition = (arrangement == Arrangement.Horizontal)
				? new Vector3(cellWidth * x, -cellHeight * y, depth)
				: new Vector3(cellWidth * y, -cellHeight * x, depth);

			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
