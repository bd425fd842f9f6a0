/*
 * Shows a pointer made of an icon, a bracket and an arrow at a given UI position. Update keeps the
 * arrow bobbing, and setup mirrors the pointer once it is past fixed thresholds on either axis.
 */
using UnityEngine;

public class ConsumablePointer : MonoBehaviour
{
	private const float SPEED = 3f;
	private const float X_DELTA = 30f;
	private const float Y_DELTA = 100f;

	public UISprite _Arrow;
	public UISprite _Bracet;
	public UISprite _Icon;

	private Vector3 _ArrowOriginalPos;
	private Vector3 _TempVector;

	private Vector2 _Pos;
	private bool _Set;

	void Awake()
	{
		_ArrowOriginalPos = _Arrow.transform.localPosition;
		_TempVector = Vector3.zero;
	}

	void Update()
	{
		// Taking |sin| keeps the coefficient in 0..1, with a period of π/3 s (about 1.05 s), so
		// the arrow swings between its start and a point 30 right and 100 up. Using real time
		// keeps it moving while timeScale is 0.
		float coef = Mathf.Abs(Mathf.Sin(Time.realtimeSinceStartup * SPEED));
		_TempVector.x = coef * X_DELTA + _ArrowOriginalPos.x;
		_TempVector.y = coef * Y_DELTA + _ArrowOriginalPos.y;
		_Arrow.transform.localPosition = _TempVector;
	}

	public void setup(Vector2 pos, Vector3 scl, bool active, string icon, bool forceVisible, bool arrowVisible)
	{
	    transform.localPosition = pos;
        // A true forceVisible activates the pointer; false leaves its current active state alone.
        if (forceVisible) gameObject.SetActive(true);
		_Icon.spriteName = icon;
		_Arrow.gameObject.SetActive(arrowVisible);

		Vector3 mirrorScl = scl;
		Vector3 mirrorSclIcon = Vector3.one;

		// Past x 80 or y 73 the scale turns negative on that axis, and the icon gets unit scale
		// with the same sign. For example, pos (100, 50) with scl (2, 2, 1) gives (−2, 2, 1) and
		// an icon scale of (−1, 1, 1).
		if (pos.x >= 80f)
		{
			mirrorScl.x = -Mathf.Abs(mirrorScl.x);
			mirrorSclIcon.x = -Mathf.Abs(mirrorSclIcon.x);
        }
		else
		{
			mirrorScl.x = Mathf.Abs(mirrorScl.x);
			mirrorSclIcon.x = Mathf.Abs(mirrorSclIcon.x);
        }
		if (pos.y >= 73f)
		{
			mirrorScl.y = -Mathf.Abs(mirrorScl.y);
			mirrorSclIcon.y = -Mathf.Abs(mirrorSclIcon.y);
        }
		else
		{
			mirrorScl.y = Mathf.Abs(mirrorScl.y);
			mirrorSclIcon.y = Mathf.Abs(mirrorSclIcon.y);
        }

        transform.localScale = mirrorScl;
        _Icon.transform.localScale = mirrorSclIcon;
	}

	public void hide()
	{
		gameObject.SetActive(false);
	}
}
