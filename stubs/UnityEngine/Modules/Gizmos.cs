// Stand-in for Unity's immediate-mode drawing (GUI, Gizmos): nothing is drawn and a slider keeps the value it is given.
// A GUI button is pressed by its text (GUI.SimulateClick, as a finger on it): the next OnGUI pass that draws a button with
// that text gets true, once; a click that no button of the frame takes is gone at the frame's end.
namespace UnityEngine
{
	public static class GUI
	{
		static string pressed;

		public static bool clickTaken { get; private set; }

		public static void SimulateClick(string text) { pressed = text; clickTaken = false; }
		public static bool Button(Rect position, string text)
		{
			if (pressed == null || pressed != text) return false;
			pressed = null;
			clickTaken = true;
			return true;
		}
		internal static void EndFrame() { pressed = null; }
		public static void Label(Rect position, string text) { }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
