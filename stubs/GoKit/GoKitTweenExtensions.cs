// Working replacement for GoKit's extension methods: one-line tweens on a Transform (position, scale, rotation, shake)
// and on a material's colour; each starts at once through Go.
using UnityEngine;

public static class GoKitTweenExtensions
{
	public static GoTween positionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().position(endValue, isRelative));
	}

	public static GoTween localPositionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().localPosition(endValue, isRelative));
	}

	public static GoTween localPositionFrom(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.from(self, duration, new GoTweenConfig().localPosition(endValue, isRelative));
	}

	public static GoTween scaleTo(this Transform self, float duration, float endValue, bool isRelative = false)
	{
		return scaleTo(self, duration, new Vector3(endValue, endValue, endValue), isRelative);
	}

	public static GoTween scaleTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().scale(endValue, isRelative));
	}

	public static GoTween localRotationTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().addTweenProperty(new RotationTweenProperty(endValue, isRelative, true)));
	}

	public static GoTween eulerAnglesTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().addTweenProperty(new EulerAnglesTweenProperty(endValue, isRelative)));
	}

	public static GoTween localEulerAnglesTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().localEulerAngles(endValue, isRelative));
	}

	public static GoTween shake(this Transform self, float duration, Vector3 shakeMagnitude, GoShakeType shakeType = GoShakeType.Position, int frameMod = 1, bool useLocalProperties = false)
	{
		return Go.to(self, duration, new GoTweenConfig().addTweenProperty(new ShakeTweenProperty(shakeMagnitude, shakeType, frameMod, useLocalProperties)));
	}

	// On a Material (or anything with GetColor/SetColor): tweens the shader colour named.
	public static GoTween colorTo(this Object self, float duration, Color endValue, string colorName = "_Color", bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().addTweenProperty(new ColorTweenProperty(colorName, endValue, isRelative)));
	}

	public static GoTween colorFrom(this Object self, float duration, Color endValue, string colorName = "_Color", bool isRelative = false)
	{
		return Go.from(self, duration, new GoTweenConfig().addTweenProperty(new ColorTweenProperty(colorName, endValue, isRelative)));
	}
}
