// Working replacement for GoKit's easing: the GoEaseType curves, written as (time, begin, change, duration) functions.
using System;

public enum GoEaseType
{
	Linear,
	SineIn, SineOut, SineInOut,
	QuadIn, QuadOut, QuadInOut,
	CubicIn, CubicOut, CubicInOut,
	QuartIn, QuartOut, QuartInOut,
	QuintIn, QuintOut, QuintInOut,
	ExpoIn, ExpoOut, ExpoInOut,
	CircIn, CircOut, CircInOut,
	ElasticIn, ElasticOut, ElasticInOut,
	BackIn, BackOut, BackInOut,
	BounceIn, BounceOut, BounceInOut
}

internal static class GoEasing
{
	// Each curve maps 0..1 to 0..1 (overshooting in between for Back and Elastic); In/Out/InOut share one "In" shape.
	static Func<float, float> InShape(GoEaseType type)
	{
		switch ((int)type == 0 ? GoEaseType.Linear : (GoEaseType)(((int)type - 1) / 3 * 3 + 1))
		{
			case GoEaseType.SineIn: return x => 1f - (float)Math.Cos(x * Math.PI / 2);
			case GoEaseType.QuadIn: return x => x * x;
			case GoEaseType.CubicIn: return x => x * x * x;
			case GoEaseType.QuartIn: return x => x * x * x * x;
			case GoEaseType.QuintIn: return x => x * x * x * x * x;
			case GoEaseType.ExpoIn: return x => (float)Math.Pow(2, 10 * (x - 1));
			case GoEaseType.CircIn: return x => 1f - (float)Math.Sqrt(Math.Max(0f, 1f - x * x));
			case GoEaseType.ElasticIn:
				return x => { const float p = 0.3f, s = p / 4f; float y = x - 1f; return -(float)(Math.Pow(2, 10 * y) * Math.Sin((y - s) * 2 * Math.PI / p)); };
			case GoEaseType.BackIn: return x => { const float s = 1.70158f; return x * x * ((s + 1f) * x - s); };
			case GoEaseType.BounceIn: return x => 1f - BounceOut(1f - x);
			default: return x => x;
		}
	}

	static float BounceOut(float x)
	{
		if (x < 1f / 2.75f) return 7.5625f * x * x;
		if (x < 2f / 2.75f) { x -= 1.5f / 2.75f; return 7.5625f * x * x + 0.75f; }
		if (x < 2.5f / 2.75f) { x -= 2.25f / 2.75f; return 7.5625f * x * x + 0.9375f; }
		x -= 2.625f / 2.75f; return 7.5625f * x * x + 0.984375f;
	}

	static Func<float, float> Shape(GoEaseType type)
	{
		var f = InShape(type);
		if (type == GoEaseType.Linear) return f;
		switch (((int)type - 1) % 3)
		{
			case 0: return f;
			case 1: return x => 1f - f(1f - x);
			default: return x => x < 0.5f ? f(2f * x) / 2f : 1f - f(2f - 2f * x) / 2f;
		}
	}

	internal static Func<float, float, float, float, float> Function(GoEaseType type)
	{
		var shape = Shape(type);
		return (t, b, c, d) =>
		{
			float x = d <= 0f ? 1f : t / d;
			if (x <= 0f) return b;
			if (x >= 1f) return b + c;
			return b + c * shape(x);
		};
	}
}
