using UnityEngine;

/// <summary>
/// Colour helpers for BGColor: h, s and l all run from 0 to 1 and alpha is carried over unchanged.
/// </summary>
public static class Utils {

	public static BGColor FromColor(Color c) {
		float max = Mathf.Max(c.r, Mathf.Max(c.g, c.b));
		float min = Mathf.Min(c.r, Mathf.Min(c.g, c.b));
		float l = (max + min) / 2f;
		float h = 0f, s = 0f;
		float d = max - min;

		// Greys (max == min) have no hue and no saturation.
		if (d > 0f) {
			s = l > 0.5f ? d / (2f - max - min) : d / (max + min);
			if (max == c.r) {
				h = (c.g - c.b) / d + (c.g < c.b ? 6f : 0f);
			} else if (max == c.g) {
				h = (c.b - c.r) / d + 2f;
			} else {
				h = (c.r - c.g) / d + 4f;
			}
			h /= 6f;
		}

		return new BGColor(h, s, l, c.a);
	}

	public static Color ToColor(BGColor hsl) {
		if (hsl.s == 0f) {
			return new Color(hsl.l, hsl.l, hsl.l, hsl.a);
		}

		float q = hsl.l < 0.5f ? hsl.l * (1f + hsl.s) : hsl.l + hsl.s - hsl.l * hsl.s;
		float p = 2f * hsl.l - q;

		return new Color(HueToRGB(p, q, hsl.h + 1f / 3f),
		                 HueToRGB(p, q, hsl.h),
		                 HueToRGB(p, q, hsl.h - 1f / 3f),
		                 hsl.a);
	}

	static float HueToRGB(float p, float q, float t) {
		if (t < 0f) t += 1f;
		if (t > 1f) t -= 1f;
		if (t < 1f / 6f) return p + (q - p) * 6f * t;
		if (t < 1f / 2f) return q;
		if (t < 2f / 3f) return p + (q - p) * (2f / 3f - t) * 6f;
		return p;
	}
}
