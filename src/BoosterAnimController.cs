/*
 * Ducks music to 0.3 on start, plays SoundPath when it is set, and restores music before returning
 * itself to the power-up pool under elemType.
 */
using UnityEngine;

public class BoosterAnimController : MonoBehaviour 
{
	public string SoundPath;
	public PowerUpsPool.PowerUpPoolElem elemType;

	private void Start(){
		AudioManager.VolumeMusicTuner(0.3f);
	}
	
	public void playBang()
	{
		if ( SoundPath != string.Empty)
		{
			AudioManager.PlayPowerupSound( SoundPath ); 
		}
	}
	
	public void destroyMe()
	{
		AudioManager.VolumeMusicTunerReset ();
		PowerUpsPool.Instance.ReturnToPool( elemType );
	}
}
