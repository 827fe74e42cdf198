// Working replacement for GoKit's tween properties on named members: AbstractTweenProperty (the base the project's own
// LongTweenProperty extends), GoTweenUtils (getters/setters found by reflection) and the float, int, Vector2 and colour properties.
using System;
using System.Reflection;
using UnityEngine;

public interface IGenericProperty
{
	string propertyName { get; }
}

public abstract class AbstractTweenProperty
{
	protected bool _isRelative;
	protected GoTween _ownerTween;
	protected Func<float, float, float, float, float> _easeFunction;
	bool hasOwnEase;

	protected AbstractTweenProperty() : this(false) { }
	protected AbstractTweenProperty(bool isRelative) { _isRelative = isRelative; }

	public void setEaseType(GoEaseType easeType)
	{
		_easeFunction = GoEasing.Function(easeType);
		hasOwnEase = true;
	}

	public virtual bool validateTarget(object target) { return true; }
	public abstract void prepareForUse();
	public abstract void tick(float totalElapsedTime);

	// Each tween gets its own copy, so one config can build several tweens.
	internal AbstractTweenProperty copyFor(GoTween owner)
	{
		var copy = (AbstractTweenProperty)MemberwiseClone();
		copy._ownerTween = owner;
		copy.ownerEaseChanged();
		return copy;
	}

	internal void ownerEaseChanged()
	{
		if (!hasOwnEase) _easeFunction = GoEasing.Function(_ownerTween.easeType);
	}

	protected float easedTime(float totalElapsedTime)
	{
		return _easeFunction(totalElapsedTime, 0f, 1f, _ownerTween.duration);
	}
}

public static class GoTweenUtils
{
	// T is Action<V>: a setter for the field or property named on the target (numbers convert), or null.
	public static T setterForProperty<T>(object target, string propertyName) where T : class
	{
		var member = findMember(target, propertyName, true);
		if (member == null) return null;
		var valueType = typeof(T).GetMethod("Invoke").GetParameters()[0].ParameterType;
		return (T)typeof(GoTweenUtils).GetMethod(nameof(makeSetter), BindingFlags.NonPublic | BindingFlags.Static)
			.MakeGenericMethod(valueType).Invoke(null, new object[] { target, member });
	}

	// T is Func<V>: a getter for the field or property named on the target (numbers convert), or null.
	public static T getterForProperty<T>(object target, string propertyName) where T : class
	{
		var member = findMember(target, propertyName, false);
		if (member == null) return null;
		var valueType = typeof(T).GetMethod("Invoke").ReturnType;
		return (T)typeof(GoTweenUtils).GetMethod(nameof(makeGetter), BindingFlags.NonPublic | BindingFlags.Static)
			.MakeGenericMethod(valueType).Invoke(null, new object[] { target, member });
	}

	/// <summary>
	/// GoKit itself binds only to a public property, building the delegate straight from its
	/// accessor; this lookup also takes fields and non-public members, and the setters and getters
	/// made from it convert between number types.
	/// </summary>
	static MemberInfo findMember(object target, string name, bool write)
	{
		if (target == null || string.IsNullOrEmpty(name)) return null;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (var t = target.GetType(); t != null; t = t.BaseType)
		{
			var p = t.GetProperty(name, flags);
			if (p != null && p.GetIndexParameters().Length == 0 && (write ? p.GetSetMethod(true) : p.GetGetMethod(true)) != null) return p;
			var f = t.GetField(name, flags);
			if (f != null && !(write && (f.IsInitOnly || f.IsLiteral))) return f;
		}
		return null;
	}

	static Type memberType(MemberInfo m) { return m is PropertyInfo p ? p.PropertyType : ((FieldInfo)m).FieldType; }

	static bool isNumber(Type t)
	{
		switch (Type.GetTypeCode(t))
		{
			case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16: case TypeCode.Int32: case TypeCode.UInt32:
			case TypeCode.Int64: case TypeCode.UInt64: case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal: return !t.IsEnum;
			default: return false;
		}
	}

	static Func<object, object> converter(Type from, Type to)
	{
		if (to.IsAssignableFrom(from)) return v => v;
		if (isNumber(from) && isNumber(to)) return v => Convert.ChangeType(v, to);
		return null;
	}

	static Action<V> makeSetter<V>(object target, MemberInfo member)
	{
		var convert = converter(typeof(V), memberType(member));
		if (convert == null) return null;
		if (member is PropertyInfo p) return v => p.SetValue(target, convert(v));
		var f = (FieldInfo)member;
		return v => f.SetValue(target, convert(v));
	}

	static Func<V> makeGetter<V>(object target, MemberInfo member)
	{
		var convert = converter(memberType(member), typeof(V));
		if (convert == null) return null;
		if (member is PropertyInfo p) return () => (V)convert(p.GetValue(target));
		var f = (FieldInfo)member;
		return () => (V)convert(f.GetValue(target));
	}
}

public class FloatTweenProperty : AbstractTweenProperty, IGenericProperty
{
	readonly float _originalEndValue;
	Action<float> _setter;
	Func<float> _getter;
	float _startValue, _diffValue;

	public string propertyName { get; private set; }

