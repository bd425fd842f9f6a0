using UnityEngine;

// Plays a sound with random volume and pitch.
// How to test: press 'D' while playing.
public class FireworkSound : MonoBehaviour {

	public AudioClip[] clips;	// Stock que contiene los sonidos.
	public AudioSource source;	// AudioSource para reproducir los sonidos

	private float _volume;
	private float _pitch;
	public float _pitchMin;
	public float _pitchMax;
	public float _volumenMin;
	public float _volumenMax;


	public void AudioPlay()
	{
		// Volume and pitch are applied even when SFX is off; only Play is skipped.
		_volume = Random.Range(_volumenMin, _volumenMax);
		_pitch = Random.Range (_pitchMin, _pitchMax);

		source.volume = _volume;
		source.pitch = _pitch;
		if (GameSettings.SFXOn)
			source.Play();
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.D))
		{
			AudioPlay();
		}
	}
}
