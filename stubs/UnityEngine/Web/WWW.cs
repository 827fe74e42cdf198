// Working replacement for Unity's WWW: a real HTTP GET request that a coroutine yields until its answer has arrived;
// error is set for a failed connection or an HTTP status of 400 and up ("404 Not Found"). assetBundle is a blank
// placeholder: the engine stand-in decodes no bundles.
using System;
using System.Net.Http;
using System.Threading;

namespace UnityEngine
{
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly string requestUrl;
		readonly WebCall call;
		bool done;
		string errorText;
		string bodyText;
		AssetBundle bundle;

		WWW(string url)
		{
			requestUrl = url;
			call = WebRequests.Send(() => new HttpRequestMessage(HttpMethod.Get, url), Timeout.InfiniteTimeSpan, WebRequests.DefaultConnectTimeout, Finish);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }

		void Finish(WebResult result)
		{
			done = true;
			if (result.error != null)
				errorText = string.IsNullOrEmpty(result.error.Message) ? "Cannot connect to destination host" : result.error.Message;
			else if (result.status >= 400)
				errorText = result.status + " " + result.reason;
			bodyText = result.Text;
		}

		public string url { get { return requestUrl; } }
		public bool isDone { get { if (!done) call.Poll(); return done; } }
		public override bool keepWaiting { get { return !isDone; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;
		public string error { get { return isDone ? errorText : null; } }
		public string text { get { return isDone ? bodyText : ""; } }

		public AssetBundle assetBundle
		{
			get
			{
				if (!isDone || errorText != null) return null;
				if (bundle == null) bundle = (AssetBundle)Resources.Placeholder(typeof(AssetBundle), requestUrl);
				return bundle;
			}
		}

		public void Dispose() { if (!done) call.Abort(); }
	}
}