	public FloatTweenProperty(string propertyName, float endValue, bool isRelative = false) : base(isRelative)
	{
		this.propertyName = propertyName;
		_originalEndValue = endValue;
	}

	public override bool validateTarget(object target)
	{
		_setter = GoTweenUtils.setterForProperty<Action<float>>(target, propertyName);
		_getter = GoTweenUtils.getterForProperty<Func<float>>(target, propertyName);
		return _setter != null && _getter != null;
	}

	public override void prepareForUse()
	{
		float current = _getter(), end = _isRelative ? current + _originalEndValue : _originalEndValue;
		_startValue = _ownerTween.isFrom ? end : current;
		_diffValue = (_ownerTween.isFrom ? current : end) - _startValue;
	}

	public override void tick(float totalElapsedTime) { _setter(_startValue + _diffValue * easedTime(totalElapsedTime)); }
}

public class IntTweenProperty : AbstractTweenProperty, IGenericProperty
{
	readonly int _originalEndValue;
	Action<int> _setter;
	Func<int> _getter;
	int _startValue, _diffValue;

	public string propertyName { get; private set; }

	public IntTweenProperty(string propertyName, int endValue, bool isRelative = false) : base(isRelative)
	{
		this.propertyName = propertyName;
		_originalEndValue = endValue;
	}

	public override bool validateTarget(object target)
	{
		_setter = GoTweenUtils.setterForProperty<Action<int>>(target, propertyName);
		_getter = GoTweenUtils.getterForProperty<Func<int>>(target, propertyName);
		return _setter != null && _getter != null;
	}

	public override void prepareForUse()
	{
		int current = _getter(), end = _isRelative ? current + _originalEndValue : _originalEndValue;
		_startValue = _ownerTween.isFrom ? end : current;
		_diffValue = (_ownerTween.isFrom ? current : end) - _startValue;
	}

	public override void tick(float totalElapsedTime)
	{
		_setter((int)Math.Round(_startValue + _diffValue * (double)easedTime(totalElapsedTime)));
	}
}

public class Vector2TweenProperty : AbstractTweenProperty, IGenericProperty
{
	readonly Vector2 _originalEndValue;
	Action<Vector2> _setter;
	Func<Vector2> _getter;
	Vector2 _startValue, _diffValue;

	public string propertyName { get; private set; }

	public Vector2TweenProperty(string propertyName, Vector2 endValue, bool isRelative = false) : base(isRelative)
	{
		this.propertyName = propertyName;
		_originalEndValue = endValue;
	}

	public override bool validateTarget(object target)
	{
		_setter = GoTweenUtils.setterForProperty<Action<Vector2>>(target, propertyName);
		_getter = GoTweenUtils.getterForProperty<Func<Vector2>>(target, propertyName);
		return _setter != null && _getter != null;
	}

	public override void prepareForUse()
	{
		Vector2 current = _getter(), end = _isRelative ? current + _originalEndValue : _originalEndValue;
		_startValue = _ownerTween.isFrom ? end : current;
		_diffValue = (_ownerTween.isFrom ? current : end) - _startValue;
	}

	public override void tick(float totalElapsedTime) { _setter(_startValue + _diffValue * easedTime(totalElapsedTime)); }
}

// Tweens a Color member by name ("color" by default); on a material-like target without such a member it uses
// GetColor/SetColor with the name as the shader colour (e.g. "_Color", "_Tint").
public class ColorTweenProperty : AbstractTweenProperty, IGenericProperty
{
	readonly Color _originalEndValue;
	Action<Color> _setter;
	Func<Color> _getter;
	Color _startValue, _diffValue;

	public string propertyName { get; private set; }

	public ColorTweenProperty(Color endValue, bool isRelative = false) : this("color", endValue, isRelative) { }

	public ColorTweenProperty(string propertyName, Color endValue, bool isRelative = false) : base(isRelative)
	{
		this.propertyName = propertyName;
		_originalEndValue = endValue;
	}

	public override bool validateTarget(object target)
	{
		_setter = GoTweenUtils.setterForProperty<Action<Color>>(target, propertyName);
		_getter = GoTweenUtils.getterForProperty<Func<Color>>(target, propertyName);
		if ((_setter == null || _getter == null) && target != null && !string.IsNullOrEmpty(propertyName))
		{
			var type = target.GetType();
			var set = type.GetMethod("SetColor", new[] { typeof(string), typeof(Color) });
			var get = type.GetMethod("GetColor", new[] { typeof(string) });
			if (set != null && get != null && get.ReturnType == typeof(Color))
			{
				string name = propertyName;
				_setter = c => set.Invoke(target, new object[] { name, c });
				_getter = () => (Color)get.Invoke(target, new object[] { name });
			}
		}
		return _setter != null && _getter != null;
	}

	public override void prepareForUse()
	{
		Color current = _getter(), end = _isRelative ? current + _originalEndValue : _originalEndValue;
		_startValue = _ownerTween.isFrom ? end : current;
		_diffValue = (_ownerTween.isFrom ? current : end) - _startValue;
	}

	public override void tick(float totalElapsedTime) { _setter(_startValue + _diffValue * easedTime(totalElapsedTime)); }
}
