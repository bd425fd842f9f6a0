using UnityEngine;

public class WandScript : MonoBehaviour
{
    public ParticleSystem _Particles;

    void Start()
	{
		// Moves only the particle object onto the top interface layer, so the wand effect draws
		// over NGUI panels.
		_Particles.gameObject.layer = LayerMask.NameToLayer("NGUITopAll");
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
