// Working replacement for GoKit's AbstractGoTween: the timeline shared by tweens, chains and flows (delay, iterations,
// loops, handlers, play/pause/complete/destroy), run by Go every frame.
using System;
using System.Collections;
using UnityEngine;

public enum GoTweenState { Running, Paused, Complete, Destroyed }
public enum GoLoopType { RestartFromBeginning, PingPong }

public abstract class AbstractGoTween
{
	const float Epsilon = 1e-4f;

	public int id;
	public GoTweenState state { get; protected set; } = GoTweenState.Paused;
	public float duration { get; protected set; }
	public float delay { get; protected set; }
	public int iterations { get; protected set; } = 1;
	public GoLoopType loopType { get; protected set; }
	public bool autoRemoveOnComplete { get; set; } = true;
	public float totalElapsedTime { get; protected set; }
	public float elapsedTime { get; protected set; }
	public float totalDuration { get { return iterations < 0 ? float.PositiveInfinity : duration * iterations; } }

	protected Action<AbstractGoTween> _onInit, _onBegin, _onComplete;
	internal AbstractGoTweenCollection parent;
	internal bool retired; // completed and auto-removed: never runs again
	bool didInit, didBegin;
	float delayElapsed;

	public AbstractGoTween setOnBeginHandler(Action<AbstractGoTween> handler) { _onBegin = handler; return this; }
	public AbstractGoTween setOnCompleteHandler(Action<AbstractGoTween> handler) { _onComplete = handler; return this; }

	public virtual bool isValid() { return true; }

	// Go starts a tween when it is added.
	internal void added() { if (state == GoTweenState.Paused) state = GoTweenState.Running; }

	// ---- control ----
	public void play()
	{
		if (retired || state == GoTweenState.Destroyed) return;
		if (state == GoTweenState.Complete) rewindTime();
		state = GoTweenState.Running;
		if (parent == null) Go.addTween(this);
	}

	public void pause() { if (state == GoTweenState.Running) state = GoTweenState.Paused; }

	public void complete()
	{
		if (retired || state == GoTweenState.Complete) return;
		// as in GoKit, a destroyed collection (paused and out of Go) still takes its tweens to their ends and fires them
		if (state == GoTweenState.Destroyed) { if (!(this is AbstractGoTweenCollection)) return; state = GoTweenState.Paused; }
		if (!float.IsInfinity(totalDuration)) { moveTo(totalDuration); return; }
		int iteration = iterationAt(totalElapsedTime);
		ensureStarted();
		apply(iteration, duration);
		finish();
	}

	public virtual void destroy()
	{
		state = GoTweenState.Destroyed;
		if (parent == null) Go.removeTween(this);
	}

	public IEnumerator waitForCompletion()
	{
		while (state != GoTweenState.Complete && state != GoTweenState.Destroyed) yield return null;
	}

	// ---- timeline ----
	// Called by Go once per frame for a tween it runs.
	internal void update(float deltaTime)
	{
		if (state != GoTweenState.Running) return;
		float dt = deltaTime;
		if (delayElapsed < delay)
		{
			delayElapsed += dt;
			if (delayElapsed < delay) return;
			dt = delayElapsed - delay;
		}
		moveTo(totalElapsedTime + dt);
	}

	// Sets the time (0..totalDuration), applying every iteration crossed and firing the handlers on the way.
	internal void moveTo(float t)
	{
		if (state == GoTweenState.Destroyed) return;
		if (!isValid()) { destroy(); return; }
		float total = totalDuration;
		if (t >= total - Epsilon) t = total;
		if (t < Epsilon) t = 0f;
		ensureStarted();
		if (state == GoTweenState.Destroyed) return;
		int from = iterationAt(totalElapsedTime), to = iterationAt(t);
		while (from < to)
		{
			apply(from, duration);
			from++;
		}
		while (from > to)
		{
			apply(from, 0f);
			from--;
		}
		totalElapsedTime = t;
		apply(to, float.IsInfinity(duration) ? t : t - to * duration);
		if (t >= total) { if (state != GoTweenState.Complete) finish(); }
		else if (state == GoTweenState.Complete) state = GoTweenState.Running;
	}

	void ensureStarted()
	{
		if (!didInit) { didInit = true; onInit(); }
		if (!didBegin) { didBegin = true; _onBegin?.Invoke(this); }
		if (state == GoTweenState.Paused && parent != null) state = GoTweenState.Running;
	}

	void finish()
	{
		state = GoTweenState.Complete;
		try { _onComplete?.Invoke(this); }
		finally
		{
			if (parent == null && autoRemoveOnComplete && state == GoTweenState.Complete)
			{
				retired = true;
				Go.removeTween(this);
			}
		}
	}

	int iterationAt(float t)
	{
		if (duration <= 0f || float.IsInfinity(duration) || t <= 0f) return 0;
		int i = (int)Math.Floor(t / duration);
		if (iterations > 0 && i > iterations - 1) i = iterations - 1;
		return i;
	}

	// Time within the iteration as it plays (ping-pong runs odd iterations backwards).
	protected float iterationTime(int iteration, float local)
	{
		return loopType == GoLoopType.PingPong && iteration % 2 == 1 ? duration - local : local;
	}

	void rewindTime()
	{
		delayElapsed = 0f;
		didBegin = false;
		if (didInit) resetTo(0f);
		else totalElapsedTime = 0f;
	}

	// Puts the timeline at a time without firing handlers (used by play after completion and by collections restarting a loop).
	internal void resetTo(float t)
	{
		if (state == GoTweenState.Destroyed) return;
		int iteration = iterationAt(t);
		totalElapsedTime = t;
		if (didInit) applyQuietly(iteration, float.IsInfinity(duration) ? t : t - iteration * duration);
		if (parent != null)
		{
			didBegin = t > 0f;
			state = t > 0f && t >= totalDuration ? GoTweenState.Complete : GoTweenState.Paused;
		}
	}

	protected abstract void onInit();
	protected abstract void apply(int iteration, float local);
	protected virtual void applyQuietly(int iteration, float local) { apply(iteration, local); }

	protected void fireInit() { _onInit?.Invoke(this); }
}
