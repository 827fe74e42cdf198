// Working replacement for GoKit's GoTweenConfig and GoTweenCollectionConfig: the settings a tween or collection is built from.
using System.Collections.Generic;
using UnityEngine;

public class GoTweenConfig
{
	public List<AbstractTweenProperty> tweenProperties = new List<AbstractTweenProperty>();
	public int id;
	public float delay;
	public int iterations = 1;
	public GoLoopType loopType;
	public GoEaseType easeType = GoEaseType.Linear;
	public bool isFrom;

	public GoTweenConfig addTweenProperty(AbstractTweenProperty tweenProp)
	{
		if (tweenProp != null) tweenProperties.Add(tweenProp);
		return this;
	}

	public GoTweenConfig position(Vector3 endValue, bool isRelative = false) { return addTweenProperty(new PositionTweenProperty(endValue, isRelative)); }
	public GoTweenConfig positionTo(Vector3 endValue, bool isRelative = false) { return position(endValue, isRelative); }
	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false) { return addTweenProperty(new PositionTweenProperty(endValue, isRelative, true)); }
	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false) { return addTweenProperty(new ScaleTweenProperty(endValue, isRelative)); }
	public GoTweenConfig localEulerAngles(Vector3 endValue, bool isRelative = false) { return addTweenProperty(new EulerAnglesTweenProperty(endValue, isRelative, true)); }

	public GoTweenConfig setDelay(float seconds) { delay = seconds; return this; }
	public GoTweenConfig setIterations(int iterations) { this.iterations = iterations; return this; }
	public GoTweenConfig setIterations(int iterations, GoLoopType loopType) { this.iterations = iterations; this.loopType = loopType; return this; }
	public GoTweenConfig setEaseType(GoEaseType easeType) { this.easeType = easeType; return this; }
	public GoTweenConfig setIsFrom() { isFrom = true; return this; }
	public GoTweenConfig setId(int id) { this.id = id; return this; }
}

public class GoTweenCollectionConfig
{
	public int id;
	public int iterations = 1;
	public GoLoopType loopType;

	public GoTweenCollectionConfig setIterations(int iterations) { this.iterations = iterations; return this; }
}
