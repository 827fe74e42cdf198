/*
 * Tests either start the app on a TestServer and open the tool from its screen, or load an example
 * scene directly. They then click tk2d items or immediate-mode buttons and run frames or seconds
 * before reading transforms, texts and materials. Player level and balance are preset through
 * PlayerPrefs before the app reads them. Most tests end by asserting that EngineLoop captured no
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelriRia;
using MelriRia.Bonuses;
using UnityEngine;
using UnityTest;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>The debug menu over the debug spin services (src/Resources/Prefabs/DebugMenu.json), the build-info
	/// FPS counter behind the settings screen's version taps and the memory screen, the automated machine test and the
	/// bonus harness (scenes loaded over the running app), the After Effects example scenes, the main camera's adjusters
	/// and the small visual helpers (src/Resources/Scenes/VisualHelpers.json).</summary>
	public class ToolsTests : EngineTest
	{
		/// <summary>
		/// Call before the app starts. The balance is stored as a string.
		/// </summary>
		static void SetPlayer(int level, long balance)
		{
			PlayerPrefs.SetInt(GameData.LEVEL_ENTRY_TAG, level);
			PlayerPrefs.SetString(GameData.BALANCE_ENTRY_TAG, balance.ToString());
		}

		/// <summary>
		/// Fails with the path in its message, so a missing child is reported by name rather than
		/// as a null reference.
		/// </summary>
		static Transform At(Component root, string path)
		{
			var t = root.transform.Find(path);
			Assert.True(t != null, "no " + path);
			return t;
		}

		static void Click(Component root, string path) { At(root, path).GetComponent<tk2dUIItem>().SimulateClick(); }

		// ---- L1 Debug menu and debug spins ----

		[Fact]
		public void ADevelopmentBuildsMachineHasTheCheatMenuThatGivesCoinsAndLevelsForcesABonusAndSkipsIt()
		{
			SetPlayer(5, 100000);
			Debug.isDebugBuild = true;
			using var server = new TestServer();
			var machine = ScreensTests.OpenMachine(server);
			var menu = machine.GetComponentInChildren<DebugMenu>();
			var player = (Player)ScreensTests.Field(machine, "player");

			Click(menu, "MoreCoinsBtn");
			Click(menu, "MaxLevelBtn");
			// Starting from level 5 and 100,000 coins, the two buttons leave 125,001 coins and
			// level 15.
			Assert.Equal(125001L, player.getBalance());
			Assert.Equal(15, player.getLevel());
			Assert.False(menu.skipBonus.gameObject.activeSelf);
			Click(menu, "BonusToggle");
			// A fixed seed makes the spin repeatable. With the bonus toggle on, the spin starts a
			// bonus, which shows the skip button.
			UnityEngine.Random.InitState(1);
			machine.machineGUI.spinButton.UIButton.SimulateClick();
			Assert.True(EngineLoop.RunUntil(() => menu.skipBonus.gameObject.activeSelf, 15f));
			Assert.NotNull(Object.FindObjectOfType<AbstractBonus>());
			EngineLoop.RunSeconds(1f);
			// Skipping removes the bonus and goes to its win screen.
			Click(menu, "SkipBonus");
			EngineLoop.RunSeconds(1f);

			Assert.Null(Object.FindObjectOfType<AbstractBonus>());
			Assert.False(menu.skipBonus.gameObject.activeSelf);
			Assert.NotNull(Object.FindObjectOfType<WinBonusScreen>());
			Assert.Empty(EngineLoop.Exceptions);
		}

		// ---- L2 FPS counter and memory screen ----

		[Fact]
		public void TenTapsOnTheSettingsVersionShowTheBuildInfoWithItsFpsCounter()
		{
			using var server = new TestServer();
			Assert.True(server.StartApp());
			EngineLoop.RunFrames(2);
			var lobby = Object.FindObjectOfType<Lobby>();
			Click(lobby, "LobbyGUI/Machines/Pages/Page1/Ghost");
			EngineLoop.RunUntil(() => Object.FindObjectOfType<MachineGUI>() != null && Object.FindObjectOfType<PandaSlotsStageLoader>() == null, 3f);
			Object.FindObjectOfType<MachineGUI>().settingsButton.SimulateClick();
			EngineLoop.RunFrames(2);
			var settings = Object.FindObjectOfType<SettingsScreen>();
			var version = settings.versionLabel.GetComponent<tk2dUIItem>();

			// Nine taps are not enough, and the tenth opens the build info.
			for (int i = 0; i < 9; i++) version.SimulateClick();
			Assert.Null(Object.FindObjectOfType<FPSCounter>());
			version.SimulateClick();
			EngineLoop.RunSeconds(1f);

			var fps = Object.FindObjectOfType<FPSCounter>();
			Assert.NotNull(fps);
			Assert.Equal("FPS: 30", fps.textMesh.text);
			Assert.Equal(fps.textMesh.GetComponent<Renderer>().bounds.extents.x, fps.transform.position.x);
			var button = Camera.main.WorldToScreenPoint(fps.memoryUsageButton.transform.position);
			// The memory button must lie within the 1280x720 screen.
			Assert.True(button.x > 0 && button.x < 1280 && button.y > 0 && button.y < 720, "memory button at " + button);

			// With time stopped, the counter reads zero. The scale is restored before the memory
			// button is pressed.
			Time.timeScale = 0f;
			EngineLoop.RunFrame();
			Assert.Equal("FPS: 0", fps.textMesh.text);
			Time.timeScale = 1f;
			fps.memoryUsageButton.SimulateClick();
			Assert.NotNull(Object.FindObjectOfType<MemoryUsageScreen>());
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void TenTapsOnThePandaSettingsVersionShowTheHiddenMenu()
		{
			using var server = new TestServer();
			Assert.True(server.StartApp());
			EngineLoop.RunFrames(2);
			Click(Object.FindObjectOfType<Lobby>(), "LobbyGUI/SettingsButton");
			EngineLoop.RunFrames(2);
			var settings = Object.FindObjectOfType<ControlableSettingsScreen>();

			// The panda settings screen takes ten taps on its own VersionButton and opens a hidden
			// menu as well as the counter.
			for (int i = 0; i < 10; i++) Click(settings, "VersionButton");
			EngineLoop.RunSeconds(1f);

			Assert.Equal("FPS: 30", Object.FindObjectOfType<FPSCounter>().textMesh.text);
			Assert.NotNull(GameObject.Find("HiddenMenuScreen(Clone)"));
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void TheMemoryScreenOpensAndClosesOnExit()
		{
			using var server = new TestServer();
			Assert.True(server.StartApp());

			// The memory screen is created directly, not through the FPS counter.
			MemoryUsageScreen.instantiateMemoryUsageScreen();
			EngineLoop.RunFrame();
			var screen = Object.FindObjectOfType<MemoryUsageScreen>();
			Assert.NotNull(screen);
			Click(screen, "SampleAgainButton");

			Click(screen, "ExitButton");
			EngineLoop.RunSeconds(1f);
			Assert.Null(Object.FindObjectOfType<MemoryUsageScreen>());
			Assert.Empty(EngineLoop.Exceptions);
		}

		// ---- L3 Automated machine test ----

		const string OddsRoute = "https://odds.example/get_odds.php";

		/// <summary>The odds server's answer: the same weights (NORMAL_1..8, SCATTER, BONUS, WILD, JACKPOT) on every reel.</summary>
		static string OddsAnswer(int[] weights)
		{
			// One list of twelve weights is repeated for all five reels, and every flying sack
			// probability is zero.
			string reel = "[" + string.Join(",", weights) + "]";
			return "{\"odds\":{\"odds\":[{\"type\":\"RegularSpinsOdds\",\"max_spins_duration\":0,\"data\":[" + string.Join(",", Enumerable.Repeat(reel, 5)) + "]," +
				"\"flying_sack\":{\"probability\":0,\"min_interval_between_bags\":10,\"min_win_amount\":2,\"max_win_amount\":3,\"diamond_probability\":0," +
				"\"diamond_min_interval_between_bags\":10,\"diamond_min_win_amount\":20,\"diamond_max_win_amount\":30}}]}," +
				"\"sack_odds\":[{},{},{},{},{}],\"side_experience\":[],\"_serverRequestId\":\"automatic_test\"}";
		}

		[Fact]
		public void TheAutomatedMachineTestPlaysTheGhostMachineAndPassesAfterThreeSpins()
		{
			using var images = new AdsTests.ImageHost();
			using var server = new TestServer();
			// Only the eight normal symbols get weight, so no scatter, bonus, wild or jackpot can
			// land.
			server.On(OddsRoute, OddsAnswer(new[] { 10, 10, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0 }));
			// An empty pack list still answers the no-more-coins request.
			server.On("dynamicNMC", "{\"poll\":true,\"coins\":[],\"url\":\"" + images.Url + "nmc.png\"}");
			Assert.True(server.StartApp());
			// The Ghost stage is opened first, and the test scene is then loaded additively on top
			// of it.
			AppEnvironment.instance.ReplaceStage("Ghost", StageOpenTriggerType.OpenedFromAnotherStage);
			EngineLoop.LoadScene("MachineAutomaticTest", true);
			var test = GameObject.Find("MachineAutomaticTest");

			// Polls for up to 60 s of game time until IntegrationTest records a result for this
			// object.
			float end = Time.time + 60f;
			while (!IntegrationTest.Results.ContainsKey(test) && Time.time < end) TestServer.Run(0.5f);

			// A missing entry means the test never finished. The stored bool says whether it
			// passed.
			Assert.True(IntegrationTest.Results.TryGetValue(test, out bool passed), "no result");
			Assert.True(passed);
			Assert.Empty(EngineLoop.Exceptions);
		}

		// ---- L4 Bonus test harness ----

		[Fact]
		public void TheBonusHarnessSceneLaunchesItsMachinesBonusToBePlayed()
		{
			using var server = new TestServer();
			Assert.True(server.StartApp());
			// Seed 7 makes the harness repeatable, so six picks score 600.
			UnityEngine.Random.InitState(7);
			EngineLoop.LoadScene("BonusInstanting", true);
			EngineLoop.RunFrames(2);

			var bonus = Object.FindObjectOfType<PyramidBonus>();
			Assert.NotNull(bonus);
			var score = At(bonus, "ScorePanel/Score").GetComponent<tk2dTextMesh>();
			for (int pick = 0; pick < 6; pick++)
			{
				Brick brick = null;
				// Each pick waits up to 10 s for an enabled brick, and the loop stops early if
				// none comes.
				if (!EngineLoop.RunUntil(() => (brick = bonus.GetComponentsInChildren<Brick>().FirstOrDefault(b => b.isEnabled)) != null, 10f)) break;
				brick.GetComponent<tk2dUIItem>().SimulateClick();
			}
			// The bonus object is destroyed when it ends, which Unity's == reports as null.
			Assert.True(EngineLoop.RunUntil(() => bonus == null, 10f));
			Assert.Equal(Tools.getNumericFormatString(600), score.text);
			Assert.Empty(EngineLoop.Exceptions);
		}

		// ---- L5 After Effects examples ----

		[Fact]
		public void TheAnimationExampleDrivesItsAnimationFromItsButtonsAndTheMenuSwitchesExamples()
		{
			EngineLoop.LoadScene("ExampleOne", false);
			var anim = Object.FindObjectOfType<AfterEffectAnimation>();
			// Ten frames in, the example is already playing on its own.
			EngineLoop.RunFrames(10);
			Assert.True(anim.isPlaying);

			GUI.SimulateClick("Stop");
			EngineLoop.RunFrame();
			Assert.False(anim.isPlaying);
			GUI.SimulateClick("Go to 15 and Stop");
			EngineLoop.RunFrames(3);
			Assert.Equal(15, anim.currentFrame);
			Assert.False(anim.isPlaying);
			GUI.SimulateClick("Go to 30 and Play");
			EngineLoop.RunFrame();
			Assert.True(anim.isPlaying);
			// Either frame is accepted, since the frame after the click may already have advanced
			// one.
			Assert.InRange(anim.currentFrame, 30, 31);
			EngineLoop.RunSeconds(1.2f);
			// Within 1.2 s it reaches its last frame and stops there.
			Assert.False(anim.isPlaying);
			Assert.Equal(anim.lastFrame, anim.currentFrame);

			GUI.SimulateClick("Instantiation");
			EngineLoop.RunFrame();
			Assert.Null(Object.FindObjectOfType<AEAnimationExampleController>());
			Assert.NotNull(Object.FindObjectOfType<InstantiationController>());
		}

		[Theory]
		[InlineData("ExampleTwo", "Instantiate")]
		[InlineData("AESpawnerExample", "Instantiate")]
		public void TheInstantiationExamplesAddAPlayingAnimationPerClick(string scene, string button)
		{
			EngineLoop.LoadScene(scene, false);
			EngineLoop.RunFrame();
			// Nothing plays until a click, and each click adds one animation at the origin.
			Assert.Empty(Object.FindObjectsOfType<AfterEffectAnimation>());

			GUI.SimulateClick(button);
			EngineLoop.RunFrame();
			GUI.SimulateClick(button);
			EngineLoop.RunFrames(2);

			var anims = Object.FindObjectsOfType<AfterEffectAnimation>();
			Assert.Equal(2, anims.Length);
			Assert.All(anims, a => Assert.True(a.isPlaying));
			Assert.All(anims, a => Assert.Equal(Vector3.zero, a.transform.position));
		}

		// ---- L6 Camera fit ----

		[Theory]
		[InlineData(1280, 720, tk2dCameraResolutionOverride.AutoScaleMode.FitHeight)]
		[InlineData(960, 640, tk2dCameraResolutionOverride.AutoScaleMode.FitWidth)]
		[InlineData(1280, 800, tk2dCameraResolutionOverride.AutoScaleMode.FitWidth)]
		[InlineData(2048, 1536, tk2dCameraResolutionOverride.AutoScaleMode.FitWidth)]
		[InlineData(1600, 800, tk2dCameraResolutionOverride.AutoScaleMode.FitHeight)]
		public void TheMainCameraFitsTheSideThatDiffersLessFromTheScreen(int nativeWidth, int nativeHeight, tk2dCameraResolutionOverride.AutoScaleMode mode)
		{
			using var server = new TestServer();
			Assert.True(server.StartApp());
			var camera = Camera.main.GetComponent<tk2dCamera>();
			// At one pixel per meter, world units equal pixels.
			Assert.Equal(1f, camera.CameraSettings.orthographicPixelsPerMeter);
			Assert.NotNull(camera.GetComponent<NewCameraAdjuster>());

			camera.nativeResolutionWidth = nativeWidth;
			camera.nativeResolutionHeight = nativeHeight;
			// The adjuster picks the scale mode on the frame after the native size changes.
			EngineLoop.RunFrame();

			Assert.Equal(mode, camera.CurrentResolutionOverride.autoScaleMode);
		}

		// ---- helpers: the small visual helpers on their objects ----

		[Fact]
		public void TheVisualHelpersAnimateTheirObjects()
		{
			EngineLoop.LoadScene("VisualHelpers", false);
			// Objects are looked up by name on each call, so later reads see the current values.
			Transform Obj(string name) => GameObject.Find(name).transform;
			Material Mat(string name) => GameObject.Find(name).GetComponent<Renderer>().material;
			var pathStart = Obj("PathPlayer").position;
			var particles = Obj("ParticlesOnPath").GetComponentInChildren<ParticleSystem>();

			EngineLoop.RunSeconds(0.5f);
			// Ranges are used after 0.5 s because frame timing shifts the exact values.
			Assert.InRange(Obj("Pulse").localScale.x, 1.2f, 1.25f);
			Assert.InRange(Obj("Rotate").localEulerAngles.z, 1f, 10f);
			Assert.InRange(Obj("Scale").localScale.x, 1.4f, 1.6f);
			Assert.InRange(Obj("Mover").position.x, -256f, -244f);
			Assert.Equal(45f, Obj("Spinner").eulerAngles.z, 0);
			Assert.NotEqual(pathStart, Obj("PathPlayer").position);
			Assert.NotEqual(0f, Mat("Shine").GetFloat("_ScrollX"));
			Assert.NotEqual(0f, Mat("TreeIllusion").GetFloat("_ScrollX"));
			Assert.NotEqual(0f, Mat("Vine").GetFloat("_FadeOut"));
			Assert.True(Obj("ParticlesOnPath").GetComponentInChildren<ParticleSystem>().isPlaying);
			Assert.Equal(0.00039f, Obj("TweenTest").localPosition.y, 5);

			EngineLoop.RunSeconds(1f);
			Assert.Equal(2f, Obj("Scale").localScale.x, 2);
			Assert.Equal(-200f, Obj("Mover").position.x, 1);
			Assert.NotEqual(0f, Obj("Wiggle").localEulerAngles.z);
			// By 1.5 s the particle system has stopped.
			Assert.False(Obj("ParticlesOnPath").GetComponentInChildren<ParticleSystem>().isPlaying);
			// FrameShine's offset stays zero at first and has moved after 6 more seconds.
			Assert.Equal(Vector2.zero, Mat("FrameShine").GetTextureOffset("_FXLayer1"));

			EngineLoop.RunSeconds(6f);
			Assert.NotEqual(Vector2.zero, Mat("FrameShine").GetTextureOffset("_FXLayer1"));
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Theory]
		[InlineData("out", 0.5, 100.0, 75.0)]
		[InlineData("out", 0.5, -100.0, -75.0)]
		[InlineData("in", 0.5, 100.0, 25.0)]
		[InlineData("inout", 0.25, 100.0, 12.5)]
		[InlineData("inout", 0.75, 100.0, 87.5)]
		public void TheLongCountUpEasesStartAtTheStartEndExactlyAtTheEndAndCurveBetween(string ease, double t, double change, double expected)
		{
			// Arguments are time, start, change and duration, used with start 1000 and duration 2.
			Func<double, double, double, double, double> f = ease == "out" ? GoEaseQuadraticDouble.EaseOut
				: ease == "in" ? GoEaseQuadraticDouble.EaseIn : (Func<double, double, double, double, double>)GoEaseQuadraticDouble.EaseInOut;
			Assert.Equal(1000.0, f(0, 1000, change, 2), 6);
			// t is a fraction of the duration, so t*2 is the time. For example, out at 0.5 with
			// change 100 gives 1000 + 100 * 0.5 * 1.5 = 1075, and inout at 0.25 gives 1000 + 50 *
			// 0.25 = 1012.5.
			Assert.Equal(expected + 1000, f(t * 2, 1000, change, 2), 6);
			Assert.Equal(1000 + change, f(2, 1000, change, 2), 6);
		}
	}
}
