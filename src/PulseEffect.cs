/*
 * Makes its object pulse by setting its x and y scale each frame to ScreenSizer.smallWidthScale
 * plus a sine wave of amplitude 0.05, running on real time.
 */
using UnityEngine;

public class PulseEffect : MonoBehaviour 
{
	const float PRC_SCALE_AMOUNT_X = 0.05f;
	const float PRC_SCALE_AMOUNT_Y = 0.1f;
	const float SPEED = 3;
	
	float _TimeOffset;
	Vector3 _TempScale;
	
	void Awake()
	{
		_TempScale = transform.localScale;
	}
	
	void Update()
	{
		float cos = Mathf.Sin((Time.realtimeSinceStartup - _TimeOffset) * SPEED);
		
		_TempScale.y = _TempScale.x = 1f * ScreenSizer.smallWidthScale + cos * PRC_SCALE_AMOUNT_X;
		transform.localScale = _TempScale;
	}
	
	void OnEnable()
	{
		transform.localScale = Vector3.one;
		// Restarting the phase here means each enable starts the wave at its base scale, since the
		// sine of zero is zero.
		_TimeOffset = Time.realtimeSinceStartup;
	}
	
}
