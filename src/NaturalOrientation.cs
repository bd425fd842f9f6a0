using UnityEngine;

/// <summary>
/// Tells tablets from phones by the screen's physical size.
/// </summary>
public static class NaturalOrientation
{
	/// <summary>Screens of this diagonal (inches) or more count as tablets.</summary>
	private const float TABLET_MIN_DIAGONAL = 6.5f;

	/// <summary>
	/// False when the screen does not report its density.
	/// </summary>
	public static bool isTablet()
	{
		float dpi = Screen.dpi;
		if (dpi <= 0f)
		{
			return false;
		}
		float width = Screen.width / dpi;
		float height = Screen.height / dpi;
		return Mathf.Sqrt(width * width + height * height) >= TABLET_MIN_DIAGONAL;
	}
}
