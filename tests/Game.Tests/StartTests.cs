/*
 * Each test loads the first scene, then pumps web responses and engine frames until a dialog or
 * the lobby appears, and checks on-screen text, the pause state and quit requests. The server is
 * either missing, so the check cannot connect, or a TestServer that answers the check route.
 * Retrying, refusal with an expiry alert, success given as a string, and an answer with no success
 * field are all covered.
 */
using System.Linq;
using MelriRia;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests : EngineTest
	{
		/// <summary>
		/// Polls at most 20 rounds. Each round waits up to 10 seconds for pending responses and
		/// then runs 5 frames, stopping once a Dialog exists. Returns null if none came.
		/// </summary>
		static Dialog WaitForDialog()
		{
			Dialog dialog = null;
			for (int i = 0; i < 20 && dialog == null; i++)
			{
				WebRequests.WaitForResponses(10f);
				EngineLoop.RunFrames(5);
				dialog = Object.FindObjectOfType<Dialog>();
			}
			EngineLoop.RunFrame(); // a dialog that came on the last frame starts (and hears its buttons) on the next
			return dialog;
		}

		[Fact]
		public void TheAppStartsOnTheConnectionCheckAndWithNoServerItsDialogQuits()
		{
			Assert.True(EngineLoop.LoadScene("Main", false));
			EngineLoop.RunFrame();
			// One frame is enough for the environment singleton to exist and the connection stage
			// to show its waiting text.
			Assert.NotNull(AppEnvironment.instance);
			Assert.Equal("Connecting...", GameObject.Find("Stage/Text").GetComponent<tk2dTextMesh>().text);

			var dialog = WaitForDialog();

			Assert.NotNull(dialog);
			Assert.Equal("Unable to connect to the server. Try again?", dialog.transform.Find("Message").GetComponent<tk2dTextMesh>().text);
			// The dialog pauses the game while it is up, and a quit is requested only by the
			// button press.
			Assert.True(PauseManager.sharedManager().isPaused);
			Assert.False(EngineLoop.QuitRequested);
			// button1 quits, and button2, used in the next test, retries.
			dialog.button1.SimulateClick();
			Assert.True(EngineLoop.QuitRequested);
		}

		[Fact]
		public void RetryingTheConnectionAsksTheServerAgain()
		{
			EngineLoop.LoadScene("Main", false);
			var dialog = WaitForDialog();
			dialog.button2.SimulateClick();
			EngineLoop.RunFrames(2);
			// Unity overloads == so that a destroyed object compares equal to null, which
			// Assert.Null, a reference check, would not see.
			Assert.True(dialog == null);

			// A new dialog after the retry shows that a fresh check was sent and failed again.
			var second = WaitForDialog();

			Assert.NotNull(second);
			second.button1.SimulateClick();
			Assert.True(EngineLoop.QuitRequested);
		}

		[Fact]
		public void WhenTheServerSaysYesTheConnectionStageIsReplacedByTheLobby()
		{
			using var server = new TestServer();

			Assert.True(server.StartApp());
			EngineLoop.RunFrames(2);

			Assert.Null(Object.FindObjectOfType<ConnectionStage>());
			var lobby = Object.FindObjectOfType<Lobby>();
			Assert.NotNull(lobby);
			Assert.Equal("Lobby", AppEnvironment.instance.getStageName());
			Assert.Equal("1,000", lobby.transform.Find("LobbyGUI/Balance").GetComponent<tk2dTextMesh>().text);
			// EngineLoop collects exceptions instead of failing the test, so this checks that none
			// has a stack trace through Lobby code.
			Assert.DoesNotContain(EngineLoop.Exceptions, e => e.StackTrace.Contains("Lobby"));
		}

		[Fact]
		public void WhenTheServerSaysNoItsExpiryAlertIsShownAndQuits()
		{
			using var server = new TestServer();
			// The route must be registered before the scene loads, since the check is sent as the
			// app starts.
			server.On("isFirstMission.php", "{\"success\":false,\"text\":\"This version has expired.\",\"expiration\":\"Update\"}");
			EngineLoop.LoadScene("Main", false);

			var alert = WaitForDialog();
			EngineLoop.RunFrame();

			Assert.Equal("This version has expired.", alert.transform.Find("Message").GetComponent<tk2dTextMesh>().text);
			// The expiration field's value becomes the alert's button label.
			Assert.Equal("Update", alert.transform.Find("Button/ButtonText").GetComponent<tk2dTextMesh>().text);
			// The connection stage stays loaded but hides its waiting text behind the alert.
			Assert.False(Object.FindObjectOfType<ConnectionStage>().m_TextObject.activeSelf);
			Assert.True(PauseManager.sharedManager().isPaused);
			Assert.Null(Object.FindObjectOfType<Lobby>());
			alert.button1.SimulateClick();
			Assert.True(EngineLoop.QuitRequested);
		}

		[Fact]
		public void ASuccessGivenAsTextIsReadToo()
		{
			using var server = new TestServer();
			server.On("isFirstMission.php", "{\"success\":\"true\"}");
			EngineLoop.LoadScene("Main", false);

			// Each try waits up to a second for responses, for at most 2 seconds in all.
			Assert.True(EngineLoop.RunUntil(() => { WebRequests.WaitForResponses(1f); return Object.FindObjectOfType<Lobby>() != null; }, 2f));
			Assert.Null(Object.FindObjectOfType<Dialog>());
		}

		[Fact]
		public void AnAnswerThatDoesNotSayWhetherTheAppMayRunIsTakenAsNoConnection()
		{
			using var server = new TestServer();
			server.On("isFirstMission.php", "{\"status\":\"ok\"}");
			EngineLoop.LoadScene("Main", false);

			var dialog = WaitForDialog();

			Assert.Equal("Unable to connect to the server. Try again?", dialog.transform.Find("Message").GetComponent<tk2dTextMesh>().text);
			Assert.Null(Object.FindObjectOfType<Lobby>());
		}
	}
}
