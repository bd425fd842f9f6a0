using UnityEngine;

/// <summary>
/// The floating score of a finished chain: it appears at the chain's last tile in the chain's
/// colour, rises and fades. speed below 1 slows it down (the grand finale plays at half speed).
/// </summary>
public class InGameScore : MonoBehaviour
{
	private const float SHOW_TIME = 1.2f;
	private const float RISE = 120f;

	public UILabel _Label;

	private Tweener _Tween;

	public void Show(int score, Vector3 pos, float speed, Color col)
	{
		gameObject.SetActive(true);
		transform.position = pos;
		Vector3 start = transform.localPosition;
		start.z = 0f;

		_Label.text = score.ToString();
		_Label.color = col;
		_Label.alpha = 1f;

		_Tween = new Tweener();
		_Tween.easeFromTo(start, start + Vector3.up * RISE, SHOW_TIME / Mathf.Max(speed, 0.01f), Easing.QuadEaseOut);
	}

	public void Reset()
	{
		_Tween = null;
		gameObject.SetActive(false);
	}

	private void Update()
	{
		if (_Tween == null)
		{
			return;
		}

		_Tween.update(true);
		transform.localPosition = _Tween.progression;
		// Fully shown for the first half, then fading out.
		_Label.alpha = Mathf.Clamp01(2f - 2f * _Tween.progressPct);

		if (!_Tween.animating)
		{
			Reset();
		}
	}
}
