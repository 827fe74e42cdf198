// The start: a console program that does the engine's part and no more. It loads the first scene from
// src/Resources/Scenes/, runs frames in real time until the app quits or the input ends, and feeds the engine's
// input from standard input, one command a line: `click NAME`, `wait SECONDS`, `look`, `quit`.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;

static class Program
{
	static readonly BlockingCollection<string> commands = new BlockingCollection<string>();

	static int Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "Main";
		new Thread(ReadInput) { IsBackground = true }.Start();
		if (!EngineLoop.LoadScene(scene, false)) return 1;
		Frames(EngineLoop.FrameStep);
		while (!EngineLoop.QuitRequested && commands.TryTake(out var line, Timeout.Infinite))
		{
			if (line == null) break;
			var parts = line.Trim().Split(new[] { ' ' }, 2);
			string arg = parts.Length > 1 ? parts[1].Trim() : "";
			switch (parts[0])
			{
				case "": break;
				case "quit": Application.Quit(); break;
				case "wait": Frames(float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var s) ? s : 1f); break;
				case "look": Look(); break;
				case "click": Click(arg); Frames(EngineLoop.FrameStep); break;
				default: Console.WriteLine("unknown command: " + line); break;
			}
		}
		Console.WriteLine(EngineLoop.QuitRequested ? "The app quit." : "Input ended.");
		return 0;
	}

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

	static void Look()
	{
		foreach (var go in ActiveObjects())
		{
			var text = go.GetComponent<tk2dTextMesh>()?.text ?? go.GetComponent<TMP_Text>()?.text;
			var item = go.GetComponent<tk2dUIItem>();
			bool clickable = item != null && item.CanBePressed || go.GetComponent<UnityEngine.UI.Button>() is UnityEngine.UI.Button b && b.isActiveAndEnabled && b.interactable;
			if (text != null) Console.WriteLine("text " + go.name + ": " + text);
			if (clickable) Console.WriteLine("click " + go.name);
		}
	}

	static void Click(string name)
	{
		foreach (var go in ActiveObjects().Where(g => g.name == name))
		{
			var item = go.GetComponent<tk2dUIItem>();
			if (item != null && item.CanBePressed) { item.SimulateClick(); return; }
			var button = go.GetComponent<UnityEngine.UI.Button>();
			if (button != null && button.isActiveAndEnabled && button.interactable) { button.onClick.Invoke(); return; }
		}
		Console.WriteLine("nothing to click named " + name);
	}
}
