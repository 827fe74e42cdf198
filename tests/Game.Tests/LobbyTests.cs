/*
 * Drives each lobby stage end to end. Open starts the app through TestServer, optionally replaces
 * the Panda lobby with another stage, and returns the Lobby found in the scene. The path helpers
 * find children by transform path to click tk2d items, read text and check activity. Player level
 * and balance go into PlayerPrefs before the app starts, and server replies a test needs are
 * registered with server.On before Open. TestServer.Run and RunUntil advance frames and time while
 * the server answers. Assertions read the scene, PlayerPreferencesWriter and the requests the
 * server logged.
 */
using System;
using System.Linq;
using MelriRia;
using MelriRia.GUI;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>The lobby stages (src/Resources/Lobby/Stage.json, the Panda lobby of GameConfig's stage list, and
	/// one stage per other lobby GUI), opened behind the launch check as ConnectionStage and AppEnvironment open them and
	/// driven by tk2d clicks, touches, frames, PlayerPrefs and the test server's replies.</summary>
	public class LobbyTests : EngineTest
	{
		/// <summary>The player as the app keeps it in PlayerPrefs.</summary>
		static void SetPlayer(int level, long balance)
		{
			PlayerPrefs.SetInt(GameData.LEVEL_ENTRY_TAG, level);
			// The long balance is stored as its decimal string, since PlayerPrefs has no long
			// setter.
			PlayerPrefs.SetString(GameData.BALANCE_ENTRY_TAG, balance.ToString());
		}

		/// <summary>Starts the app behind the launch check (it opens the Panda lobby, "Lobby"); another lobby stage is then
		/// opened the way the stages replace each other.</summary>
		static Lobby Open(TestServer server, string stage = "Lobby")
		{
			Assert.True(server.StartApp());
			// Two frames run after each stage change before the scene is inspected, and the assert
			// on getStageName catches a stage that did not open.
			EngineLoop.RunFrames(2);
			// Any stage other than Lobby replaces the one the app started in, the way one stage
			// replaces another.
			if (stage != "Lobby") AppEnvironment.instance.ReplaceStage(stage, StageOpenTriggerType.OpenedFromAnotherStage);
			EngineLoop.RunFrames(2);
			var lobby = Object.FindObjectOfType<Lobby>();
			Assert.Equal(stage, lobby.getStageName());
			return lobby;
		}

		static Transform At(Component root, string path)
		{
			var t = root.transform.Find(path);
			// transform.Find takes a slash-separated path below root; the message names the path
			// that was missing.
			Assert.True(t != null, "no " + path);
			return t;
		}

		static tk2dUIItem Button(Component root, string path) { return At(root, path).GetComponent<tk2dUIItem>(); }
		static void Click(Component root, string path) { Button(root, path).SimulateClick(); }
		/// <summary>
		/// GetComponent with the interface type finds whichever text component implements
		/// ITextComponent.
		/// </summary>
		static string Text(Component root, string path) { return ((ITextComponent)At(root, path).GetComponent(typeof(ITextComponent))).text; }
		/// <summary>
		/// activeInHierarchy is false when any parent is inactive, unlike the activeSelf checks
		/// some tests make directly.
		/// </summary>
		static bool Active(Component root, string path) { return At(root, path).gameObject.activeInHierarchy; }
		static string Stage() { return AppEnvironment.instance.getStageName(); }

		static void RunUntil(Func<bool> done, float seconds)
		{
			// Calls TestServer.Run in 0.1 s steps until done holds or the game clock passes the
			// deadline. A timeout returns quietly, so callers assert the outcome afterwards.
			float end = Time.time + seconds;
			while (!done() && Time.time < end) TestServer.Run(0.1f);
		}

		/// <summary>A finger swipes across the screen from one point to another, frame by frame.</summary>
		static void Swipe(Vector2 from, Vector2 to)
		{
			// Touch 0 goes Began, Moved, Ended over three frames, so the whole distance is covered
			// in one Moved step.
			Input.SetTouch(0, from, TouchPhase.Began);
			EngineLoop.RunFrame();
			Input.SetTouch(0, to, TouchPhase.Moved);
			EngineLoop.RunFrame();
			Input.SetTouch(0, to, TouchPhase.Ended);
			EngineLoop.RunFrame();
		}

		/// <summary>Exceptions of the code under test (the ad manager's requests answered 404 by the test server are area J's).</summary>
		static void AssertNoExceptions()
		{
			// EngineLoop.Exceptions holds what the loop caught; an entry is ignored only when its
			// stack trace mentions AdManager.
			Assert.DoesNotContain(EngineLoop.Exceptions, e => !e.StackTrace.Contains("AdManager"));
		}

		/// <summary>Answers a machine's bundle download: the bundle URL from the game server, then the bundle itself.</summary>
		static void ServeBundle(TestServer server, string stage)
		{
			// The first reply points the client back at this same server, so the second route then
			// answers the bundle fetch.
			server.On("asset_bundle_url", "{\"data\":\"" + ServerRequest.HOST_MELRIRIA + "bundles/" + stage + ".unity3d\"}");
			server.On("bundles/" + stage + ".unity3d", "bundle bytes");
		}

		// ---- Lobby stage, Panda Slots lobby ----

		[Fact]
		public void AMachineButtonOpensItsMachineStage()
		{
			using var server = new TestServer();
			var lobby = Open(server);

			Click(lobby, "LobbyGUI/Machines/Pages/Page1/Ghost");
			// RunUntil also returns on timeout; the assertions below are what fail if the stage
			// never switched.
			RunUntil(() => Stage() == "Ghost", 2f);

			// Opening the machine stage leaves no Lobby in the scene.
			Assert.Null(Object.FindObjectOfType<Lobby>());
			Assert.NotNull(Object.FindObjectOfType<Machine>());
			Assert.Equal("Ghost", Stage());
			AssertNoExceptions();
		}

		/// <summary>
		/// Machine 1 needs level 3, so level 1 locks it with that text and level 3 opens it.
		/// Machine 4 needs a balance of 100,000: 99,999 locks it and shows the amount, while
		/// exactly 100,000 opens it. Ghost on Page1 stays enabled in every row.
		/// </summary>
		[Theory]
		[InlineData(1, 1000, "1", true, "Unlocks at level 3")]
		[InlineData(3, 1000, "1", false, "")]
		[InlineData(1, 99999, "4", true, "100000")]
		[InlineData(1, 100000, "4", false, "")]
		public void MachineLocksFollowTheLevelAndBalanceRequirements(int level, long balance, string machine, bool locked, string lockText)
		{
			SetPlayer(level, balance);
			using var server = new TestServer();
			var lobby = Open(server);

			var button = At(lobby, "LobbyGUI/Machines/Pages/Page2/" + machine).GetComponent<PandaSlotsLobbyMachineButton>();
			Assert.Equal(locked, button.machineLockLayer.gameObject.activeSelf);
			Assert.Equal(!locked, button.button.enabled);
			// The lock text is read only when locked, since the lock layer is hidden otherwise.
			if (locked) Assert.Equal(lockText, Text(button, "LockLayer/Text"));
			Assert.True(At(lobby, "LobbyGUI/Machines/Pages/Page1/Ghost").GetComponent<tk2dUIItem>().enabled);
		}

		[Fact]
		public void AMachineUnlockedByBalanceIsKeptUnderItsStageUnlockedKey()
		{
			// 99,800 plus the level-1 collect of 500 gives 100,300, which crosses machine 4's
			// 100,000 requirement while the lobby is open.
			SetPlayer(1, 99800);
			using var server = new TestServer();
			var lobby = Open(server);
			var vip = At(lobby, "LobbyGUI/Machines/Pages/Page2/4").GetComponent<PandaSlotsLobbyMachineButton>();
			Assert.False(vip.button.enabled);

			Button(lobby, "LobbyGUI/CollectButton").SimulateClick();
			TestServer.Run(1f);

			Assert.True(vip.button.enabled);
			Assert.False(vip.machineLockLayer.gameObject.activeSelf);
			// The unlock is stored under StageUnlocked_ plus the machine name, and the second
			// check rules out the prefix being added twice.
			Assert.Equal("true", PlayerPreferencesWriter.GetString("StageUnlocked_4"));
			Assert.False(PlayerPreferencesWriter.HasKey("StageUnlocked_StageUnlocked_4"));
		}

		[Fact]
		public void AStageMarkedUnlockedStaysOpenBelowItsRequirements()
		{
			SetPlayer(1, 1000);
			// The stored flag alone opens machine 4 at a balance of 1,000, a hundredth of its
			// requirement.
			PlayerPrefs.SetString("StageUnlocked_4", "true");
			using var server = new TestServer();
			var lobby = Open(server);

			var vip = At(lobby, "LobbyGUI/Machines/Pages/Page2/4").GetComponent<PandaSlotsLobbyMachineButton>();
			Assert.True(vip.button.enabled);
			Assert.False(vip.machineLockLayer.gameObject.activeSelf);
		}

		/// <summary>
		/// Both rows start at 1,000. Level 1 collects 500 to make 1,500, and level 5 collects 580
		/// to make 1,580. After the 3 s run the timer reads 02:59, just under three hours.
		/// </summary>
		[Theory]
		[InlineData(1, "1,500")]
		[InlineData(5, "1,580")]
		public void CollectPaysTheLevelBonusThenShowsTheTimeLeft(int level, string balance)
		{
			SetPlayer(level, 1000);
			using var server = new TestServer();
			var lobby = Open(server);
			Assert.True(Active(lobby, "LobbyGUI/CollectButton/CollectText"));
			Assert.False(Active(lobby, "LobbyGUI/CollectButton/Timer"));

			Click(lobby, "LobbyGUI/CollectButton");
			TestServer.Run(3f);

			Assert.Equal(balance, Text(lobby, "LobbyGUI/Balance"));
			Assert.True(Active(lobby, "LobbyGUI/CollectButton/Timer"));
			Assert.StartsWith("02:59:", Text(lobby, "LobbyGUI/CollectButton/Timer/Time"));
			Assert.False(Button(lobby, "LobbyGUI/CollectButton").enabled);
			// The stored balance, formatted with the same #,##0 pattern, must match the label, so
			// the payout reached PlayerPrefs as well as the screen.
			Assert.Equal(balance, PlayerPreferencesWriter.GetLong(GameData.BALANCE_ENTRY_TAG).ToString("#,##0"));
		}

		[Fact]
		public void CollectBeforeTheTimerAllowsShowsTheTimeLeftAndPaysNothing()
		{
			SetPlayer(1, 1000);
			// The next-collect time is stored as DateTime.ToBinary text, here 90 minutes ahead.
			// Two seconds later the timer reads 01:29 and the balance stays 1,000.
			PlayerPrefs.SetString(GameData.NEXT_COLLECT_ENTRY_TAG, DateTime.Now.AddMinutes(90).ToBinary().ToString());
			using var server = new TestServer();
			var lobby = Open(server);

			Click(lobby, "LobbyGUI/CollectButton");
			TestServer.Run(2f);

			Assert.Equal("1,000", Text(lobby, "LobbyGUI/Balance"));
			Assert.StartsWith("01:29:", Text(lobby, "LobbyGUI/CollectButton/Timer/Time"));
		}

		[Fact]
		public void TheFacebookButtonPaysLevelTimes500ForALoginAsksTheDetailsAndGoes()
		{
			// At level 4 the reward reads 2,000 (4 × 500), and connecting lifts the 1,000 balance
			// to 3,000.
			SetPlayer(4, 1000);
			using var server = new TestServer();
			var lobby = Open(server);

			Click(lobby, "LobbyGUI/FacebookConnectButton");
			EngineLoop.RunFrames(2);
			var screen = Object.FindObjectOfType<FacebookConnectRewardScreen>();
			Assert.Equal("2,000", Text(screen, "Reward"));
			Click(screen, "ConnectButton");
			TestServer.Run(1f);

			// The user id comes from the SDK's current access token after login, and both logged
			// requests must carry it.
			string id = Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
			Assert.Equal("3,000", Text(lobby, "LobbyGUI/Balance"));
			Assert.False(Active(lobby, "LobbyGUI/FacebookConnectButton"));
			Assert.True(new Player().didConnectToFB());
			Assert.Contains(server.Requests, r => r.route == "getFacebookDetails.php" && r.form.Contains("fbid=" + id) && r.form.Contains("accessToken="));
			Assert.Contains(server.Requests, r => r.route == "metrics/report_event" && r.form.Contains("event=ibn_fb_login") && r.form.Contains("fb_id=" + id));
		}

		/// <summary>
		/// A stored last-played version marks an update and shows WhatsNewScreen; with none stored,
		/// as on a fresh install, no screen shows. Both rows end with the current APP_VERSION
		/// stored.
		/// </summary>
		[Theory]
		[InlineData("18.0.0", true)]
		[InlineData(null, false)]
		public void AnUpdatedAppShowsWhatsNewAFreshInstallDoesNot(string lastPlayedVersion, bool shown)
		{
			if (lastPlayedVersion != null) PlayerPrefs.SetString(GameData.LAST_PLAYED_APP_VERSION, lastPlayedVersion);
			using var server = new TestServer();
			Open(server);

			Assert.Equal(shown, Object.FindObjectOfType<WhatsNewScreen>() != null);
			Assert.Equal(GameConfig.data.APP_VERSION, PlayerPreferencesWriter.GetString(GameData.LAST_PLAYED_APP_VERSION));
		}

		[Fact]
		public void TheSettingsButtonOpensTheSettingsScreenOverTheLobby()
		{
			using var server = new TestServer();
			var lobby = Open(server);

			Click(lobby, "LobbyGUI/SettingsButton");
			EngineLoop.RunFrames(2);

			// The settings screen is searched for under the lobby, so it must open as the lobby's
			// child.
			Assert.NotNull(lobby.GetComponentInChildren<ControlableSettingsScreen>());
			AssertNoExceptions();
		}

		[Theory]
		[InlineData("LegendSlotsLobby")]
		[InlineData("TurboSlotsLobby")]
		[InlineData("UnicornSlotsLobby")]
		[InlineData("SlotBonanzaLobby")]
		[InlineData("WebPortalLobby")]
		public void AnotherLobbysSettingsHoldOnlyTheButtonsALobbyHandles(string stage)
		{
			using var server = new TestServer();
			var lobby = Open(server, stage);
			Click(lobby, "LobbyGUI/SettingsButton");
			EngineLoop.RunFrames(2);
			var settings = lobby.GetComponentInChildren<SettingsScreen>();

			Assert.Null(settings.moreCoinsButton);
			Assert.Null(settings.paytableButton);
			// CloseButton comes last, after SupportButton has opened ContactUsScreen, so both
			// results can be checked once the clicks are done.
			foreach (var name in new[] { "MuteButton", "FacebookButton", "VersionLabel", "SupportButton", "CloseButton" })
				Click(settings, name);
			EngineLoop.RunFrames(2);
			Assert.NotNull(Object.FindObjectOfType<ContactUsScreen>());
			Assert.Null(Object.FindObjectOfType<SettingsScreen>());
			AssertNoExceptions();
		}

		[Fact]
		public void APackBoughtInTheLobbysStoreRaisesTheLobbysBalance()
		{
			using var server = new TestServer();
			// Registered before Open so the reply is in place for any request the lobby makes
			// while starting.
			server.On("getDailySale.php", "{\"coin_store_type\":\"store\"}");
			var lobby = Open(server);
			TestServer.Run(0.5f);

			Click(lobby, "LobbyGUI/StoreButton");
			EngineLoop.RunFrames(2);
			var store = lobby.GetComponentInChildren<CoinStoreScreen>();
			Click(store, "Packs/Pack3");
			TestServer.Run(0.5f);
			// Finishes the pending purchase of that product id; the balance then goes from 1,000
			// to 501,000.
			Unibiller.CompletePurchaseForTest("com.rentelix.melriria.coin_pack_4");
			TestServer.Run(2f);

			Assert.Equal("501,000", Text(lobby, "LobbyGUI/Balance"));
		}

		// ---- stage download, download-failed popups ----

		[Fact]
		public void AFailedDownloadShowsTheFailedPopupAndFreesTheButton()
		{
			// No route is registered for machine 363's bundle, so its download ends in the failed
			// popup.
			using var server = new TestServer();
			var lobby = Open(server);
			var button = At(lobby, "LobbyGUI/Machines/Pages/Page2/363").GetComponent<PandaSlotsLobbyMachineButton>();
			// Page2 is brought into view before its button is clicked.
			Click(lobby, "LobbyGUI/NextPageButton");
			TestServer.Run(1f);

			button.button.SimulateClick();
			EngineLoop.RunFrame();
			// One frame after the click the download layer shows, and the button stays disabled
			// until the failure frees it.
			Assert.True(At(button, "DownloadLayer/Group").gameObject.activeSelf);
			Assert.False(button.button.enabled);
			RunUntil(() => Object.FindObjectOfType<TweenDownloadFailedPopup>() != null, 5f);
			Assert.NotNull(Object.FindObjectOfType<TweenDownloadFailedPopup>());
			TestServer.Run(5f);

			Assert.Null(Object.FindObjectOfType<TweenDownloadFailedPopup>());
			Assert.True(button.button.enabled);
			Assert.Equal("Lobby", Stage());
			Assert.Contains(server.Requests, r => r.route == "asset_bundle_url" && r.form.Contains("363"));
		}

		[Fact]
		public void ADownloadedMachineOpensWhenItsBundleArrives()
		{
			// Machine 1 needs level 3 before its button can be used.
			SetPlayer(3, 1000);
			using var server = new TestServer();
			ServeBundle(server, "1");
			var lobby = Open(server);
			Click(lobby, "LobbyGUI/NextPageButton");
			TestServer.Run(1f);

			Click(lobby, "LobbyGUI/Machines/Pages/Page2/1");
			RunUntil(() => Object.FindObjectOfType<Machine>() != null, 5f);

			Assert.Equal("Ghost", Stage()); // machine 1's bundle holds Ghost's stage
			// The downloaded bundle's version is kept under the machine name plus _version.
			Assert.Equal(1, PlayerPreferencesWriter.GetInt("1_version"));
		}

		// ---- stage unlock ----

		[Fact]
		public void ALevelUpInAMachineOffersTheNewlyUnlockedMachineWhoseDownloadFailsInThePopup()
		{
			// With level 2 and a score one short of level 3, one spin's score is enough to level
			// up, which unlocks machine 1.
			SetPlayer(2, 100000);
			PlayerPrefs.SetString(GameData.SCORE_ENTRY_TAG, "1399"); // level 2 -> 3 needs 200 x (2^3 - 1^3) = 1400
			using var server = new TestServer();
			var lobby = Open(server);
			Assert.False(Button(lobby, "LobbyGUI/Machines/Pages/Page2/1").enabled);
			// Three NextPageButton clicks move from Page1 to Page4, where Bursting sits.
			for (int i = 0; i < 3; i++) { Click(lobby, "LobbyGUI/NextPageButton"); TestServer.Run(1f); }
			Click(lobby, "LobbyGUI/Machines/Pages/Page4/Bursting");
			RunUntil(() => Stage() == "Bursting", 2f);
			var machine = Object.FindObjectOfType<Machine>();

			// Seeding Unity's random generator makes the spin's outcome repeat from run to run.
			UnityEngine.Random.InitState(3);
			machine.machineGUI.spinButton.UIButton.SimulateClick();
			RunUntil(() => Object.FindObjectOfType<PandaLevelUpScreen>() != null, 10f);
			// Each step clicks the level-up screen's close button while the screen exists, and
			// stops once it is gone.
			RunUntil(() => { var levelUp = Object.FindObjectOfType<PandaLevelUpScreen>(); levelUp?.closeButton.SimulateClick(); return levelUp == null; }, 5f);
			RunUntil(() => Object.FindObjectOfType<PandaStageUnlockScreen>() != null, 10f);
			EngineLoop.RunFrames(2);
			var popup = Object.FindObjectOfType<PandaStageUnlockScreen>();
			Assert.Equal("1", popup.pandaSlotsLobbyMachineButton.machineName);
			Assert.Equal("1Unlockpop", popup.themeSprite.CurrentSprite.name);
			Assert.True(LobbyPersistentData.instance.IsStageOpen("1"));

			Click(popup, "Popup/PlayNowButton");
			EngineLoop.RunFrame();
			Assert.True(At(popup, "Popup/MachineButton/DownloadLayer/Group").gameObject.activeSelf);
			Assert.False(Button(popup, "Popup/PlayNowButton").enabled);
			RunUntil(() => Object.FindObjectOfType<TweenDownloadFailedPopup>() != null, 3f);
			Assert.NotNull(Object.FindObjectOfType<TweenDownloadFailedPopup>());
			TestServer.Run(5f);

			Assert.Null(Object.FindObjectOfType<TweenDownloadFailedPopup>());
			Assert.True(Button(popup, "Popup/PlayNowButton").enabled);
			Assert.Equal("Bursting", Stage());
			// The trailing & keeps this from matching a longer value such as bundle=121.
			Assert.Contains(server.Requests, r => r.route == "asset_bundle_url" && r.form.Contains("bundle=1&"));
		}

		// ---- featured machine ----

		[Theory]
		[InlineData("1", "1", "1_Reel_Front", true)]
		[InlineData("999", "Ghost", "Ghost_Reel_Front", false)]
		public void TheServersFeaturedMachineIsFeaturedAndNeverLocked(string mid, string featured, string reel, bool oneUnlocked)
		{
			using var server = new TestServer();
			// A known mid "1" becomes the featured button, and its page button opens even at the
			// start level. An unknown "999" leaves Ghost featured and machine 1 locked. The
			// featured name is stored under FEATURED_MACHINE_STRING.
			server.On("hightroller/top", "{\"machines\":[{\"mid\":\"" + mid + "\"}]}");
			var lobby = Open(server);
			TestServer.Run(1f);

			var button = At(lobby, "LobbyGUI/Machines/Featured/FeaturedButton").GetComponent<PandaSlotsLobbyMachineButton>();
			Assert.Equal(featured, button.machineName);
			Assert.Equal(reel, At(lobby, "LobbyGUI/Machines/Featured/FeaturedReel").GetComponent<tk2dSprite>().CurrentSprite.name);
			Assert.Equal(featured, PlayerPreferencesWriter.GetString(Lobby.FEATURED_MACHINE_STRING));
			Assert.Equal(oneUnlocked, At(lobby, "LobbyGUI/Machines/Pages/Page2/1").GetComponent<tk2dUIItem>().enabled);
		}

		// ---- paging and swipes ----

		static string PandaPage(Lobby lobby)
		{
			// Exactly one of the eight pages and one of the eight dots must be active, and they
			// must match: Page3 pairs with Dot3 through Substring(4).
			var pages = Enumerable.Range(1, 8).Select(i => "Page" + i).Where(p => Active(lobby, "LobbyGUI/Machines/Pages/" + p)).ToArray();
			var dots = Enumerable.Range(1, 8).Select(i => "Dot" + i).Where(d => Active(lobby, "LobbyGUI/PageIndicator/" + d)).ToArray();
			Assert.Single(pages);
			Assert.Equal("Dot" + pages[0].Substring(4), Assert.Single(dots));
			return pages[0];
		}

		[Fact]
		public void PandaPagesMoveWithTheArrowsAndSwipesAndWrapAround()
		{
			using var server = new TestServer();
			var lobby = Open(server);
			Assert.Equal("Page1", PandaPage(lobby));

			// A rightward swipe from Page1 wraps back to Page8. MoreSlotsButton then moves to
			// Page1, NextPageButton to Page2, a leftward swipe to Page3 and PrevPageButton back to
			// Page2.
			Swipe(new Vector2(300, 400), new Vector2(900, 400));
			TestServer.Run(1f);
			Assert.Equal("Page8", PandaPage(lobby));

			Click(lobby, "LobbyGUI/MoreSlotsButton");
			TestServer.Run(1f);
			Assert.Equal("Page1", PandaPage(lobby));

			Click(lobby, "LobbyGUI/NextPageButton");
			TestServer.Run(1f);
			Assert.Equal("Page2", PandaPage(lobby));

			Swipe(new Vector2(900, 400), new Vector2(300, 400));
			TestServer.Run(1f);
			Assert.Equal("Page3", PandaPage(lobby));

			Click(lobby, "LobbyGUI/PrevPageButton");
			TestServer.Run(1f);
			Assert.Equal("Page2", PandaPage(lobby));
			// Once the page settles, Page2 sits at world x 0.
			Assert.Equal(0f, At(lobby, "LobbyGUI/Machines/Pages/Page2").position.x, 1);
		}

		[Fact]
		public void AMachineOnAnotherPageOpensAndTheLobbyComesBackOnThatPage()
		{
			using var server = new TestServer();
			var lobby = Open(server);
			// Page4 is used so the return trip can be told apart from the default Page1.
			for (int i = 0; i < 3; i++) { Click(lobby, "LobbyGUI/NextPageButton"); TestServer.Run(1f); }

			Click(lobby, "LobbyGUI/Machines/Pages/Page4/Grape");
			RunUntil(() => Stage() == "Grape", 2f);
			Assert.Equal("Grape", Stage());

			// Coming back to the lobby must reopen it on the page the machine was chosen from.
			AppEnvironment.instance.ReplaceStage("Lobby", StageOpenTriggerType.OpenedFromAnotherStage);
			EngineLoop.RunFrames(2);
			Assert.Equal("Page4", PandaPage(Object.FindObjectOfType<Lobby>()));
		}

		[Fact]
		public void TheGoldJackpotRisesOnTheButtonsOfJackpotMachines()
		{
			using var server = new TestServer();
			var lobby = Open(server);
			var amount = At(lobby, "LobbyGUI/Machines/Pages/Page1/Ghost/Jackpot/Amount").GetComponent<tk2dTextMesh>();
			Assert.True(Active(lobby, "LobbyGUI/Machines/Pages/Page1/Ghost/Jackpot"));
			Assert.False(At(lobby, "LobbyGUI/Machines/Pages/Page1/Rhino").GetComponent<PandaSlotsLobbyMachineButton>().hasProgressiveJackpots);

			// The first run lets the counter get going; the following second must add exactly 40.
			TestServer.Run(1f);
			long first = long.Parse(amount.text.Replace(",", ""));
			TestServer.Run(1f);
			long second = long.Parse(amount.text.Replace(",", ""));

			Assert.True(first >= 1000000);
			Assert.Equal(40, second - first);
		}

		[Fact]
		public void AShortSwipeDoesNotPage()
		{
			using var server = new TestServer();
			var lobby = Open(server);

			// A 40-pixel swipe stays on Page1, while the 600-pixel swipes in the paging test do
			// turn the page.
			Swipe(new Vector2(600, 400), new Vector2(560, 400));
			TestServer.Run(1f);

			Assert.Equal("Page1", PandaPage(lobby));
		}

		[Fact]
		public void TheMoreGamesCarouselTurnsByItselfAndBySwipes()
		{
			using var server = new TestServer();
			var lobby = Open(server);
			Assert.True(Active(lobby, "LobbyGUI/MoreGamesCarousel/Game1"));
			Assert.False(Active(lobby, "LobbyGUI/MoreGamesCarousel/Game2"));

			// After 5 s the carousel has turned to Game2 by itself. The leftward 200-pixel swipe
			// at y 110 turns it back to Game1 and leaves the machine pages on Page1.
			TestServer.Run(5f);
			Assert.False(Active(lobby, "LobbyGUI/MoreGamesCarousel/Game1"));
			Assert.True(Active(lobby, "LobbyGUI/MoreGamesCarousel/Game2"));

			Swipe(new Vector2(740, 110), new Vector2(540, 110));
			TestServer.Run(1f);
			Assert.True(Active(lobby, "LobbyGUI/MoreGamesCarousel/Game1"));
			Assert.False(Active(lobby, "LobbyGUI/MoreGamesCarousel/Game2"));
			Assert.Equal("Page1", PandaPage(lobby));
		}

		/// <summary>
		/// The three rows go round the Panda chapters. The entering lobby's Ghost button stays
		/// hidden and the stage name stays the old one until its enter animation ends. Then the old
		/// lobby is destroyed and the button is back at scale one.
		/// </summary>
		[Theory]
		[InlineData("Lobby", "PandaJungleLobby")]
		[InlineData("PandaJungleLobby", "PandaUsaLobby")]
		[InlineData("PandaUsaLobby", "Lobby")]
		public void AChapterSceneRunsTheOldLobbysExitAndTheNewLobbysEnterAnimation(string from, string to)
		{
			using var server = new TestServer();
			var old = Open(server, from);

			AppEnvironment.instance.ReplaceCurrentStageWithStageScene(to, true);
			EngineLoop.RunFrames(2);
			var entering = Object.FindObjectsOfType<Lobby>().Single(l => l != old);
			var button = At(entering, "LobbyGUI/Machines/Pages/Page1/Ghost");
			Assert.False(button.gameObject.activeSelf);
			Assert.Equal(from, Stage());
			RunUntil(() => Stage() == to, 3f);
			TestServer.Run(1f);

			Assert.Equal(to, Stage());
			// old is never reassigned, so this holds only through UnityEngine.Object's overloaded
			// ==, and it checks that the old lobby was destroyed.
			Assert.True(old == null);
			Assert.Equal(Vector3.one, button.localScale);
			Assert.True(button.gameObject.activeSelf);
			AssertNoExceptions();
		}

		// ---- each build's own start ----

		[Fact]
		public void AnotherBuildStartsAtItsOwnLobbyAndLeavingAMachineComesBackToIt()
		{
			using var server = new TestServer();
			// The scene argument starts the TurboSlots build instead of the Panda lobby.
			Assert.True(server.StartApp(scene: "TurboSlots"));
			EngineLoop.RunFrames(2);
			var lobby = Object.FindObjectOfType<Lobby>();
			Assert.Equal("TurboSlotsLobby", lobby.getStageName());

			Click(lobby, "LobbyGUI/ScrollArea/Content/Ghost");
			TestServer.Run(1f);
			Assert.Equal("Ghost", Stage());
			Object.FindObjectOfType<Machine>().machineGUI.moreGamesButton.SimulateClick();
			RunUntil(() => Object.FindObjectOfType<Lobby>() != null, 3f);

			Assert.Equal("TurboSlotsLobby", Stage());
			// isFirstMission.php is asked once at launch, and coming back from the machine doesn't
			// ask again.
			Assert.Equal(1, server.Requests.Count(r => r.route == "isFirstMission.php"));
		}

		// ---- Legend Slots lobby ----

		[Fact]
		public void LegendLockedPanelShowsItsRequirementThenTakesPressesAgain()
		{
			using var server = new TestServer();
			var lobby = Open(server, "LegendSlotsLobby");

			// Machine 1 is locked at the start level, so its button opens the locked popup.
			Click(lobby, "LobbyGUI/ScrollArea/Content/1/MachineButton");
			EngineLoop.RunFrame();
			var popup = Object.FindObjectOfType<LegendSlotsLobbyMachineLockedPopup>();
			Assert.Equal("Level 3 (download to unlock)", popup._textMesh.text);
			// The button is disabled while the popup shows and enabled again once the popup has
			// gone, within 2.5 s.
			Assert.False(Button(lobby, "LobbyGUI/ScrollArea/Content/1/MachineButton").enabled);
			TestServer.Run(2.5f);

			Assert.Null(Object.FindObjectOfType<LegendSlotsLobbyMachineLockedPopup>());
			Assert.True(Button(lobby, "LobbyGUI/ScrollArea/Content/1/MachineButton").enabled);
			Assert.Equal("LegendSlotsLobby", Stage());
		}

		[Fact]
		public void LegendLaunchFlashesTheButtonClosesTheDoorThenOpensTheMachine()
		{
			using var server = new TestServer();
			var lobby = Open(server, "LegendSlotsLobby");
			var door = At(lobby, "LobbyGUI/ScrollArea/Content/Ghost/BackPanel").GetComponent<Animator>();

			Click(lobby, "LobbyGUI/ScrollArea/Content/Ghost/MachineButton");
			// The door reaches its CloseTransition state while the lobby is still the stage and
			// the button is hidden; the machine opens after that.
			RunUntil(() => door.GetCurrentAnimatorStateInfo(0).IsName("CloseTransition"), 2f);
			Assert.False(Active(lobby, "LobbyGUI/ScrollArea/Content/Ghost/MachineButton"));
			Assert.Equal("LegendSlotsLobby", Stage());
			RunUntil(() => Stage() == "Ghost", 3f);

			Assert.Equal("Ghost", Stage());
		}

		/// <summary>
		/// Panel 1's ten ticks fill as the level rises: none at level 2, five at level 4 and all
		/// ten at level 5.
		/// </summary>
		[Theory]
		[InlineData(4, "1", 5)]
		[InlineData(2, "1", 0)]
		[InlineData(5, "1", 10)]
		public void LegendLevelMarkersFillWithTheLevelBetweenTwoMachines(int level, string panel, int filled)
		{
			SetPlayer(level, 1000);
			using var server = new TestServer();
			var lobby = Open(server, "LegendSlotsLobby");

			var ticks = At(lobby, "LobbyGUI/ScrollArea/Content/" + panel + "/MarkerTicks").GetComponentsInChildren<tk2dSprite>();
			Assert.Equal(10, ticks.Length);
			Assert.Equal(filled, ticks.Count(t => t.CurrentSprite.name == "Carousel_Orbit_Meter_Fill"));
		}

		[Fact]
		public void LegendFailedDownloadShowsThePopupAndFreesTheLobby()
		{
			using var server = new TestServer();
			var lobby = Open(server, "LegendSlotsLobby");

			Click(lobby, "LobbyGUI/ScrollArea/Content/363/MachineButton");
			RunUntil(() => Object.FindObjectOfType<LobbyDownloadFailedPopup>() != null, 3f);
			Assert.NotNull(Object.FindObjectOfType<LobbyDownloadFailedPopup>());
			// The scroll area is disabled while the failed popup shows and enabled again once the
			// popup is gone.
			Assert.False(lobby.lobbyGUI.GetComponent<LegendSlotsLobbyGUI>().scrollableArea.enabled);
			TestServer.Run(4f);

			Assert.Null(Object.FindObjectOfType<LobbyDownloadFailedPopup>());
			Assert.True(lobby.lobbyGUI.GetComponent<LegendSlotsLobbyGUI>().scrollableArea.enabled);
			Assert.True(Button(lobby, "LobbyGUI/ScrollArea/Content/363/MachineButton").enabled);
		}

		[Fact]
		public void LegendCollectPanelCollectsThenShowsTheTime()
		{
			using var server = new TestServer();
			var lobby = Open(server, "LegendSlotsLobby");
			TestServer.Run(2.5f);
			Assert.True(Active(lobby, "LobbyGUI/CollectPanel/CollectText"));

			Click(lobby, "LobbyGUI/CollectPanel/CollectButton");
			TestServer.Run(2.5f);

			// From the starting balance of 1,000 the collect pays 500, as in the other lobbies,
			// and the time text then starts at 02:59.
			Assert.Equal("1,500", Text(lobby, "LobbyGUI/Balance"));
			Assert.StartsWith("02:59:", Text(lobby, "LobbyGUI/CollectPanel/TimeText"));
		}

		[Fact]
		public void LegendMoreGamesAirshipSetsOffAcrossTheSkyAfterTenSeconds()
		{
			using var server = new TestServer();
			var lobby = Open(server, "LegendSlotsLobby");
			var airship = At(lobby, "LobbyGUI/MoreGamesAirship");

			// The airship sets off after 10 s. Over the next second its x falls, so it flies left,
			// showing its back sprite and only its left particles.
			TestServer.Run(10.5f);
			float x = airship.position.x;
			TestServer.Run(1f);

			Assert.True(airship.position.x < x);
			Assert.Equal("OtherGamesDirigibleBack", airship.GetComponent<tk2dSprite>().CurrentSprite.name);
			Assert.True(Active(lobby, "LobbyGUI/MoreGamesAirship/LeftParticles"));
			Assert.False(Active(lobby, "LobbyGUI/MoreGamesAirship/RightParticles"));
		}

		// ---- Turbo Slots lobby ----

		[Fact]
		public void TurboLockedButtonShowsItsLevelInAPopup()
		{
			using var server = new TestServer();
			var lobby = Open(server, "TurboSlotsLobby");
			Assert.True(Active(lobby, "LobbyGUI/ScrollArea/Content/1/Disabled"));
			Assert.False(Active(lobby, "LobbyGUI/ScrollArea/Content/1/Enabled"));

			Click(lobby, "LobbyGUI/ScrollArea/Content/1");
			EngineLoop.RunFrame();
			// The popup text has a trailing space and is compared exactly.
			Assert.Equal("Level 3 ", Object.FindObjectOfType<TurboSlotsLobbyMachineLockedPopup>()._textMesh.text);
			TestServer.Run(2.5f);

			Assert.Null(Object.FindObjectOfType<TurboSlotsLobbyMachineLockedPopup>());
			Assert.True(Button(lobby, "LobbyGUI/ScrollArea/Content/1").enabled);
			Assert.Equal("TurboSlotsLobby", Stage());

			Click(lobby, "LobbyGUI/ScrollArea/Content/Ghost");
			RunUntil(() => Stage() == "Ghost", 2f);
			Assert.Equal("Ghost", Stage());
		}

		[Fact]
		public void TurboDownloadShowsProgressThenTheFailedPopup()
		{
			using var server = new TestServer();
			var lobby = Open(server, "TurboSlotsLobby");

			// Machine 363's bundle has no route here, so the download fails.
			Click(lobby, "LobbyGUI/ScrollArea/Content/363");
			EngineLoop.RunFrame();
			Assert.True(Active(lobby, "LobbyGUI/ScrollArea/Content/363/StageDownloadGroup"));
			RunUntil(() => Object.FindObjectOfType<LobbyDownloadFailedPopup>() != null, 3f);
			TestServer.Run(4f);

			Assert.Null(Object.FindObjectOfType<LobbyDownloadFailedPopup>());
			Assert.False(Active(lobby, "LobbyGUI/ScrollArea/Content/363/StageDownloadGroup"));
			Assert.True(Button(lobby, "LobbyGUI/ScrollArea/Content/363").enabled);
		}

		[Fact]
		public void TurboScrollingKeepsThePositionAndPulsesTheArrows()
		{
			using var server = new TestServer();
			var lobby = Open(server, "TurboSlotsLobby");
			int left = At(lobby, "LobbyGUI/LeftArrow").GetComponent<ParticleSystem>().particleCount;

			// The press on the background must be accepted before the drag. The 560-pixel drag
			// from x 1000 to 440 moves the content to x -560, stores 0.5 as the last scroll
			// position and adds particles to the left arrow.
			Assert.True(Button(lobby, "LobbyGUI/ScrollArea/Background").SimulateDown());
			Swipe(new Vector2(1000, 300), new Vector2(440, 300));
			Button(lobby, "LobbyGUI/ScrollArea/Background").SimulateUp();

			Assert.Equal(0.5f, Object.FindObjectOfType<TurboSlotsLobbyPersistentData>()._lastScrollAreaPosition);
			Assert.Equal(-560f, At(lobby, "LobbyGUI/ScrollArea/Content").localPosition.x, 1);
			Assert.True(At(lobby, "LobbyGUI/LeftArrow").GetComponent<ParticleSystem>().particleCount > left);
		}

		// ---- Unicorn Slots lobby ----

		[Fact]
		public void UnicornLockLayerShowsTheRequiredLevel()
		{
			using var server = new TestServer();
			var lobby = Open(server, "UnicornSlotsLobby");

			var button = At(lobby, "LobbyGUI/Machines/Pages/Page1/1").GetComponent<UnicornSlotsLobbyMachineButton>();
			Assert.True(button.machineLockLayer.gameObject.activeSelf);
			// Machine 1's lock layer shows its level-3 requirement.
			Assert.Equal("3", Text(button, "LockLayer/Level"));
			Assert.Equal("Locked: Level up", Text(button, "LockLayer/Text"));
			Assert.False(button.button.enabled);
			// The ComingSoon slot on Page2 is disabled.
			Assert.False(Button(lobby, "LobbyGUI/Machines/Pages/Page2/ComingSoon").enabled);

			Click(lobby, "LobbyGUI/Machines/Pages/Page1/Ghost");
			RunUntil(() => Stage() == "Ghost", 2f);
			Assert.Equal("Ghost", Stage());
		}

		[Fact]
		public void UnicornSwipesMoveThePages()
		{
			using var server = new TestServer();
			var lobby = Open(server, "UnicornSlotsLobby");

			// A leftward swipe moves the pages container to x -1200 and hides Page1. The rightward
			// swipe back returns it to x 0 with Page1 shown and Page2 hidden.
			Swipe(new Vector2(900, 300), new Vector2(300, 300));
			TestServer.Run(1f);
			Assert.False(Active(lobby, "LobbyGUI/Machines/Pages/Page1"));
			Assert.Equal(-1200f, At(lobby, "LobbyGUI/Machines/Pages").localPosition.x, 1);

			Swipe(new Vector2(300, 300), new Vector2(900, 300));
			TestServer.Run(1f);
			Assert.True(Active(lobby, "LobbyGUI/Machines/Pages/Page1"));
			Assert.False(Active(lobby, "LobbyGUI/Machines/Pages/Page2"));
			Assert.Equal(0f, At(lobby, "LobbyGUI/Machines/Pages").localPosition.x, 1);
		}

		[Fact]
		public void UnicornCollectPaysAndTheFailedDownloadPopupShows()
		{
			using var server = new TestServer();
			var lobby = Open(server, "UnicornSlotsLobby");

			Click(lobby, "LobbyGUI/CollectButton");
			TestServer.Run(3f);
			Assert.Equal("1,500", Text(lobby, "LobbyGUI/Balance"));
			// After collecting, the button's Disabled child shows; machine 363 then fails its
			// download as in the other lobbies.
			Assert.True(Active(lobby, "LobbyGUI/CollectButton/Disabled"));

			Click(lobby, "LobbyGUI/Machines/Pages/Page1/363");
			RunUntil(() => Object.FindObjectOfType<TweenDownloadFailedPopup>() != null, 3f);
			Assert.NotNull(Object.FindObjectOfType<TweenDownloadFailedPopup>());
		}

		// ---- Slot Bonanza lobby ----

		static string[] BonanzaPage(Lobby lobby)
		{
			// Names of the machine buttons the Bonanza lobby has built for its current page, in
			// hierarchy order.
			return lobby.lobbyGUI.GetComponentsInChildren<SlotBonanzaLobbyMachineButton>().Select(b => b.machineName).ToArray();
		}

		[Fact]
		public void BonanzaArrowsBuildTheNextPagesAndMoveTheIndicator()
		{
			using var server = new TestServer();
			var lobby = Open(server, "SlotBonanzaLobby");
			// Page 1 holds six machines. RightArrow builds page 2's six and moves the black dot to
			// the second of nine. Two LeftArrow clicks go back to page 1 and then wrap to the
			// ninth page, which holds three.
			Assert.Equal(new[] { "363", "1", "4", "2", "350", "5" }, BonanzaPage(lobby));

			Click(lobby, "LobbyGUI/RightArrow");
			TestServer.Run(0.5f);
			Assert.Equal(new[] { "361", "356", "80", "310", "121", "125" }, BonanzaPage(lobby));
			var dots = lobby.lobbyGUI.GetComponent<SlotBonanzaLobbyGUI>().pageIndicator.GetComponentsInChildren<tk2dSprite>();
			Assert.Equal(9, dots.Length);
			Assert.Equal("PromoSelectionItem_indicator_black", dots[1].CurrentSprite.name);
			Assert.Equal("PromoSelectionItem_indicator_white", dots[0].CurrentSprite.name);

			Click(lobby, "LobbyGUI/LeftArrow");
			TestServer.Run(0.5f);
			Click(lobby, "LobbyGUI/LeftArrow");
			TestServer.Run(0.5f);
			Assert.Equal(new[] { "358", "360", "361" }, BonanzaPage(lobby));
			Assert.Equal("PromoSelectionItem_indicator_black", dots[8].CurrentSprite.name);
		}

		/// <summary>
		/// Machine 1 needs level 3 and shows the lock icon; machine 4 needs 100,000 coins and shows
		/// the VIP badge and indication instead. Clicking either one opens LockedMachinePopup with
		/// its requirement, and the stage stays the lobby.
		/// </summary>
		[Theory]
		[InlineData(1, 1000, "1", "Level 3", false)]
		[InlineData(1, 1000, "4", "Balance 100,000", true)]
		public void BonanzaLockedMachineShowsItsRequirement(int level, long balance, string machine, string header, bool vip)
		{
			SetPlayer(level, balance);
			using var server = new TestServer();
			var lobby = Open(server, "SlotBonanzaLobby");
			var button = lobby.lobbyGUI.GetComponentsInChildren<SlotBonanzaLobbyMachineButton>().Single(b => b.machineName == machine);
			Assert.True(button.disabledState.activeSelf);
			Assert.Equal(vip, button.m_VipBadge.activeSelf);
			Assert.Equal(vip, button.m_VipIdication.activeSelf);
			Assert.Equal(!vip, button.lockedIcon.activeSelf);

			button.button.SimulateClick();
			EngineLoop.RunFrames(2);

			Assert.Equal(header, Object.FindObjectOfType<LockedMachinePopup>().HeaderText.text);
			Assert.Equal("SlotBonanzaLobby", Stage());
		}

		[Fact]
		public void BonanzaDailyBonusPaysTheFirstDaysReward()
		{
			using var server = new TestServer();
			var lobby = Open(server, "SlotBonanzaLobby");
			// The first-day bonus pays 1,000 onto the starting 1,000 and records one consecutive
			// day played.
			var bonus = Object.FindObjectOfType<BonanzaDailyBonus>();
			Assert.Equal("1", Text(bonus, "Day"));
			Assert.Equal("1,000", Text(bonus, "Reward"));

			Click(bonus, "CollectButton");
			TestServer.Run(2f);

			Assert.Equal("2,000", Text(lobby, "LobbyGUI/Balance"));
			Assert.Equal(1, PlayerPreferencesWriter.GetInt(GameData.CONCURRENT_DAYS_PLAYED_ENTRY_TAG));
		}

		[Fact]
		public void BonanzaBannersFromTheServerReplaceThePlaceholders()
		{
			// images serves the banner pictures, and the banners/list reply points the lobby at
			// it.
			using var images = new AdsTests.ImageHost();
			using var server = new TestServer();
			server.On("banners/list", "{\"result\":\"" + images.Url + "banners\"}");
			var lobby = Open(server, "SlotBonanzaLobby");
			TestServer.Run(2f);

			var button = lobby.lobbyGUI.GetComponentsInChildren<SlotBonanzaLobbyMachineButton>().First(b => b.machineName == "363");
			// Once the banner loads, machine 363's placeholder is hidden and its enabled state
			// draws the downloaded sprite.
			Assert.False(button.bannerPlaceHolder.activeSelf);
			Assert.NotNull(button.enabledState.GetComponent<SpriteRenderer>().sprite);
			Assert.Equal(4f, button.enabledState.GetComponent<SpriteRenderer>().sprite.bounds.size.x);
		}

		[Fact]
		public void BonanzaFailedDownloadShowsThePopupThenFreesTheButton()
		{
			using var server = new TestServer();
			var lobby = Open(server, "SlotBonanzaLobby");
			var button = lobby.lobbyGUI.GetComponentsInChildren<SlotBonanzaLobbyMachineButton>().First(b => b.machineName == "363");

			button.button.SimulateClick();
			EngineLoop.RunFrame();
			// The download group shows one frame after the click and hides again once the failed
			// popup has gone.
			Assert.True(At(button, "StageDownloadGroup").gameObject.activeSelf);
			RunUntil(() => Object.FindObjectOfType<LobbyDownloadFailedPopup>() != null, 3f);
			Assert.NotNull(Object.FindObjectOfType<LobbyDownloadFailedPopup>());
			TestServer.Run(4f);

			Assert.Null(Object.FindObjectOfType<LobbyDownloadFailedPopup>());
			Assert.True(button.button.enabled);
			Assert.False(At(button, "StageDownloadGroup").gameObject.activeSelf);
		}

		// ---- WebPortal lobby ----

		[Fact]
		public void WebPortalLobbyCollectsAndOpensAnUnlockedMachine()
		{
			using var server = new TestServer();
			var lobby = Open(server, "WebPortalLobby");
			// Machine 1 starts disabled. Clicking it after the collect still leaves the stage on
			// the lobby, while Ghost opens its machine.
			Assert.False(Button(lobby, "LobbyGUI/Machines/1").enabled);

			Click(lobby, "LobbyGUI/CollectButton");
			TestServer.Run(3f);
			Assert.Equal("1,500", Text(lobby, "LobbyGUI/Balance"));
			Assert.StartsWith("02:59:", Text(lobby, "LobbyGUI/CollectButton/Time"));

			Click(lobby, "LobbyGUI/Machines/1");
			EngineLoop.RunFrames(2);
			Assert.Equal("WebPortalLobby", Stage());
			Click(lobby, "LobbyGUI/Machines/Ghost");
			RunUntil(() => Stage() == "Ghost", 2f);
			Assert.Equal("Ghost", Stage());
		}
	}
}
