// Stand-in for Unity's UnityEngine.Screen and ScreenOrientation (engine not available here).
namespace UnityEngine
{
	/// <summary>
	/// The display's size in pixels, set by the host (default 640x1136, portrait).
	/// </summary>
	public static class Screen
	{
		private static int _Width = 640;
		private static int _Height = 1136;

		public static int width { get { return _Width; } }
		public static int height { get { return _Height; } }

		/// <summary>A phone's density; Unity gives 0 when unknown.</summary>
		public static float dpi { get { return 326f; } }

		/// <summary>Portrait while taller than wide, otherwise LandscapeLeft.</summary>
		public static ScreenOrientation orientation
		{
			get { return _Height >= _Width ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeLeft; }
		}

		/// <summary>Host side: the size of the screen that the game draws on.</summary>
		public static void HostSetSize(int w, int h)
		{
			_Width = w;
			_Height = h;
		}
	}

	/// <summary>
	/// The screen's orientation (Unity's values).
	/// </summary>
	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		Landscape = 3,
		LandscapeRight = 4,
		AutoRotation = 5
	}
}
