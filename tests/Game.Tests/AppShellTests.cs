/*
 * Drives the app end to end through a TestServer and a stepped EngineLoop, then checks scene
 * objects, saved PlayerPrefs and the form fields the server recorded. Each test either starts the
 * app, which reaches the lobby, or only loads the Main scene, and then acts through simulated
 * clicks, key presses, application pauses and the passing of engine time. The helpers at the top
 * parse recorded requests (Fields, Asked) and open the lobby, settings and machine screens. Each
 * Click runs one frame, so the UI has reacted before the next lookup. Several tests seed
 * PlayerPrefs, under keys built by Prefixed, before the server starts so that startup reads them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Area730.Notifications;
using MelriRia;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>
	/// Most tests hold their TestServer in a using declaration so it is disposed when the test
	/// ends. The unreachable-server contact test disposes it by hand partway through instead.
	/// </summary>
	public class AppShellTests : EngineTest
	{
		/// <summary>
		/// Suffix that Prefixed appends to every PlayerPrefs key. It is also the value expected in
		/// each request's app_id field.
		/// </summary>
		static readonly string AppId = "melriria";

		// ---- driving helpers ----

		static Dictionary<string, string> Fields(string form)
		{
			// Parses a URL-encoded form body into a dictionary. A null body gives an empty result
			// and empty pairs are skipped. A pair with no '=' maps its key to "", and a repeated
			// key keeps its last value. Example: "a=1&b=x%20y&c" gives a→"1", b→"x y", c→"".
			var fields = new Dictionary<string, string>();
			foreach (var pair in (form ?? "").Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				// The split is capped at two parts so a value that itself holds '=' stays whole:
				// "k=a=b" gives k→"a=b".
				var parts = pair.Split('=', 2);
				fields[WebUtility.UrlDecode(parts[0])] = parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : "";
			}
			return fields;
		}

		static List<Dictionary<string, string>> Asked(TestServer server, string route)
		{
			// Returns one parsed form for each request the server recorded on exactly this route,
			// in the order Requests lists them. The list is empty when there were none.
			return server.Requests.Where(r => r.route == route).Select(r => Fields(r.form)).ToList();
		}

		static Lobby StartLobby(TestServer server)
		{
			// StartApp must report success. Two frames are then run, and the lookup below expects
			// the lobby to exist by that point.
			Assert.True(server.StartApp());
			EngineLoop.RunFrames(2);
			var lobby = Object.FindObjectOfType<Lobby>();
			Assert.NotNull(lobby);
			return lobby;
		}

		static void Click(Component root, string path)
		{
			// A wrong path makes Find return null, so the test fails here with a null reference
			// rather than an assertion.
			var item = root.transform.Find(path).GetComponent<tk2dUIItem>();
			// One frame runs after the click so that handlers reacting in the frame loop have
			// finished before the caller inspects the scene.
			item.SimulateClick();
			EngineLoop.RunFrame();
		}

		static string SpriteName(Component root, string path)
		{
			// Returns the name of the sprite currently shown. The toggle tests compare it with
			// "switch_on" and "switch_off".
			return root.transform.Find(path).GetComponent<tk2dSprite>().CurrentSprite.name;
		}

		static T OpenSettings<T>(Lobby lobby) where T : Component
		{
			// Click has already run one frame. A second frame is run before the settings screen is
			// looked up.
			Click(lobby, "LobbyGUI/SettingsButton");
			EngineLoop.RunFrame();
			// FindObjectOfType returns any live object of T, so the type argument decides which
			// settings variant the caller expects to find.
			var settings = Object.FindObjectOfType<T>();
			Assert.NotNull(settings);
			return settings;
		}

		// the machine's settings (the lobby opens its own variant): Ghost from the lobby, then its settings button
		static SettingsScreen OpenMachineSettings(Lobby lobby)
		{
			Click(lobby, "LobbyGUI/Machines/Pages/Page1/Ghost");
			// Waits up to 3 seconds until the machine GUI exists and the stage loader has gone.
			// The result of this wait is not asserted, so a timeout only shows up through the
			// lookups that follow.
			EngineLoop.RunUntil(() => Object.FindObjectOfType<MachineGUI>() != null && Object.FindObjectOfType<PandaSlotsStageLoader>() == null, 3f);
			Object.FindObjectOfType<MachineGUI>().settingsButton.SimulateClick();
			EngineLoop.RunFrame();
			// This can return null, in which case callers fail when they first use the screen.
			return Object.FindObjectOfType<SettingsScreen>();
		}

		/// <summary>
		/// Example: key "k" becomes "k" + AppId, the form under which values are stored.
		/// </summary>
		static string Prefixed(string key) { return key + AppId; }

		// ---- Start the app, swap stages ----

		[Fact]
		public void TheStartCreatesThePlayerAndTheServicesAndTheBackKeyAsksToQuit()
		{
			using var server = new TestServer();
			StartLobby(server);

			// At startup the collect and push helper objects must exist, a device id must be saved
			// under its prefixed key, and the special gift route must have been asked.
			Assert.NotNull(GameObject.Find("CollectComponent"));
			Assert.NotNull(GameObject.Find("OneSignalHelper"));
			Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString(Prefixed(GameData.DEVICE_ID_ENTRY_TAG))));
			Assert.Contains(server.Requests, r => r.route == "specialGift.php");

			// The platform is reported as Android before Escape is pressed and then released over
			// two frames. After that the exit dialog must be open and the game paused.
			Application.platform = RuntimePlatform.Android;
			Input.PressKey(KeyCode.Escape);
			EngineLoop.RunFrame();
			Input.ReleaseKey(KeyCode.Escape);
			EngineLoop.RunFrame();
			var exit = Object.FindObjectOfType<Dialog>();
			Assert.NotNull(exit);
			Assert.Equal(DialogManager.EXIT_DIALOG_NAME, exit.dialogName);
			Assert.True(PauseManager.sharedManager().isPaused);

			// button2 dismisses the exit dialog. It unpauses the game, removes the dialog and
			// requests no quit.
			exit.button2.SimulateClick();
			EngineLoop.RunFrame();
			Assert.False(PauseManager.sharedManager().isPaused);
			Assert.Null(Object.FindObjectOfType<Dialog>());
			Assert.False(EngineLoop.QuitRequested);

			// For the second press Escape is not released. Two frames open the dialog again, and
			// button1 sets QuitRequested straight from the click, without a further frame.
			Input.PressKey(KeyCode.Escape);
			EngineLoop.RunFrames(2);
			Object.FindObjectOfType<Dialog>().button1.SimulateClick();
			Assert.True(EngineLoop.QuitRequested);
		}

		// ---- Loading screen and stage loaders ----

		[Fact]
		public void TheLoadingScreenShowsItsTextSpinsAndClosesAtItsTimeout()
		{
			using var server = new TestServer();
			StartLobby(server);

			// Opens the loading screen with a 1.5 second timeout and a label text.
			LoadingManager.sharedManager().startLoading(1.5f, "Loading...");
			EngineLoop.RunFrames(2);
			var screen = Object.FindObjectOfType<LoadingScreen>();
			Assert.Equal("Loading...", screen.loadingLabel.text);
			// A second call while the screen is open must not create a second LoadingScreen.
			LoadingManager.sharedManager().startLoading(1.5f, "Again");
			Assert.Single(Object.FindObjectsOfType<LoadingScreen>());
			EngineLoop.RunSeconds(0.5f);
			// After half a second the spinner must have turned away from a z rotation of 0.
			Assert.NotEqual(0f, screen.loadingBarSprite.transform.localEulerAngles.z);

			// The total of 0.5 + 1.2 = 1.7 seconds is past the 1.5 second timeout counted from
			// either call, so the screen must be gone.
			EngineLoop.RunSeconds(1.2f);

			Assert.Null(Object.FindObjectOfType<LoadingScreen>());
			LoadingManager.sharedManager().startLoading(10f, "Next");
			EngineLoop.RunFrame();
			Assert.Equal("Next", Object.FindObjectOfType<LoadingScreen>().loadingLabel.text);
			// stopLoading closes a screen long before its 10 second timeout.
			LoadingManager.sharedManager().stopLoading();
			EngineLoop.RunFrame();
			Assert.Null(Object.FindObjectOfType<LoadingScreen>());
		}

		/// <summary>
		/// Loads the first stage from the lobby through the default stage loader. It checks that
		/// the stage is swapped only once the loader's animation covers the screen, and that the
		/// loader then removes itself.
		/// </summary>
		[Fact]
		public void AStageLoaderSwapsTheStageBehindItsTransitionAndThenGoesAway()
		{
			using var server = new TestServer();
			StartLobby(server);

			LoadingManager.instance.LoadStage(GameConfig.data.FIRST_STAGE, GameConfig.data.FIRST_STAGE, StageOpenTriggerType.OpenedFromAnotherStage);
			// The loader exists as soon as LoadStage returns, with no frame run in between.
			var loader = Object.FindObjectOfType<PandaSlotsStageLoader>();
			Assert.True(loader.stageLoaderAnimation.isPlaying);
			Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.clip == loader.closeSound && s.isPlaying);
			Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<Lobby>() == null, 2f));

			Assert.NotNull(Object.FindObjectOfType<ConnectionStage>());
			Assert.Equal("Lobby", AppEnvironment.instance.PreviousStageName);
			// When the new stage appears, the loader animation must sit on its last frame, meaning
			// the swap happened behind the finished close animation.
			Assert.Equal(loader.stageLoaderAnimation.lastFrame, loader.stageLoaderAnimation.currentFrame);
			// Unity's == reports a destroyed object as null, so this waits until the loader has
			// destroyed itself.
			Assert.True(EngineLoop.RunUntil(() => loader == null, 1.5f));
			// One more second lets ConnectionStage move on to the lobby, after which the previous
			// stage is ConnectionStage.
			TestServer.Run(1f);
			Assert.Equal("ConnectionStage", AppEnvironment.instance.PreviousStageName);
			Assert.NotNull(Object.FindObjectOfType<Lobby>());
		}

		// LoadingManager asks for "StageLoader" under GameConfig.data.FIRST_STAGE, then its required bundles: the Turbo and
		// Slot Bonanza scenes give ConnectionStage their lobby's bundle, where that build's loader is described.
		[Theory]
		[InlineData("TurboSlots", typeof(TurboSlotsStageLoader), "RightDoor", 0f, 0f)]
		[InlineData("SlotBonanza", typeof(SlotBonanzaStageLoader), "BottomBar", 0f, -318f)]
		public void AnotherBuildsStageLoaderSwapsTheStageBehindItsCover(string scene, Type type, string cover, float closedX, float closedY)
		{
			using var server = new TestServer();
			Assert.True(server.StartApp(scene: scene));
			EngineLoop.RunFrames(2);

			LoadingManager.instance.LoadStage(GameConfig.data.FIRST_STAGE, GameConfig.data.FIRST_STAGE, StageOpenTriggerType.OpenedFromAnotherStage);
			// The loader is found by the runtime type given in InlineData and cast to Component to
			// reach its transform.
			var loader = (Component)Object.FindObjectOfType(type);
			EngineLoop.RunFrame();
			// One frame after LoadStage the lobby must still be present, because the swap waits
			// for the cover.
			Assert.NotNull(Object.FindObjectOfType<Lobby>());
			Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<Lobby>() == null, 2f));

			Assert.NotNull(Object.FindObjectOfType<ConnectionStage>());
			// While the new stage is in place, the cover child must rest at its closed position.
			// For example, SlotBonanza's BottomBar sits at (0, -318).
			Assert.Equal(new Vector2(closedX, closedY), (Vector2)loader.transform.Find(cover).localPosition);
			Assert.True(EngineLoop.RunUntil(() => loader == null, 1.5f));
			TestServer.Run(1f);
			Assert.NotNull(Object.FindObjectOfType<Lobby>());
		}

		// From the Legend build's start, a machine opened from the lobby and left goes through the build's
		// stage loader both ways, and the lobby comes back where the player had scrolled it, the launch check asked once.
		[Fact]
		public void LeavingAMachineGoesThroughTheStageLoaderBackToTheScrolledLobby()
		{
			using var server = new TestServer();
			Assert.True(server.StartApp(scene: "LegendSlots"));
			EngineLoop.RunFrames(2);
			var scroll = Object.FindObjectOfType<LegendSlotsLobbyGUI>().scrollableArea;
			// Records the scroll position at launch so it can be compared after the drag.
			var launched = scroll.Value;
			// Drags the lobby background from screen y 300 to y 100 over two frames. One second
			// then lets the scroll settle.
			Input.SetMousePosition(new Vector3(640, 300));
			scroll.backgroundUIItem.SimulateDown();
			EngineLoop.RunFrame();
			Input.SetMousePosition(new Vector3(640, 100));
			EngineLoop.RunFrame();
			scroll.backgroundUIItem.SimulateUp();
			TestServer.Run(1f);
			var scrolled = scroll.Value;
			// The scroll position must have changed, compared to 3 decimal places.
			Assert.NotEqual(launched, scrolled, 3);

			Click(Object.FindObjectOfType<Lobby>(), "LobbyGUI/ScrollArea/Content/Ghost/MachineButton");
			// The loader must appear within 3 seconds and the machine within 2 more. The loader
			// must still be covering when the machine arrives and be gone one second later.
			Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<PandaSlotsStageLoader>() != null, 3f));
			Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<Machine>() != null, 2f));
			Assert.NotNull(Object.FindObjectOfType<PandaSlotsStageLoader>());
			TestServer.Run(1f);
			Assert.Null(Object.FindObjectOfType<PandaSlotsStageLoader>());

			// The more-games button leaves the machine and starts the loader's animation again.
			Object.FindObjectOfType<Machine>().machineGUI.moreGamesButton.SimulateClick();
			EngineLoop.RunFrame();
			Assert.True(Object.FindObjectOfType<PandaSlotsStageLoader>().stageLoaderAnimation.isPlaying);
			Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<Lobby>() != null, 2f));
			// The return goes straight to the lobby, without passing through ConnectionStage.
			Assert.Null(Object.FindObjectOfType<ConnectionStage>());
			Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<PandaSlotsStageLoader>() == null, 2f));
			// The lobby comes back at the scrolled position, to 3 decimal places.
			Assert.Equal(scrolled, Object.FindObjectOfType<LegendSlotsLobbyGUI>().scrollableArea.Value, 3);
			// The launch check request must have been sent once in total, not again on the return
			// to the lobby.
			Assert.Equal(1, server.Requests.Count(r => r.route == "isFirstMission.php"));
		}

		// ---- GameConfig ----

		[Fact]
		public void GameConfigServesTheScenesStageListAndRequirements()
		{
			// Loads the Main scene without starting the app, which is enough for GameConfig and
			// Player to work.
			EngineLoop.LoadScene("Main", false);

			Assert.Equal("ConnectionStage", GameConfig.data.FIRST_STAGE);
			Assert.Equal(AssetBundleType.Lobby, GameConfig.data.getStageConfiguration("Lobby").assetBundleType);
			Assert.Null(GameConfig.data.getStageRequirements("NoSuchStage"));
			var requirements = GameConfig.data.getStageRequirements("Lobby");
			// Lobby's requirements list exactly one bundle, Lobby itself.
			Assert.Equal(new[] { "Lobby" }, requirements.getRequiredAssetBundles());
			Assert.Single(requirements.getRequiredAssetBundles());
			Assert.Equal(1f, GameConfig.data.MULTIPLIER_OF_BASE_SCORE_FACTOR_FOR_LEVELING);
			// With no saved prefs a new Player starts with a balance of 1000.
			Assert.Equal(1000, new Player().getBalance());
		}

		// ---- Player and GameData ----

		[Fact]
		public void ThePlayersBalanceLevelAndDatesAreSavedAndReadBack()
		{
			EngineLoop.LoadScene("Main", false);
			// Values written through one Player must be read back by a fresh Player. That shows
			// each setter persists on its own, with no separate save call.
			var player = new Player();
			var next = new DateTime(2030, 1, 2, 3, 4, 5);

			// Worked numbers: 1000 + 250 = 1250 balance, and a level of 1 + 2 = 3.
			player.addBalance(250);
			player.addLevel(2);
			player.addScore(40);
			player.setNextCollectDate(next);
			player.setLastBetIndex(3);
			player.setNotificationState(false);

			var again = new Player();
			Assert.Equal(1250, again.getBalance());
			Assert.Equal(3, again.getLevel());
			Assert.Equal(40, again.getScore());
			Assert.Equal(next, again.getNextCollectDate());
			Assert.Equal(3, again.getLastBetIndex());
			Assert.False(again.getNotificationState());
			Assert.Equal(player.getDeviceId(), again.getDeviceId());
			// The balance is stored as a string under its prefixed key.
			Assert.Equal("1250", PlayerPrefs.GetString(Prefixed(GameData.BALANCE_ENTRY_TAG)));
		}

		/// <summary>
		/// Adding -5000 to a balance of 1000 clamps it to 0. The clamped value is also what gets
		/// saved, since a fresh Player reads 0 as well.
		/// </summary>
		[Fact]
		public void TheBalanceNeverGoesBelowZero()
		{
			EngineLoop.LoadScene("Main", false);
			var player = new Player();

			player.addBalance(-5000);

			Assert.Equal(0, player.getBalance());
			Assert.Equal(0, new Player().getBalance());
		}

		/// <summary>
		/// Keys saved without the app suffix, seeded before the scene loads, are read by a new
		/// Player and moved under their prefixed keys. The old keys are deleted.
		/// </summary>
		[Fact]
		public void ValuesSavedWithoutTheAppPrefixAreMovedUnderIt()
		{
			PlayerPrefs.SetString(GameData.BALANCE_ENTRY_TAG, "4321");
			PlayerPrefs.SetInt(GameData.LEVEL_ENTRY_TAG, 7);
			EngineLoop.LoadScene("Main", false);

			var player = new Player();

			Assert.Equal(4321, player.getBalance());
			Assert.Equal(7, player.getLevel());
			Assert.False(PlayerPrefs.HasKey(GameData.BALANCE_ENTRY_TAG));
			Assert.False(PlayerPrefs.HasKey(GameData.LEVEL_ENTRY_TAG));
			Assert.Equal(7, PlayerPrefs.GetInt(Prefixed(GameData.LEVEL_ENTRY_TAG)));
		}

		// ---- Player-prefs sync ----

		[Theory]
		[InlineData("5000", "4", 5000, 4)]
		[InlineData("500", "1", 3000, 2)]
		public void AtStartTheServersSavedBalanceAndLevelAreTakenOnlyWhenHigher(string serverBalance, string serverLevel, long balance, int level)
		{
			// The local balance is 3000 and the level 2. In the first row the server's 5000/4 is
			// higher, so both values are taken. In the second row 500/1 is lower, so 3000/2 stays.
			// hasSeenBonus is taken in both rows.
			PlayerPrefs.SetString(Prefixed(GameData.BALANCE_ENTRY_TAG), "3000");
			PlayerPrefs.SetInt(Prefixed(GameData.LEVEL_ENTRY_TAG), 2);
			using var server = new TestServer();
			server.On("player_prefs_syncer.php", "[{\"key\":\"balance\",\"value\":\"" + serverBalance + "\",\"type\":\"2\"},"
				+ "{\"key\":\"level\",\"value\":\"" + serverLevel + "\",\"type\":\"1\"},{\"key\":\"hasSeenBonus\",\"value\":\"1\",\"type\":\"1\"}]");

			StartLobby(server);
			TestServer.Run(0.5f);

			var player = new Player();
			Assert.Equal(balance, player.getBalance());
			Assert.Equal(level, player.getLevel());
			Assert.True(player.hasSeenBonus());
			// Startup must send exactly one sync request, and its command must be get_and_set.
			Assert.Equal("get_and_set", Asked(server, "player_prefs_syncer.php").Single()["command"]);
		}

		[Fact]
		public void AnAnswerWithABadEntryRestoresNothingAfterIt()
		{
			using var server = new TestServer();
			// The balance value "lots" cannot be parsed. The level row after it must not be
			// applied either, so both stay at their defaults of 1000 and 1.
			server.On("player_prefs_syncer.php", "[{\"key\":\"balance\",\"value\":\"lots\",\"type\":\"2\"},{\"key\":\"level\",\"value\":\"9\",\"type\":\"1\"}]");

			StartLobby(server);
			TestServer.Run(0.5f);

			Assert.Equal((1000, 1), (new Player().getBalance(), new Player().getLevel()));
		}

		[Fact]
		public void ThePlayerPrefsAreSentToTheServerEveryThirtySeconds()
		{
			using var server = new TestServer();
			StartLobby(server);
			// Counts only the sync requests whose command is "set", leaving out the get_and_set
			// sent at startup.
			int Sets() { return Asked(server, "player_prefs_syncer.php").Count(f => f["command"] == "set"); }

			// No set has been sent by 29 seconds. By 29 + 31 = 60 seconds there are two,
			// consistent with one every 30 seconds.
			TestServer.Run(29f);
			Assert.Equal(0, Sets());
			TestServer.Run(31f);
			Assert.Equal(2, Sets());
		}

		[Fact]
		public void WhenTheAppIsPausedThePlayerPrefsAreSentToTheServer()
		{
			// Seeds a balance of 2500 so it can be found in the payload sent on pause.
			PlayerPrefs.SetString(Prefixed(GameData.BALANCE_ENTRY_TAG), "2500");
			using var server = new TestServer();
			StartLobby(server);

			EngineLoop.SendApplicationPause(true);
			TestServer.Run(0.3f);

			var set = Asked(server, "player_prefs_syncer.php").Single(f => f["command"] == "set");
			// The action field holds a JSON list of entries with key, value and type. Keys appear
			// without the app suffix, and the balance is sent as the string "2500" with type 2.
			var entries = new JSONObject(set["action"]).list;
			var balance = entries.Single(e => e.GetField("key").str == GameData.BALANCE_ENTRY_TAG);
			Assert.Equal("2500", balance.GetField("value").str);
			Assert.Equal(2, (int)balance.GetField("type").n);
			Assert.Contains(entries, e => e.GetField("key").str == GameData.DEVICE_ID_ENTRY_TAG);
		}

		// ---- Level maths ----

		[Theory]
		[InlineData(1, 200, 350)]
		[InlineData(2, 1400, 400)]
		[InlineData(14, 109400, 1000)]
		[InlineData(15, 126200, 1250)]
		[InlineData(30, 522200, 5200)]
		public void TheScoreNeededAndTheBonusGrowWithTheLevel(int level, double neededScore, int bonus)
		{
			EngineLoop.LoadScene("Main", false);

			// Fixed checkpoints for the score needed and the level-up bonus. The needed score is a
			// double, so the InlineData numbers are compared as doubles.
			Assert.Equal(neededScore, LevelComponent.getLevelUpNeededScore(level));
			Assert.Equal(bonus, LevelComponent.getLevelUpBonus(level));
		}

		[Theory]
		[InlineData(1, 0, new[] { 1 })]
		[InlineData(6, 0, new[] { 1, 5, 10, 20, 50 })]
		[InlineData(8, 0, new[] { 1, 5, 10, 20, 50, 100 })]
		[InlineData(2, 20, new[] { 1, 5, 10, 20 })]
		public void BetsUnlockByLevel(int level, int minBet, int[] bets)
		{
			// Level 1 unlocks only the bet of 1, level 6 five bets and level 8 adds 100. Level 2
			// with a minimum bet of 20 yields the bets through 20.
			Assert.Equal(bets, LevelComponent.getBetsUnlockedForLevel(level, minBet));
		}

		[Fact]
		public void APlayerLevelsUpOnceTheLevelsScoreIsReachedAndStartsAgainFromZero()
		{
			EngineLoop.LoadScene("Main", false);
			var player = new Player();

			// At level 1 the needed score is 200. With 199 points levelUp leaves the level at 1
			// and shouldLevelUp is false.
			player.addScore(199);
			player.levelUp();
			Assert.Equal(1, player.getLevel());
			Assert.False(LevelComponent.shouldLevelUp(player));

			// One more point reaches 200. levelUp then moves to level 2 and resets the score to 0.
			player.addScore(1);
			Assert.True(LevelComponent.shouldLevelUp(player));
			player.levelUp();

			Assert.Equal(2, player.getLevel());
			Assert.Equal(0, player.getScore());
		}

		// ---- Collect timer ----

		[Theory]
		[InlineData(1, 1500)]
		[InlineData(10, 1680)]
		public void CollectPaysByLevelAndTheTimerStartsCountingDown(int level, long balance)
		{
			PlayerPrefs.SetInt(Prefixed(GameData.LEVEL_ENTRY_TAG), level);
			using var server = new TestServer();
			var lobby = StartLobby(server);
			string label = null; bool? canCollect = null;
			// Subscribes before time runs so the first update, showing "COLLECT", is captured.
			AppEnvironment.instance.onCollectChange += (text, can) => { label = text; canCollect = can; };
			EngineLoop.RunSeconds(1.1f);
			Assert.Equal("COLLECT", label);
			// The collect amount is 500 + 20 × (level - 1). Level 1 pays 500 and level 10 pays 500
			// + 180 = 680, giving balances of 1500 and 1680 from 1000.
			Assert.Equal(500 + 20 * (level - 1), AppEnvironment.instance.getCollectAmountForLevel(level));

			Click(lobby, "LobbyGUI/CollectButton");
			EngineLoop.RunSeconds(1.1f);

			Assert.Equal(balance, new Player().getBalance());
			Assert.False(AppEnvironment.instance.canCollect());
			Assert.False(canCollect);
			// After collecting, the label counts down from three hours. After about 1.1 seconds it
			// reads 02:59:5x, and the next collect date lies 179 to 180 minutes ahead.
			Assert.StartsWith("02:59:5", label);
			Assert.InRange((new Player().getNextCollectDate() - DateTime.Now).TotalMinutes, 179, 180);
		}

		[Theory]
		[InlineData(-1, true)]
		[InlineData(1, false)]
		[InlineData(5, true)]
		public void CollectIsOpenOnceTheDateHasPassedOrWhenItLiesBeyondTheInterval(int hoursAhead, bool canCollect)
		{
			// The next collect date is stored as the string of DateTime.ToBinary. A date an hour
			// in the past is open and one an hour ahead is closed. A date five hours ahead, beyond
			// the three-hour interval, is open too.
			PlayerPrefs.SetString(Prefixed(GameData.NEXT_COLLECT_ENTRY_TAG), DateTime.Now.AddHours(hoursAhead).ToBinary().ToString());
			using var server = new TestServer();
			StartLobby(server);

			Assert.Equal(canCollect, AppEnvironment.instance.canCollect());
		}

		// ---- Notifications ----

		[Fact]
		public void WhenTheAppIsPausedWithCoinsToCollectFiveRemindersAreScheduled()
		{
			using var server = new TestServer();
			StartLobby(server);

			EngineLoop.SendApplicationPause(true);

			// The reminders are sorted by id because the order in which they were scheduled is not
			// asserted.
			var scheduled = AndroidNotifications.scheduledNotifications.OrderBy(n => n.id).ToList();
			Assert.Equal(new[] { 0, 1, 2, 3, 4 }, scheduled.Select(n => n.id));
			// Delays are in milliseconds, divided here into seconds: 3 hours, then 1, 2, 4 and 7
			// days.
			Assert.Equal(new long[] { 3 * 3600, 86400, 2 * 86400, 4 * 86400, 7 * 86400 }, scheduled.Select(n => n.delay / 1000));
			Assert.All(scheduled, n => Assert.False(string.IsNullOrEmpty(n.title)));
			Assert.All(scheduled, n => Assert.False(string.IsNullOrEmpty(n.body)));
			Assert.All(scheduled, n => Assert.Equal("MelriRia Slots", n.ticker));
		}

		[Fact]
		public void TurningNotificationsOffInTheSettingsCancelsEveryReminderAndOnSchedulesThemAgain()
		{
			using var server = new TestServer();
			var lobby = StartLobby(server);
			// Pausing and then resuming makes sure reminders have been scheduled before the toggle
			// is used.
			EngineLoop.SendApplicationPause(true);
			EngineLoop.SendApplicationPause(false);
			var settings = OpenSettings<ControlableSettingsScreen>(lobby);
			Assert.Equal("switch_on", SpriteName(settings, "NotificationToggle/Switch"));

			Click(settings, "NotificationToggle");

			Assert.Equal("switch_off", SpriteName(settings, "NotificationToggle/Switch"));
			Assert.False(new Player().getNotificationState());
			// Turning notifications off saves the state and clears every scheduled reminder.
			// Turning them on schedules all five again.
			Assert.Empty(AndroidNotifications.scheduledNotifications);

			Click(settings, "NotificationToggle");

			Assert.True(new Player().getNotificationState());
			Assert.Equal(5, AndroidNotifications.scheduledNotifications.Count);
		}

		// ---- Asset bundles ----

		[Fact]
		public void AStageBundleWhoseDownloadFailsIsReportedAndTheFirstStageOpensInstead()
		{
			using var server = new TestServer();
			// The bundle URL answer points at a bundle path that the test server does not serve,
			// so the download fails.
			server.On("asset_bundle_url", "{\"data\":\"" + ServerRequest.HOST_MELRIRIA + "bundles/Lobby.unity3d\"}");
			StartLobby(server);
			var lobbyBundle = GameConfig.data.getStageConfiguration("Lobby");
			// Raising the version and setting loadFromScene makes the manager fetch the Lobby
			// bundle instead of using what is already loaded.
			lobbyBundle.version = 2;
			lobbyBundle.loadFromScene = true;
			AssetBundleManager.DownloadCompletionInfo? reported = null;
			AssetBundleManager.instance.onDownloadCompleted += (stage, info) => reported = info;
			bool replaced = false;

			AppEnvironment.instance.ReplaceStageAsync("Lobby", StageOpenTriggerType.OpenedFromAnotherStage, () => replaced = true);
			// Each poll waits up to a second for web responses before checking the completion
			// callback. The whole wait is capped at 3 seconds.
			Assert.True(EngineLoop.RunUntil(() => { WebRequests.WaitForResponses(1f); return replaced; }, 3f));

			Assert.Equal(AssetBundleManager.DownloadCompletionResult.DownloadFailed, reported.Value.result);
			Assert.Equal("Lobby", reported.Value.stageName);
			Assert.False(AssetBundleManager.instance.isAssetBundleLoaded("Lobby"));
			var asked = Asked(server, "asset_bundle_url").Single();
			// The URL request must carry the bundle name and the raised version "2", and the
			// returned URL must then be requested.
			Assert.Equal(("Lobby", "2"), (asked["bundle"], asked["version"]));
			Assert.Contains(server.Requests, r => r.route == "bundles/Lobby.unity3d");
			// After the failure the first stage opens instead, and Lobby is recorded as the
			// previous stage.
			Assert.Equal("ConnectionStage", AppEnvironment.instance.getStageName());
			Assert.Equal("Lobby", AppEnvironment.instance.PreviousStageName);
		}

		// ---- Resources, localisation ----

		[Fact]
		public void PrefabsAreFoundUnderTheirTagThenUnderTheirNameAlone()
		{
			EngineLoop.LoadScene("Main", false);
			var resources = ResourceManager.sharedManager;

			// LoadPrefab takes a prefab name and a tag. An unknown name such as NoSuchScreen gives
			// null rather than throwing.
			Assert.NotNull(resources.LoadPrefab("Stage", "Lobby").GetComponent<Lobby>());
			Assert.NotNull(resources.LoadPrefab("Stage", "ConnectionStage").GetComponent<ConnectionStage>());
			Assert.NotNull(resources.LoadPrefab("Dialog", "Lobby").GetComponent<Dialog>());
			Assert.Null(resources.LoadPrefab("NoSuchScreen", "Lobby"));
			Assert.NotNull(resources.LoadSound("CollectCoins", "Lobby"));
		}

		[Fact]
		public void TheTextsFollowTheDeviceLanguageOnlyWhenItsTextsAreShipped()
		{
			var culture = CultureInfo.CurrentUICulture;
			try
			{
				// The UI culture is set to French before the scene loads so that the managers read
				// it at startup.
				CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
				EngineLoop.LoadScene("Main", false);
				EngineLoop.RunFrame();

				Assert.Equal("fr-FR", ResourceManager.sharedManager.getDeviceLanguageCode());
				// The device reports fr-FR, yet English is loaded, and the texts resolve in
				// English.
				Assert.Equal("en-US", LocalizationManager.sharedManager.LoadedLanguage);
				Assert.Equal("Version", LocalizationManager.sharedManager.GetTextValue("common_version_title"));
				// Once French is listed as unsupported, the device language code itself falls back
				// to en-US.
				ResourceManager.sharedManager.unsupportedLanguages.Add("French");
				Assert.Equal("en-US", ResourceManager.sharedManager.getDeviceLanguageCode());
			}
			finally { CultureInfo.CurrentUICulture = culture; }
		}

		// ---- Caching ----

		static byte[] Png(int width, int height)
		{
			// Builds a 33-byte buffer that starts like a PNG header, enough for the image loader
			// to read a size. The remaining bytes stay zero.
			var png = new byte[33];
			new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(png, 0);
			// Width and height are written big-endian at bytes 16–19 and 20–23. For example, width
			// 320 gives 0, 0, 1, 64.
			png[16] = (byte)(width >> 24); png[17] = (byte)(width >> 16); png[18] = (byte)(width >> 8); png[19] = (byte)width;
			png[20] = (byte)(height >> 24); png[21] = (byte)(height >> 16); png[22] = (byte)(height >> 8); png[23] = (byte)height;
			return png;
		}

		[Fact]
		public void AnImageAskedTwiceIsDownloadedOnceForBothAndABadOneFails()
		{
			// Binding to port 0 lets the OS pick a free port. The probe is stopped so that
			// HttpListener can take that port.
			var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			string images = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			var listener = new HttpListener();
			listener.Prefixes.Add(images);
			listener.Start();
			int hits = 0;
			// Serves requests on a background thread. /banner.png returns the 320×100 header and
			// anything else returns three bytes that are not an image.
			Task.Run(async () =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext context;
					// GetContextAsync throws once the listener is closed, which ends the loop.
					try { context = await listener.GetContextAsync(); } catch (Exception) { return; }
					// Interlocked is used because hits is written on the server thread and read on
					// the test thread.
					Interlocked.Increment(ref hits);
					var body = context.Request.Url.AbsolutePath == "/banner.png" ? Png(320, 100) : new byte[] { 1, 2, 3 };
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				}
			});
			try
			{
				var loaded = new List<(Texture2D, object)>();
				var failed = new List<object>();
				// Both calls ask for the same URL before any response has arrived. Each caller's
				// state object comes back in its own callback.
				CachingManager.instance.LoadImageFromCacheOrWeb(images + "banner.png", "first", (t, s) => loaded.Add((t, s)), s => failed.Add(s));
				CachingManager.instance.LoadImageFromCacheOrWeb(images + "banner.png", "second", (t, s) => loaded.Add((t, s)), s => failed.Add(s));
				// The list loader reports a failure through its failure callback with the caller's
				// state "promo".
				CachingManager.instance.LoadImagesFromCacheOrWeb(new[] { images + "broken.png" }, "promo", (ts, s) => loaded.Add((null, s)), s => failed.Add(s));

				Assert.True(EngineLoop.RunUntil(() => { WebRequests.WaitForResponses(1f); return loaded.Count == 2 && failed.Count == 1; }, 3f));

				Assert.Equal(new object[] { "first", "second" }, loaded.Select(l => l.Item2));
				// Both callers receive the same Texture2D instance.
				Assert.Same(loaded[0].Item1, loaded[1].Item1);
				Assert.Equal((320, 100), (loaded[0].Item1.width, loaded[0].Item1.height));
				Assert.Equal("promo", failed[0]);
				// Two hits means one for the banner, shared by both callers, and one for the
				// broken image.
				Assert.Equal(2, hits);
			}
			finally { listener.Close(); }
		}

		// ---- Server requests, analytics ----

		[Fact]
		public void ServerRequestsCarryThePlayersStandardFields()
		{
			using var server = new TestServer();
			StartLobby(server);

			// The first recorded sync request is used as a sample of the fields sent with every
			// request.
			var fields = Asked(server, "player_prefs_syncer.php")[0];

			Assert.Equal(new Player().getDeviceId(), fields["device_id"]);
			Assert.Equal("Android", fields["platform"]);
			Assert.Equal(AppId, fields["app_id"]);
			Assert.Equal(GameConfig.data.APP_VERSION, fields["app_version"]);
			Assert.Equal(FacebookData.NOT_CONNECTED_STRING, fields["fbid"]);
			Assert.Equal(SystemInfo.deviceUniqueIdentifier, fields["device_unique_id"]);
			// The first request carries an event counter of "0".
			Assert.Equal("0", fields["event_counter"]);
		}

		[Fact]
		public void EventsAndCrashesAreReportedToTheServerWithTheStandardReport()
		{
			using var server = new TestServer();
			StartLobby(server);

			// A logged exception must be reported as a crash event.
			Debug.LogException(new InvalidOperationException("boom"));
			TestServer.Run(0.3f);

			var events = Asked(server, "metrics/report_event");
			var start = events.First(e => e["event"] == "app_start");
			// app_start reports the default balance and level, with ConnectionStage as the stage
			// active when it was sent.
			Assert.Equal(("1000", "1", "ConnectionStage"), (start["balance"], start["level"], start["stage_name"]));
			Assert.Contains(events, e => e["event"] == "Sessions_Start");
			// The crash carries the message in its reason, a stack trace that includes the logging
			// call, and the stage active at that moment, Lobby.
			var crash = events.Single(e => e["event"] == "crash" && e["reason"].Contains("boom"));
			Assert.Contains("Debug.LogException", crash["stack_trace"]);
			Assert.Equal("Lobby", crash["stage_name"]);
		}

		// ---- Logging ----

		[Fact]
		public void TheLogKeepsTheLast200EntriesAndWritesErrorsWithTheirStack()
		{
			var log = LogManager.sharedManager;
			// 250 entries plus one error makes 251. Keeping the last 200 drops entries 0 to 50, so
			// the oldest one kept is entry 51.
			for (int i = 0; i < 250; i++) log.Log("entry " + i);
			log.LogError("bad");

			var recent = log.getRecentLogs();

			Assert.Equal(LogManager.MAX_NUMBER_OF_LOGS, recent.Count);
			Assert.Equal("entry 51", recent[0].message);
			Assert.Equal(LogType.Error, recent.Last().type);
			var text = log.getLogsAsString();
			// Each entry is written as "Type: message" followed by a newline. An error adds its
			// stack on the next line.
			Assert.StartsWith("Log: entry 51\n", text);
			Assert.Contains("Error: bad\n" + recent.Last().stack + "\n", text);
			Assert.False(string.IsNullOrEmpty(recent.Last().stack));
		}

		// ---- Screens and dialogs ----

		[Fact]
		public void ADialogByNameIsShownOnceUntilItIsClosed()
		{
			using var server = new TestServer();
			StartLobby(server);
			var dialogs = DialogManager.sharedManager();
			bool yes = false;

			// Shows a two-button dialog named ASK. button2 sets the flag through onButton2Press.
			var first = dialogs.displayDialog("ASK", "Sure?", "No", "Yes", "Lobby");
			first.onButton2Press = () => yes = true;
			// While ASK is open, another request with the same name returns null and shows
			// nothing.
			Assert.Null(dialogs.displayDialog("ASK", "Again?", "No", "Yes", "Lobby"));
			EngineLoop.RunFrame();
			first.button2.SimulateClick();
			EngineLoop.RunFrame();

			Assert.True(yes);
			// Unity's overloaded == is used because a destroyed dialog is still a non-null C#
			// reference, which Assert.Null would not catch.
			Assert.True(first == null);
			Assert.False(dialogs.isDialogDisplayed("ASK"));
			// Once ASK is closed, the name is free and the dialog can be shown again.
			Assert.NotNull(dialogs.displayDialog("ASK", "Again?", "No", "Yes", "Lobby"));
		}

		[Fact]
		public void EachNewScreenIsPushedInFrontOfTheOthers()
		{
			using var server = new TestServer();
			StartLobby(server);

			var first = DialogManager.sharedManager().displayDialog("ONE", "1", "No", "Yes", "Lobby");
			var alert = DialogManager.sharedManager().displayAlert("TWO", "2", "OK", "Lobby");
			EngineLoop.RunFrame();

			// Each new screen sits 10 units nearer the camera in z than the one before it.
			Assert.Equal(first.transform.position.z - 10f, alert.transform.position.z);
			Assert.Equal("OK", alert.transform.Find("Button/ButtonText").GetComponent<tk2dTextMesh>().text);
			first.button1.SimulateClick();
			EngineLoop.RunFrame();
			// After the first dialog closes, the third screen is placed 10 units in front of the
			// alert.
			var third = DialogManager.sharedManager().displayDialog("THREE", "3", "No", "Yes", "Lobby");
			EngineLoop.RunFrame();
			Assert.Equal(alert.transform.position.z - 10f, third.transform.position.z);
		}

		// ---- Pause ----

		[Fact]
		public void PausingIsCountedByCallerAndHoldsTimeAndSound()
		{
			using var server = new TestServer();
			StartLobby(server);
			var pause = PauseManager.sharedManager();
			int paused = 0, resumed = 0;
			pause.OnPause += () => paused++;
			pause.OnUnPause += () => resumed++;

			// Pauses are tracked per caller. The two pauses from "store" are matched by two
			// unpauses, and an unpause from "nobody", who never paused, changes nothing.
			pause.Pause("store");
			pause.Pause("store");
			pause.Pause("video");
			Assert.True(pause.isPaused);
			// While paused, time scale is 0 and the audio listener is paused.
			Assert.Equal(0f, Time.timeScale);
			Assert.True(AudioListener.pause);

			pause.UnPause("store");
			pause.UnPause("store");
			pause.UnPause("nobody");
			Assert.True(pause.isPaused);

			pause.UnPause("video");
			Assert.False(pause.isPaused);
			Assert.Equal(1f, Time.timeScale);
			Assert.False(AudioListener.pause);
			// Four pause calls and four unpause calls raise OnPause once and OnUnPause once, on
			// the first pause and the final release.
			Assert.Equal((1, 1), (paused, resumed));
		}

		// ---- Sound ----

		[Fact]
		public void TheSpinSoundFadesOutAndStopsThenFadesBackInLooping()
		{
			using var server = new TestServer();
			StartLobby(server);
			var sound = SoundManager.sharedManager();
			var source = sound.GetComponent<AudioSource>();
			sound.LoadSpinSound("Lobby");
			// The spin sound is played with a 0.5 second fade-in and loops.
			sound.playSpinSound(0.5f);
			EngineLoop.RunSeconds(0.6f);
			Assert.True(source.isPlaying);
			Assert.True(source.loop);

			// Stopping fades the volume out. After 1 second it is between 0.3 and 0.7, and after
			// 2.1 seconds it is 0 and the source has stopped.
			sound.stopSpinSound();
			EngineLoop.RunSeconds(1f);
			Assert.InRange(source.volume, 0.3f, 0.7f);
			EngineLoop.RunSeconds(1.1f);
			Assert.Equal(0f, source.volume);
			Assert.False(source.isPlaying);

			// Playing again fades back in to full volume within 0.6 seconds.
			sound.playSpinSound(0.5f);
			EngineLoop.RunSeconds(0.6f);
			Assert.Equal(1f, source.volume);
			Assert.True(source.isPlaying);
		}

		[Fact]
		public void AnEffectPlaysOnceWithinItsBlockingInterval()
		{
			using var server = new TestServer();
			StartLobby(server);
			var sound = SoundManager.sharedManager();
			var clip = ResourceManager.sharedManager.LoadSound("CollectCoins", "Lobby");

			// A play returns true when it happens. A second "coins" play within 0.2 seconds is
			// refused, while a different key plays on its own.
			Assert.True(sound.playEffectAndBlockForInterval(clip, "coins", 0.2f));
			Assert.False(sound.playEffectAndBlockForInterval(clip, "coins", 0.2f));
			Assert.True(sound.playEffectAndBlockForInterval(clip, "other", 0.2f));
			// The wait is made in real time with Thread.Sleep rather than by running engine
			// seconds, and 300 ms is past the 0.2 second block.
			Thread.Sleep(300);
			EngineLoop.RunFrame();

			Assert.True(sound.playEffectAndBlockForInterval(clip, "coins", 0.2f));
			// Three sources are playing: the first coins play, other, and the coins play after the
			// block. The refused play added none.
			Assert.Equal(3, Object.FindObjectsOfType<AudioSource>().Count(s => s.clip == clip && s.isPlaying));
		}

		// ---- Settings screens ----

		[Fact]
		public void MuteInTheSettingsScreenSilencesTheAppAndIsRemembered()
		{
			using var server = new TestServer();
			var lobby = StartLobby(server);
			var settings = OpenMachineSettings(lobby);
			// The machine settings show "Version " followed by the app version.
			Assert.Equal("Version " + GameConfig.data.APP_VERSION, settings.versionLabel.text);

			// Muting sets the listener volume to 0, shows the On sprite and saves 1 under the
			// prefixed mute key.
			Click(settings, "MuteButton");

			Assert.Equal(0f, AudioListener.volume);
			Assert.Equal("MuteSoundControl On", SpriteName(settings, "MuteButton/Sprite"));
			Assert.Equal(1, PlayerPrefs.GetInt(Prefixed(SettingsData.MUTE_SETTING_TAG)));
			// After the volume is reset by hand, constructing GameSettingsManager applies the
			// saved mute again.
			AudioListener.volume = 1f;
			Assert.True(new GameSettingsManager().getMuteSetting());
			Assert.Equal(0f, AudioListener.volume);

			Click(settings, "MuteButton");
			Assert.Equal(1f, AudioListener.volume);
			Assert.Equal("MuteSoundControl Off", SpriteName(settings, "MuteButton/Sprite"));
			// Paytable and More Coins each open their own screen from the settings.
			Click(settings, "PaytableButton");
			Assert.NotNull(GameObject.Find("PaytableContainerScreen(Clone)"));
			Click(settings, "MoreCoinsButton");
			Assert.NotNull(Object.FindObjectOfType<MoreCoinsScreen>());

			Click(settings, "CloseButton");
			Assert.Null(Object.FindObjectOfType<SettingsScreen>());
		}

		[Fact]
		public void TheLobbySettingsVariantSetsTheMusicAndEffectsVolumes()
		{
			using var server = new TestServer();
			var lobby = StartLobby(server);
			var settings = OpenSettings<ControlableSettingsScreen>(lobby);
			var sound = SoundManager.sharedManager();
			var mixer = sound.GetComponent<AudioSource>().outputAudioMixerGroup.audioMixer;
			Assert.Equal(GameConfig.data.APP_VERSION, settings.versionTextObject.GetComponent<TMPro.TextMeshPro>().text);
			// Default slider values are 1 for music and 0.25 for effects.
			Assert.Equal((1f, 0.25f), (settings.musicSlider.Value, settings.effectsSlider.Value));

			// Slider changes take effect after one frame, becoming the sound manager's music and
			// effects coefficients.
			settings.musicSlider.Value = 0.5f;
			settings.effectsSlider.Value = 0.8f;
			EngineLoop.RunFrame();
			Assert.Equal((0.5f, 0.8f), (sound.musicValueCoefficient, sound.effectsValueCoefficient));
			mixer.GetFloat("Volume", out float volume);
			// With music at 0.5 and effects at 0.8 the mixer's Volume reads -20. With music at 0
			// it drops to -80.
			Assert.Equal(-20f, volume);

			settings.musicSlider.Value = 0f;
			EngineLoop.RunFrame();
			mixer.GetFloat("Volume", out volume);
			Assert.Equal(-80f, volume);
		}

		[Fact]
		public void AFingerDraggingTheEffectsSliderSetsTheEffectsVolume()
		{
			using var server = new TestServer();
			var thumb = OpenSettings<ControlableSettingsScreen>(StartLobby(server)).effectsSlider.thumbBtn;
			// Places the pointer on the effects slider's thumb in screen space before pressing it.
			Input.SetMousePosition(Camera.main.WorldToScreenPoint(thumb.transform.position));
			thumb.SimulateDown();
			EngineLoop.RunFrame();
			// Dragging 180 pixels to the right over one frame leaves the effects value at 0.75, to
			// 3 decimal places.
			Input.SetMousePosition(Input.mousePosition + new Vector3(180f, 0f));
			EngineLoop.RunFrame();
			thumb.SimulateUp();
			EngineLoop.RunFrame();

			Assert.Equal(0.75f, SoundManager.sharedManager().effectsValueCoefficient, 3);
		}

		[Fact]
		public void TheLobbySettingsVariantOpensWhatsNewAndTheContactForm()
		{
			using var server = new TestServer();
			var lobby = StartLobby(server);
			var settings = OpenSettings<ControlableSettingsScreen>(lobby);

			// What's New opens a WhatsNewScreen. Closing it leaves the settings screen open.
			Click(settings, "WhatsNewButton");
			EngineLoop.RunFrame();
			var whatsNew = Object.FindObjectOfType<WhatsNewScreen>();
			Assert.StartsWith("WhatsNewVersionScreen", whatsNew.name);
			Click(whatsNew, "CloseButton");

			Assert.Null(Object.FindObjectOfType<WhatsNewScreen>());
			Assert.NotNull(Object.FindObjectOfType<ControlableSettingsScreen>());

			// Support opens the contact form with the Lobby resource tag.
			Click(settings, "SupportButton");
			var form = Object.FindObjectOfType<ContactUsScreen>();
			Assert.StartsWith("ContactUsScreen", form.name);
			Assert.Equal("Lobby", form.resourceTag);
		}

		// ---- Contact us ----

		static ContactUsScreen OpenContactForm(Lobby lobby, string name, string email, string message)
		{
			// The contact form is reached from the machine settings, and 0.6 seconds lets it open.
			// The text inputs are set directly rather than typed.
			var settings = OpenMachineSettings(lobby);
			Click(settings, "SupportButton");
			EngineLoop.RunSeconds(0.6f);
			var form = Object.FindObjectOfType<ContactUsScreen>();
			Assert.NotNull(form);
			form.textinputName.Text = name;
			form.textinputEmail.Text = email;
			form.textinputContent.Text = message;
			return form;
		}

		[Fact]
		public void TheContactFormPostsItsFieldsAndTheLogToHelpAndCloses()
		{
			using var server = new TestServer();
			server.On("help", "{}");
			var lobby = StartLobby(server);
			var form = OpenContactForm(lobby, "Ann", "ann@mail.com", "The reels froze.");
			EngineLoop.RunFrame();
			// The counter shows the message length against 300. "The reels froze." is 16
			// characters.
			Assert.Equal("16/300\nCHARACTERS MAX.", form.characterCounter.text);

			// Sending shows the loading screen at once, before the server answers.
			Click(form, "Graphics/SendButton");
			Assert.Equal("GET", Object.FindObjectOfType<LoadingScreen>().loadingLabel.text);
			TestServer.Run(0.5f);

			var sent = Asked(server, "help").Single();
			Assert.Equal(("Ann", "ann@mail.com", "The reels froze."), (sent["name"], sent["email"], sent["message"]));
			// The post includes the app log, which holds screen push entries, and the device id.
			// On success the loading screen and the form close.
			Assert.Contains("Pushing screen", sent["log"]);
			Assert.Equal(new Player().getDeviceId(), sent["device_id"]);
			Assert.Null(Object.FindObjectOfType<LoadingScreen>());
			Assert.Null(Object.FindObjectOfType<ContactUsScreen>());
		}

		[Fact]
		public void WhenTheServerCannotBeReachedTheFormStaysAndAnAlertSaysSo()
		{
			// The server is not held in a using declaration because it is disposed by hand once
			// the form is filled, so the send cannot connect.
			var server = new TestServer();
			var lobby = StartLobby(server);
			var form = OpenContactForm(lobby, "Ann", "ann@mail.com", "Hello");
			server.Dispose();

			Click(form, "Graphics/SendButton");
			TestServer.Run(0.5f);

			var alert = Object.FindObjectOfType<Dialog>();
			// The failure shows an alert with this message. It closes the loading screen but keeps
			// the form open so it can be sent again.
			Assert.Equal("Could not connect, please check your connection and try again.", alert.transform.Find("Message").GetComponent<tk2dTextMesh>().text);
			Assert.Null(Object.FindObjectOfType<LoadingScreen>());
			Assert.NotNull(Object.FindObjectOfType<ContactUsScreen>());
			alert.button1.SimulateClick();
			EngineLoop.RunFrame();
			Assert.Null(Object.FindObjectOfType<Dialog>());
		}

		[Theory]
		[InlineData("", "ann@mail.com", "Hi", "Name")]
		[InlineData("Ann", "ann.mail.com", "Hi", "Email")]
		[InlineData("Ann", "ann@mail.com", "", "Message")]
		public void TheFormSendsNothingUntilEachFieldIsFilledIn(string name, string email, string message, string missing)
		{
			using var server = new TestServer();
			var lobby = StartLobby(server);
			var form = OpenContactForm(lobby, name, email, message);
			// the player typed into the field last: the press on Send takes its focus
			var field = form.transform.Find("Graphics/" + missing).GetComponent<tk2dUITextInput>();
			field.SetFocus(true);

			Click(form, "Graphics/SendButton");
			TestServer.Run(0.3f);

			// In each row one field is empty or, for the email, has no '@'. No help request is
			// sent and no loading screen appears.
			Assert.Empty(Asked(server, "help"));
			var instructions = form.transform.Find("Graphics/" + missing + "/Instructions").gameObject;
			Assert.True(instructions.activeSelf);
			// The missing field shows its instructions and turns its field sprite red.
			Assert.Equal(Color.red, form.transform.Find("Graphics/" + missing + "/Field").GetComponent<SpriteRenderer>().color);
			Assert.Null(Object.FindObjectOfType<LoadingScreen>());
			// Focusing the field again hides the instructions.
			field.SetFocus(true);
			EngineLoop.RunFrame();
			Assert.False(instructions.activeSelf);
		}

		// ---- Facebook ----

		[Fact]
		public void TheSettingsToggleSignsInWithTheDetailsAskedAndSignsOutWhenPressedAgain()
		{
			using var server = new TestServer();
			var lobby = StartLobby(server);
			// The player starts signed out.
			Assert.False(FacebookManager.instance.isLoggedIn());
			var settings = OpenSettings<ControlableSettingsScreen>(lobby);

			Click(settings, "FacebookToggle");
			TestServer.Run(0.3f);

			Assert.True(FacebookManager.instance.isLoggedIn());
			// When signed in, the toggle shows switch_off, and the connection is saved on the
			// player.
			Assert.Equal("switch_off", SpriteName(settings, "FacebookToggle/Switch"));
			Assert.True(new Player().didConnectToFB());
			// The details request carries the signed-in user's id as fbid, and a login event is
			// reported.
			Assert.Equal(Facebook.Unity.AccessToken.CurrentAccessToken.UserId, Asked(server, "getFacebookDetails.php").Single()["fbid"]);
			Assert.Contains(Asked(server, "metrics/report_event"), e => e["event"] == "ibn_fb_login");

			// A second press signs out and the toggle shows switch_on again.
			Click(settings, "FacebookToggle");

			Assert.False(FacebookManager.instance.isLoggedIn());
			Assert.Equal("switch_on", SpriteName(settings, "FacebookToggle/Switch"));
		}
	}
}
