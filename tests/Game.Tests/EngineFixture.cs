using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>Each test starts from an empty scene, time zero and its own PlayerPrefs folder.</summary>
	public abstract class EngineTest : IDisposable
	{
		protected EngineTest()
		{
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "melriria-tests", Guid.NewGuid().ToString("N"));
			EngineLoop.Reset();
		}

		public void Dispose() { EngineLoop.Reset(); }
	}
}
