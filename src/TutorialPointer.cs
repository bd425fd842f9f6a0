/*
 * Tutorial arrow that bobs up and to the right from its starting local position and fades in or
 * out through a tween on its alpha.
 */
using UnityEngine;

public class TutorialPointer: MonoBehaviour
{
	public UISprite _Arrow;

	private const float FADE = 0.5f;
	private const float SPEED = 3f;
	private const float X_DELTA = 30;
	private const float Y_DELTA = 100;
	
	private Vector3 _ArrowOriginalPos;
	private Tweener _Tween;
	private Transform arrowTransform;

	void Awake()
	{
		_Tween = new Tweener();
		_ArrowOriginalPos = _Arrow.transform.localPosition;
		arrowTransform = _Arrow.transform;
	}

	public int depth
	{
		set
		{
			_Arrow.depth = value;
		}
	}

	void Update()
	{
		// |sin(t*3)| runs from 0 to 1 about every 1.05 s of real time; at 0.5 the arrow sits 15
		// right and 50 above its start.
		float mod = Mathf.Abs(Mathf.Sin(Time.realtimeSinceStartup * SPEED));
		Vector3 temp = arrowTransform.localPosition;
		
		temp.x = (mod * X_DELTA) + _ArrowOriginalPos.x;
		temp.y = (mod * Y_DELTA) + _ArrowOriginalPos.y;
		
		arrowTransform.localPosition = temp;
		
		// fade in arrow
		_Tween.update(true);
		_Arrow.alpha = _Tween.progression.x;
	}
	
	public void show()
	{
		_Tween.easeFromTo(Vector3.one * _Arrow.alpha, Vector3.one, FADE);
	}
	
	public void hide()
	{
		_Tween.easeFromTo(Vector3.one * _Arrow.alpha, Vector3.zero, FADE);
	}
}
