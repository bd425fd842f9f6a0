// Stand-in for NGUI's UIRoot (NGUI not available here).
using UnityEngine;

/// <summary>
/// The top of the UI: scales itself by 2 / activeHeight, so that one unit below it is one pixel
/// of a UI camera with orthographic size 1.
/// </summary>
public class UIRoot : MonoBehaviour
{
	public enum Scaling
	{
		PixelPerfect,
		FixedSize,
		FixedSizeOnMobiles,
	}

	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	/// <summary>The fixed height, or (pixel perfect) the screen height kept within min and max.</summary>
	public int activeHeight
	{
		get
		{
			// The game is a mobile build, so "fixed size on mobiles" is fixed size.
			if (scalingStyle != Scaling.PixelPerfect) return manualHeight;
			return Mathf.Clamp(Screen.height, minimumHeight, maximumHeight);
		}
	}

	void Awake()
	{
		UpdateScale();
	}

	void Update()
	{
		UpdateScale();
	}

	void UpdateScale()
	{
		int height = activeHeight;
		if (height <= 0) return;
		float size = 2f / height;
		transform.localScale = new Vector3(size, size, size);
	}
}
