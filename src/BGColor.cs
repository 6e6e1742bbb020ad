/*
 * Hue, saturation, lightness and alpha color value that converts to and from Unity Color through
 * Utils, either implicitly or by constructor.
 */
using UnityEngine;

[System.Serializable]
public struct BGColor {
	public float h, s, l, a;

	public BGColor(float h, float s, float l, float a = 1) {
		this.h = h;
		this.s = s;
		this.l = l;
		this.a = a;
	}

	public BGColor(Color c) {
		BGColor b = Utils.FromColor(c);
		h = b.h;
		s = b.s;
		l = b.l;
		a = b.a;
	}

	public static implicit operator BGColor(Color src) {
		return Utils.FromColor(src);
	}
	
	public static implicit operator Color(BGColor src) {
		return Utils.ToColor(src);
	}
}
