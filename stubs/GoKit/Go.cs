// Working replacement for GoKit's Go: the static entry (to/from/addTween/kill...) and the hidden "GoKit" object whose
// Update, called by the engine loop every frame, runs the tweens.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Go : MonoBehaviour
{
	static readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();
	static Go runner;

	// Made on first use, and again after the engine destroyed it (EngineLoop.Reset).
	static void ensureRunner()
	{
		if (runner != null) return;
		var go = new GameObject("GoKit");
		DontDestroyOnLoad(go);
		runner = go.AddComponent<Go>();
		if (!runner.awoken) EngineLoop.Activate(runner);
	}

	void Update()
	{
		foreach (var t in tweens.ToArray())
		{
			if (t.state == GoTweenState.Destroyed) { tweens.Remove(t); continue; }
			if (t.state != GoTweenState.Running || !tweens.Contains(t)) continue;
			try { t.update(Time.deltaTime); }
			catch (Exception e) { EngineLoop.Report(e); }
		}
	}

	void OnDestroy()
	{
		if (!ReferenceEquals(runner, this)) return;
		runner = null;
		foreach (var t in tweens.ToArray()) t.destroy();
		tweens.Clear();
	}

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		var tween = new GoTween(target, duration, config);
		addTween(tween);
		return tween;
	}

	public static GoTween from(object target, float duration, GoTweenConfig config)
	{
		config.setIsFrom();
		return to(target, duration, config);
	}

	public static void addTween(AbstractGoTween tween)
	{
		if (tween == null || tween.retired || tween.state == GoTweenState.Destroyed) return;
		ensureRunner();
		if (tweens.Contains(tween)) return;
		tweens.Add(tween);
		tween.added();
	}

	public static bool removeTween(AbstractGoTween tween) { return tweens.Remove(tween); }

	static void collect(AbstractGoTween tween, object target, List<GoTween> found)
	{
		if (tween is GoTween g && ReferenceEquals(g.target, target)) found.Add(g);
		else if (tween is AbstractGoTweenCollection c)
			foreach (var child in c.children()) collect(child, target, found);
	}

	public static void killAllTweensWithTarget(object target)
	{
		var found = new List<GoTween>();
		foreach (var t in tweens.ToArray()) collect(t, target, found);
		foreach (var t in found) t.destroy();
	}
}

namespace GoKit
{
	// The namespace exists for files that import it; GoKit's types themselves are global.
	internal static class GoKitNamespace { }
}
