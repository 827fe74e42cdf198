// Working replacement for GoKit's GoTween: tweens the properties of one target (by reflection or on its Transform)
// with the configured easing, delay, loops and handlers.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoTween : AbstractGoTween
{
	readonly List<AbstractTweenProperty> properties = new List<AbstractTweenProperty>();
	GoEaseType _easeType;

	public object target { get; private set; }
	public bool isFrom { get; private set; }

	public GoEaseType easeType
	{
		get { return _easeType; }
		set
		{
			_easeType = value;
			foreach (var p in properties) p.ownerEaseChanged();
		}
	}

	public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null)
	{
		if (config == null) config = new GoTweenConfig();
		this.target = target;
		this.duration = duration;
		id = config.id;
		delay = config.delay;
		iterations = config.iterations;
		loopType = config.loopType;
		isFrom = config.isFrom;
		_onComplete = onComplete;
		_easeType = config.easeType;
		foreach (var original in config.tweenProperties)
		{
			var p = original.copyFor(this);
			if (target != null && p.validateTarget(target)) properties.Add(p);
			else Debug.LogWarning("GoKit: " + original.GetType().Name + " cannot tween " + (target == null ? "null" : target.GetType().Name) + "; it is left out");
		}
	}

	public new GoTween setOnBeginHandler(Action<AbstractGoTween> handler) { base.setOnBeginHandler(handler); return this; }
	public new GoTween setOnCompleteHandler(Action<AbstractGoTween> handler) { base.setOnCompleteHandler(handler); return this; }
	// For handlers that read the tween's target: they receive it as a GoTween.
	public GoTween setOnInitHandler(Action<GoTween> handler) { _onInit = t => handler((GoTween)t); return this; }
	public GoTween setOnCompleteHandler(Action<GoTween> handler) { base.setOnCompleteHandler(t => handler((GoTween)t)); return this; }

	public void clearTweenProperties() { properties.Clear(); }

	public override bool isValid() { return !(target is UnityEngine.Object o) || o != null; }

	protected override void onInit()
	{
		fireInit();
		foreach (var p in properties.ToArray()) p.prepareForUse();
	}

	protected override void apply(int iteration, float local)
	{
		float t = iterationTime(iteration, local);
		elapsedTime = t;
		foreach (var p in properties.ToArray()) p.tick(t);
	}
}
