/*
 * Checks the ad manager, its networks, the house interstitial, the ad slider and the more-games
 * screen end to end, through a fake game server and a small local image host. Each test registers
 * the server's replies with On, starts the app, then advances frames or server time until the
 * wanted screen appears. It then asserts on the objects found in the scene, the requests the
 * server logged, and the last URL the app opened. A test ends by requiring that the engine loop
 * logged no exceptions.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using MelriRia;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Screen = MelriRia.Screen;

namespace Game.Tests
{
	/// <summary>The ad manager that AppEnvironment creates at every start, its networks (stand-ins that never fill),
	/// the house interstitial and ad slider, and the more-games screen, opened behind the launch check in the lobby and
	/// driven by the test server's replies, frames, clicks and settings.</summary>
	public class AdsTests : EngineTest
	{
		/// <summary>
		/// The placement asked for when the app resumes; the tests expect it in the request form as
		/// "placement=" followed by this value.
		/// </summary>
		const string Resume = "on_application_resume";

		/// <summary>A test's own image host on a free loopback port: every path answers with a 4x2 PNG.</summary>
		internal sealed class ImageHost : IDisposable
		{
			/// <summary>
			/// The fixed response body written back for every request, whatever the path.
			/// </summary>
			static readonly byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 4, 0, 0, 0, 2, 8, 6, 0, 0, 0 };
			readonly HttpListener listener = new HttpListener();
			public readonly string Url;

			public ImageHost()
			{
				// Binding to port 0 lets the OS pick a free loopback port. The probe is stopped
				// once its port is read, so that the HttpListener can claim that port.
				var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
				probe.Stop();
				// HttpListener prefixes must end with a slash; the images are then addressed as
				// Url plus a file name.
				listener.Prefixes.Add(Url);
				listener.Start();
				// The background loop serves one request at a time. It writes the body and closes
				// the response. Once Dispose closes the listener, the pending wait fails and the
				// catch ends the loop.
				Task.Run(async () =>
				{
					while (listener.IsListening)
					{
						try { var c = await listener.GetContextAsync(); c.Response.OutputStream.Write(png, 0, png.Length); c.Response.Close(); }
						catch (Exception) { return; }
					}
				});
			}

			public void Dispose() { listener.Close(); }
		}

		/// <summary>
		/// StartApp must succeed before the lobby is looked up. Two frames let the lobby load
		/// first. FindObjectOfType returns null if no lobby exists yet.
		/// </summary>
		static Lobby OpenLobby(TestServer server)
		{
			Assert.True(server.StartApp());
			EngineLoop.RunFrames(2);
			return Object.FindObjectOfType<Lobby>();
		}

		/// <summary>
		/// Polls the condition, running the server in 0.1 s steps until it holds or the
		/// unscaled-time deadline passes. On timeout it returns quietly, so callers assert the
		/// outcome afterwards.
		/// </summary>
		static void RunUntil(Func<bool> done, float seconds)
		{
			float end = Time.unscaledTime + seconds;
			while (!done() && Time.unscaledTime < end) TestServer.Run(0.1f);
		}

		static AdNetwork Network(AdManager.AdNetworkId id) { return AdManager.instance.getAdNetwork(id); }

		/// <summary>
		/// The form is URL-decoded before the substring match, so an encoded "placement=..." still
		/// matches. Any logged request on the route counts.
		/// </summary>
		static bool Asked(TestServer server, string route, string text)
		{
			return server.Requests.Any(r => r.route == route && WebUtility.UrlDecode(r.form).Contains(text));
		}

		static void AssertNoExceptions() { Assert.Empty(EngineLoop.Exceptions); }

		/// <summary>
		/// The path is resolved under the given root, and a click is simulated on the UI item found
		/// there.
		/// </summary>
		static void Click(Component root, string path) { root.transform.Find(path).GetComponent<tk2dUIItem>().SimulateClick(); }

		// ---- J1 AdManager ----

		[Fact]
		public void WithoutAServerTheAdManagerRegistersItsNetworksAndAsksInVain()
		{
			// Runs with no TestServer, so the wait for web responses lets the manager's requests
			// end unanswered before the last frames process them.
			EngineLoop.LoadScene("Main", false);
			EngineLoop.RunFrames(3);
			WebRequests.WaitForResponses(2f);
			EngineLoop.RunFrames(3);

			var manager = GameObject.Find("Ad Manager").GetComponent<AdManager>();
			Assert.Same(AdManager.instance, manager);
			Assert.IsType<ChartboostAdNetwork>(manager.getAdNetwork(AdManager.AdNetworkId.Chartboost));
			Assert.IsType<MelriRiaAdNetwork>(manager.getAdNetwork(AdManager.AdNetworkId.MelriRia));
			Assert.IsType<AppLovinAdNetwork>(manager.getAdNetwork(AdManager.AdNetworkId.AppLovin));
			Assert.IsType<AdMobAdNetwork>(manager.getAdNetwork(AdManager.AdNetworkId.AdMob));
			Assert.IsType<FacebookAudienceAdNetwork>(manager.getAdNetwork(AdManager.AdNetworkId.FBAudience));
			// Every AdNetwork component on the manager's object must report itself valid, not only
			// the five looked up above.
			Assert.All(manager.gameObject.GetComponents<AdNetwork>(), n => Assert.True(n.isAdNetworkValid()));
			Assert.True(manager.shouldDisplayAds);
			// With no reply, adUrl stays empty and the more-games tile list stays null.
			Assert.Equal(string.Empty, manager.adUrl);
			Assert.Null(manager.getMoreGamesTilesList());
			AssertNoExceptions();
		}

		[Fact]
		public void TheServersNetworkOrderGivesThePlacementToItsFirstKnownNetwork()
		{
			using var server = new TestServer();
			// "UnityAds" is not one of the registered ids. The assertions show the resume
			// placement went to AppLovin, whose load failed because it never fills. Chartboost,
			// listed after it, was not marked failed.
			server.On("ad_network_order", "{\"data\":[\"UnityAds\",\"AppLovin\",\"Chartboost\"]}");
			OpenLobby(server);
			TestServer.Run(1f);

			Assert.True(Asked(server, "ad_network_order", "placement=" + Resume));
			Assert.True(Network(AdManager.AdNetworkId.AppLovin).IsInterstitialLoadFailed(Resume));
			Assert.False(Network(AdManager.AdNetworkId.Chartboost).IsInterstitialLoadFailed(Resume));
			Assert.Null(Object.FindObjectOfType<InterstitialScreen>());
			AssertNoExceptions();
		}

		[Fact]
		public void AServerThatTurnsAdsOffKeepsTheBackButtonsInterstitialFromBeingAsked()
		{
			using var server = new TestServer();
			// Turning displayAds off must reach shouldDisplayAds before the back key is pressed.
			server.On("status_ad_display", "{\"displayAds\":false}");
			OpenLobby(server);
			TestServer.Run(1f);
			Assert.False(AdManager.instance.shouldDisplayAds);

			// The platform is switched to Android before Escape is pressed. The test expects a
			// dialog but no ad-order request for the back-press placement.
			Application.platform = RuntimePlatform.Android;
			Input.PressKey(KeyCode.Escape);
			TestServer.Run(1f);

			Assert.NotNull(Object.FindObjectsOfType<Dialog>().FirstOrDefault());
			Assert.False(Asked(server, "ad_network_order", "placement=on_back_pressed"));
		}

		[Fact]
		public void ADailySaleWithoutAPromoImageOpensNoSalePromoAndLeavesTheNextOneFree()
		{
			using var images = new ImageHost();
			using var server = new TestServer();
			// The first sale reply has no promo image, so no promo screen may open.
			server.On("getDailySale.php", "{\"previewPackPrice\":{}}");
			OpenLobby(server);
			TestServer.Run(1f);
			Assert.Null(Object.FindObjectOfType<SalePromoScreen>());
			AssertNoExceptions();

			// The reply is swapped for one with an image on the local host. The pause and resume
			// pair lets the app ask again, and RunUntil waits for the image to load.
			server.On("getDailySale.php", "{\"previewPackPrice\":{},\"promoimage\":\"" + images.Url + "sale.png\"}");
			EngineLoop.SendApplicationPause(true);
			EngineLoop.SendApplicationPause(false);
			RunUntil(() => Object.FindObjectOfType<SalePromoScreen>() != null, 5f);

			Assert.NotNull(Object.FindObjectOfType<SalePromoScreen>());
			AssertNoExceptions();
		}

		// ---- J2 Ad networks ----

		[Theory]
		[InlineData(AdManager.AdNetworkId.Chartboost)]
		[InlineData(AdManager.AdNetworkId.AppLovin)]
		[InlineData(AdManager.AdNetworkId.AdMob)]
		[InlineData(AdManager.AdNetworkId.FBAudience)]
		public void ANetworkThatFindsNoFillMarksItsPlacementFailedAndTheLobbyGoesOn(AdManager.AdNetworkId id)
		{
			using var server = new TestServer();
			server.On("ad_network_order", "{\"data\":[\"" + id + "\"]}");
			var lobby = OpenLobby(server);
			TestServer.Run(1f);

			Assert.True(Network(id).IsInterstitialLoadFailed(Resume));
			Assert.False(Network(id).IsInterstitialDisplayed(Resume));
			Assert.True(Asked(server, "metrics/report_event", "provider=" + id.ToString().ToUpperInvariant()));
			Assert.Null(Object.FindObjectOfType<InterstitialScreen>());
			Assert.True(lobby.lobbyGUI.gameObject.activeInHierarchy);
			AssertNoExceptions();
		}

		// ---- J3 AdMob mediation custom events ----

		[Fact]
		public void TheMediationBuildsStartAsksTheCustomEventWhoseLoadLeadsToTheNetworkOrderAndItsHouseAd()
		{
			using var images = new ImageHost();
			using var server = new TestServer();
			server.On("ad_network_order", "{\"data\":[\"MelriRia\"]}");
			// One house swap whose image is served by the local host, so the interstitial can be
			// built.
			server.On("metrics/fetch_interstitial", "{\"ad_swaps\":[{\"image_url\":\"" + images.Url + "ad.png\",\"action_url\":\"http://ads.example/app\",\"app_id\":\"42\"}]}");
			Assert.True(server.StartApp(scene: "UnicornSlots"));
			RunUntil(() => Object.FindObjectOfType<InterstitialScreen>() != null, 5f);

			Assert.True(GameConfig.data.USE_EXPERIMENTAL_ADMOB_MEDIATION);
			var handler = Assert.IsType<AdMobMediationEventManager>(AdMobCustomInterstitial.Handler);
			Assert.Equal(ConstString.ADMOB_MEDIATIONEVENTMANAGER_ADD, handler.gameObject.name);
			Assert.True(Asked(server, "ad_network_order", "placement=" + Resume));
			Assert.NotNull(Object.FindObjectOfType<InterstitialScreen>());
			AssertNoExceptions();
		}

		// ---- J4 House interstitials and ad slider ----

		[Fact]
		public void TheHouseInterstitialFromTheServerShowsInTheLobbyAndATapOpensTheAd()
		{
			using var images = new ImageHost();
			using var server = new TestServer();
			server.On("ad_network_order", "{\"data\":[\"MelriRia\"]}");
			server.On("metrics/fetch_interstitial", "{\"ad_swaps\":[{\"image_url\":\"" + images.Url + "ad.png\",\"action_url\":\"http://ads.example/app\",\"app_id\":\"42\"}]}");
			OpenLobby(server);
			RunUntil(() => Object.FindObjectOfType<InterstitialScreen>() != null, 5f);

			var screen = Object.FindObjectOfType<InterstitialScreen>();
			Assert.NotNull(screen);
			Assert.True(Asked(server, "metrics/fetch_interstitial", "placement=" + Resume));
			Assert.True(Network(AdManager.AdNetworkId.MelriRia).IsInterstitialDisplayed(Resume));
			Assert.Equal(4f, screen.backgroundSprite.GetComponent<SpriteRenderer>().sprite.bounds.size.x);

			// Tapping the ad opens its action URL, removes the screen, and reports the swap's app
			// id 42.
			screen.openAdButton.SimulateClick();
			TestServer.Run(1f);
			Assert.Equal("http://ads.example/app", Application.lastOpenedURL);
			Assert.Null(Object.FindObjectOfType<InterstitialScreen>());
			Assert.True(Asked(server, "metrics/report_event", "to_app_id=42"));
			AssertNoExceptions();
		}

		[Fact]
		public void AMachinesLevelUpAsksForItsInterstitialAndTheHouseAdShowsBetweenSpins()
		{
			using var images = new ImageHost();
			using var server = new TestServer();
			// Level 12 with a large balance. The score is 200*(1728-1331)-10 = 79390, so a single
			// max-bet spin is expected to bring up the level-up screen.
			PlayerPrefs.SetInt(GameData.LEVEL_ENTRY_TAG, 12);
			PlayerPrefs.SetString(GameData.BALANCE_ENTRY_TAG, "100000");
			PlayerPrefs.SetString(GameData.SCORE_ENTRY_TAG, (200 * (12 * 12 * 12 - 11 * 11 * 11) - 10).ToString());
			// Only the level-up placement is given the house network. Every other placement, the
			// resume one included, gets an empty reply.
			server.On("ad_network_order", form => WebUtility.UrlDecode(form).Contains("placement=" + AdManager.LEVEL_UP_PLACEMENT) ? "{\"data\":[\"MelriRia\"]}" : "");
			server.On("metrics/fetch_interstitial", "{\"ad_swaps\":[{\"image_url\":\"" + images.Url + "ad.png\",\"action_url\":\"http://ads.example/level\",\"app_id\":\"7\"}]}");
			Assert.True(server.StartApp());
			// Moves from the lobby into the "Ghost" machine, where the spin button lives.
			AppEnvironment.instance.ReplaceStage("Ghost", StageOpenTriggerType.OpenedFromAnotherStage);
			EngineLoop.RunFrames(2);
			var gui = Object.FindObjectOfType<MachineGUI>();
			// A fixed seed makes the spin's outcome repeat from run to run.
			UnityEngine.Random.InitState(1);

			gui.maxBetButton.SimulateClick();
			LevelUpScreen levelUp = null;
			RunUntil(() => (levelUp = Object.FindObjectOfType<LevelUpScreen>()) != null, 10f);
			levelUp.closeButton.SimulateClick();
			EngineLoop.RunFrame();
			levelUp.closeButton.SimulateClick();
			RunUntil(() => Object.FindObjectOfType<InterstitialScreen>() != null, 10f);

			var screen = Object.FindObjectOfType<InterstitialScreen>();
			Assert.NotNull(screen);
			Assert.True(Asked(server, "metrics/fetch_interstitial", "placement=" + AdManager.LEVEL_UP_PLACEMENT));
			// Closing the interstitial must not open its action URL. Thirty frames give the screen
			// time to go away.
			screen.closeButton.SimulateClick();
			EngineLoop.RunFrames(30);
			Assert.Null(Object.FindObjectOfType<InterstitialScreen>());
			Assert.NotEqual("http://ads.example/level", Application.lastOpenedURL);
			AssertNoExceptions();
		}

		[Fact]
		public void AnEmptyHouseAdMarksThePlacementFailedAndShowsNothing()
		{
			using var server = new TestServer();
			server.On("ad_network_order", "{\"data\":[\"MelriRia\"]}");
			// An empty swap list gives the house network nothing to show, so its placement is
			// marked failed.
			server.On("metrics/fetch_interstitial", "{\"ad_swaps\":[]}");
			OpenLobby(server);
			TestServer.Run(1f);

			Assert.True(Network(AdManager.AdNetworkId.MelriRia).IsInterstitialLoadFailed(Resume));
			Assert.Null(Object.FindObjectOfType<InterstitialScreen>());
			AssertNoExceptions();
		}

		[Fact]
		public void EveryTwoMinutesTheAdSliderSlidesInAndATapOpensItsUrl()
		{
			using var images = new ImageHost();
			using var server = new TestServer();
			server.On("fetch_sliding_ad", "{\"slider_ad\":[{\"image\":\"" + images.Url + "slider.png\",\"click_url\":\"http://ads.example/slider\",\"duration\":\"3\"}]}");
			OpenLobby(server);
			// After 110 s no slider request has been made yet. The next 15 s of polling must cover
			// the fetch, the image load and the slider's appearance.
			EngineLoop.RunSeconds(110f);
			TestServer.Run(1f);
			Assert.DoesNotContain(server.Requests, r => r.route == "fetch_sliding_ad");

			RunUntil(() => Object.FindObjectOfType<AdSlider>() != null, 15f);
			var slider = Object.FindObjectOfType<AdSlider>();
			Assert.NotNull(slider);
			// Waits 2.5 s for the slide-in before the icon is required to be active.
			TestServer.Run(2.5f);
			Assert.True(slider.btn_icon.gameObject.activeInHierarchy);

			// The tap opens the click URL, hides the icon, and reports "sliding_ad_clicked".
			slider.btn_icon.SimulateClick();
			TestServer.Run(1.5f);
			Assert.Equal("http://ads.example/slider", Application.lastOpenedURL);
			Assert.False(slider.btn_icon.gameObject.activeInHierarchy);
			Assert.True(Asked(server, "metrics/report_event", "sliding_ad_clicked"));
			AssertNoExceptions();
		}

		[Fact]
		public void AnUnansweredSliderRequestShowsNoSlider()
		{
			using var server = new TestServer();
			OpenLobby(server);
			// 119 s plus 3 s of server time must include the slider fetch. With no handler for
			// that route, no slider is built.
			EngineLoop.RunSeconds(119f);
			TestServer.Run(3f);

			Assert.Contains(server.Requests, r => r.route == "fetch_sliding_ad");
			Assert.Null(Object.FindObjectOfType<AdSlider>());
			AssertNoExceptions();
		}

		// ---- J5 More-games screen ----

		internal static string MoreGames(ImageHost images)
		{
			// Three tiles, the third wide, plus one background image, all served by the local
			// host. The tests expect the tiles in this order.
			return "{\"moreGames\":[" +
				"{\"tileImage\":\"" + images.Url + "a.png\",\"url\":\"http://store.example/a\",\"wide\":\"false\",\"ad_app_id\":\"a\"}," +
				"{\"tileImage\":\"" + images.Url + "b.png\",\"url\":\"http://store.example/b\",\"wide\":\"false\",\"ad_app_id\":\"b\"}," +
				"{\"tileImage\":\"" + images.Url + "c.png\",\"url\":\"http://store.example/c\",\"wide\":\"true\",\"ad_app_id\":\"c\"}]," +
				"\"background\":[\"" + images.Url + "bg.png\"]}";
		}

		[Fact]
		public void TheLobbysMoreGamesButtonShowsTheServersTilesAndATileOpensItsStorePage()
		{
			using var images = new ImageHost();
			using var server = new TestServer();
			server.On("fetch_more_games", MoreGames(images));
			var lobby = OpenLobby(server);
			TestServer.Run(1f);

			// The button is found by its path under the lobby. The screen appears only after the
			// tile images load, hence the poll.
			Click(lobby, "LobbyGUI/MoreGamesButton");
			RunUntil(() => Object.FindObjectOfType<MoreGamesScreen>() != null, 5f);
			var screen = Object.FindObjectOfType<MoreGamesScreen>();
			Assert.NotNull(screen);
			var tiles = screen.graphicsLayer.GetComponentsInChildren<MoreGamesTile>();
			Assert.Equal(new[] { "a", "b", "c" }, tiles.Select(t => t.tileData.app_id));
			// two small tiles share the first line, the wide one takes the next
			Assert.Equal(tiles[0].transform.localPosition.y, tiles[1].transform.localPosition.y);
			Assert.True(tiles[1].transform.localPosition.x > tiles[0].transform.localPosition.x);
			Assert.True(tiles[2].transform.localPosition.y < tiles[0].transform.localPosition.y);

			EngineLoop.RunFrame();
			tiles[1].onPressed.SimulateClick();
			// The URL is checked right after the press, with no server time run in between.
			Assert.Equal("http://store.example/b", Application.lastOpenedURL);

			// Closing takes frames to finish, so the screen is gone only after 30 of them.
			screen.closeButton.SimulateClick();
			EngineLoop.RunFrames(30);
			Assert.Null(Object.FindObjectOfType<MoreGamesScreen>());
			AssertNoExceptions();
		}

		[Fact]
		public void WithoutMoreGamesFromTheServerTheButtonOpensTheAdUrl()
		{
			using var server = new TestServer();
			// fetch_more_games gets no handler here. The button therefore opens this reply's URL
			// directly and reports the visit, and no screen opens.
			server.On("ad_click_url", "{\"url\":\"http://store.example/all\",\"messageType\":\"openurl\",\"ad_app_id\":\"all\"}");
			var lobby = OpenLobby(server);
			TestServer.Run(1f);

			Click(lobby, "LobbyGUI/MoreGamesButton");
			TestServer.Run(1f);

			Assert.Null(Object.FindObjectOfType<MoreGamesScreen>());
			Assert.Equal("http://store.example/all", Application.lastOpenedURL);
			Assert.True(Asked(server, "metrics/report_event", "visit_more_games_button"));
			AssertNoExceptions();
		}
	}
}
