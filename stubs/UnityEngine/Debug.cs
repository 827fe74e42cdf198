// Stand-in for Unity's Debug: writes the log to the console and hands each entry to Application's log callbacks.
using System;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		// A development build only when the host's start option (or a test) says so.
		public static bool isDebugBuild { get; set; }

		public static void Log(object message) { Write(LogType.Log, message, null); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
		public static void LogError(object message) { Write(LogType.Error, message, null); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace); }
		/// <summary>
		/// Draws nothing in this stub, unlike Unity, which draws the ray as a line in the Scene
		/// view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir) { }

		static void Write(LogType type, object message, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			var line = type == LogType.Log ? text : type + ": " + text;
			if (type == LogType.Exception && !string.IsNullOrEmpty(stackTrace)) line += Environment.NewLine + stackTrace;
			if (type == LogType.Log || type == LogType.Warning) Console.Out.WriteLine(line); else Console.Error.WriteLine(line);
			// as Unity does, an error without a stack of its own is handed on with the stack of the call that logged it
			if (stackTrace == null && type != LogType.Log && type != LogType.Warning) stackTrace = new System.Diagnostics.StackTrace(1).ToString();
			Application.ReportLog(text, stackTrace ?? "", type);
		}
	}
}
