// Working replacement for BestHTTP's HTTPRequest: a real HTTP request sent on Send(); its state and response are
// handed over on the main thread's frame loop. A coroutine may yield the request itself until it has finished.
using System;
using System.Collections;
using System.Net.Http;
using UnityEngine;

namespace BestHTTP
{
	public enum HTTPMethods : byte { Get, Head, Post, Put, Delete, Patch, Merge, Options }

	public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

	public sealed class HTTPRequest : IEnumerator
	{
		readonly HTTPMethods method;
		WWWForm form;
		WebCall call;

		public Uri Uri { get; private set; }
		public HTTPRequestStates State { get; private set; }
		public HTTPResponse Response { get; private set; }
		public Exception Exception { get; private set; }

		public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get) { }
		public HTTPRequest(Uri uri, HTTPMethods methodType)
		{
			Uri = uri; method = methodType;
		}

		public void SetFields(WWWForm wwwForm) { form = wwwForm; }

		public HTTPRequest Send()
		{
			if (State != HTTPRequestStates.Initial) return this;
			State = HTTPRequestStates.Processing;
			// The 60-second timeout matches BestHTTP's default Timeout, but this stub has no
			// Timeout or ConnectTimeout property to change it. Unlike BestHTTP, it takes no finish
			// callback; read State and Response instead.
			call = WebRequests.Send(Build, TimeSpan.FromSeconds(60), WebRequests.DefaultConnectTimeout, Finish);
			return this;
		}

		HttpRequestMessage Build()
		{
			var message = new HttpRequestMessage(new HttpMethod(method.ToString().ToUpperInvariant()), Uri);
			if (form != null) message.Content = form.ToContent();
			return message;
		}

		void Finish(WebResult result)
		{
			if (result.aborted) State = HTTPRequestStates.Aborted;
			else if (result.error != null)
			{
				Exception = result.error;
				State = result.connectTimedOut ? HTTPRequestStates.ConnectionTimedOut : result.timedOut ? HTTPRequestStates.TimedOut : HTTPRequestStates.Error;
			}
			else
			{
				Response = new HTTPResponse(result.status, result.reason, result.body);
				State = HTTPRequestStates.Finished;
			}
		}

		public object Current { get { return null; } }
		public bool MoveNext()
		{
			call?.Poll();
			return State < HTTPRequestStates.Finished;
		}
		public void Reset() { throw new NotSupportedException(); }
	}
}
