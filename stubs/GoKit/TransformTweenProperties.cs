// Working replacement for GoKit's Transform tween properties: position (world or local), scale, rotation/euler angles,
// shake and movement along a GoSpline path.
using System;
using UnityEngine;

[Flags]
public enum GoShakeType { Position = 1, Scale = 2, Eulers = 4 }

public enum GoLookAtType { None, NextPathNode, TargetTransform }

// Shared by the Vector3 properties of a Transform: start/end from the current value, relative and "from" tweens.
public abstract class AbstractVector3TransformProperty : AbstractTweenProperty
{
	protected Transform _target;
	protected readonly Vector3 _originalEndValue;
	protected Vector3 _startValue, _diffValue;

	protected AbstractVector3TransformProperty(Vector3 endValue, bool isRelative) : base(isRelative) { _originalEndValue = endValue; }

	protected abstract Vector3 current { get; set; }

	public override bool validateTarget(object target)
	{
		_target = target as Transform;
		return _target != null;
	}

	public override void prepareForUse()
	{
		Vector3 now = current, end = _isRelative ? now + _originalEndValue : _originalEndValue;
		_startValue = _ownerTween.isFrom ? end : now;
		_diffValue = (_ownerTween.isFrom ? now : end) - _startValue;
	}

	public override void tick(float totalElapsedTime) { current = _startValue + _diffValue * easedTime(totalElapsedTime); }
}

public class PositionTweenProperty : AbstractVector3TransformProperty
{
	readonly bool _useLocalPosition;

	public PositionTweenProperty(Vector3 endValue, bool relative = false, bool useLocalPosition = false) : base(endValue, relative)
	{
		_useLocalPosition = useLocalPosition;
	}

	// constantSpeed: the move ignores the tween's easing and runs linearly.
	public PositionTweenProperty(Vector3 endValue, bool relative, bool constantSpeed, bool useLocalPosition = false) : this(endValue, relative, useLocalPosition)
	{
		if (constantSpeed) setEaseType(GoEaseType.Linear);
	}

	protected override Vector3 current
	{
		get { return _useLocalPosition ? _target.localPosition : _target.position; }
		set { if (_useLocalPosition) _target.localPosition = value; else _target.position = value; }
	}
}

public class ScaleTweenProperty : AbstractVector3TransformProperty
{
	public ScaleTweenProperty(Vector3 endValue, bool isRelative = false) : base(endValue, isRelative) { }

	protected override Vector3 current
	{
		get { return _target.localScale; }
		set { _target.localScale = value; }
	}
}

// Tweens the euler angles as a vector, so a relative 360 on z turns a full circle.
public class EulerAnglesTweenProperty : AbstractVector3TransformProperty
{
	readonly bool _useLocal;

	public EulerAnglesTweenProperty(Vector3 endValue, bool isRelative = false, bool useLocalEulers = false) : base(endValue, isRelative)
	{
		_useLocal = useLocalEulers;
	}

	protected override Vector3 current
	{
		get { return _useLocal ? _target.localEulerAngles : _target.eulerAngles; }
		set { if (_useLocal) _target.localEulerAngles = value; else _target.eulerAngles = value; }
	}
}

public class RotationTweenProperty : EulerAnglesTweenProperty
{
	public RotationTweenProperty(Vector3 endValue, bool isRelative = false, bool useLocalRotation = false) : base(endValue, isRelative, useLocalRotation) { }
}

// Shakes by a random offset within the magnitude, fading out over the tween, every frameMod-th tick; restores at the end.
public class ShakeTweenProperty : AbstractTweenProperty
{
	readonly Vector3 _shakeMagnitude;
	readonly GoShakeType _shakeType;
	readonly int _frameMod;
	readonly bool _useLocal;
	Transform _target;
	Vector3 _position, _scale, _eulers;
	int _ticks;

	public ShakeTweenProperty(Vector3 shakeMagnitude, GoShakeType shakeType, int frameMod = 1, bool useLocalProperties = false) : base(false)
	{
		_shakeMagnitude = shakeMagnitude;
		_shakeType = shakeType;
		_frameMod = Math.Max(1, frameMod);
		_useLocal = useLocalProperties;
	}

	public override bool validateTarget(object target)
	{
		_target = target as Transform;
		return _target != null;
	}

	public override void prepareForUse()
	{
		_position = _useLocal ? _target.localPosition : _target.position;
		_scale = _target.localScale;
		_eulers = _useLocal ? _target.localEulerAngles : _target.eulerAngles;
		_ticks = 0;
	}

	public override void tick(float totalElapsedTime)
	{
		bool done = totalElapsedTime >= _ownerTween.duration;
		if (!done && _ticks++ % _frameMod != 0) return;
		float strength = done ? 0f : 1f - easedTime(totalElapsedTime);
		if ((_shakeType & GoShakeType.Position) != 0)
		{
			var p = _position + randomOffset(strength);
			if (_useLocal) _target.localPosition = p; else _target.position = p;
		}
		if ((_shakeType & GoShakeType.Scale) != 0) _target.localScale = _scale + randomOffset(strength);
		if ((_shakeType & GoShakeType.Eulers) != 0)
		{
			var e = _eulers + randomOffset(strength);
			if (_useLocal) _target.localEulerAngles = e; else _target.eulerAngles = e;
		}
	}

	Vector3 randomOffset(float strength)
	{
		if (strength <= 0f) return Vector3.zero;
		return new Vector3(UnityEngine.Random.Range(-1f, 1f) * _shakeMagnitude.x, UnityEngine.Random.Range(-1f, 1f) * _shakeMagnitude.y,
			UnityEngine.Random.Range(-1f, 1f) * _shakeMagnitude.z) * strength;
	}
}

// Moves along a GoSpline (offset to start where the target is when relative); a "from" tween runs the path backwards.
public class PositionPathTweenProperty : AbstractTweenProperty
{
	readonly GoSpline _path;
	readonly bool _useLocalPosition;
	readonly GoLookAtType _lookAtType;
	readonly Transform _lookTarget;
	Transform _target;
	Vector3 _offset;

	public PositionPathTweenProperty(GoSpline path, bool isRelative = false, bool useLocalPosition = false, GoLookAtType lookAtType = GoLookAtType.None, Transform lookTarget = null) : base(isRelative)
	{
		_path = path;
		_useLocalPosition = useLocalPosition;
		_lookAtType = lookAtType;
		_lookTarget = lookTarget;
	}

	public override bool validateTarget(object target)
	{
		_target = target as Transform;
		return _target != null && _path != null;
	}

	public override void prepareForUse()
	{
		_path.buildPath();
		var now = _useLocalPosition ? _target.localPosition : _target.position;
		_offset = _isRelative ? now - _path.getPointOnPath(_ownerTween.isFrom ? 1f : 0f) : Vector3.zero;
	}

	public override void tick(float totalElapsedTime)
	{
		float t = easedTime(totalElapsedTime);
		if (_ownerTween.isFrom) t = 1f - t;
		var p = _path.getPointOnPath(t) + _offset;
		if (_useLocalPosition) _target.localPosition = p; else _target.position = p;
		if (_lookAtType == GoLookAtType.TargetTransform && _lookTarget != null) _target.LookAt(_lookTarget);
		else if (_lookAtType == GoLookAtType.NextPathNode)
		{
			var ahead = _path.getPointOnPath(Mathf.Clamp01(t + (_ownerTween.isFrom ? -0.01f : 0.01f))) + _offset;
			if (_useLocalPosition && _target.parent != null) ahead = _target.parent.TransformPoint(ahead);
			_target.LookAt(ahead);
		}
	}
}
