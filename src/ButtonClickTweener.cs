/*
 * Gives a button a squash-and-return bounce on click: the pulse effect is switched off, scale
 * eases to END_SCALE, then back to one, and the pulse is switched back on.
 */
using UnityEngine;

public class ButtonClickTweener: MonoBehaviour
{
	private const float DURATION = 0.1f;
	private static readonly Vector3 END_SCALE = new Vector3(1.1f, 0.9f, 1.0f);
	
	private Tweener _Tween;
	private PulseEffect _Pulse;

	void Awake()
	{
		_Tween = new Tweener();
		_Pulse = GetComponent<PulseEffect>();
	}

	void OnClick()
	{
		if( _Pulse != null )
		{
			_Pulse.enabled = false;
		}
		
		if( _Tween != null )
		{
			_Tween.easeFromTo( transform.localScale, END_SCALE, DURATION, Easing.BounceEaseOut, doneDown);
		}
	}
	
	void doneDown()
	{
		_Tween.easeFromTo( transform.localScale, Vector3.one, DURATION, Easing.BounceEaseIn, doneUp);
	}
	
	void doneUp()
	{
		if( _Pulse != null )
		{
			_Pulse.enabled = true;
		}
	}

	void Update()
	{
		// Each frame while the tween is animating, its current value is copied into localScale.
		if( _Tween != null && _Tween.animating )
		{
			_Tween.update(true);
			transform.localScale = _Tween.progression;
		}
	}
}
