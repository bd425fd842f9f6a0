// Stand-in for Unity's UnityEngine.ParticleSystem (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A particle emitter that keeps its settings and play state; no particles are simulated, so
	/// none is ever alive.
	/// </summary>
	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public float startLifetime = 5f;
		public bool enableEmission = true;
		private bool _Playing;

		public bool isPlaying { get { return _Playing; } }

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem p in Family(withChildren))
			{
				p._Playing = true;
			}
		}

		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem p in Family(withChildren))
			{
				p._Playing = false;
			}
		}

		/// <summary>False: no particle exists to be alive.</summary>
		public bool IsAlive(bool withChildren)
		{
			return false;
		}

		private IEnumerable<ParticleSystem> Family(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
		}
	}
}
