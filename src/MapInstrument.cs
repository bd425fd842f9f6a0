using UnityEngine;

[RequireComponent(typeof(UIDragCamera))]
[RequireComponent(typeof(UISprite))]
[RequireComponent(typeof(InteractiveObject))]
[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(BoxCollider))]
public class MapInstrument : MonoBehaviour {
	public AudioClip[] clips;	// Stock que contiene los sonidos.

	//the components we need
	#region PRECAHED COMPONENTS
	private AudioSource audiosource;
	private InteractiveObject _InteractiveObject;
	#endregion

	void Awake(){
		//cachedcomponents
		_InteractiveObject=GetComponent<InteractiveObject>();
		audiosource=GetComponent<AudioSource>();
		// Sonar plays only on a real click event, because a null baseEvent skips playback.
		_InteractiveObject.addEventListener("OnClick", Sonar);
	}

	public void Sonar(IBaseEvent baseEvent=null){
		if (GameSettings.SFXOn && baseEvent!=null) {//checks to see if the sound and sfx options true
			//we play a sound clip instead of what the animal has
			audiosource.clip = clips [Random.Range (0, clips.Length)];
			audiosource.Play ();
		}	
	}
}
