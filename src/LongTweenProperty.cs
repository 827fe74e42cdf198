/*
 * Tweens a long property of a target by name. validateTarget resolves and caches a setter, then
 * prepareForUse reads the current value through a getter to fix start, end and change. tick then
 * writes eased values through the setter, so both earlier calls must run before it.
 */
using System;
using UnityEngine;

public class LongTweenProperty : AbstractTweenProperty, IGenericProperty
{
    System.Action<long> _setter;

    protected long _originalEndValue;

    protected long _startValue; // the starting value to tween from
    protected long _endValue; // the ending value to tween to
    protected long _diffValue; // _endValue - _startValue so we can save that one computation per frame

    public LongTweenProperty(string propertyName, long endValue, bool isRelative = false) : base(isRelative)
    {
        this.propertyName = propertyName;
        _originalEndValue = endValue;
    }

    private string _name;
    public string propertyName
    {
        get { return _name; }
        private set { _name = value; }
    }
    public override bool validateTarget(object target)
    {    
        _setter = GoTweenUtils.setterForProperty<System.Action<long>>(target, this.propertyName);
        return _setter != null;
    }

    public override void prepareForUse()
    {
        var _getter = GoTweenUtils.getterForProperty<System.Func<long>>(this._ownerTween.target, this.propertyName);
        this._endValue = _originalEndValue;
        
        // For a from-tween the configured value becomes the start, and the target's current value
        // becomes the end.
        if (_ownerTween.isFrom)
        {
            this._startValue = _endValue;
            this._endValue = _getter();
        }
        else
        {
            this._startValue = _getter();
        }

        // A relative to-tween treats the configured value as the change, so start 100 with value
        // 50 ends at 150.
        if (_isRelative && !_ownerTween.isFrom)
            this._diffValue = _endValue;
        else
            this._diffValue = _endValue - _startValue;
    }

    public override void tick(float totalElapsedTime)
    {
        // The curve is always quadratic ease-out in double, and Math.Round rounds halves to even,
        // so 2.5 writes 2.
        var longValue = GoEaseQuadraticDouble.EaseOut(totalElapsedTime, _startValue, _diffValue, (float)_ownerTween.duration);
        
        _setter((long)(Math.Round(longValue)));
    }
}
