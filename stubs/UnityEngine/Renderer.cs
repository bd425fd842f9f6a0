// Stand-in for Unity's UnityEngine.Renderer and SpriteRenderer (engine not available here).
namespace UnityEngine
{
	/// <summary>
	/// Something that would be drawn; here it only keeps its settings.
	/// </summary>
	public class Renderer : Component
	{
		public bool enabled = true;
	}

	/// <summary>
	/// Draws a sprite (kept, not drawn).
	/// </summary>
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
}
