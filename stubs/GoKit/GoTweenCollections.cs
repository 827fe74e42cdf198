// Working replacement for GoKit's tween collections: GoTweenChain runs its tweens one after another, GoTweenFlow runs
// them at the times they were inserted at; both loop, ping-pong and fire handlers like a single tween.
using System;
using System.Collections.Generic;
using System.Linq;

public abstract class AbstractGoTweenCollection : AbstractGoTween
{
	protected class Item
	{
		public float start;
		public float delayLength;
		public AbstractGoTween tween;
		public float length { get { return tween == null ? delayLength : tween.delay + tween.totalDuration; } }
	}

	protected readonly List<Item> items = new List<Item>();
	int lastIteration = -1;
	float lastTime;

	protected AbstractGoTweenCollection(GoTweenCollectionConfig config)
	{
		if (config == null) config = new GoTweenCollectionConfig();
		id = config.id;
		iterations = config.iterations;
		loopType = config.loopType;
	}

	protected void adopt(AbstractGoTween tween)
	{
		if (tween == null) throw new ArgumentNullException(nameof(tween));
		Go.removeTween(tween);
		tween.parent = this;
	}

	protected void recomputeDuration()
	{
		duration = items.Count == 0 ? 0f : items.Max(i => i.start + i.length);
	}

	internal IEnumerable<AbstractGoTween> children() { return items.Where(i => i.tween != null).Select(i => i.tween); }

	// GoKit's collection only leaves Go: its tweens, driven by it alone, stop with it and stay as they are
	public override void destroy()
	{
		base.destroy();
	}

	protected override void onInit() { fireInit(); }

	protected override void apply(int iteration, float local)
	{
		float t = iterationTime(iteration, local);
		if (iteration != lastIteration)
		{
			if (lastIteration >= 0 && loopType == GoLoopType.RestartFromBeginning) resetChildren(t > duration / 2f);
			lastIteration = iteration;
		}
		drive(lastTime, t);
		lastTime = t;
		elapsedTime = t;
	}

	protected override void applyQuietly(int iteration, float local)
	{
		float t = iterationTime(iteration, local);
		lastIteration = iteration;
		resetChildren(t > duration / 2f && t > 0f);
		lastTime = t;
		elapsedTime = t;
	}

	void resetChildren(bool toEnd)
	{
		var ordered = items.Where(i => i.tween != null).OrderBy(i => i.start).ToList();
		if (!toEnd) ordered.Reverse();
		foreach (var i in ordered) i.tween.resetTo(toEnd ? i.tween.totalDuration : 0f);
		lastTime = toEnd ? duration : 0f;
	}

	// Moves every child whose span was crossed between the two collection times, in playing order.
	void drive(float from, float to)
	{
		if (to >= from)
		{
			foreach (var i in items.Where(i => i.tween != null).OrderBy(i => i.start))
			{
				float start = i.start + i.tween.delay, end = start + i.tween.totalDuration;
				if (to < start || (from > end && i.tween.state == GoTweenState.Complete)) continue;
				i.tween.moveTo(Math.Min(to - start, i.tween.totalDuration));
			}
		}
		else
		{
			foreach (var i in items.Where(i => i.tween != null).OrderByDescending(i => i.start + i.length))
			{
				float start = i.start + i.tween.delay, end = start + i.tween.totalDuration;
				if (to > end || from < start) continue;
				i.tween.moveTo(Math.Max(to - start, 0f));
			}
		}
	}
}

public class GoTweenChain : AbstractGoTweenCollection
{
	public GoTweenChain() : this(null) { }
	public GoTweenChain(GoTweenCollectionConfig config) : base(config) { }

	public GoTweenChain append(AbstractGoTween tween)
	{
		adopt(tween);
		items.Add(new Item { start = duration, tween = tween });
		recomputeDuration();
		return this;
	}

	public GoTweenChain appendDelay(float delay)
	{
		items.Add(new Item { start = duration, delayLength = delay });
		recomputeDuration();
		return this;
	}

}

public class GoTweenFlow : AbstractGoTweenCollection
{
	public GoTweenFlow() : this(null) { }
	public GoTweenFlow(GoTweenCollectionConfig config) : base(config) { }

	public GoTweenFlow insert(float startTime, AbstractGoTween tween)
	{
		adopt(tween);
		items.Add(new Item { start = startTime, tween = tween });
		recomputeDuration();
		return this;
	}
}
