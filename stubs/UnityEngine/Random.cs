// Stand-in for Unity's UnityEngine.Random (engine not available here).
namespace UnityEngine
{
	/// <summary>
	/// The engine's shared random generator: Range(int) excludes max, Range(float) includes it.
	/// </summary>
	public static class Random
	{
		private static System.Random _Rng = new System.Random();
		private static int _Seed;

		/// <summary>Setting the seed restarts the sequence (Unity 5 shape), so runs repeat.</summary>
		public static int seed
		{
			get { return _Seed; }
			set
			{
				_Seed = value;
				_Rng = new System.Random(value);
			}
		}

		/// <summary>A float in [0, 1], both ends included.</summary>
		public static float value
		{
			get { return (float)(_Rng.Next(0, 0x1000001) / (double)0x1000000); }
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				while (true)
				{
					Vector2 p = new Vector2(value * 2f - 1f, value * 2f - 1f);
					if (p.sqrMagnitude <= 1f)
					{
						return p;
					}
				}
			}
		}

		/// <summary>An int in [min, max); min when they are equal; in (max, min] when max is below min.</summary>
		public static int Range(int min, int max)
		{
			if (min < max)
			{
				return _Rng.Next(min, max);
			}
			if (min == max)
			{
				return min;
			}
			return max + 1 + _Rng.Next(0, min - max);
		}

		/// <summary>A float in [min, max], both ends included.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}
	}
}
