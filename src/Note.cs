using UnityEngine;

/// <summary>
/// One slot of the music sheet: a diamond (rombo) while empty, the note (nota) with its stroke and
/// glow sprites once lit, and sparkles (brillos) while it dances. MusicSheet sets the animator's
/// speed from the chain length before calling Animar, so early notes stay still; the
/// animator's default state is the dance.
/// </summary>
public class Note : MonoBehaviour
{
	public GameObject brillos;
	public GameObject nota;
	public GameObject rombo;
	public UISprite notasprite;
	public UISprite strokesprite;
	public UISprite glowsprite;
	public Animator anim;

	/// <summary>
	/// Dances a lit note with sparkles; an empty slot only has its animator started.
	/// </summary>
	public void Animar()
	{
		anim.enabled = true;
		if (nota.activeSelf)
		{
			brillos.SetActive(true);
		}
	}

	public void Stop()
	{
		anim.enabled = false;
		brillos.SetActive(false);
	}
}
