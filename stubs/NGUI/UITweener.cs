// Stand-in for NGUI's UITweener (NGUI not available here).
using UnityEngine;

/// <summary>
/// Base of the tweens: each Update moves the factor by deltaTime / duration, once, looping or
/// ping-ponging; a single run disables the tween at its end.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Style style = Style.Once;
	public float duration = 1f;

	[System.NonSerialized] float _Factor;
	[System.NonSerialized] float _Direction = 1f;

	protected void Update()
	{
		_Factor += ((duration > 0f) ? Time.deltaTime / duration : 1f) * _Direction;

		if (style == Style.Loop)
		{
			if (_Factor > 1f) _Factor -= Mathf.Floor(_Factor);
		}
		else if (style == Style.PingPong)
		{
			if (_Factor > 1f)
			{
				_Factor = 1f - (_Factor - Mathf.Floor(_Factor));
				_Direction = -1f;
			}
			else if (_Factor < 0f)
			{
				_Factor = -_Factor;
				_Factor -= Mathf.Floor(_Factor);
				_Direction = 1f;
			}
		}

		if (style == Style.Once && (_Factor > 1f || _Factor < 0f))
		{
			_Factor = Mathf.Clamp01(_Factor);
			OnUpdate(_Factor);
			enabled = false;
		}
		else
		{
			OnUpdate(_Factor);
		}
	}

	protected abstract void OnUpdate(float factor);
}
