// Stand-in for Unity's player loop: the one entry that the host and the tests call to run frames.
// It keeps the scene's objects, calls the lifecycle messages by name as Unity does (Awake, OnEnable, Start,
// FixedUpdate and the 2D physics step, Update, LateUpdate, OnGUI, OnDisable, OnDestroy), steps coroutines and Invoke
// timers, and destroys at the end of a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		/// <summary>
		/// Each frame advances game time by this fixed step, unlike Unity, whose frame time is
		/// measured as the frame runs.
		/// </summary>
		public static float FrameStep = 1f / 30f;
		public static bool QuitRequested { get; internal set; }
		public static readonly List<Exception> Exceptions = new List<Exception>();

		static readonly List<GameObject> sceneObjects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static int buildDepth;
		internal static bool Building { get { return buildDepth > 0; } }
		internal static bool inEndOfFrame;

		class InvokeEntry { public MonoBehaviour target; public string method; public float due; public float repeat; }

		/// <summary>Library stand-ins whose static state belongs to one run of the app (e.g. their events' subscribers) clear it here.</summary>
		internal static event Action Resetting;

		/// <summary>Clears the scene, time, timers, quit state, the played platform and the audio listener (tests start from here).</summary>
		public static void Reset()
		{
			Resetting?.Invoke();
			foreach (var go in sceneObjects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			sceneObjects.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); Exceptions.Clear();
			WebRequests.DropAll();
			Physics2D.Reset();
			QuitRequested = false;
			Time.Reset();
			Input.ResetInput();
			Application.platform = RuntimePlatform.LinuxPlayer;
			Debug.isDebugBuild = false;
			AudioListener.volume = 1f; AudioListener.pause = false;
		}

		internal static void Register(GameObject go) { if (!sceneObjects.Contains(go)) sceneObjects.Add(go); }
		internal static void Unregister(GameObject go)
		{
			go.inScene = false;
			sceneObjects.Remove(go);
			foreach (var c in go.transform.children) Unregister(c.gameObject);
		}
		/// <summary>Loads a scene from its description in Resources/Scenes/ (the host's start and Application.LoadLevel use it).</summary>
		public static bool LoadScene(string name, bool additive) { return Scenes.Load(name, additive); }
		internal static void RegisterTree(GameObject go)
		{
			go.inScene = true;
			Register(go);
			foreach (var c in go.transform.children) RegisterTree(c.gameObject);
		}
		internal static IEnumerable<GameObject> SceneObjects() { return sceneObjects.Where(g => !g.destroyed).ToArray(); }
		public static GameObject[] RootObjects() { return SceneObjects().Where(g => g.transform.parent == null).ToArray(); }

		public static void RunFrames(int count) { for (int i = 0; i < count && !QuitRequested; i++) RunFrame(); }
		public static void RunSeconds(float seconds) { RunFrames(Math.Max(1, (int)Math.Ceiling(seconds / FrameStep))); }
		/// <summary>Runs frames until the condition holds or the time (game seconds) runs out; true if it held.</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			float end = Time.unscaledTime + maxSeconds;
			while (!condition())
			{
				if (Time.unscaledTime >= end || QuitRequested) return condition();
				RunFrame();
			}
			return true;
		}

		public static void RunFrame()
		{
			Time.Advance(FrameStep);
			// A loaded scene hands back to its waiting coroutines before the new objects' Start.
			var resumed = coroutines.Where(c => c.waitFor is AsyncOperation op && op.isDone && op.sceneLoad).ToList();
			foreach (var c in resumed) StepIfReady(c);
			foreach (var b in ActiveBehaviours())
				if (!b.started && b.awoken && b.enabled && b.isActiveAndEnabled) { b.started = true; Call(b, "Start", null, false); }
			Time.inFixedStep = true;
			while (Time.NextFixedStep())
			{
				foreach (var b in ActiveBehaviours())
					if (b.started && b.isActiveAndEnabled) Call(b, "FixedUpdate", null, false);
				Physics2D.Step(Time.fixedDeltaTime);
			}
			Time.inFixedStep = false;
			foreach (var b in ActiveBehaviours())
				if (b.started && b.isActiveAndEnabled) Call(b, "Update", null, false);
			RunInvokes();
			foreach (var c in coroutines.ToArray()) if (!c.waitEndOfFrame && !resumed.Contains(c)) StepIfReady(c);
			foreach (var b in ActiveBehaviours())
				if (b.started && b.isActiveAndEnabled) Call(b, "LateUpdate", null, false);
			foreach (var b in ActiveBehaviours())
				if (b.started && b.isActiveAndEnabled) Call(b, "OnGUI", null, false);
			GUI.EndFrame();
			inEndOfFrame = true;
			foreach (var c in coroutines.ToArray()) if (c.waitEndOfFrame) { c.waitEndOfFrame = false; Step(c); }
			inEndOfFrame = false;
			var due = pendingDestroy.Where(p => p.Value <= Time.time).ToList();
			foreach (var p in due) { pendingDestroy.Remove(p); DestroyNow(p.Key); }
			Input.EndFrame();
		}

		static List<MonoBehaviour> ActiveBehaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in sceneObjects.ToArray())
				if (go.activeInHierarchy)
					foreach (var c in go.components.ToArray())
						if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
			return list;
		}

		/// <summary>Sends OnApplicationPause to every active behaviour, as the engine does when the app is paused or resumed.</summary>
		public static void SendApplicationPause(bool paused)
		{
			foreach (var b in ActiveBehaviours()) Call(b, "OnApplicationPause", paused, false);
		}

		// ---- lifecycle ----
		internal static void Activate(Component c)
		{
			if (!c.awoken) { c.awoken = true; Call(c, "Awake", null, false); }
			if (c.destroyed || !c.gameObject.activeInHierarchy) return;
			if (!(c is Behaviour b) || b.enabled) Call(c, "OnEnable", null, false);
		}

		internal static void ActivateTree(GameObject root)
		{
			if (root.activeInHierarchy) HierarchyActivationChanged(root, true);
		}

		internal static void HierarchyActivationChanged(GameObject go, bool nowActive)
		{
			var objects = go.Subtree(true).Where(g => g == go || g.activeSelf).ToList();
			if (nowActive)
			{
				foreach (var g in objects) if (g.activeInHierarchy) foreach (var c in g.components.ToArray()) if (!c.destroyed) Activate(c);
			}
			else
			{
				foreach (var g in objects)
					foreach (var c in g.components.ToArray())
					{
						if (c.awoken && (!(c is Behaviour b) || b.enabled)) Call(c, "OnDisable", null, false);
						if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
					}
			}
		}

		internal static void ScheduleDestroy(Object obj, float when) { pendingDestroy.Add(new KeyValuePair<Object, float>(obj, when)); }

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (obj is GameObject go)
			{
				bool active = go.activeInHierarchy;
				foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (var c in go.components.ToArray()) DestroyComponent(c, active);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				go.destroyed = true;
				sceneObjects.Remove(go);
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
			else if (obj is Component comp)
			{
				DestroyComponent(comp, comp.gameObject.activeInHierarchy);
				comp.gameObject.components.Remove(comp);
			}
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c.destroyed) return;
			if (active && c.awoken && (!(c is Behaviour b) || b.enabled)) Call(c, "OnDisable", null, false);
			if (c.awoken) Call(c, "OnDestroy", null, false);
			if (c is MonoBehaviour mb) { StopCoroutines(mb, x => true); CancelInvokes(mb, null); }
			c.destroyed = true;
		}

		// ---- messages ----
		static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			var key = (type, name + (withArg ? "/1" : "/0"));
			if (methods.TryGetValue(key, out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length == (withArg ? 1 : 0)) { m = mi; break; }
			return methods[key] = m;
		}

		/// <summary>Calls a message by name on a component, as Unity does; a method returning IEnumerator runs as a coroutine.</summary>
		internal static bool Call(Component c, string name, object arg, bool argGiven)
		{
			MethodInfo m = argGiven || arg != null ? FindMethod(c.GetType(), name, true) : null;
			if (m != null && arg != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg) && FindMethod(c.GetType(), name, false) != null) m = null;
			object[] args = null;
			if (m != null)
			{
				var pt = m.GetParameters()[0].ParameterType;
				args = new[] { arg == null && pt.IsValueType ? Activator.CreateInstance(pt) : arg };
			}
			else m = FindMethod(c.GetType(), name, false);
			if (m == null) return false;
			try
			{
				var result = m.Invoke(c, args);
				// Any message that returns IEnumerator becomes a coroutine here, Update and
				// LateUpdate included, unlike Unity, which reports an error when Update,
				// LateUpdate or FixedUpdate is a coroutine.
				if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine, name);
			}
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
			return true;
		}

		internal static object Invoke(MonoBehaviour target, string name, object arg)
		{
			var m = arg != null ? FindMethod(target.GetType(), name, true) : null;
			if (m == null) m = FindMethod(target.GetType(), name, false);
			if (m == null) return null;
			try { return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null); }
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); return null; }
		}

		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogException(e);
		}

		// ---- invoke timers ----
		internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
		{
			invokes.Add(new InvokeEntry { target = target, method = method, due = Time.time + delay, repeat = repeat });
		}
		internal static void CancelInvokes(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
		}
		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return invokes.Any(i => i.target == (object)target && (method == null || i.method == method));
		}
		static void RunInvokes()
		{
			foreach (var i in invokes.OrderBy(i => i.due).ToArray())
			{
				if (i.due > Time.time || !invokes.Contains(i)) continue;
				if (i.target.destroyed) { invokes.Remove(i); continue; }
				if (i.repeat > 0f) i.due += i.repeat; else invokes.Remove(i);
				// A method name that matches nothing makes Invoke return null, so the timer passes
				// silently, unlike Unity, which logs an error for a method it can't call.
				Invoke(i.target, i.method, null);
			}
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			var c = new Coroutine(owner, routine, methodName);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToArray()) { c.done = true; coroutines.Remove(c); }
		}

		static void StepIfReady(Coroutine c)
		{
			if (c.done || !coroutines.Contains(c)) return;
			if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) return;
			if (c.resumeAt > (c.realtime ? Time.unscaledTime : Time.time)) return;
			if (c.waitFor is Coroutine other && !other.done) return;
			if (c.waitFor is AsyncOperation op && !op.isDone) return;
			if (c.waitFor is Func<bool> until && !until()) return;
			Step(c);
		}

		static void Step(Coroutine c)
		{
			c.waitFor = null; c.resumeAt = 0f; c.realtime = false;
			while (c.stack.Count > 0)
			{
				var top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e); Finish(c); return; }
				if (c.done) return;
				if (!more) { c.stack.Pop(); continue; }
				var y = top.Current;
				switch (y)
				{
					case null: return;
					case WaitForSeconds w: c.resumeAt = Time.time + w.seconds; return;
					case WaitForSecondsRealtime w: c.resumeAt = Time.unscaledTime + w.waitTime; c.realtime = true; return;
					// Yielding WaitForEndOfFrame while already at the end of a frame sets no wait,
					// so the coroutine resumes in the next frame's ordinary step after Update,
					// earlier than Unity, which waits for the next frame's end.
					case WaitForEndOfFrame _: if (inEndOfFrame) return; c.waitEndOfFrame = true; return;
					case Coroutine other: if (!other.done) c.waitFor = other; return;
					case AsyncOperation op: if (!op.isDone || op.sceneLoad) c.waitFor = op; return;
					case IEnumerator nested: c.stack.Push(nested); continue;
					// WaitForFixedUpdate lands here with no wait set, so the coroutine resumes
					// after the next frame's Update, unlike Unity, which resumes it after the next
					// fixed step.
					default: return;
				}
			}
			Finish(c);
		}

		static void Finish(Coroutine c) { c.done = true; coroutines.Remove(c); }
	}
}
