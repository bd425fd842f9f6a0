// Stand-in for Unity's UnityEngine.Sprite (engine not available here).
namespace UnityEngine
{
	/// <summary>
	/// A sprite asset; a blank placeholder, known by its name.
	/// </summary>
	public class Sprite : Object
	{
	}
}
