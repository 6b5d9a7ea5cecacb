using UnityEngine;

// Ease curves for TextureLayer and AnimPlane: progress 0..1 to a factor for Utils.Lerp(start, end, factor)
public static class EaseMotionEffect {
	public const int	Linear = 0;
	public const int	Bilinear = 1;		// a parabola bent by param[0] (0 is Linear)
	public const int	BackAndForth = 2;	// 0 -> 1 -> 0
	public const int	Bounce = 3;			// ease out, bouncing on 1
	public const int	Elastic = 4;		// ease out, springing about 1

	public static float Interpolate(float progress, int type, float[] param) {
		float t = Mathf.Clamp01(progress);
		float p = (param != null && param.Length > 0) ? param[0] : 0;

		if (type == Bilinear) {
			// two linear blends (quadratic Bezier) with the middle control at 0.5 + p/2
			return t + p * t * (1 - t);
		}
		else if (type == BackAndForth) {
			return Mathf.Sin(t * Mathf.PI);
		}
		else if (type == Bounce) {
			if (t < 1 / 2.75f)
				return 7.5625f * t * t;
			if (t < 2 / 2.75f) {
				t -= 1.5f / 2.75f;
				return 7.5625f * t * t + 0.75f;
			}
			if (t < 2.5f / 2.75f) {
				t -= 2.25f / 2.75f;
				return 7.5625f * t * t + 0.9375f;
			}
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}
		else if (type == Elastic) {
			if (t <= 0 || t >= 1)
				return t;
			return Mathf.Pow(2, -10 * t) * Mathf.Sin((t * 10 - 0.75f) * (2 * Mathf.PI / 3)) + 1;
		}
		return t;	// Linear
	}
}
