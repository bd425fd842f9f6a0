using UnityEngine;

/// <summary>
/// Sits on a particle system inside NGUI objects (flying collected notes, fireworks) and tints its
/// particles with col, which the owner sets before showing it.
/// </summary>
public class NguiFix : MonoBehaviour
{
	public Color col = Color.white;

	private ParticleSystem _Particles;

	private void Awake()
	{
		_Particles = GetComponent<ParticleSystem>();
	}

	private void LateUpdate()
	{
		if (_Particles != null)
		{
			_Particles.startColor = col;
		}
	}
}
