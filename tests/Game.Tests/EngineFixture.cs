/*
 * Rewinds the game assembly's static state before each test. The first test runs every class
 * constructor and snapshots each static field and the contents of the objects it reaches. Every
 * later test writes those values back, after the engine loop is reset and before a fresh data
 * folder is set. Tests run one at a time because this state is process-wide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>Each test starts as a fresh run of the app: the game's static state as it was before any test, an empty
	/// scene, time zero, its own PlayerPrefs folder.</summary>
	public abstract class EngineTest : IDisposable
	{
		static readonly Assembly game = typeof(MelriRia.AppEnvironment).Assembly;
		static Dictionary<FieldInfo, object> statics;
		/// <summary>
		/// Keyed by reference identity, so two distinct collections that compare equal each keep
		/// their own snapshot.
		/// </summary>
		static readonly Dictionary<object, object> saved = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

		// The game server's address is a setting (MELRIRIA_SERVER, else http://localhost:8087/); each test run takes its
		// own free loopback port, so that runs side by side do not meet.
		static EngineTest()
		{
			if (Environment.GetEnvironmentVariable("MELRIRIA_SERVER") != null) return;
			// Port 0 lets the OS pick an unused loopback port; the listener stops at once so the
			// game server can bind that port.
			var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			probe.Start();
			int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Environment.SetEnvironmentVariable("MELRIRIA_SERVER", "http://localhost:" + port + "/");
		}

		protected EngineTest()
		{
			EngineLoop.Reset();
			RestoreStatics();
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "melriria-tests", Guid.NewGuid().ToString("N"));
		}

		public void Dispose() { EngineLoop.Reset(); }

		static IEnumerable<FieldInfo> StaticFields()
		{
			// Open generic types are skipped because their statics can't be read without type
			// arguments. DeclaredOnly visits each static once, on its declaring type, and const
			// fields have no storage to restore.
			return game.GetTypes().Where(t => !t.ContainsGenericParameters)
				.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Where(f => !f.IsLiteral);
		}

		static void RestoreStatics()
		{
			if (statics == null)
			{
				// Running every class constructor first makes the snapshot hold initialized
				// values; failures are swallowed so one bad type doesn't stop the scan.
				foreach (var t in game.GetTypes().Where(t => !t.ContainsGenericParameters))
					try { RuntimeHelpers.RunClassConstructor(t.TypeHandle); } catch (Exception) { }
				statics = StaticFields().ToDictionary(f => f, f => f.GetValue(null));
				foreach (var value in statics.Values) Save(value, 0);
				return;
			}
			foreach (var pair in statics)
			{
				// A readonly static keeps its object, and Restore then rewinds that object's
				// contents.
				if (!pair.Key.IsInitOnly) pair.Key.SetValue(null, pair.Value);
				Restore(pair.Value, 0);
			}
		}

		static bool Mutable(object o) { return o != null && !(o is string) && !o.GetType().IsValueType && !(o is Delegate) && !(o is UnityEngine.Object); }

		static void Save(object o, int depth)
		{
			// Depths 0 to 2 are saved: a static's value and two levels of fields below it.
			// ContainsKey also ends cycles, and a shared object is saved only at its first visit.
			if (!Mutable(o) || depth > 2 || saved.ContainsKey(o)) return;
			if (o is IDictionary d) saved[o] = d.Keys.Cast<object>().Select(k => new DictionaryEntry(k, d[k])).ToList();
			else if (o is IList l) saved[o] = l.Cast<object>().ToList();
			else if (o.GetType().Assembly == game)
			{
				var fields = o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				// Restore pairs this array with a fresh GetFields call by index, so both rely on
				// the same field order.
				saved[o] = fields.Select(f => f.GetValue(o)).ToArray();
				foreach (var f in fields) Save(f.GetValue(o), depth + 1);
			}
		}

		static void Restore(object o, int depth)
		{
			if (!Mutable(o) || depth > 2 || !saved.TryGetValue(o, out var state)) return;
			if (o is IDictionary d) { d.Clear(); foreach (DictionaryEntry e in (List<DictionaryEntry>)state) d[e.Key] = e.Value; }
			else if (o is IList l && !l.IsFixedSize) { l.Clear(); foreach (var item in (List<object>)state) l.Add(item); }
			else if (o.GetType().Assembly == game)
			{
				var fields = o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				var values = (object[])state;
				for (int i = 0; i < fields.Length; i++)
				{
					if (!fields[i].IsInitOnly) fields[i].SetValue(o, values[i]);
					Restore(values[i], depth + 1);
				}
			}
		}
	}
}
