// The start: a console program that does the engine's part and no more. It loads the first scene from
// src/Resources/Scenes/, runs frames in real time until the app quits or the input ends, and feeds the engine's
// input from standard input, one command a line (README, "Commands"). NAME is an object's name, or a path of names
// (`Layer2/Brick1`) and a sibling index (`Card(Clone)[3]`) where names repeat; X Y are screen coordinates.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;

static class Program
{
	static readonly BlockingCollection<string> commands = new BlockingCollection<string>();

	static int Main(string[] args)
	{
		string scene = args.FirstOrDefault(a => !a.StartsWith("--")) ?? "Main";
		if (args.Contains("--android")) Application.platform = RuntimePlatform.Android;
		if (args.Contains("--development")) Debug.isDebugBuild = true;
		new Thread(ReadInput) { IsBackground = true }.Start();
		if (!EngineLoop.LoadScene(scene, false)) return 1;
		var loaded = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>();
		if (!loaded.Any(m => m is MelriRia.ConnectionStage) && loaded.Any(m => m is MelriRia.AbstractStage || m.GetType().Name.EndsWith("Screen")))
		{
			Console.WriteLine("Scene " + scene + " is a stage's or screen's own scene, which the app loads behind its launch check: start Main (or a build's scene) instead.");
			return 1;
		}
		Frames(EngineLoop.FrameStep);
		while (!EngineLoop.QuitRequested && commands.TryTake(out var line, Timeout.Infinite))
		{
			if (line == null) break;
			var parts = line.Trim().Split(new[] { ' ' }, 2);
			string arg = parts.Length > 1 ? parts[1].Trim() : "";
			var numbers = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Number).ToArray();
			switch (parts[0])
			{
				case "": break;
				case "quit": Application.Quit(); break;
				case "wait": Frames(numbers.Length > 0 ? numbers[0] : 1f); break;
				case "look": Look(); break;
				case "click": Click(arg); Frames(EngineLoop.FrameStep); break;
				case "hold": Hold(arg); break;
				case "key":
					if (!Enum.TryParse(arg, out KeyCode key)) { Console.WriteLine("unknown key: " + arg); break; }
					Input.PressKey(key); Frames(EngineLoop.FrameStep); Input.ReleaseKey(key); Frames(EngineLoop.FrameStep);
					break;
				case "pause": EngineLoop.SendApplicationPause(true); Frames(EngineLoop.FrameStep); break;
				case "resume": EngineLoop.SendApplicationPause(false); Frames(EngineLoop.FrameStep); break;
				case "type": TypeText(arg); Frames(EngineLoop.FrameStep); break;
				case "tap": if (numbers.Length == 2) Drag(numbers[0], numbers[1], numbers[0], numbers[1], 0f); break;
				case "drag": if (numbers.Length == 5) Drag(numbers[0], numbers[1], numbers[2], numbers[3], numbers[4]); break;
				case "load": EngineLoop.LoadScene(arg, true); Frames(EngineLoop.FrameStep); break;
				default: Console.WriteLine("unknown command: " + line); break;
			}
		}
		Console.WriteLine(EngineLoop.QuitRequested ? "The app quit." : "Input ended.");
		return 0;
	}

	static float Number(string s) { return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : float.NaN; }

	static void ReadInput()
	{
		string line;
		while ((line = Console.ReadLine()) != null) commands.Add(line);
		commands.Add(null);
	}

	// Runs frames for this much game time, each frame paced to the engine's step in real time (web requests answer in real time).
	static void Frames(float seconds)
	{
		var end = Time.unscaledTime + seconds - EngineLoop.FrameStep / 2f;
		do
		{
			EngineLoop.RunFrame();
			Thread.Sleep((int)(EngineLoop.FrameStep * 1000f));
		} while (Time.unscaledTime < end && !EngineLoop.QuitRequested);
	}

	static GameObject[] ActiveObjects() { return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).ToArray(); }

	// The name with its sibling index where siblings share it.
	static string Step(Transform t)
	{
		var siblings = t.parent == null ? EngineLoop.RootObjects().Select(g => g.transform).ToList() : Enumerable.Range(0, t.parent.childCount).Select(t.parent.GetChild).ToList();
		var same = siblings.Where(s => s.name == t.name).ToList();
		return same.Count > 1 ? t.name + "[" + same.IndexOf(t) + "]" : t.name;
	}

	// The shortest path that tells the object from the other active objects of its name.
	static string PathOf(GameObject go, GameObject[] all)
	{
		var path = go.name;
		var t = go.transform;
		if (all.Count(g => g.name == go.name) == 1) return path;
		path = Step(t);
		while (t.parent != null && Find(path, all).Count() > 1) { t = t.parent; path = Step(t) + "/" + path; }
		return path;
	}

	static IEnumerable<GameObject> Find(string path, GameObject[] all)
	{
		var steps = path.Split('/');
		return all.Where(go =>
		{
			var t = go.transform;
			for (int i = steps.Length - 1; i >= 0; i--, t = t.parent)
				if (t == null || steps[i] != t.name && steps[i] != Step(t)) return false;
			return true;
		});
	}

	static Vector3 OnScreen(GameObject go) { return Camera.main != null ? Camera.main.WorldToScreenPoint(go.transform.position) : go.transform.position; }

	static bool Clickable(GameObject go)
	{
		var item = go.GetComponent<tk2dUIItem>();
		return item != null && item.CanBePressed || go.GetComponent<tk2dButton>() is tk2dButton tb && tb.isActiveAndEnabled;
	}

	static void Look()
	{
		var all = ActiveObjects();
		var sprites = new List<string>();
		var sounds = new List<string>();
		foreach (var go in all)
		{
			var text = go.GetComponent<tk2dTextMesh>()?.text ?? go.GetComponent<TMP_Text>()?.text;
			var input = go.GetComponent<tk2dUITextInput>();
			if (text != null) Console.WriteLine("text " + PathOf(go, all) + ": " + text);
			if (input != null && input.isActiveAndEnabled) Console.WriteLine("input " + PathOf(go, all) + ": " + input.Text);
			var p = OnScreen(go);
			var at = " (" + Math.Round(p.x) + " " + Math.Round(p.y) + ")";
			if (Clickable(go)) Console.WriteLine("click " + PathOf(go, all) + at);
			else if ((go.GetComponent<Collider2D>() is Collider2D c2 && c2.enabled || go.GetComponent<Collider>() is Collider c && c.enabled)
				&& go.GetComponents<MonoBehaviour>().Any(m => m.GetType().Assembly != typeof(GameObject).Assembly))
				Console.WriteLine("tap " + PathOf(go, all) + at);
			var sprite = go.GetComponent<tk2dBaseSprite>()?.CurrentSprite?.name ?? go.GetComponent<SpriteRenderer>()?.sprite?.name;
			if (!string.IsNullOrEmpty(sprite) && go.GetComponent<Renderer>()?.enabled != false) sprites.Add(PathOf(go, all) + "=" + sprite);
			// the volume heard: the source's under the listener's
			foreach (var a in go.GetComponents<AudioSource>().Where(a => a.isPlaying))
				sounds.Add(PathOf(go, all) + "=" + a.clip.name + "@" + Math.Round(a.volume * AudioListener.volume, 2).ToString(CultureInfo.InvariantCulture));
		}
		if (sprites.Count > 0) Console.WriteLine("sprites: " + string.Join(" ", sprites));
		if (sounds.Count > 0) Console.WriteLine("playing: " + string.Join(" ", sounds));
	}

	static GameObject FindOne(string path, Func<GameObject, bool> which)
	{
		var found = Find(path, ActiveObjects()).FirstOrDefault(which);
		if (found == null) Console.WriteLine("nothing to " + (which == Clickable ? "click" : "type into") + " named " + path);
		return found;
	}

	static void Click(string path)
	{
		var found = Find(path, ActiveObjects()).Where(Clickable).ToList();
		if (found.Count == 0)
		{
			// An OnGUI button is pressed by its text; the host only sees whether a button of the next frame took it.
			GUI.SimulateClick(path);
			Frames(EngineLoop.FrameStep);
			if (!GUI.clickTaken) Console.WriteLine("nothing to click named " + path);
			return;
		}
		// of several items of the name, the first a finger reaches
		var go = found.FirstOrDefault(g => OnTheScreen(g) && Cover(g) == null);
		if (go == null) { Covered(found[0]); return; }
		if (go.GetComponent<tk2dUIItem>() is tk2dUIItem item && item.CanBePressed) item.SimulateClick();
		else go.GetComponent<tk2dButton>().SimulateClick();
	}

	// An item is pressed by name only where a finger reaches it: on the screen, where no collider nearer the camera at
	// its place takes the finger (a tie as tk2d's raycast here gives it), as tk2d presses the nearest item under it. An
	// item with no collider of its own is covered only by colliders other than its own screen's, behind it.
	static bool Covered(GameObject go)
	{
		var all = ActiveObjects();
		if (!OnTheScreen(go)) { Console.WriteLine(PathOf(go, all) + " is off the screen: nothing pressed"); return true; }
		var cover = Cover(go);
		if (cover == null) return false;
		Console.WriteLine(PathOf(go, all) + " is covered by " + PathOf(cover, all) + ": nothing pressed");
		return true;
	}

	static GameObject Cover(GameObject go)
	{
		bool own = go.GetComponent<Collider>() != null || go.GetComponent<Collider2D>() != null;
		var cover = Touching(OnScreen(go)).FirstOrDefault(g => own || !Holds(g, go));
		return cover == null || cover == go || Nearer.Compare(cover, go) > 0 ? null : cover;
	}

	static bool OnTheScreen(GameObject go) { var p = OnScreen(go); return p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height; }

	static bool Holds(GameObject parent, GameObject go)
	{
		for (var t = go.transform; t != null; t = t.parent) if (t == parent.transform) return true;
		return false;
	}

	// Presses an item, keeps it down for the seconds given, then releases it.
	static void Hold(string arg)
	{
		int space = arg.LastIndexOf(' ');
		var item = space > 0 ? FindOne(arg.Substring(0, space), Clickable)?.GetComponent<tk2dUIItem>() : null;
		if (item == null || Covered(item.gameObject) || !item.SimulateDown()) return;
		Frames(Math.Max(EngineLoop.FrameStep, Number(arg.Substring(space + 1))));
		item.SimulateUp();
		Frames(EngineLoop.FrameStep);
	}

	static void TypeText(string arg)
	{
		int space = arg.IndexOf(' ');
		var input = FindOne(space > 0 ? arg.Substring(0, space) : arg, g => g.GetComponent<tk2dUITextInput>() != null)?.GetComponent<tk2dUITextInput>();
		if (input == null) return;
		// as a tap on it does, the input typed into takes the focus from the others
		foreach (var other in UnityEngine.Object.FindObjectsOfType<tk2dUITextInput>()) other.SetFocus(other == input);
		input.Text = space > 0 ? arg.Substring(space + 1) : "";
	}

	// A finger down at one screen point, moved to another over the seconds given, and lifted, as touches and the mouse;
	// the tk2d item under the finger is pressed and, if it can be dragged, follows it, as tk2d's input does.
	static void Drag(float x1, float y1, float x2, float y2, float seconds)
	{
		var from = new Vector3(x1, y1);
		var item = ItemAt(from);
		Input.SetTouch(0, from, TouchPhase.Began);
		Input.SetMousePosition(from);
		Input.PressMouseButton(0);
		if (item != null) item.SimulateDown();
		Frames(EngineLoop.FrameStep);
		int steps = Math.Max(1, (int)Math.Round(seconds / EngineLoop.FrameStep));
		var to = from;
		for (int i = 1; i <= steps && seconds > 0f; i++)
		{
			to = Vector3.Lerp(from, new Vector3(x2, y2), (float)i / steps);
			Input.SetTouch(0, to, TouchPhase.Moved);
			Input.SetMousePosition(to);
			if (item != null && item.GetComponent<tk2dUIDragItem>() is tk2dUIDragItem drag && Camera.main != null) drag.SimulateDrag(Camera.main.ScreenToWorldPoint(to));
			Frames(EngineLoop.FrameStep);
		}
		Input.SetTouch(0, to, TouchPhase.Ended);
		Input.ReleaseMouseButton(0);
		if (item != null) item.SimulateUp();
		Frames(EngineLoop.FrameStep);
	}

	// What a finger at the screen point touches, as tk2d's raycast: the nearest active object whose enabled collider
	// holds it (3D colliders, and items' 2D ones), a child before its parent at the same depth.
	static GameObject TouchedAt(Vector3 screen) { return Touching(screen).FirstOrDefault(); }

	static IEnumerable<GameObject> Touching(Vector3 screen)
	{
		if (Camera.main == null) return Enumerable.Empty<GameObject>();
		var p = Camera.main.ScreenToWorldPoint(screen);
		return ActiveObjects().Where(g => g.GetComponent<Collider>() is Collider c && c.enabled && c.bounds.Contains(new Vector3(p.x, p.y, c.bounds.center.z))
				|| g.GetComponent<tk2dUIItem>() != null && g.GetComponent<Collider2D>() is Collider2D c2 && c2.enabled && c2.bounds.Contains(new Vector3(p.x, p.y, c2.bounds.center.z)))
			.OrderBy(g => g, Nearer);
	}

	static readonly Comparer<GameObject> Nearer = Comparer<GameObject>.Create((a, b) => Z(a) != Z(b) ? Z(a).CompareTo(Z(b)) : Depth(b).CompareTo(Depth(a)));

	// how far from the camera: where a ray from it meets a collider (its box's near face, as Physics.Raycast), else the object's
	static float Z(GameObject go) { return go.GetComponent<Collider>()?.bounds.min.z ?? go.GetComponent<Collider2D>()?.bounds.min.z ?? go.transform.position.z; }

	static int Depth(GameObject go) { int d = 0; for (var t = go.transform.parent; t != null; t = t.parent) d++; return d; }

	// The item a finger at the screen point presses: the touched object's, if it can be pressed.
	static tk2dUIItem ItemAt(Vector3 screen)
	{
		var item = TouchedAt(screen)?.GetComponent<tk2dUIItem>();
		return item != null && item.CanBePressed ? item : null;
	}
}
