using UnityEngine;

/// <summary>
/// Interpolations from start to end by a value t of 0 to 1, with the eases the transitions use.
/// </summary>
public static class MathFx
{
	/// <summary>
	/// Straight line; t is not clamped.
	/// </summary>
	public static float Lerp(float start, float end, float t)
	{
		return ((1.0f - t) * start) + (t * end);
	}

	/// <summary>
	/// Eases in and out: slow at both ends.
	/// </summary>
	public static float Hermite(float start, float end, float t)
	{
		return Lerp(start, end, t * t * (3.0f - 2.0f * t));
	}

	/// <summary>
	/// Boing-like ease: overshoots the end and settles back on it. t is clamped to 0..1.
	/// </summary>
	public static float Berp(float start, float end, float t)
	{
		t = Mathf.Clamp(t, 0.0f, 1.0f);
		t = (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * (float)System.Math.Pow(1.0f - t, 2.2f) + t) * (1.0f + (1.2f * (1.0f - t)));
		return start + (end - start) * t;
	}
}
