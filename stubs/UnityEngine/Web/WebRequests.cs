// Working replacement for the engine's web transport (used by WWW and BestHTTP): real HTTP through one shared HttpClient,
// each request on a background task; a hidden pump object checks finished tasks every frame and hands their results
// over on the main thread. Each request has its own connection. Tests may read WebRequests.Pending and block in WebRequests.WaitForResponses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class WebRequests
	{
		internal static readonly TimeSpan DefaultConnectTimeout = TimeSpan.FromSeconds(20);
		static readonly HttpRequestOptionsKey<TimeSpan> connectTimeoutKey = new HttpRequestOptionsKey<TimeSpan>("ConnectTimeout");
		static readonly HttpClient client = new HttpClient(new SocketsHttpHandler
		{
			UseProxy = false,
			UseCookies = false,
			AutomaticDecompression = DecompressionMethods.All,
			ConnectCallback = Connect,
			PooledConnectionLifetime = TimeSpan.Zero,
		}) { Timeout = Timeout.InfiniteTimeSpan };
		static readonly List<WebCall> inFlight = new List<WebCall>();
		static WebRequestPump pump;

		/// <summary>Requests sent whose results have not yet been handed over on a frame (EngineLoop.Reset drops those in flight).</summary>
		public static int Pending
		{
			get
			{
				Prune();
				if (inFlight.Count > 0) EnsurePump();
				return inFlight.Count;
			}
		}

		/// <summary>Blocks (real time) until every request in flight has its answer; the next frame hands them over. True if all answered.</summary>
		public static bool WaitForResponses(float seconds)
		{
			Prune();
			var tasks = inFlight.Select(c => (Task)c.task).ToArray();
			return Task.WaitAll(tasks, TimeSpan.FromSeconds(seconds));
		}

		internal static WebCall Send(Func<HttpRequestMessage> build, TimeSpan timeout, TimeSpan connectTimeout, Action<WebResult> deliver)
		{
			EnsurePump();
			var call = new WebCall(pump, deliver);
			HttpRequestMessage message = null;
			try { message = build(); }
			catch (Exception e) { call.task = Task.FromResult(new WebResult { error = e }); }
			if (message != null)
			{
				message.Options.Set(connectTimeoutKey, connectTimeout);
				if (timeout > TimeSpan.Zero && timeout != Timeout.InfiniteTimeSpan) call.cts.CancelAfter(timeout);
				call.task = Task.Run(() => Run(message, call));
			}
			inFlight.Add(call);
			return call;
		}

		static async Task<WebResult> Run(HttpRequestMessage message, WebCall call)
		{
			var result = new WebResult();
			try
			{
				using (message)
				using (var response = await client.SendAsync(message, HttpCompletionOption.ResponseContentRead, call.cts.Token))
				{
					result.status = (int)response.StatusCode;
					result.reason = response.ReasonPhrase ?? "";
					result.body = await response.Content.ReadAsByteArrayAsync(call.cts.Token);
				}
			}
			catch (Exception e)
			{
				if (call.aborted) result.aborted = true;
				else if (e is OperationCanceledException) { result.timedOut = true; e = new TimeoutException("Request timed out", e); }
				else if (FindInner<TimeoutException>(e) != null) result.connectTimedOut = true;
				result.error = e;
			}
			return result;
		}

		static T FindInner<T>(Exception e) where T : Exception
		{
			for (; e != null; e = e.InnerException) if (e is T t) return t;
			return null;
		}

		static async ValueTask<Stream> Connect(SocketsHttpConnectionContext context, CancellationToken token)
		{
			var limit = context.InitialRequestMessage.Options.TryGetValue(connectTimeoutKey, out var t) ? t : DefaultConnectTimeout;
			var socket = new Socket(SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
			using (var cts = CancellationTokenSource.CreateLinkedTokenSource(token))
			{
				if (limit > TimeSpan.Zero) cts.CancelAfter(limit);
				try
				{
					await socket.ConnectAsync(context.DnsEndPoint, cts.Token);
					return new NetworkStream(socket, true);
				}
				catch (OperationCanceledException) when (!token.IsCancellationRequested)
				{
					socket.Dispose();
					throw new TimeoutException("Connection timed out (" + context.DnsEndPoint.Host + ":" + context.DnsEndPoint.Port + ")");
				}
				catch { socket.Dispose(); throw; }
			}
		}

		static void EnsurePump()
		{
			if (pump != null) return;
			var go = new GameObject("WebRequests");
			Object.DontDestroyOnLoad(go);
			pump = go.AddComponent<WebRequestPump>();
		}

		static void Prune()
		{
			foreach (var c in inFlight.Where(c => c.pump == null).ToArray()) { inFlight.Remove(c); c.cts.Cancel(); }
		}

		/// <summary>EngineLoop.Reset, after the scene is gone: cancels every request in flight (those sent while it was torn
		/// down too), waits (2 s at most) until their connections are closed, and leaves the next request a new pump.</summary>
		internal static void DropAll()
		{
			var dropped = inFlight.ToArray();
			inFlight.Clear();
			pump = null;
			foreach (var c in dropped) c.cts.Cancel();
			Task.WaitAll(dropped.Select(c => (Task)c.task).ToArray(), TimeSpan.FromSeconds(2));
		}

		internal static void DeliverCompleted()
		{
			Prune();
			foreach (var call in inFlight.ToArray()) call.Poll();
		}

		internal static void Remove(WebCall call) { inFlight.Remove(call); }
	}

	sealed class WebRequestPump : MonoBehaviour
	{
		void Update() { WebRequests.DeliverCompleted(); }
	}

	sealed class WebCall
	{
		internal readonly WebRequestPump pump;
		internal readonly CancellationTokenSource cts = new CancellationTokenSource();
		readonly Action<WebResult> deliver;
		internal Task<WebResult> task;
		internal volatile bool aborted;
		bool delivered;

		internal WebCall(WebRequestPump pump, Action<WebResult> deliver) { this.pump = pump; this.deliver = deliver; }

		internal void Abort() { aborted = true; cts.Cancel(); }

		// Hands the result over (on the caller's thread, the main one) once the task has finished; true once handed over.
		internal bool Poll()
		{
			if (delivered) return true;
			if (pump == null || !task.IsCompleted) return false;
			delivered = true;
			WebRequests.Remove(this);
			try { deliver(task.Result); }
			catch (Exception e) { EngineLoop.Report(e); }
			return true;
		}
	}

	sealed class WebResult
	{
		internal int status;
		internal string reason = "";
		internal byte[] body = new byte[0];
		internal Exception error;
		internal bool aborted, timedOut, connectTimedOut;

		internal string Text
		{
			get
			{
				int skip = body.Length >= 3 && body[0] == 0xEF && body[1] == 0xBB && body[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(body, skip, body.Length - skip);
			}
		}
	}
}
