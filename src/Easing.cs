using UnityEngine;

namespace Azure.Tween.Function
{
	/// <summary>
	/// Easing functions for code-driven tweens, the counterpart of the AnimationCurve the Azure
	/// tweeners evaluate. Each takes the linear progress t (0 at the start, 1 at the end; clamped)
	/// and returns the eased progress, 0 at t = 0 and 1 at t = 1.
	/// </summary>
	public static class Easing
	{
		/// <summary>
		/// Fast start, slow landing: 1 - (1 - t)^2. For example t = 0.5 gives 0.75.
		/// </summary>
		public static float QuadOut(float t)
		{
			t = Mathf.Clamp01(t);
			return 1f - (1f - t) * (1f - t);
		}

		/// <summary>
		/// Slow start and slow end, symmetric around t = 0.5: 2t^2 up to the middle, then the
		/// mirrored curve. For example t = 0.25 gives 0.125 and t = 0.75 gives 0.875.
		/// </summary>
		public static float QuadInOut(float t)
		{
			t = Mathf.Clamp01(t);
			if (t < 0.5f)
				return 2f * t * t;
			return 1f - 2f * (1f - t) * (1f - t);
		}
	}
}
