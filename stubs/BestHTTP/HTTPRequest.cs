// Working replacement for BestHTTP's HTTPRequest: a real HTTP request sent on Send(); its state, response and callback are
// handed over on the main thread's frame loop. A coroutine may yield the request itself until it has finished.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;

namespace BestHTTP
{
	public enum HTTPMethods : byte { Get, Head, Post, Put, Delete, Patch, Merge, Options }

	public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

	public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

	public sealed class HTTPRequest : IEnumerator
	{
		readonly Dictionary<string, string> headers = new Dictionary<string, string>();
		WWWForm form;
		WebCall call;

		public Uri Uri { get; private set; }
		public HTTPMethods MethodType { get; set; }
		public OnRequestFinishedDelegate Callback { get; set; }
		public HTTPRequestStates State { get; private set; }
		public HTTPResponse Response { get; private set; }
		public Exception Exception { get; private set; }
		public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);
		public TimeSpan ConnectTimeout { get; set; } = WebRequests.DefaultConnectTimeout;
		public byte[] RawData { get; set; }

		public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get, null) { }
		public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }
		public HTTPRequest(Uri uri, HTTPMethods methodType) : this(uri, methodType, null) { }
		public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
		{
			Uri = uri; MethodType = methodType; Callback = callback;
		}

		public void AddField(string fieldName, string value) { Form.AddField(fieldName, value); }
		public void AddBinaryData(string fieldName, byte[] content) { Form.AddBinaryData(fieldName, content); }
		public void AddBinaryData(string fieldName, byte[] content, string fileName) { Form.AddBinaryData(fieldName, content, fileName); }
		public void AddBinaryData(string fieldName, byte[] content, string fileName, string mimeType) { Form.AddBinaryData(fieldName, content, fileName, mimeType); }
		public void SetFields(WWWForm wwwForm) { form = wwwForm; }
		public void SetHeader(string name, string value) { headers[name] = value; }

		WWWForm Form { get { return form ?? (form = new WWWForm()); } }

		public HTTPRequest Send()
		{
			if (State != HTTPRequestStates.Initial) return this;
			State = HTTPRequestStates.Processing;
			call = WebRequests.Send(Build, Timeout, ConnectTimeout, Finish);
			return this;
		}

		public void Abort() { if (call != null && State == HTTPRequestStates.Processing) call.Abort(); }

		HttpRequestMessage Build()
		{
			var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
			if (RawData != null) message.Content = new ByteArrayContent(RawData);
			else if (form != null) message.Content = form.ToContent();
			foreach (var h in headers)
				if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
				{
					message.Content.Headers.Remove(h.Key);
					message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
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
			Callback?.Invoke(this, Response);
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
