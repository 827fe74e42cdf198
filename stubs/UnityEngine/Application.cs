// Stand-in for Unity's Application: paths, platform, quitting, URLs, scene loading by name and the log callbacks.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static string dataRoot;
		public static int targetFrameRate = -1;
		public static string lastOpenedURL { get; private set; }
		public static event LogCallback logMessageReceived;
		static LogCallback registeredCallback;

		/// <summary>Folder of the PlayerPrefs file and other saved data; the host or a test may point it elsewhere.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (dataRoot == null) dataRoot = Environment.GetEnvironmentVariable("MELRIRIA_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "melriria-data");
				Directory.CreateDirectory(dataRoot);
				return dataRoot;
			}
			set { dataRoot = value; PlayerPrefs.Reload(); }
		}
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		/// <summary>The device the app runs on: the host's own by default; the host or a test may play another (the Android back key).</summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static bool isPlaying { get { return true; } }

		public static void Quit() { EngineLoop.QuitRequested = true; }
		public static void OpenURL(string url) { lastOpenedURL = url; Debug.Log("OpenURL: " + url); }

		public static void RegisterLogCallback(LogCallback handler) { registeredCallback = handler; }
		internal static void ReportLog(string condition, string stackTrace, LogType type)
		{
			registeredCallback?.Invoke(condition, stackTrace, type);
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}

		public static void LoadLevel(string name) { Scenes.Load(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Scenes.Load(name, true) ? Scenes.Done() : null; }
	}
}
