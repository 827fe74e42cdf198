/*
 * Drives the coin store, billing and promotions end to end through the running game. Each test
 * scripts the local game server's answers with Answer, AnswerStore or AnswerPromotion before the
 * app asks for them, then presses buttons and advances the engine with Run. Billing answers unpaid
 * until Pay completes a purchase. Results are read from the player's balance, from the open
 * dialog's text and from the server's logged requests, which Reported URL-decodes. Dispose shuts
 * down both local hosts and then fails the test on any engine exception that did not come from the
 * ad code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using MelriRia;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>The store, billing and promotions, from the machine's and the lobby's buttons and the game
	/// server's answers (the test's own server), with billing answering unpaid unless the test completes a purchase.</summary>
	public class StoreTests : EngineTest, IDisposable
	{
		const string Pack = "com.rentelix.melriria.coin_pack_";
		const string UnpaidMessage = "Sorry, an error has occured while trying to make your purchase. No charges were made. Please try again";

		readonly TestServer server = new TestServer();
		readonly ImageHost images = new ImageHost();
		Machine machine;

		/// <summary>
		/// Exceptions whose stack trace mentions AdManager are left out. The assertion runs after
		/// the base Dispose, so the engine's teardown still happens when the assertion throws.
		/// </summary>
		void IDisposable.Dispose()
		{
			images.Dispose(); server.Dispose();
			var exceptions = EngineLoop.Exceptions.Where(e => !e.StackTrace.Contains("AdManager")).ToArray();
			Dispose();
			Assert.Empty(exceptions);
		}

		/// <summary>Art that the game server's answers point at: any path answers a 320x240 PNG.</summary>
		sealed class ImageHost : IDisposable
		{
			/// <summary>
			/// Every request, whatever its path, is answered with these same bytes.
			/// </summary>
			static readonly byte[] png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 1, 64, 0, 0, 0, 240, 8, 6, 0, 0, 0, 0, 0, 0, 0 };
			readonly HttpListener listener = new HttpListener();
			public readonly string url;

			public ImageHost()
			{
				// Binding to port 0 lets the OS pick a free loopback port. The probe is stopped at
				// once, so the HttpListener can take that port. The prefix ends in "/" because
				// HttpListener requires a trailing slash.
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
				probe.Stop();
				listener.Prefixes.Add(url);
				listener.Start();
				// Serves requests on a background task until the listener closes. Once Dispose
				// closes the listener, GetContextAsync throws, and the catch ends the task.
				Task.Run(async () =>
				{
					while (listener.IsListening)
					{
						HttpListenerContext context;
						try { context = await listener.GetContextAsync(); } catch (Exception) { return; }
						context.Response.OutputStream.Write(png, 0, png.Length);
						context.Response.Close();
					}
				});
			}

			public void Dispose() { listener.Close(); }
		}

		void OpenMachine() { machine = ScreensTests.OpenMachine(server); }
		/// <summary>
		/// Reads the environment's "player" field through ScreensTests, so balance and level come
		/// from the live player object.
		/// </summary>
		Player Player { get { return (Player)ScreensTests.Field(AppEnvironment.instance, "player"); } }
		long Balance { get { return Player.getBalance(); } }
		/// <summary>
		/// Each click is followed by 0.2 seconds of engine time, so the click's effects are in
		/// place before the next assertion.
		/// </summary>
		void ClickGui(string button) { ScreensTests.Click(machine.machineGUI, button); Run(0.2f); }
		static void Click(Component screen, string path) { ScreensTests.Click(screen, path); Run(0.2f); }
		static string Text(Component screen, string path) { return ScreensTests.Text(screen, path); }
		static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }
		static void Run(float seconds) { TestServer.Run(seconds); }

		/// <summary>The game server's answers to the requests the app makes when it starts and opens the machine.</summary>
		void Answer(string route, string json) { server.On(route, json); }
		/// <summary>
		/// Builds the getDailySale.php answer and adds coin_store_data and previewPackPrice only
		/// when they are given. For example, AnswerStore() answers {"coin_store_type":"store"}, and
		/// AnswerStore("vip", "{}") answers {"coin_store_type":"vip","coin_store_data":{}}.
		/// </summary>
		void AnswerStore(string type = "store", string data = null, string preview = null)
		{
			Answer("getDailySale.php", "{\"coin_store_type\":\"" + type + "\"" + (data == null ? "" : ",\"coin_store_data\":" + data) + (preview == null ? "" : ",\"previewPackPrice\":" + preview) + "}");
		}
		void AnswerPromotion(string type, string data)
		{
			// Only the request for the enter_machine_slider placement gets the promotion. Every
			// other show_promotions request gets success false, so no other placement can show it.
			server.On("show_promotions", form => form.Contains("placement=enter_machine_slider")
				? "{\"success\":true,\"promotion_type\":\"" + type + "\",\"data\":" + data + "}" : "{\"success\":false}");
		}
		/// <summary>
		/// The pack costs 4.99 dollars, totalCoins is the credit the tests expect, and
		/// unitsPurchased is 0. The art URL points at the local image host.
		/// </summary>
		string PackOffer(string tag, int coins) { return "{\"requested\":true,\"url\":\"" + images.url + "offer.png\",\"coin_pack\":{\"tag\":\"" + tag + "\",\"dollars\":4.99,\"totalCoins\":" + coins + ",\"unitsPurchased\":0}}"; }

		IEnumerable<string> Reported(string route) { return server.Requests.Where(r => r.route == route).Select(r => WebUtility.UrlDecode(r.form)); }
		/// <summary>
		/// Splitting on '&amp;' makes the event name match a whole field, so
		/// "event=coin_pack_purchased" does not also match a longer name. The with text is a plain
		/// substring, and its default of "" accepts any form.
		/// </summary>
		bool ReportedEvent(string name, string with = "") { return Reported("metrics/report_event").Any(f => f.Split('&').Contains("event=" + name) && f.Contains(with)); }
		static string DialogMessage()
		{
			var dialog = Find<Dialog>();
			// Returns null when no Dialog exists, so tests can assert that nothing was shown.
			return dialog == null ? null : ((ITextComponent)dialog.messageTextObject.GetComponent(typeof(ITextComponent))).text;
		}

		/// <summary>A purchase that the player paid for: billing completes it (only a test's own call may).</summary>
		void Pay(string packTag)
		{
			// Completes the purchase for the given billing tag, then runs half a second so the
			// credit and reports can follow.
			Unibiller.CompletePurchaseForTest(packTag);
			Run(0.5f);
		}

		[Fact]
		public void WithoutTheServersAnswersTheGiftSaleOfferAndPromotionAreAskedForAndNothingIsShownOrPaid()
		{
			OpenMachine();
			long before = Balance;
			// Waits half a second after opening, so the startup requests have all gone out before
			// they are checked.
			Run(0.5f);

			Assert.All(new[] { "specialGift.php", "getDailySale.php", "dynamicNMC", "show_promotions" }, route => Assert.NotEmpty(Reported(route)));
			Assert.Contains(Reported("show_promotions"), f => f.Contains("placement=enter_machine_slider"));
			Assert.Null(Find<SpecialGiftScreen>());
			Assert.Null(Find<SalePromoScreen>());
			Assert.Null(Find<SinglePackScreen>());
			Assert.Null(Find<SlidingOffer>());
			Assert.Equal(before, Balance);
		}

		[Fact]
		public void WithoutTheServersStoreDataTheStoreButtonSaysTheStoreIsNotReady()
		{
			OpenMachine();

			ClickGui("StoreButton");

			Assert.Null(Find<CoinStoreScreen>());
			Assert.Equal("please try again later", DialogMessage());
		}

		[Fact]
		public void TheStoreListsTheSixPacksWithThePricesTheServerSetsAndClosesOnItsButton()
		{
			Answer("getDailySale.php", "{\"coin_store_type\":\"store\",\"promoimage\":\"" + images.url + "sale.png\",\"previewPackPrice\":{\"1\":{\"coins_bought\":600000,\"coins\":3600000}}}");
			OpenMachine();

			ClickGui("StoreButton");
			var store = Find<CoinStoreScreen>();

			Assert.Equal(6, store.coinPacks.Count);
			// Screen slots run from the dearest pack to the cheapest: Pack1 is $99.99 and Pack6 is
			// $0.99.
			Assert.Equal(new[] { "$99.99", "$49.99", "$19.99", "$9.99", "$4.99", "$0.99" }, Enumerable.Range(1, 6).Select(i => Text(store, "Packs/Pack" + i + "/Price")));
			// The preview price for key "1" drives Pack1: 600,000 bought plus 3,600,000 free gives
			// a total of 4,200,000.
			Assert.Equal(new[] { "600,000", "3,600,000", "4,200,000" }, new[] { "Coins", "FreeCoins", "TotalCoins" }.Select(t => Text(store, "Packs/Pack1/" + t)));
			Assert.Equal("10,000", Text(store, "Packs/Pack6/TotalCoins"));
			Assert.True(CoinStoreManager.instance.isCoinStoreOpen);
			Click(store, "CloseButton");
			// Unity's overloaded == reports a destroyed object as null even though the C#
			// reference is still set, so Assert.Null would not work here.
			Assert.True(store == null);
			Assert.False(CoinStoreManager.instance.isCoinStoreOpen);
		}

		[Fact]
		public void AnUnpaidPurchaseShowsBillingsErrorAndNeverCredits()
		{
			AnswerStore();
			OpenMachine();
			long before = Balance;

			ClickGui("StoreButton");
			Click(Find<CoinStoreScreen>(), "Packs/Pack3");
			// After an unpaid purchase, no receipt reaches the validation route.
			Run(1f);

			Assert.Equal(UnpaidMessage, DialogMessage());
			Assert.Equal(before, Balance);
			Assert.Empty(Reported(PurchaseServerRoutes.VALIDATE_PURCHASE_IN_APP));
		}

		[Theory]
		[InlineData(true, "showShop_buyButton")]
		[InlineData(false, "purchase_validation_timedout")]
		public void APaidPurchaseCreditsItsPackOnceAndSendsItsReceiptForValidation(bool valid, string reported)
		{
			AnswerStore();
			// Crediting does not wait for validation. A true answer reports showShop_buyButton, a
			// false one reports purchase_validation_timedout, and both cases credit the pack once.
			Answer(PurchaseServerRoutes.VALIDATE_PURCHASE_IN_APP, "{\"success\":" + (valid ? "true" : "false") + "}");
			OpenMachine();
			long before = Balance;

			ClickGui("StoreButton");
			Click(Find<CoinStoreScreen>(), "Packs/Pack3");
			// In these tests the store's slot number and the billing tag's number add up to 7.
			// Slot 3 pays tag 4 here (500,000 coins), slot 5 pays tag 2 and slot 4 pays tag 3.
			Pay(Pack + 4);
			Run(1f);

			Assert.Equal(before + 500000, Balance);
			var validation = Assert.Single(Reported(PurchaseServerRoutes.VALIDATE_PURCHASE_IN_APP));
			Assert.Contains("coin_pack_tag=" + Pack + "4", validation);
			// The receipt that billing returns in tests is "test-receipt:" followed by the tag,
			// and that receipt is what is sent for validation.
			Assert.Contains("receipt=test-receipt:" + Pack + "4", validation);
			Assert.True(ReportedEvent("coin_pack_purchased", "pack_tag=" + Pack + "4"));
			Assert.True(ReportedEvent(reported));
		}

		[Theory]
		[InlineData("store", typeof(CoinStoreScreen))]
		[InlineData("horizontal_offers", typeof(HorizontalOffersCoinStoreScreen))]
		[InlineData("one_click", typeof(OneClickCoinStoreScreen))]
		[InlineData("vip", null)]
		public void TheServersStoreTypeChoosesTheStoreScreen(string type, Type screen)
		{
			AnswerStore(type, "{\"display_image\":\"" + images.url + "store.png\",\"icon_image\":\"" + images.url + "icon.png\",\"pack_image\":\"" + images.url + "pack.png\"}");
			OpenMachine();

			ClickGui("StoreButton");

			// Finds any behaviour that implements ICoinStoreScreen. The ?. yields null when none
			// is open, which is the expected result for the "vip" type.
			Assert.Equal(screen, ((ICoinStoreScreen)Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(b => b is ICoinStoreScreen))?.GetType());
			if (screen == null) Assert.Equal("please try again later", DialogMessage());
		}

		[Theory]
		[InlineData("horizontal_offers")]
		[InlineData("one_click")]
		public void AStoreTypeThatComesWithoutItsDataLeavesTheStoreUnavailable(string type)
		{
			AnswerStore(type);
			OpenMachine();

			ClickGui("StoreButton");

			// The data-bearing store types need coin_store_data. Without it, the store button
			// falls back to the not-ready dialog, just as it does with no answer at all.
			Assert.Equal("please try again later", DialogMessage());
		}

		[Fact]
		public void TheHorizontalOffersStoreBuysThePackSelectedBeforeTheBuyButton()
		{
			AnswerStore("horizontal_offers", "{\"display_image\":\"" + images.url + "store.png\",\"icon_image\":\"" + images.url + "icon.png\"}");
			OpenMachine();
			long before = Balance;

			ClickGui("StoreButton");
			var store = Find<HorizontalOffersCoinStoreScreen>();
			// The selector starts on Pack1 and follows the tapped pack. Buying therefore pays slot
			// 5's tag 2, which is 75,000 coins.
			Assert.Equal(store.transform.Find("Packs/Pack1").position.x, store.selector.transform.position.x);
			Click(store, "Packs/Pack5");
			Assert.Equal(store.transform.Find("Packs/Pack5").position.x, store.selector.transform.position.x);
			Click(store, "BuyButton");
			Assert.True(ReportedEvent("H_COIN_STORE_COINS_PACK_SELECTED", "VC_PACK=" + Pack + "2"));
			Pay(Pack + 2);

			Assert.Equal(before + 75000, Balance);
		}

		[Fact]
		public void TheOneClickStoreBuysThePackTapped()
		{
			AnswerStore("one_click", "{\"display_image\":\"" + images.url + "store.png\",\"pack_image\":\"" + images.url + "pack.png\"}");
			OpenMachine();
			long before = Balance;

			ClickGui("StoreButton");
			var store = Find<OneClickCoinStoreScreen>();
			Assert.Equal("200,000", Text(store, "Packs/Pack4/TotalCoins"));
			// The pack art is taken from the served image, so its sprite's height matches the
			// height the host serves.
			Assert.Equal(240f, store.transform.Find("Packs/Pack4/Coin").GetComponent<SpriteRenderer>().sprite.bounds.size.y);
			Click(store, "Packs/Pack4");
			// Tapping a pack buys at once, with no separate buy button, so billing's unpaid error
			// appears straight away.
			Assert.Equal(UnpaidMessage, DialogMessage());
			Pay(Pack + 3);

			Assert.Equal(before + 200000, Balance);
		}

		/// <summary>Spins with no coins left, as a player who ran out does.</summary>
		void SpinWithNoCoins()
		{
			// Presses the spin button directly instead of going through ClickGui.
			machine.machineGUI.spinButton.UIButton.SimulateClick();
			Run(0.5f);
		}

		string NoMoreCoinsOffer(params string[] tags)
		{
			// For the pack at index i, the price is i+2.99 dollars, the credit is (i+1)*80,000
			// coins and unitsPurchased is (i+1)*1,000. So the second pack is priced 3.99 and
			// credits 160,000 plus 2,000.
			return "{\"poll\":true,\"url\":\"" + images.url + "nmc.png\",\"coins\":[" + string.Join(",", tags.Select((t, i) => "{\"tag\":\"" + t + "\",\"dollars\":" + (i + 2) + ".99,\"totalCoins\":" + (i + 1) * 80000 + ",\"unitsPurchased\":" + (i + 1) * 1000 + "}")) + "]}";
		}

		[Fact]
		public void OutOfCoinsTheDynamicOfferShowsTheServersPacksAndAPaidPackIsCredited()
		{
			// The stored balance is set to "0" before the app starts, so the player opens the
			// machine with no coins.
			PlayerPrefs.SetString(GameData.BALANCE_ENTRY_TAG, "0");
			Answer("dynamicNMC", NoMoreCoinsOffer(Pack + 2, Pack + 3));
			OpenMachine();
			Run(0.5f);

			SpinWithNoCoins();
			var offer = Find<DynamicNoMoreCoinsScreen>();
			var areas = offer.GetComponentsInChildren<tk2dUIItem>().Where(i => i.name == "ClickArea(Clone)").ToArray();
			Assert.Equal(4, areas.Length);
			// Of the four click areas the offer builds, the test taps the last one, and the
			// payment then goes to the second tag.
			areas[3].SimulateClick();
			Run(0.5f);
			Assert.Equal(UnpaidMessage, DialogMessage());
			Assert.Equal(0, Balance);
			Pay(Pack + 3);

			// Starting from 0, the second pack's 160,000 coins plus its 2,000 units give 162,000.
			Assert.Equal(160000 + 2000, Balance);
			Assert.True(ReportedEvent("coin_pack_purchased", "source=" + CoinStoreManager.DYNAMIC_NO_MORE_COINS_SOURCE));
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void AnOfferWithAPackBillingDoesNotKnowIsDroppedForTheStoreOrTheNoCoinsAlert(bool store)
		{
			PlayerPrefs.SetString(GameData.BALANCE_ENTRY_TAG, "0");
			// One tag here is unknown to billing, and that drops the whole offer. The spin then
			// opens the store if store data came in, and otherwise shows the no-coins alert.
			Answer("dynamicNMC", NoMoreCoinsOffer(Pack + 2, "com.rentelix.melriria.coin_pack_99"));
			if (store) AnswerStore();
			OpenMachine();
			Run(0.5f);

			SpinWithNoCoins();

			Assert.Null(Find<DynamicNoMoreCoinsScreen>());
			Assert.Equal(store, Find<CoinStoreScreen>() != null);
			Assert.Equal(store ? null : Machine.NO_MORE_COINS_TEXT, DialogMessage());
		}

		[Fact]
		public void TheSinglePackDealOnEnteringTheMachineSellsItsPack()
		{
			AnswerPromotion("single_pack_promotion", PackOffer(Pack + 3, 250000));
			OpenMachine();
			Run(0.5f);
			long before = Balance;

			var deal = Find<SinglePackScreen>();
			Assert.Equal(320f, deal.backgroundObject.GetComponent<SpriteRenderer>().sprite.bounds.size.x);
			Click(deal, "BuyButton");
			Assert.Equal(UnpaidMessage, DialogMessage());
			// An unpaid attempt leaves the deal open. Only the completed purchase closes it.
			Assert.False(deal == null);
			Pay(Pack + 3);

			Assert.True(deal == null);
			Assert.Equal(before + 250000, Balance);
			Assert.True(ReportedEvent("coin_pack_purchased", "source=" + CoinStoreManager.SINGLE_PACK_SOURCE));
		}

		[Theory]
		[InlineData("single_pack_promotion", typeof(SinglePackScreen))]
		[InlineData("slider_pack_promotion", typeof(SlidingOffer))]
		public void APackDealForAPackBillingDoesNotKnowIsNotOffered(string promotion, Type screen)
		{
			AnswerPromotion(promotion, PackOffer("com.rentelix.melriria.coin_pack_99", 250000));
			OpenMachine();
			Run(0.5f);

			Assert.Null(Object.FindObjectOfType(screen));
			// The promotion was requested, so the missing screen comes from the unknown pack and
			// not from a missing request.
			Assert.Contains(server.Requests, r => r.route == "show_promotions");
		}

		[Fact]
		public void TheSlidingOfferSlidesOutOnItsTabAndSellsItsPack()
		{
			AnswerPromotion("slider_pack_promotion", PackOffer(Pack + 2, 90000));
			OpenMachine();
			Run(0.5f);
			long before = Balance;

			var offer = Find<SlidingOffer>();
			float x = offer.sliderGraphics.transform.localPosition.x;
			// While the slider is closed, the offer button shows no dialog. The slider has to
			// slide out, to a smaller local x, before the button starts a purchase.
			Click(offer, "Slider/OfferButton");
			Assert.Null(DialogMessage());
			Click(offer, "Slider/SliderButton");
			Run(1f);
			Assert.True(offer.sliderGraphics.transform.localPosition.x < x);
			Click(offer, "Slider/OfferButton");
			Assert.Equal(UnpaidMessage, DialogMessage());
			Pay(Pack + 2);

			Assert.Equal(before + 90000, Balance);
			Assert.True(ReportedEvent("coin_pack_purchased", "source=" + CoinStoreManager.SLIDING_OFFER_SOURCE));
		}

		[Fact]
		public void TheFacebookPromotionPaysItsAmountForALoginAndCloses()
		{
			AnswerPromotion("fb_connection_promotion", "{\"enabled\":true,\"url\":\"" + images.url + "fb.png\",\"data\":{\"coin_amount\":5000}}");
			OpenMachine();
			Run(0.5f);
			long before = Balance;

			var promotion = Find<FacebookPromotionScreen>();
			// The screen is expected to have a login callback in place, and the connect button
			// pays the promotion's coin_amount of 5,000.
			Assert.NotNull(promotion.onFacebookConnectDone);
			Click(promotion, "ConnectButton");
			Run(0.5f);

			Assert.Equal(before + 5000, Balance);
			Assert.True(promotion == null);
		}

		[Fact]
		public void AFacebookPromotionWithoutItsImageIsNotShownAndTheMachineGoesOn()
		{
			// The answer has no url, so the promotion has no art to show.
			AnswerPromotion("fb_connection_promotion", "{\"enabled\":true,\"data\":{\"coin_amount\":5000}}");
			OpenMachine();
			Run(0.5f);

			Assert.Null(Find<FacebookPromotionScreen>());
			Assert.DoesNotContain(EngineLoop.Exceptions, e => e.StackTrace.Contains("FacebookPromotionData"));
		}

		/// <summary>The app goes to the background and comes back, as the engine tells it.</summary>
		static void Resume()
		{
			// A pause followed by a resume makes the app request its sale and gift data again.
			EngineLoop.SendApplicationPause(true);
			EngineLoop.SendApplicationPause(false);
			Run(1f);
		}

		[Theory]
		[InlineData(false, true)]
		[InlineData(true, true)]
		[InlineData(false, false)]
		public void TheDailySalePromoShowsItsArtAndItsBuyButtonOpensTheStore(bool inMachine, bool withPreviewPrices)
		{
			if (inMachine) OpenMachine(); else Assert.True(server.StartApp());
			// The answer is set after startup, so only the request made on resuming sees it.
			Answer("getDailySale.php", "{\"promoimage\":\"" + images.url + "sale.png\",\"coin_store_type\":\"store\"" + (withPreviewPrices ? ",\"previewPackPrice\":{}" : "") + "}");

			Resume();
			var promo = Find<SalePromoScreen>();
			// Inside the machine the sale uses a different prefab than in the lobby, which shows
			// in the clone's name.
			Assert.Equal(inMachine ? "SaleScreen(Clone)" : "SalePromoScreen(Clone)", promo.name);
			Assert.Equal(320f, promo.backgroundSprite.GetComponent<SpriteRenderer>().sprite.bounds.size.x);
			Click(promo, "BuyButton");
			var store = Find<CoinStoreScreen>();
			Click(store, "CloseButton");

			Assert.True(promo == null);
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void ASpecialGiftFromTheServerIsPaidAndShownWithItsMessage(bool inMachine)
		{
			if (inMachine) OpenMachine(); else Assert.True(server.StartApp());
			long before = Balance;
			// The gift answer is expected to add its "levels" value, 2, to the player's level.
			int level = Player.getLevel();
			Answer("specialGift.php", "{\"active\":true,\"coins\":\"5000\",\"levels\":\"2\",\"message\":\"A gift for you\",\"graphicUrl\":\"" + images.url + "gift.png\",\"coinGraphicUrl\":\"" + images.url + "coin.png\"}");

			Resume();
			var gift = Find<SpecialGiftScreen>();
			Assert.Equal(inMachine ? "GiftGivenScreen(Clone)" : "SpecialGiftScreen(Clone)", gift.name);
			Assert.Equal("A gift for you", Text(gift, "Message"));
			Assert.Equal("5,000", Text(gift, "GiftAmount"));
			Assert.Equal(before + 5000, Balance);
			Assert.Equal(level + 2, Player.getLevel());
			Click(gift, "CloseButton");

			Assert.True(gift == null);
		}

		[Fact]
		public void AnInactiveSpecialGiftGivesNothing()
		{
			Assert.True(server.StartApp());
			long before = Balance;
			// With active false, neither the coins nor the levels are given.
			Answer("specialGift.php", "{\"active\":false,\"coins\":\"5000\",\"levels\":\"2\",\"message\":\"\"}");

			Resume();

			Assert.Null(Find<SpecialGiftScreen>());
			Assert.Equal(before, Balance);
		}

		[Fact]
		public void MoreCoinsOffersAVideoThatIsNotAvailableAndPays5000ForAFacebookLogin()
		{
			OpenMachine();
			long before = Balance;

			ClickGui("MoreCoinsButton");
			var screen = Find<MoreCoinsScreen>();
			Click(screen, "VideoButton");
			Assert.Equal("No video is available right now. Please try again later.", DialogMessage());
			Click(screen, "FacebookButton");
			// After the 5,000-coin login reward, the Facebook button is hidden so it cannot pay
			// twice.
			Assert.False(screen.m_FacebookButtonObject.activeSelf);
			Assert.Equal(before + 5000, Balance);
			Click(screen, "CloseButton");

			Assert.True(screen == null);
		}

		[Fact]
		public void TheFifthBigWinOpensTheRateScreenAndADeclineReachesUniRate()
		{
			OpenMachine();
			// Four big wins open no rating screen. The fifth one opens it.
			for (int i = 0; i < 4; i++) BigWin();
			Assert.Null(Find<RateWindow>());

			BigWin();
			var window = Find<RateWindow>();
			Click(window, "CloseButton");
			// Another big win after declining does not bring the rating screen back.
			BigWin();

			Assert.True(window == null);
			Assert.Null(Find<RateWindow>());
			Assert.True(ReportedEvent("declined_to_rate"));
		}

		[Fact]
		public void BurstingsRateScreenIsThePandaOneWhoseSecondCloseButtonAlsoDeclines()
		{
			machine = ScreensTests.OpenMachine(server, "Bursting");
			for (int i = 0; i < 5; i++)
			{
				ScreensTests.Win(new BigWin(5000, BIG_WIN_TYPE.BIG_WIN));
				// On this machine the panda big-win screen needs its screen button and then its
				// collect button before play goes on.
				Run(2.1f);
				var screen = Find<PandaBigWinScreen>();
				Click(screen, "ScreenButton");
				Click(screen, "CollectButton");
				Run(0.5f);
			}

			var window = Find<RateWindowWithTwoCloseButtons>();
			Click(window, "LaterButton");
			Run(0.5f);

			Assert.True(window == null);
			Assert.True(ReportedEvent("declined_to_rate"));
		}

		void BigWin()
		{
			ScreensTests.Win(new BigWin(5000, BIG_WIN_TYPE.BIG_WIN));
			// Waits 4.5 seconds for the win screen to be ready, closes it, then runs half a second
			// more before the next win.
			Run(4.5f);
			Click(Find<WinBigScreen>(), "CloseButton");
			Run(0.5f);
		}
	}
}
