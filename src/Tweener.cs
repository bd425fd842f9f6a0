using UnityEngine;

/// <summary>
/// A frame-driven tween of a Vector3: easeFromTo starts it, and the owner calls update once per frame
/// (from its own Update) and reads progression. Each component is eased on its own with the same
/// easing. When the duration is reached, progression is exactly the end value, progressPct 1,
/// animating false, and the callback (if any) is invoked once; the callback may start a new tween on
/// the same Tweener.
/// </summary>
public class Tweener
{
	/// <summary>An easing in Penner's form (see Easing): elapsed time, start, change, duration.</summary>
	public delegate float TweenDelegate(float t, float b, float c, float d);

	public delegate void CallBackDelegate();

	/// <summary>True from easeFromTo until the update that reaches the end.</summary>
	public bool animating;

	/// <summary>The current value: the start value right after easeFromTo, the end value once done.</summary>
	public Vector3 progression;

	/// <summary>The linear share of the duration elapsed, 0 to 1 (not eased).</summary>
	public float progressPct;

	/// <summary>The start value of the current tween.</summary>
	public Vector3 from;

	/// <summary>A flag that owners may keep on the tween (whether its sound was played); the tween does not use it.</summary>
	public bool sfxSent;

	private Vector3 _To;
	private float _Duration;
	private float _Elapsed;
	private TweenDelegate _Easing;
	private CallBackDelegate _Callback;

	/// <summary>Starts (or restarts) a tween; a null easing is linear.</summary>
	public void easeFromTo(Vector3 from, Vector3 to, float duration = 1f, TweenDelegate easing = null, CallBackDelegate callback = null)
	{
		this.from = from;
		_To = to;
		_Duration = duration;
		_Easing = easing ?? Easing.Linear;
		_Callback = callback;
		_Elapsed = 0f;
		progressPct = 0f;
		progression = from;
		animating = true;
	}

	/// <summary>
	/// Advances the tween by the frame's time: with true (as most owners pass) the time unaffected by
	/// Time.timeScale, otherwise the scaled frame time. The game never changes timeScale outside a
	/// recording tool, so both give the same result in play. Does nothing when not animating.
	/// </summary>
	public void update(bool unscaledTime = false)
	{
		if (!animating)
			return;

		_Elapsed += unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
		if (_Elapsed >= _Duration)
		{
			progression = _To;
			progressPct = 1f;
			animating = false;
			CallBackDelegate callback = _Callback;
			_Callback = null;
			if (callback != null)
				callback();
			return;
		}

		progressPct = _Elapsed / _Duration;
		progression = new Vector3(
			_Easing(_Elapsed, from.x, _To.x - from.x, _Duration),
			_Easing(_Elapsed, from.y, _To.y - from.y, _Duration),
			_Easing(_Elapsed, from.z, _To.z - from.z, _Duration));
	}
}
