using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using MelriRia;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>A test's own game server on the loopback address the game's setting names: answers each route with the
	/// reply a test gives it (404 for the others) and records what was asked.</summary>
	public sealed class TestServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		readonly ConcurrentDictionary<string, Func<string, string>> routes = new ConcurrentDictionary<string, Func<string, string>>();
		public readonly ConcurrentQueue<(string route, string form)> Requests = new ConcurrentQueue<(string, string)>();

		public TestServer()
		{
			// Listens on the game's own host prefix. Two live servers cannot register the same
			// prefix, so each test disposes its own.
			listener.Prefixes.Add(ServerRequest.HOST_MELRIRIA);
			listener.Start();
			Task.Run(Serve);
		}

		/// <summary>Answers requests to this route (path after the host, e.g. "isFirstMission.php") with the reply built from the posted form.</summary>
		public TestServer On(string route, Func<string, string> reply) { routes[route] = reply; return this; }
		public TestServer On(string route, string reply) { return On(route, form => reply); }

		async Task Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await listener.GetContextAsync(); } catch (Exception) { return; }
				var route = context.Request.Url.AbsolutePath.TrimStart('/');
				// The body is read and recorded before the route lookup, so Requests also holds
				// routes that got a 404.
				var form = new StreamReader(context.Request.InputStream).ReadToEnd();
				Requests.Enqueue((route, form));
				if (routes.TryGetValue(route, out var reply))
				{
					var body = Encoding.UTF8.GetBytes(reply(form));
					context.Response.OutputStream.Write(body, 0, body.Length);
				}
				else context.Response.StatusCode = 404;
				context.Response.Close();
			}
		}

		/// <summary>Starts the app from its first scene (or a build's own) with this server saying the app may run, and runs
		/// frames until ConnectionStage has opened the stage it opens on success (the lobby); true when it did.</summary>
		public bool StartApp(float seconds = 10f, string scene = "Main")
		{
			// Replaces any isFirstMission.php answer set earlier.
			On("isFirstMission.php", "{\"success\":true}");
			EngineLoop.LoadScene(scene, false);
			var until = DateTime.UtcNow.AddSeconds(seconds);
			while (DateTime.UtcNow < until)
			{
				WebRequests.WaitForResponses(1f);
				EngineLoop.RunFrame();
				// Success is a stage that exists and is not ConnectionStage.
				if (AppEnvironment.instance != null && !(UnityEngine.Object.FindObjectOfType<AbstractStage>() is ConnectionStage)
					&& UnityEngine.Object.FindObjectOfType<AbstractStage>() != null) return true;
			}
			return false;
		}

		/// <summary>Runs frames, letting the network answer, for this much game time.</summary>
		public static void Run(float seconds)
		{
			// Uses unscaled time, so a test that sets Time.timeScale to 0 still ends. Each frame
			// waits up to 1 s for answers.
			float end = Time.unscaledTime + seconds;
			while (Time.unscaledTime < end) { WebRequests.WaitForResponses(1f); EngineLoop.RunFrame(); }
		}

		// Close alone: after Stop, Close binds the port once more for a moment, and a client connecting then breaks it.
		public void Dispose() { listener.Close(); }
	}
}
