// Working replacement for Unity's WWW: a real HTTP request (GET, or POST of a form or bytes) that a coroutine yields until
// its answer has arrived; error is set for a failed connection or an HTTP status of 400 and up ("404 Not Found").
// texture and assetBundle are blank placeholders: the engine stand-in decodes no images or bundles.
using System;
using System.Collections.Generic;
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
		byte[] body = new byte[0];
		Dictionary<string, string> headers = new Dictionary<string, string>();
		Texture2D tex;
		AssetBundle bundle;

		public WWW(string url) : this(null, url, null) { }
		public WWW(string url, WWWForm form) : this(form.ToContent, url, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
			: this(postData == null ? (Func<HttpContent>)null : () => Bytes(postData), url, headers) { }

		WWW(Func<HttpContent> content, string url, Dictionary<string, string> requestHeaders)
		{
			requestUrl = url;
			call = WebRequests.Send(() =>
			{
				var message = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (content != null) message.Content = content();
				if (requestHeaders != null)
					foreach (var h in requestHeaders)
						if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
						{
							message.Content.Headers.Remove(h.Key);
							message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
				return message;
			}, Timeout.InfiniteTimeSpan, WebRequests.DefaultConnectTimeout, Finish);
		}

		static HttpContent Bytes(byte[] data)
		{
			var content = new ByteArrayContent(data);
			content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			return content;
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }

		void Finish(WebResult result)
		{
			done = true;
			body = result.body;
			headers = new Dictionary<string, string>();
			if (result.status > 0) headers["STATUS"] = result.StatusLine;
			foreach (var h in result.headers) headers[h.Key.ToUpperInvariant()] = h.Value;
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
		public byte[] bytes { get { return isDone ? body : new byte[0]; } }
		public Dictionary<string, string> responseHeaders { get { return isDone ? headers : new Dictionary<string, string>(); } }

		public Texture2D texture
		{
			get
			{
				if (tex == null) tex = (Texture2D)Resources.Placeholder(typeof(Texture2D), requestUrl);
				return tex;
			}
		}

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
