// Stand-in for Unity's Input: mouse, keys and touches are state that the host and the tests set; the pressed- and
// released-this-frame flags last one frame (EngineLoop.RunFrame calls Input.EndFrame at the frame's end).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly bool[] buttons = new bool[3], buttonsDown = new bool[3];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
		static readonly List<Touch> touchList = new List<Touch>();

		public static Vector3 mousePosition { get; private set; }

		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && buttonsDown[button]; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		public static int touchCount { get { return touchList.Count; } }
		public static Touch GetTouch(int index) { return touchList[index]; }
		public static Touch[] touches { get { return touchList.ToArray(); } }

		// ---- set by the host and the tests ----
		public static void SetMousePosition(Vector3 position) { mousePosition = position; }
		public static void PressMouseButton(int button) { if (!buttons[button]) { buttons[button] = true; buttonsDown[button] = true; } }
		public static void ReleaseMouseButton(int button) { buttons[button] = false; }
		public static void PressKey(KeyCode key) { if (keys.Add(key)) keysDown.Add(key); }
		public static void ReleaseKey(KeyCode key) { keys.Remove(key); }
		// Sets touch number index (a new one is added at the end); the mouse position follows the first touch.
		public static void SetTouch(int index, Vector2 position, TouchPhase phase)
		{
			var touch = new Touch { position = position, phase = phase };
			if (index < touchList.Count) touchList[index] = touch; else touchList.Add(touch);
			if (index == 0) mousePosition = position;
		}
		public static void ResetInput()
		{
			for (int i = 0; i < 3; i++) buttons[i] = buttonsDown[i] = false;
			keys.Clear(); keysDown.Clear(); touchList.Clear();
			mousePosition = Vector3.zero;
		}

		// End of a frame: its presses and releases are over; a touch that began or moved now stands still, one that ended is gone.
		internal static void EndFrame()
		{
			for (int i = 0; i < 3; i++) buttonsDown[i] = false;
			keysDown.Clear();
			touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < touchList.Count; i++)
				if (touchList[i].phase != TouchPhase.Stationary) touchList[i] = new Touch { position = touchList[i].position, phase = TouchPhase.Stationary };
		}
	}
}
