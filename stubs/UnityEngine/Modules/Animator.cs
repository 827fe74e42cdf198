// Stand-in for Unity's Animator: keeps its parameters (triggers, bools), speed and current state over the engine's
// frames. Its state graph is plain data that a description may give, since the controller asset is not rebuilt:
// "defaultState", and "transitions" from a state (from any, when "from" is empty) to another on a trigger or a true
// bool named in "when", or, when "when" is empty, once "after" seconds have passed in the state (its length); and the
// clips' animation "events": "functionName" (with its "floatParameter" where the method takes one) sent to the object once "time" seconds have passed in "state"; and "moves": the
// clip of "state" carries the object's local position from "from" to "to" over the state's length. Nothing else is animated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		readonly string state;
		internal AnimatorStateInfo(string state) { this.state = state ?? ""; }
		// As Unity: the state's own name or its full path ("Layer.State") both match.
		public bool IsName(string name)
		{
			return state.Length > 0 && (name == state || state.EndsWith("." + name, StringComparison.Ordinal) || name.EndsWith("." + state, StringComparison.Ordinal));
		}
	}

	public class Animator : MonoBehaviour
	{
		[Serializable]
		public class Transition
		{
			public string from = "";
			public string when = "";
			public string to = "";
			public float after = 1f;
		}

		[Serializable]
		public class Event
		{
			public string state = "";
			public float time;
			public string functionName = "";
			public float floatParameter;
		}

		[Serializable]
		public class Move
		{
			public string state = "";
			public Vector3 from;
			public Vector3 to;
		}

		public float speed = 1f;
		[SerializeField] string defaultState = "";
		[SerializeField] List<Transition> transitions = new List<Transition>();
		[SerializeField] List<Event> events = new List<Event>();
		[SerializeField] List<Move> moves = new List<Move>();

		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly HashSet<string> triggers = new HashSet<string>();
		string state;
		float stateTime;

		string Current { get { return state ?? defaultState; } }

		public void SetTrigger(string name) { triggers.Add(name); }
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out var b) && b; }

		public void Play(string stateName) { state = stateName; stateTime = 0f; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(Current); }

		float StateLength(string name)
		{
			foreach (var t in transitions) if (t.from == name && string.IsNullOrEmpty(t.when)) return t.after;
			return 1f;
		}

		void Update()
		{
			float before = stateTime;
			stateTime += Time.deltaTime * speed;
			foreach (var m in moves)
				if (m.state == Current) transform.localPosition = Vector3.Lerp(m.from, m.to, stateTime / StateLength(Current));
			foreach (var e in events.ToArray())
				if (e.state == Current && before < e.time && stateTime >= e.time) gameObject.SendMessage(e.functionName, e.floatParameter, SendMessageOptions.DontRequireReceiver);
			foreach (var t in transitions)
			{
				if (!string.IsNullOrEmpty(t.from) && t.from != Current || t.to == Current) continue;
				bool timed = string.IsNullOrEmpty(t.when);
				if (timed ? stateTime < t.after : !triggers.Remove(t.when) && !GetBool(t.when)) continue;
				Play(t.to);
				return;
			}
		}
	}
}
