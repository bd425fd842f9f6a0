using UnityEngine;

/// <summary>
/// Easing curves in Penner's form, as Tweener.TweenDelegate: t is the time elapsed, b the start
/// value, c the change (end - start) and d the duration; each gives b at t = 0 and b + c at t = d.
/// </summary>
public static class Easing
{
	private const float BACK_OVERSHOOT = 1.70158f;

	public static float Linear(float t, float b, float c, float d)
	{
		return c * t / d + b;
	}

	public static float QuadEaseIn(float t, float b, float c, float d)
	{
		t /= d;
		return c * t * t + b;
	}

	public static float QuadEaseOut(float t, float b, float c, float d)
	{
		t /= d;
		return -c * t * (t - 2f) + b;
	}

	public static float CubicEaseOut(float t, float b, float c, float d)
	{
		t = t / d - 1f;
		return c * (t * t * t + 1f) + b;
	}

	public static float QuintEaseIn(float t, float b, float c, float d)
	{
		t /= d;
		return c * t * t * t * t * t + b;
	}

	public static float QuintEaseOut(float t, float b, float c, float d)
	{
		t = t / d - 1f;
		return c * (t * t * t * t * t + 1f) + b;
	}

	public static float CircEaseIn(float t, float b, float c, float d)
	{
		t /= d;
		return -c * (Mathf.Sqrt(Mathf.Max(0f, 1f - t * t)) - 1f) + b;
	}

	public static float CircEaseOut(float t, float b, float c, float d)
	{
		t = t / d - 1f;
		return c * Mathf.Sqrt(Mathf.Max(0f, 1f - t * t)) + b;
	}

	public static float CircEaseInOut(float t, float b, float c, float d)
	{
		t /= d / 2f;
		if (t < 1f)
			return -c / 2f * (Mathf.Sqrt(Mathf.Max(0f, 1f - t * t)) - 1f) + b;
		t -= 2f;
		return c / 2f * (Mathf.Sqrt(Mathf.Max(0f, 1f - t * t)) + 1f) + b;
	}

	/// <summary>Pulls back a little below the start before moving to the end.</summary>
	public static float BackEaseIn(float t, float b, float c, float d)
	{
		t /= d;
		return c * t * t * ((BACK_OVERSHOOT + 1f) * t - BACK_OVERSHOOT) + b;
	}

	/// <summary>Overshoots the end a little and settles back.</summary>
	public static float BackEaseOut(float t, float b, float c, float d)
	{
		t = t / d - 1f;
		return c * (t * t * ((BACK_OVERSHOOT + 1f) * t + BACK_OVERSHOOT) + 1f) + b;
	}

	/// <summary>Falls onto the end and bounces three times with shrinking height.</summary>
	public static float BounceEaseOut(float t, float b, float c, float d)
	{
		t /= d;
		if (t < 1f / 2.75f)
			return c * (7.5625f * t * t) + b;
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return c * (7.5625f * t * t + 0.75f) + b;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return c * (7.5625f * t * t + 0.9375f) + b;
		}
		t -= 2.625f / 2.75f;
		return c * (7.5625f * t * t + 0.984375f) + b;
	}

	/// <summary>BounceEaseOut played backwards: the bounces come first.</summary>
	public static float BounceEaseIn(float t, float b, float c, float d)
	{
		return c - BounceEaseOut(d - t, 0f, c, d) + b;
	}

	/// <summary>Overshoots the end and wobbles around it like a spring (period 0.3 d).</summary>
	public static float ElasticEaseOut(float t, float b, float c, float d)
	{
		if (t <= 0f)
			return b;
		t /= d;
		if (t >= 1f)
			return b + c;
		float p = d * 0.3f;
		float s = p / 4f;
		return c * Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * d - s) * (2f * Mathf.PI) / p) + c + b;
	}
}
