// Stand-in for Unity's UnityEngine.AudioSource and AudioClip (engine not available here).
namespace UnityEngine
{
	/// <summary>
	/// A sound player that keeps its settings and plays nothing.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;

		public void Play()
		{
		}
	}

	/// <summary>
	/// A sound asset; a blank placeholder.
	/// </summary>
	public class AudioClip : Object
	{
	}
}
