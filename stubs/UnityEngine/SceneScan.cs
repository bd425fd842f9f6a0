// Stand-in helper for the engine's scene queries (Camera.main, Physics): no Unity counterpart.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Walks the live objects that are active in the hierarchy, as the engine's own queries see them.
	/// </summary>
	internal static class SceneScan
	{
		/// <summary>The components of type T on active objects, in hierarchy order.</summary>
		public static List<T> Active<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject root in EngineHost.Roots())
			{
				if (root != null)
				{
					Walk(root.transform, found);
				}
			}
			return found;
		}

		private static void Walk<T>(Transform t, List<T> found) where T : Component
		{
			if (!t.gameObject.activeSelf)
			{
				return;
			}
			T c = t.GetComponent<T>();
			if (c != null)
			{
				found.Add(c);
			}
			for (int i = 0; i < t.childCount; i++)
			{
				Walk(t.GetChild(i), found);
			}
		}
	}
}
