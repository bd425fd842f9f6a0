// Stand-in for Unity's UnityEngine.Rect (engine not available here).
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// An axis-aligned rectangle from (x, y) with a width and a height.
	/// </summary>
	public struct Rect
	{
		private float _X;
		private float _Y;
		private float _Width;
		private float _Height;

		public Rect(float x, float y, float width, float height)
		{
			_X = x;
			_Y = y;
			_Width = width;
			_Height = height;
		}

		public float x { get { return _X; } set { _X = value; } }
		public float y { get { return _Y; } set { _Y = value; } }
		public float width { get { return _Width; } set { _Width = value; } }
		public float height { get { return _Height; } set { _Height = value; } }
		public float xMin { get { return _Width < 0f ? _X + _Width : _X; } }
		public float xMax { get { return _Width < 0f ? _X : _X + _Width; } }
		public float yMin { get { return _Height < 0f ? _Y + _Height : _Y; } }
		public float yMax { get { return _Height < 0f ? _Y : _Y + _Height; } }
		public Vector2 center { get { return new Vector2(_X + _Width / 2f, _Y + _Height / 2f); } }

		/// <summary>True for a point inside; the lower edges count, the upper ones don't (as in Unity).</summary>
		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", _X, _Y, _Width, _Height);
		}
	}
}
