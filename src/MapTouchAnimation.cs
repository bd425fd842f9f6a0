/*
 * Triggers a random Animator reaction and a map sound when touched, at most once per seven-second
 * cooldown.
 */
using UnityEngine;

public class MapTouchAnimation : MonoBehaviour
{
	const float COOLDOWN = 7.0f;

	float	_Timer;
	
	protected Animator	_Anim;
	int _StateIntPointer;
	int _Current;

	public AudioManager.MAP_MONSTER_SOUND_ID _Id;
	void Awake()
	{
		bool joder = true;
		if(joder)
		{
			_Anim			= gameObject.GetComponent<Animator>();
			// The Animator integer parameter is named after the GameObject.
			_StateIntPointer= Animator.StringToHash(name);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	void Update()
	{
		if ( _Timer > 0.0f )
			_Timer -= Time.deltaTime;
	}

	void LateUpdate()
	{
		if ( _Current > 0 )
		{
			_Current = 0;
			_Anim.SetInteger(_StateIntPointer, _Current);
		}
	}

	public	void	touched()
	{
		if ( _Timer <= 0 )
		{
			// Random.Range with ints excludes the top, so values run 1 to 99; LateUpdate resets it
			// to 0 after one frame.
			_Current = Random.Range(1,100);
			_Anim.SetInteger(_StateIntPointer, _Current);
			_Timer = COOLDOWN;

			AudioManager.PlayMapObjectSFX((int)_Id);

		}
	}
}
