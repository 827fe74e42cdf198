// Stand-in for Unity Test Tools' integration-test types: IntegrationTest records each test object's first pass or fail; TestRunner hands on the engine's log entries.
using System.Collections.Generic;
using UnityEngine;

namespace UnityTest
{
	public static class IntegrationTest
	{
		public static readonly Dictionary<GameObject, bool> Results = new Dictionary<GameObject, bool>();

		public static void Pass(GameObject go) { Record(go, true); }
		public static void Fail(GameObject go) { Record(go, false); }

		static void Record(GameObject go, bool passed)
		{
			// as the runner does, a test ends at its first Pass or Fail
			if (Results.ContainsKey(go)) return;
			Results[go] = passed;
			Debug.Log("Integration test " + (passed ? "passed: " : "failed: ") + go.name);
		}
	}

	public class TestRunner : MonoBehaviour
	{
		public delegate void LogCallback(string condition, string stacktrace, LogType type);

		public event LogCallback onLogCallbackCalled;

		void OnEnable() { Application.logMessageReceived += HandleLog; }
		void OnDisable() { Application.logMessageReceived -= HandleLog; }
		void HandleLog(string condition, string stacktrace, LogType type) { if (onLogCallbackCalled != null) onLogCallbackCalled(condition, stacktrace, type); }
	}
}
