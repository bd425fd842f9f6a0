// Stand-in for Unity's UnityEngine.Gizmos (engine not available here).
namespace UnityEngine
{
	/// <summary>
	/// Editor-only scene drawing; draws nothing.
	/// </summary>
	public static class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawSphere(Vector3 center, float radius)
		{
		}
	}
}
