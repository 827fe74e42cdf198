/*
 * Drives a tween-closed start dialog and ServerRequest through the engine loop. A request sent to
 * a port where nothing listens must end in its failure callback. A request sent to an HttpListener
 * that echoes the path and body must hand that reply to its completion callback.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using MelriRia.Bonuses;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LibraryTests : EngineTest
	{
		[Fact]
		public void StopToMatchGoButtonClickRunsItsTweensToTheEndAndClosesTheDialog()
		{
			var dialog = new GameObject("StartDialog").AddComponent<StopToMatchStartDialog>();
			dialog._goButtonItem = new GameObject("Go").AddComponent<tk2dUIItem>();
			dialog._backgroundSprite = new GameObject("Background").AddComponent<SpriteRenderer>();
			dialog._popup = new GameObject("Popup");
			bool closed = false;
			dialog.OnClose = () => closed = true;
			EngineLoop.RunFrame();

			dialog._goButtonItem.SimulateClick();
			// The dialog is still open 0.1 s after the click and closed by 0.4 s, and its button
			// stays disabled in between.
			EngineLoop.RunSeconds(0.1f);
			Assert.False(closed);
			Assert.False(dialog._goButtonItem.enabled);
			EngineLoop.RunSeconds(0.3f);

			Assert.True(closed);
			Assert.False(dialog.gameObject.activeSelf);
			Assert.Equal(0f, dialog._backgroundSprite.color.a, 3);
			Assert.Equal(Vector3.zero, dialog._popup.transform.localScale);
		}

		[Fact]
		public void ServerRequestToTheLoopbackHostEndsInItsFailurePath()
		{
			ServerResponse failed = null, completed = null;
			var request = ServerRequest.createRequest();
			request.addField("user_id", "1");
			request.sendRequest("isFirstMission.php", r => completed = r, r => failed = r);

			// WaitForResponses waits in real time for the network reply, then RunUntil runs frames
			// until the callback has fired.
			WebRequests.WaitForResponses(10f);
			Assert.True(EngineLoop.RunUntil(() => failed != null, 1f));

			Assert.Null(completed);
			Assert.False(string.IsNullOrEmpty(failed.error));
			EngineLoop.RunFrames(2);
			// request is never reassigned, so this passes only through an overloaded ==, such as
			// UnityEngine.Object's, which reports destroyed objects as null.
			Assert.True(request == null);
		}

		[Fact]
		public void ServerRequestPostsItsFieldsAndHandsTheReplyToItsCompletion()
		{
			var listener = new HttpListener();
			listener.Prefixes.Add(ServerRequest.HOST_MELRIRIA);
			listener.Start();
			try
			{
				var served = Task.Run(() =>
				{
					var context = listener.GetContext();
					string body = new StreamReader(context.Request.InputStream).ReadToEnd();
					var reply = Encoding.UTF8.GetBytes("{\"path\":\"" + context.Request.Url.AbsolutePath + "\",\"form\":\"" + body + "\"}");
					context.Response.OutputStream.Write(reply, 0, reply.Length);
					context.Response.Close();
				});
				ServerResponse completed = null;
				var request = ServerRequest.createRequest();
				request.addField("user_id", "7");
				request.sendRequest("metrics/report_event", r => completed = r, r => throw new Exception(r.error));

				Assert.True(served.Wait(10000));
				WebRequests.WaitForResponses(10f);
				Assert.True(EngineLoop.RunUntil(() => completed != null, 1f));

				// The form arrives URL-encoded, so the single field reads user_id=7.
				Assert.Equal("{\"path\":\"/metrics/report_event\",\"form\":\"user_id=7\"}", completed.text);
			}
			finally { listener.Close(); }
		}
	}
}
