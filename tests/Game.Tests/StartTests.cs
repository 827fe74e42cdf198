using System.Linq;
using MelriRia;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests : EngineTest
	{
		static Dialog WaitForDialog()
		{
			Dialog dialog = null;
			for (int i = 0; i < 20 && dialog == null; i++)
			{
				WebRequests.WaitForResponses(10f);
				EngineLoop.RunFrames(5);
				dialog = Object.FindObjectOfType<Dialog>();
			}
			return dialog;
		}

		[Fact]
		public void TheAppStartsOnTheConnectionCheckAndWithNoServerItsDialogQuits()
		{
			Assert.True(EngineLoop.LoadScene("Main", false));
			EngineLoop.RunFrame();
			Assert.NotNull(AppEnvironment.instance);
			Assert.Equal("Connecting...", GameObject.Find("Stage/Text").GetComponent<tk2dTextMesh>().text);

			var dialog = WaitForDialog();

			Assert.NotNull(dialog);
			Assert.Equal("Unable to connect to the server. Try again?", dialog.transform.Find("Message").GetComponent<tk2dTextMesh>().text);
			Assert.True(PauseManager.sharedManager().isPaused);
			Assert.False(EngineLoop.QuitRequested);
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
			Assert.Null(Object.FindObjectOfType<Dialog>());

			var second = WaitForDialog();

			Assert.NotNull(second);
			second.button1.SimulateClick();
			Assert.True(EngineLoop.QuitRequested);
		}
	}
}
