// Stand-in for Unity's UnityEngine.Material and Shader (engine not available here).
namespace UnityEngine
{
	/// <summary>
	/// A material; a blank placeholder.
	/// </summary>
	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Color color = Color.white;
	}

	/// <summary>
	/// A shader; a blank placeholder.
	/// </summary>
	public class Shader : Object
	{
	}
}
