/*
 * Exercises slot machine stages end to end by starting the app on a TestServer, opening a stage
 * and driving it only through simulated tk2d clicks and advanced engine time. Open or the lobby
 * path leads to Watch, which hooks the MachineView's result and spin-end events into a Session.
 * Tests then read outcomes back from the GUI labels, the recorded results and objects found in the
 * scene. Seeding Unity's Random right before a spin fixes the drawn symbols, so each seed stands
 * for one chosen outcome. RunUntil and TestServer.Run are the only ways time moves, and nearly
 * every test ends by checking EngineLoop's recorded exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelriRia;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The machine stages and their HUD, opened behind the launch check the way the lobby opens them and
	/// driven by tk2d clicks and frames: Ghost (lines), Rhino (ways, progressive jackpots, vertical GUI, themed free spins),
	/// Bursting and Burning (cascades). Unity's Random is seeded before each spin.</summary>
	public class MachineTests : EngineTest
	{
		/// <summary>Grape, a classic 1x3 machine: its menu GUI anchored to the main camera; a spin fills the strips without scatter or bonus, stops the reels the classic way, pays the win, shoots coins and scores 25x.</summary>
		[Fact]
		public void AClassicMachineSpinsStopsItsReelsPaysTheWinShootsCoinsAndScoresTwentyFiveTimesItsLine()
		{
			// Disposing the server at the end of the test tears down whatever this test started.
			using var server = new TestServer();
			var s = Open(server, "Grape");
			Assert.NotNull(Camera.main);
			// The menu GUI must follow the main camera; otherwise its buttons would sit away from
			// what the camera renders.
			Assert.Same(Camera.main, s.gui.GetComponent<tk2dCameraAnchor>().AnchorCamera);
			// Grape opens at a total bet of 1, and the balance checks below rely on that.
			Assert.Equal("1", s.gui.totalBetLabel.text);
			// Each reel's resting position is captured before the spin so the end of the test can
			// show that every reel returned to it.
			var reels = s.view.getReelSystem().reelsList;
			var rest = reels.Select(r => r.transform.position).ToList();

			// Seed 5 is the draw whose win of 4 and score of 25 are asserted below.
			UnityEngine.Random.InitState(5);
			s.gui.spinButton.UIButton.SimulateClick();
			// The strips are read right after the click, before any frame runs, so they are the
			// strips this spin built, not ones left from earlier.
			var strip = reels.SelectMany(r => r.stripList).Select(x => x.dimensions.symbolIdentifier).ToList();
			Assert.True(strip.Count > 40);
			Assert.DoesNotContain(strip, x => x == OddsData.SYMBOLS.SCATTER || x == OddsData.SYMBOLS.BONUS);
			// Waits up to 10 seconds of engine time, then gives the balance and win labels 2 more
			// seconds to finish counting up before they are parsed.
			RunUntil(() => s.spinEnds > 0, 10f);
			TestServer.Run(2f);

			var result = s.shown.Single();
			Assert.Equal(4, result.winAmount);
			// The worked balance is 100,000 − 1 (bet) + 4 (win) = 100,003.
			Assert.Equal(100000 - 1 + 4, s.Balance);
			Assert.Equal(25, result.score);
			// Comparing whole position lists checks every reel at once, in reel order.
			Assert.Equal(rest, reels.Select(r => r.transform.position));
			AssertReelsShow(s, result);
			// The coin animator's layer 0 must be in its Pop_01 state, which shows the coin shower
			// played for the win.
			Assert.True(GameObject.Find("CoinAnimation").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Pop_01"));
			AssertNoExceptions();
		}

		/// <summary>The odds server's reels land jackpot symbols on Ghost or mystery boxes on MatchAnyMachine: a spin opens the win's
		/// screen, and once the player has closed it (and the big win) the win is in the balance.</summary>
		[Theory]
		[InlineData("Ghost", "0,0,0,0,0,0,0,10,0,0,0,10", "", typeof(JackpotWinScreen))]
		[InlineData("MatchAnyMachine", "10,10,10,10,10,10,10,10,0,0,1,0", "\"symbols/mystery_box\":20", typeof(MysteryBoxWinScreen))]
		public void ASpinLandingJackpotsOrMysteryBoxesOpensItsScreenThenPaysItsWinIntoTheBalance(string machine, string reel, string itemOdds, Type screen)
		{
			using var server = new TestServer();
			// Registers a canned odds response: Enumerable.Repeat builds six identical reel rows
			// and six identical sack odds entries. Only itemOdds differs between the two cases.
			server.On("https://odds.example/get_odds.php", "{\"odds\":{\"odds\":[{\"type\":\"RegularSpinsOdds\",\"max_spins_duration\":0,\"data\":[" + string.Join(",", Enumerable.Repeat("[" + reel + "]", 6))
				+ "]}]},\"sack_odds\":[" + string.Join(",", Enumerable.Repeat("{" + itemOdds + "}", 6)) + "],\"side_experience\":[{\"experienceName\":\"MATCH_ANY_EXPERIENCE\",\"forceLoseOdds\":0,"
				+ "\"wildExperienceOdds\":0,\"shouldWildExperienceBeActive\":false,\"regularWildTransformationWeights\":[1,1,1,1,1,1],\"genieExperienceOdds\":0,\"genieExperienceSpinCooldown\":50}],\"_serverRequestId\":\"wins\"}");
			var s = Open(server, machine);
			// One second lets the odds request finish before the spin, so the spin uses the canned
			// odds.
			TestServer.Run(1f);
			bool shown = false;

			// With the odds pinned, seed 1 only has to pick a spin among the forced outcomes.
			UnityEngine.Random.InitState(1);
			s.gui.spinButton.UIButton.SimulateClick();
			RunUntil(() =>
			{
				// The check comes before the close clicks so the wanted screen is recorded in the
				// same step in which it appeared.
				shown |= UnityEngine.Object.FindObjectOfType(screen) != null;
				// Every open Screen is closed through its CloseButton each step, the jackpot or
				// mystery box screen and any big win screen alike. Without this the spin would
				// wait on them and never end.
				foreach (var open in UnityEngine.Object.FindObjectsOfType<MelriRia.Screen>()) open.transform.Find("CloseButton").GetComponent<tk2dUIItem>().SimulateClick();
				return s.spinEnds > 0;
			}, 40f);
			TestServer.Run(2f);

			var result = s.shown.Single();
			Assert.True(shown);
			// The branch selects which flag and minimum applies: a jackpot must pay at least
			// 125,000 and a mystery box at least 30,000.
			Assert.True(screen == typeof(JackpotWinScreen) ? result.hasJackpot && result.jackpotWin >= 125000 : result.hasMysteryBox && result.mysteryBoxWin >= 30000);
			Assert.Equal(result.winAmount, s.Win);
			// Ghost and MatchAnyMachine both take a total bet of 25 here, so one spin costs 25
			// before the win comes back.
			Assert.Equal(100000 - 25 + result.winAmount, s.Balance);
			AssertNoExceptions();
		}

		/// <summary>A huge (2x2) wild of Rhino's height configuration lands over two reels; when they stop it plays its sound, scales away and splits into the wilds beneath, which take the wild's sprite animation.</summary>
		[Fact]
		public void AHugeWildLandsOverTwoReelsAndWhenTheyStopScalesAwayAndSplitsIntoTheWildsBeneath()
		{
			using var server = new TestServer();
			var s = Open(server, "Rhino");
			// Rhino opens with its tier picker, which must be dismissed before Spin works; Bronze
			// also sets the bet.
			UnityEngine.Object.FindObjectOfType<ProgressiveJackpotScreen>().m_BronzeButton.SimulateClick();
			// Seed 4 is the draw that places the huge wild over the first two reels.
			UnityEngine.Random.InitState(4);
			s.gui.spinButton.UIButton.SimulateClick();
			RunUntil(() => s.shown.Count > 0, 10f);

			// For each of the first two reels the first symbol is skipped, which leaves the cells
			// the 2x2 wild covers.
			var beneath = s.view.getReelSystem().reelsList.Take(2).SelectMany(r => r.symbolList.Skip(1)).ToList();
			Assert.All(beneath, b => Assert.Equal("symbols/wild_huge", b.dimensions.itemIdentifier));
			var huge = Assert.IsType<AnimatedHugeSymbol>(beneath[0].animatedSymbol);
			// The huge symbol must own exactly those cells, in the same order.
			Assert.Equal(beneath, huge.underlyingSymbols);
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.clip.name == "HugeSymbolAppear" && a.isPlaying);
			// 0.75 seconds after the result is enough for the huge symbol's x scale to reach zero
			// while the wilds beneath are already visible.
			TestServer.Run(0.75f);
			Assert.Equal(0f, huge.transform.localScale.x);
			Assert.All(beneath, b => Assert.True(b.sprite.gameObject.activeSelf && b.sprite.transform.localScale.x > 0));
			// A further half second lets each covered symbol switch to its own wild sprite
			// animation.
			TestServer.Run(0.5f);

			Assert.All(beneath, b => Assert.IsType<AnimatedSymbolWithSpriteAnimation>(b.animatedSymbol));
			AssertNoExceptions();
		}

		/// <summary>An open machine stage with what the tests watch: its GUI, and the results and ends its view reports.</summary>
		sealed class Session
		{
			public Machine machine;
			public MachineGUI gui;
			public MachineView view;
			/// <summary>
			/// Appended by onDisplayResult in display order, so a cascade or free-spin run adds one
			/// entry per step.
			/// </summary>
			public readonly List<ISpinResult> shown = new List<ISpinResult>();
			/// <summary>
			/// Counted by onSpinEnd; a whole free-spin or cascade sequence is counted only once, at
			/// its end.
			/// </summary>
			public int spinEnds;

			/// <summary>
			/// Read from the label rather than from the player data, so it reflects what the player
			/// sees once the count-up is done.
			/// </summary>
			public long Balance { get { return ParseNumber(gui.balanceLabel.text); } }
			public long Win { get { return ParseNumber(gui.winLabel.text); } }
		}

		/// <summary>
		/// Strips thousands commas before parsing, e.g. "4,600" becomes 4600; any other non-digit
		/// makes long.Parse throw.
		/// </summary>
		static long ParseNumber(string text) { return long.Parse(text.Replace(",", "")); }

		/// <summary>The player as the app keeps it in PlayerPrefs: a level with several bets unlocked (and far from the next), and coins.</summary>
		static void SetPlayer(int level, long balance)
		{
			// The level decides which bets are unlocked, so level 10 is the starting point the bet
			// and max-bet assertions depend on.
			PlayerPrefs.SetInt(GameData.LEVEL_ENTRY_TAG, level);
			// The balance is stored as a string so that long values fit, which PlayerPrefs' int
			// store could not hold.
			PlayerPrefs.SetString(GameData.BALANCE_ENTRY_TAG, balance.ToString());
		}

		/// <summary>
		/// Subscribes to the view before any spin, so every result and spin end after this point is
		/// captured in the returned Session.
		/// </summary>
		static Session Watch(Machine machine)
		{
			// The MachineView is a child of the Machine, so it is found from the machine and not
			// from the whole scene.
			var s = new Session { machine = machine, gui = machine.machineGUI, view = machine.GetComponentInChildren<MachineView>() };
			s.view.onDisplayResult += r => s.shown.Add(r);
			s.view.onSpinEnd += () => s.spinEnds++;
			return s;
		}

		/// <summary>
		/// Ghost with the default player, the setting most tests use: level 10 and a 100,000
		/// balance.
		/// </summary>
		static Session OpenGhost(TestServer server, int level = 10, long balance = 100000) { return Open(server, "Ghost", level, balance); }

		/// <summary>
		/// Player data must be written before StartApp reads it; the stage is then replaced
		/// directly, skipping the lobby click.
		/// </summary>
		static Session Open(TestServer server, string machine, int level = 10, long balance = 100000)
		{
			SetPlayer(level, balance);
			Assert.True(server.StartApp());
			AppEnvironment.instance.ReplaceStage(machine, StageOpenTriggerType.OpenedFromAnotherStage);
			// Two frames let the new stage's objects wake up, so that FindObjectOfType below finds
			// its Machine.
			EngineLoop.RunFrames(2);
			// Reseeding after the stage loads means any draws made while loading do not shift
			// later outcomes.
			UnityEngine.Random.InitState(1);
			return Watch(UnityEngine.Object.FindObjectOfType<Machine>());
		}

		/// <summary>
		/// Returns quietly on timeout; callers assert the condition themselves afterward. With
		/// 0.1-second steps, a 10-second limit checks about 100 times.
		/// </summary>
		static void RunUntil(Func<bool> done, float seconds)
		{
			// Time.time is engine time, moved forward only by TestServer.Run, so the limit counts
			// simulated seconds.
			float end = Time.time + seconds;
			while (!done() && Time.time < end) TestServer.Run(0.1f);
		}

		/// <summary>Taps Spin with Unity's Random seeded, runs until the spin ends, then lets the labels' count-up finish.</summary>
		static ISpinResult Spin(Session s, int seed)
		{
			// The counts taken before the tap let Spin be called again in the same session and
			// still return only this spin's first result.
			int ends = s.spinEnds, shown = s.shown.Count;
			UnityEngine.Random.InitState(seed);
			s.gui.spinButton.UIButton.SimulateClick();
			// Waiting for a spin end, not for a result, covers spins whose results come in several
			// steps.
			RunUntil(() => s.spinEnds > ends, 10f);
			Assert.True(s.spinEnds > ends, "the spin did not end");
			TestServer.Run(2f);
			// Returns the first result after the tap, which for a cascade or free-spin run is the
			// triggering spin; First throws if nothing was shown.
			return s.shown.Skip(shown).First();
		}

		/// <summary>
		/// Reads the first tk2dSprite under the component, which is how a button's current look is
		/// checked.
		/// </summary>
		static string Sprite(Component c) { return c.GetComponentInChildren<tk2dSprite>().CurrentSprite.name; }

		/// <summary>Each reel shows the symbols the result drew, by the machine's sprite names for them.</summary>
		static void AssertReelsShow(Session s, ISpinResult result)
		{
			// Each symbol can have several sprite names, so every cell is checked for membership
			// in its set.
			var sprites = s.machine.GetComponent<MachineSettings>().SYMBOL_SPRITES_DEFINITIONS;
			var reels = s.view.getReelSystem().reelsList;
			for (int x = 0; x < reels.Count; x++)
				for (int y = 0; y < reels[x].symbolList.Count; y++)
				{
					var symbol = reels[x].symbolList[y];
					Assert.True(symbol.gameObject.activeInHierarchy);
					// visualSymbols is indexed by reel, then by row, in the same layout as
					// reelsList and symbolList.
					Assert.Contains(symbol.sprite.CurrentSprite.name, sprites.GetSymbolSpriteNames((OddsData.SYMBOLS)result.resultSet.visualSymbols[x][y].symbolIdentifier));
				}
		}

		/// <summary>Exceptions of the code under test (the ad manager's failing requests without a server are area J's).</summary>
		static void AssertNoExceptions()
		{
			Assert.DoesNotContain(EngineLoop.Exceptions, e => !e.StackTrace.Contains("AdManager"));
		}

		[Fact]
		public void TheLobbysGhostButtonOpensTheMachineAndASpinTakesTheBetStopsTheReelsOnTheDrawnSymbolsAndPaysTheWin()
		{
			using var server = new TestServer();
			SetPlayer(10, 100000);
			Assert.True(server.StartApp());
			EngineLoop.RunFrames(2);
			// Clicks the Ghost entry through its path in the lobby hierarchy, the way a player
			// opens the machine.
			UnityEngine.Object.FindObjectOfType<Lobby>().transform.Find("LobbyGUI/Machines/Pages/Page1/Ghost").GetComponent<tk2dUIItem>().SimulateClick();
			// Loading the stage takes several frames, so the test waits for its MachineView to
			// exist.
			RunUntil(() => UnityEngine.Object.FindObjectOfType<MachineView>() != null, 5f);
			var s = Watch(UnityEngine.Object.FindObjectOfType<Machine>());
			Assert.Equal("Ghost", AppEnvironment.instance.getStageName());
			Assert.Equal("100,000", s.gui.balanceLabel.text);
			// Ghost's starting total is 25 at a per-line bet of 1, the cost every later Ghost
			// balance check subtracts.
			Assert.Equal("25", s.gui.totalBetLabel.text);

			// Seed 3 draws a spin with at least one line win.
			var result = Spin(s, 3);

			Assert.True(result.winAmount > 0 && result.lineWinsList.Count > 0);
			Assert.Equal(100000 - 25 + result.winAmount, s.Balance);
			Assert.Equal(result.winAmount, s.Win);
			AssertReelsShow(s, result);
			AssertNoExceptions();
		}

		[Fact]
		public void BetLinesAndMaxBetSetTheTotalBetAndMaxBetSpinsAtIt()
		{
			using var server = new TestServer();
			var s = OpenGhost(server);
			Assert.Equal("1", s.gui.betLabel.text);
			// At the lowest bet the decrease button is disabled and shows its inactive sprite.
			Assert.False(s.gui.betDownButton.enabled);
			Assert.Equal("Ui_Spinner_bet_left_inactive", Sprite(s.gui.betDownButton));

			s.gui.betUpButton.SimulateClick();
			// One step up goes from 1 to 5, so the total is 5 × 25 lines = 125.
			Assert.Equal("5", s.gui.betLabel.text);
			Assert.Equal("125", s.gui.totalBetLabel.text);
			Assert.True(s.gui.betDownButton.enabled);

			s.gui.linesDown.SimulateClick();
			// Two clicks take the lines from 25 to 23, and the total becomes 5 × 23 = 115.
			s.gui.linesDown.SimulateClick();
			Assert.Equal("BET X 23 LINES", s.gui.LineLabel.text);
			Assert.Equal("115", s.gui.totalBetLabel.text);
			// Two frames let the line previews be built, one FireLineMovement per active line.
			EngineLoop.RunFrames(2);
			Assert.Equal(23, UnityEngine.Object.FindObjectsOfType<FireLineMovement>().Length);

			s.gui.betDownButton.SimulateClick();
			// Back down to a bet of 1 gives 1 × 23 = 23.
			Assert.Equal("23", s.gui.totalBetLabel.text);

			int ends = s.spinEnds;
			// Max bet both raises the bet to the highest unlocked value and starts a spin, so
			// spinEnds is noted first.
			s.gui.maxBetButton.SimulateClick();
			Assert.Equal("200", s.gui.betLabel.text);
			// 200 × 23 lines = 4,600, shown with a thousands comma.
			Assert.Equal("4,600", s.gui.totalBetLabel.text);
			Assert.False(s.gui.betUpButton.enabled);
			RunUntil(() => s.spinEnds > ends, 10f);
			TestServer.Run(2f);
			// The spin took the full 4,600 and paid back whatever it won.
			Assert.Equal(100000 - 4600 + s.shown.Last().winAmount, s.Balance);
			AssertNoExceptions();
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void ABetAboveTheBalanceTakesTheNoMoreCoinsPathToTheStoreOrItsAlertAndDoesNotSpin(bool storeFromServer)
		{
			using var server = new TestServer();
			// Makes the daily-sale response name the store, which sends the no-coins path to the
			// coin store and not to the alert.
			if (storeFromServer) server.On("getDailySale.php", "{\"coin_store_type\":\"store\"}");
			// A balance of 20 is below the 25 total bet, so the spin cannot be paid.
			var s = OpenGhost(server, balance: 20);

			s.gui.spinButton.UIButton.SimulateClick();
			// Three seconds give the store request and the screen or dialog time to appear.
			TestServer.Run(3f);

			Assert.Empty(s.shown);
			// The balance label is unchanged, so nothing was charged.
			Assert.Equal("20", s.gui.balanceLabel.text);
			if (storeFromServer) Assert.NotNull(UnityEngine.Object.FindObjectOfType<CoinStoreScreen>());
			else Assert.Equal(Machine.NO_MORE_COINS_TEXT, UnityEngine.Object.FindObjectOfType<Dialog>().transform.Find("Message").GetComponent<tk2dTextMesh>().text);
			AssertNoExceptions();
		}

		[Fact]
		public void HoldingSpinStartsAutoSpinUntilSpinIsTappedAgain()
		{
			using var server = new TestServer();
			var s = OpenGhost(server);
			var head = s.gui.spinButton.headText.GetComponent<tk2dTextMesh>();

			UnityEngine.Random.InitState(1);
			s.gui.spinButton.UIButton.SimulateDown();
			// After 0.8 seconds of holding, no spin has started and no result has been shown.
			TestServer.Run(0.8f);
			Assert.Equal(0, s.shown.Count + s.spinEnds);
			TestServer.Run(0.4f);
			// Released at 1.2 seconds, so the hold counts as long enough to start auto spin and
			// not as a single tap.
			s.gui.spinButton.UIButton.SimulateUp();
			Assert.Equal("AUTOSPIN", head.text);
			Assert.True(s.gui.spinButton.AutoSpinParticles.isPlaying);
			// Three finished spins prove auto spin keeps spinning on its own.
			RunUntil(() => s.spinEnds >= 3, 20f);
			Assert.True(s.spinEnds >= 3);

			// The tap ends auto spin; the spin already running still finishes, so exactly one more
			// end is expected.
			s.gui.spinButton.UIButton.SimulateClick();
			int ends = s.spinEnds;
			TestServer.Run(8f);
			Assert.Equal(ends + 1, s.spinEnds);
			Assert.NotEqual("AUTOSPIN", head.text);
			Assert.False(s.gui.spinButton.AutoSpinParticles.isPlaying);
			// Every spin cost 25 and all wins came back: e.g. after 5 spins with 30 won, the
			// balance is 100,000 − 125 + 30.
			Assert.Equal(100000 - 25 * s.spinEnds + s.shown.Sum(r => r.winAmount), s.Balance);
			AssertNoExceptions();
		}

		[Fact]
		public void AutoSpinStopsWhenTheCoinsRunOut()
		{
			using var server = new TestServer();
			// With 80 coins and a cost of 25, auto spin can afford three spins with no wins (80 →
			// 55 → 30 → 5); wins can add more.
			var s = OpenGhost(server, balance: 80);
			var head = s.gui.spinButton.headText.GetComponent<tk2dTextMesh>();

			UnityEngine.Random.InitState(1);
			s.gui.spinButton.UIButton.SimulateDown();
			TestServer.Run(1.2f);
			s.gui.spinButton.UIButton.SimulateUp();
			// Waits for both the shortage and the head text returning to SPIN, which marks auto
			// spin as turned off.
			RunUntil(() => s.Balance < 25 && head.text == "SPIN", 40f);

			Assert.Equal("SPIN", head.text);
			Assert.True(s.Balance < 25);
			int ends = s.spinEnds;
			// Five more seconds without a spin end show that auto spin does not try again without
			// coins.
			TestServer.Run(5f);
			Assert.Equal(ends, s.spinEnds);
			AssertNoExceptions();
		}

		[Theory]
		[InlineData("StoreButton", typeof(CoinStoreScreen))]
		[InlineData("MoreCoinsButton", typeof(MoreCoinsScreen))]
		[InlineData("SettingsButton", typeof(SettingsScreen))]
		[InlineData("PayTableButton", typeof(BonanzaSlotsInfoScreen))]
		public void AGUIButtonOpensItsScreen(string button, Type screen)
		{
			using var server = new TestServer();
			// The store response is set up so the StoreButton case opens the coin store screen.
			server.On("getDailySale.php", "{\"coin_store_type\":\"store\"}");
			var s = OpenGhost(server);

			// Finds each button by its child name under the GUI.
			s.gui.transform.Find(button).GetComponent<tk2dUIItem>().SimulateClick();
			// Three frames let the screen be created.
			EngineLoop.RunFrames(3);

			Assert.NotNull(UnityEngine.Object.FindObjectOfType(screen));
			AssertNoExceptions();
		}

		[Fact]
		public void TheLobbyButtonLeavesTheMachineForTheLobby()
		{
			using var server = new TestServer();
			var s = OpenGhost(server);
			Assert.Equal("Lobby", s.gui.moreGamesButton.GetComponentInChildren<tk2dTextMesh>().text);

			s.gui.moreGamesButton.SimulateClick();
			RunUntil(() => UnityEngine.Object.FindObjectOfType<Lobby>() != null, 10f);

			Assert.Null(UnityEngine.Object.FindObjectOfType<Machine>());
			Assert.Equal("Lobby", AppEnvironment.instance.getStageName());
			AssertNoExceptions();
		}

		[Theory]
		[InlineData(388, typeof(WinBigScreen))]
		[InlineData(16, typeof(WinScatterScreen))]
		[InlineData(56, typeof(AbstractBonus))]
		public void AWinOpensItsScreenAndTheSpinWaitsForIt(int seed, Type screen)
		{
			using var server = new TestServer();
			var s = OpenGhost(server);

			UnityEngine.Random.InitState(seed);
			s.gui.spinButton.UIButton.SimulateClick();
			RunUntil(() => UnityEngine.Object.FindObjectOfType(screen) != null, 10f);

			Assert.NotNull(UnityEngine.Object.FindObjectOfType(screen));
			TestServer.Run(5f);
			// The screen stays open for 5 seconds and the spin never ends, so the spin waits for
			// the screen to close.
			Assert.Equal(0, s.spinEnds);
			AssertNoExceptions();
		}

		[Fact]
		public void FreeSpinsFromAScatterTakeNoBetCountDownAndKeepTheirWildsSticky()
		{
			using var server = new TestServer();
			var s = OpenGhost(server);

			// Seed 16 draws a scatter on Ghost that grants 5 free spins.
			UnityEngine.Random.InitState(16);
			s.gui.spinButton.UIButton.SimulateClick();
			WinScatterScreen scatter = null;
			RunUntil(() => (scatter = UnityEngine.Object.FindObjectOfType<WinScatterScreen>()) != null, 10f);
			Assert.Equal(5, s.shown[0].freeSpins);
			scatter.transform.Find("CloseButton").GetComponent<tk2dUIItem>().SimulateClick();
			TestServer.Run(1f);
			Assert.Equal("5", s.gui.freeSpinsAmount.text);
			Assert.True(s.gui.freeSpinsContainer.activeSelf);
			// During free spins the spin button is hidden and the counter container is shown.
			Assert.False(s.gui.spinButton.gameObject.activeSelf);
			// The counter has gone from 5 to 4 by the time the third result appears.
			RunUntil(() => s.shown.Count == 3, 20f);
			Assert.Equal("4", s.gui.freeSpinsAmount.text);
			RunUntil(() => s.spinEnds > 0, 40f);
			TestServer.Run(2f);

			// The 6 results are the triggering spin plus the 5 free spins, all in one sequence
			// that ends once.
			Assert.Equal(6, s.shown.Count);
			Assert.All(s.shown.Skip(1), r => Assert.True(r.isFreeSpin));
			// Only the triggering spin took the bet of 25; every result's win is in the balance.
			Assert.Equal(100000 - 25 + s.shown.Sum(r => r.winAmount), s.Balance);
			Assert.Equal("0", s.gui.freeSpinsAmount.text);
			Assert.False(s.gui.freeSpinsContainer.activeSelf);
			Assert.True(s.gui.spinButton.gameObject.activeSelf);
			var wilds = new HashSet<Vector2>();
			foreach (var r in s.shown.Skip(1))
			{
				// Collects the (reel, row) positions of every wild in each free spin's actual
				// symbols.
				var now = new HashSet<Vector2>(r.resultSet.actualSymbols.SelectMany((reel, x) => reel.Select((symbol, y) => (symbol, p: new Vector2(x, y))))
					.Where(t => t.symbol.symbolIdentifier == (int)OddsData.SYMBOLS.WILD).Select(t => t.p));
				// Assert.Subset wants its first argument as the superset: each earlier spin's
				// wilds must still be there in the next, so wilds never leave.
				Assert.Subset(now, wilds);
				wilds = now;
			}
			// At least two wilds are held by the end.
			Assert.True(wilds.Count > 1);
			// Both sides are sorted by reel × 10 + row, an order that holds while rows stay below
			// 10, so the machine's dictionary order does not matter.
			Assert.Equal(wilds.OrderBy(p => p.x * 10 + p.y), s.machine.StickyWildSymbols.Keys.OrderBy(p => p.x * 10 + p.y));
			// Each held wild carries the sticky light effect as a child.
			Assert.All(s.machine.StickyWildSymbols.Values, wild => Assert.NotNull(wild.transform.Find("StickyWildLight(Clone)")));
			AssertNoExceptions();
		}

		[Fact]
		public void LineWinsAreDrawnAndTheirAmountFliesToTheWinLabel()
		{
			using var server = new TestServer();
			var s = OpenGhost(server);
			// Seed 3 draws a spin with exactly two line wins.
			UnityEngine.Random.InitState(3);
			s.gui.spinButton.UIButton.SimulateClick();
			RunUntil(() => s.shown.Count > 0, 10f);
			var result = s.shown[0];
			Assert.Equal(2, result.lineWinsList.Count);
			// One frame lets the line objects and the win amount appear.
			EngineLoop.RunFrame();

			Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<GameObject>().Count(g => g.name == "Line"));
			var gain = UnityEngine.Object.FindObjectOfType<LineWinScaleUp>();
			Assert.Equal(result.lineWinAmount.ToString(), gain.GetComponent<TMPro.TextMeshPro>().text);
			// The win label still reads 0 while the amount is on its way.
			Assert.Equal("0", s.gui.winLabel.text);
			RunUntil(() => UnityEngine.Object.FindObjectOfType<LineWinScaleUp>() == null, 3f);
			// The amount finishes at the win label, one unit nearer the camera on z so it draws in
			// front.
			Assert.Equal(s.gui.winLabel.transform.position + new Vector3(0, 0, -1), gain.transform.position);
			Assert.Equal(result.lineWinAmount, s.Win);

			// then the winning lines take turns, each with a box around its symbols
			TestServer.Run(1.5f);
			int symbols = result.lineWinsList[0].winningSymbols.Count;
			// While one winning line is shown, the count is twice its symbol count plus one; e.g.
			// 3 symbols give 7 objects named Line.
			Assert.Equal(symbols + symbols + 1, UnityEngine.Object.FindObjectsOfType<GameObject>().Count(g => g.name == "Line"));
			AssertNoExceptions();
		}

		[Fact]
		public void XPStarsFlyFromTheSpinButtonToTheLevelStarThenTheLevelBarRises()
		{
			using var server = new TestServer();
			// Level 1 starts with an empty progress bar, so the XP from one spin can be measured
			// from zero.
			var s = OpenGhost(server, level: 1);
			Assert.Equal("1", s.gui.levelLabel.text);
			Assert.Equal(0f, s.gui.scoreProgressBar.Value);

			s.gui.spinButton.UIButton.SimulateClick();
			EngineLoop.RunFrame();

			var stars = UnityEngine.Object.FindObjectsOfType<ExperienceGainStar>();
			// One spin sends 4 stars.
			Assert.Equal(4, stars.Length);
			// The bar has not moved yet; it rises only after the stars arrive.
			Assert.Equal(0f, s.gui.scoreProgressBar.Value);
			TestServer.Run(1.5f);
			// After 1.5 seconds the first star is past the halfway point between the spin button
			// and the level label.
			Assert.True(Vector3.Distance(stars[0].transform.position, s.gui.levelLabel.transform.position) < Vector3.Distance(s.gui.spinButton.transform.position, s.gui.levelLabel.transform.position) / 2);
			TestServer.Run(1f);
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<ExperienceGainStar>());
			// 25 XP out of 200 puts the bar at 0.125, which the label shows as 12%.
			Assert.Equal(25f / 200f, s.gui.scoreProgressBar.Value, 4);
			Assert.Equal("12%", s.gui.scoreLabel.text);
			AssertNoExceptions();
		}

		/// <summary>
		/// Measures the time from the tap to the end of the reel animation, not to the end of the
		/// spin, so win presentation is left out.
		/// </summary>
		static float SpinAnimationTime(Session s, int seed, Action whileSpinning = null)
		{
			bool stopped = false;
			// The handler is stored so the same delegate can be removed below; otherwise it would
			// stay on the view and set a stale flag on later spins.
			MachineView.OnSpinAnimationEnd end = () => stopped = true;
			s.view.onSpinAnimationEnd += end;
			float start = Time.time;
			UnityEngine.Random.InitState(seed);
			s.gui.spinButton.UIButton.SimulateClick();
			// whileSpinning runs half a second into the spin while the reels still turn, and its
			// time counts in the measured interval.
			if (whileSpinning != null) { TestServer.Run(0.5f); whileSpinning(); }
			RunUntil(() => stopped, 10f);
			s.view.onSpinAnimationEnd -= end;
			float time = Time.time - start;
			// The wait for spinEnds > 0 returns at once if earlier spins were already counted, so
			// callers reset spinEnds when they need it.
			RunUntil(() => s.spinEnds > 0, 10f);
			// Three more seconds let the win presentation finish so the next spin starts from an
			// idle machine.
			TestServer.Run(3f);
			return time;
		}

		[Fact]
		public void QuickSpinTurnsTheReelsTwiceAsFast()
		{
			using var server = new TestServer();
			var s = OpenGhost(server);
			float normal = SpinAnimationTime(s, 1);
			s.gui.spinButton.btn_quick.GetComponent<tk2dUIItem>().SimulateClick();
			// The quick toggle must stay on for the second spin.
			Assert.True(s.gui.spinButton.btn_quick.IsOn);

			// The same seed 1 makes both spins draw the same result, so only the speed differs.
			float quick = SpinAnimationTime(s, 1);

			// Twice as fast would be 50%; 40% to 70% leaves room for fixed parts of the animation.
			Assert.InRange(quick, normal * 0.4f, normal * 0.7f);
			AssertNoExceptions();
		}

		[Fact]
		public void TappingSpinWhileTheReelsTurnStopsThemOnTheDrawnSymbols()
		{
			using var server = new TestServer();
			var s = OpenGhost(server);
			float normal = SpinAnimationTime(s, 1);
			// Resets the count so the next SpinAnimationTime call waits for this new spin's end
			// too.
			s.spinEnds = 0;

			// Seed 2 with a second tap on Spin half a second in, which stops the reels early.
			float stopped = SpinAnimationTime(s, 2, () => s.gui.spinButton.UIButton.SimulateClick());

			// Stopping early must bring the animation below 60% of a full spin.
			Assert.True(stopped < normal * 0.6f);
			var result = s.shown.Last();
			AssertReelsShow(s, result);
			AssertNoExceptions();
		}

		[Fact]
		public void ALevelUpShowsItsScreenThenPaysItsBonusRaisesTheLevelAndOffersTheNewMaxBet()
		{
			using var server = new TestServer();
			// Sets the score to 200 × (1728 − 1331) − 10 = 79,390, which is 10 short of 79,400, so
			// one max-bet spin is expected to cross into level 13.
			PlayerPrefs.SetString(GameData.SCORE_ENTRY_TAG, (200 * (12 * 12 * 12 - 11 * 11 * 11) - 10).ToString());
			var s = OpenGhost(server, level: 12);
			UnityEngine.Random.InitState(1);
			// At level 12 max bet is 200, and the click spins at that bet.
			s.gui.maxBetButton.SimulateClick();
			LevelUpScreen screen = null;
			RunUntil(() => (screen = UnityEngine.Object.FindObjectOfType<LevelUpScreen>()) != null, 10f);
			var result = s.shown[0];
			Assert.True(result.hasLevelUp);
			// While the level-up screen is shown, the labels still show level 12 and its top bet.
			Assert.Equal("12", s.gui.levelLabel.text);
			Assert.Equal("200", s.gui.betLabel.text);
			Assert.False(s.gui.betUpButton.enabled);

			screen.closeButton.SimulateClick();
			EngineLoop.RunFrame();
			// The close button is tapped twice, a frame apart, before the spin can end.
			screen.closeButton.SimulateClick();
			RunUntil(() => s.spinEnds > 0, 10f);
			TestServer.Run(2f);

			Assert.Equal("13", s.gui.levelLabel.text);
			// The new level starts with an empty progress bar.
			Assert.Equal(0f, s.gui.scoreProgressBar.Value);
			Assert.True(s.gui.SparkelsOnBetUpObject.activeSelf);
			Assert.True(s.gui.betUpButton.enabled);
			// The max-bet spin cost 200 × 25 lines = 5,000; the spin's win and the level-up bonus
			// both came back.
			Assert.Equal(100000 - 200 * 25 + result.winAmount + result.levelUpAmount, s.Balance);
			s.gui.betUpButton.SimulateClick();
			Assert.Equal("500", s.gui.betLabel.text);
			// Unity reports the sparkles as null once the first bet-up after the level-up has
			// destroyed them.
			Assert.Null(s.gui.SparkelsOnBetUpObject);
			AssertNoExceptions();
		}

		[Fact]
		public void TheJackpotRisesEverySecondAndItsBarPeeksOutEveryHalfMinute()
		{
			using var server = new TestServer();
			var s = OpenGhost(server);
			// The jackpot bar's y position is recorded at rest so its dip can be measured from it.
			var bar = s.gui.jackpotBar.transform;
			float y = bar.localPosition.y;

			TestServer.Run(1.1f);
			long first = ParseNumber(s.gui.jackpotLabel.text);
			TestServer.Run(2f);
			// The jackpot rises 5 every second: two more seconds add 10.
			Assert.Equal(first + 2 * 5, ParseNumber(s.gui.jackpotLabel.text));

			// Waits up to 30 seconds for the bar to start moving down, which is when it peeks out.
			RunUntil(() => bar.localPosition.y < y - 100, 30f);
			TestServer.Run(0.6f);
			// Settled, the bar sits 170 units below its rest position.
			Assert.Equal(y - 170, bar.localPosition.y, 1);
			TestServer.Run(11f);
			// After 11 more seconds it is back at rest, to within 1 unit.
			Assert.Equal(y, bar.localPosition.y, 1);
			AssertNoExceptions();
		}

		[Fact]
		public void AScatterIsShownWithAFireballRunningRoundItsSymbols()
		{
			using var server = new TestServer();
			var s = OpenGhost(server);
			// Seed 16 is the scatter draw used by the free-spins test as well.
			UnityEngine.Random.InitState(16);
			s.gui.spinButton.UIButton.SimulateClick();
			FireBallMovement ball = null;
			RunUntil(() => (ball = UnityEngine.Object.FindObjectOfType<FireBallMovement>()) != null, 10f);

			var scatter = s.shown[0].specialWins.Single(w => w.symbolType == OddsData.SYMBOLS.SCATTER);
			// One fireball runs round each scatter symbol.
			Assert.Equal(scatter.winningSymbols.Count, UnityEngine.Object.FindObjectsOfType<FireBallMovement>().Length);
			var start = ball.transform.position;
			TestServer.Run(0.5f);
			// Half a second later the fireball has moved.
			Assert.NotEqual(start, ball.transform.position);
			AssertNoExceptions();
		}

		[Theory]
		[InlineData(0f, 1)]
		[InlineData(-1f, 1)]
		[InlineData(0.5f, 0)]
		[InlineData(0.5f, -2)]
		public void AFireballRefusesANonPositiveSpeedOrRepetitions(float speed, int repetitions)
		{
			// The prefab is loaded straight from Resources, so this test needs no server or stage.
			var ball = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/PreLoad/Lines/FireLines/SpecialWinFireLinePrefab")).GetComponent<FireBallMovement>();
			// Zero and negative speeds throw ArgumentException; 0.5 is accepted.
			if (speed <= 0) Assert.Throws<ArgumentException>(() => ball.Speed = speed);
			else ball.Speed = speed;
			if (repetitions <= 0) Assert.Throws<ArgumentException>(() => ball.Repetitions = repetitions);
			else ball.Repetitions = repetitions;
			// A rejected value leaves the setting positive, so failing input never changes what is
			// stored.
			Assert.True(ball.Speed > 0 && ball.Repetitions > 0);
			ball.Speed = 0.8f;
			ball.Repetitions = 2;
			Assert.Equal(0.8f, ball.Speed);
			Assert.Equal(2, ball.Repetitions);
		}

		[Fact]
		public void TwoEarlyScattersKeepTheLaterReelsTurningLongerUnderAGoldFrame()
		{
			using var server = new TestServer();
			var s = OpenGhost(server);
			// Seed 1 gives a plain spin with no gold frame, the baseline time.
			float plain = SpinAnimationTime(s, 1);
			Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<GameObject>(), g => g.name == "GoldFrame(Clone)");

			int frames = 0;
			// Seed 26 draws two scatters on the first two reels; gold frames are counted during
			// the spin.
			float suspense = SpinAnimationTime(s, 26, () => RunUntil(() => (frames = UnityEngine.Object.FindObjectsOfType<GameObject>().Count(g => g.name == "GoldFrame(Clone)")) > 0, 5f));

			// Exactly two scatters sit on the first two reels, the case that triggers the longer
			// spin.
			Assert.Equal(2, s.shown.Last().resultSet.actualSymbols.Take(2).SelectMany(c => c).Count(x => x.symbolIdentifier == (int)OddsData.SYMBOLS.SCATTER));
			// The suspense must add more than one second over the plain spin.
			Assert.True(suspense > plain + 1f);
			Assert.True(frames > 0);
			AssertNoExceptions();
		}

		/// <summary>
		/// Finds the child at the path and reads it through ITextComponent, whatever text component
		/// it uses.
		/// </summary>
		static ITextComponent Text(Component root, string path) { return (ITextComponent)root.transform.Find(path).GetComponent(typeof(ITextComponent)); }

		[Fact]
		public void ARayAtTheGoldTiersPlaceMeetsItsButtonAndATapThereSetsTheGoldBet()
		{
			using var server = new TestServer();
			var s = Open(server, "Rhino");
			var gold = UnityEngine.Object.FindObjectOfType<ProgressiveJackpotScreen>().m_GoldButton;
			// A ray from the camera through the Gold button's screen point must hit the button
			// itself, so no other collider lies in front of it.
			Assert.True(Physics.Raycast(Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(gold.transform.position)), out var hit));
			Assert.Same(gold.gameObject, hit.collider.gameObject);
			hit.collider.GetComponent<tk2dUIItem>().SimulateClick();
			TestServer.Run(1f);
			Assert.Null(UnityEngine.Object.FindObjectOfType<ProgressiveJackpotScreen>());
			// The Gold tier sets a bet of 10.
			Assert.Equal("10", s.gui.betLabel.text);
			AssertNoExceptions();
		}

		[Fact]
		public void AProgressiveMachineOffersItsJackpotTiersAndShowsThePoolsRisingAndWhichTheBetQualifiesFor()
		{
			using var server = new TestServer();
			var s = Open(server, "Rhino");
			var screen = UnityEngine.Object.FindObjectOfType<ProgressiveJackpotScreen>();
			// The three tiers need bets of 1, 5 and 10.
			Assert.Equal(new[] { "1", "5", "10" }, new[] { "Bronze", "Silver", "Gold" }.Select(t => Text(screen, t + "/Bet").text));
			Assert.Equal("250,000", Text(screen, "Silver/Amount").text);
			// ToDictionary throws on a repeated tier, so this also checks there is one item per
			// tier.
			var items = UnityEngine.Object.FindObjectsOfType<ProgressiveJackpItem>().ToDictionary(i => i.JackpotType);
			// At the starting bet of 1 the Bronze item shows that it qualifies and Gold shows that
			// it does not.
			Assert.True(items[eJackpotType.BRONZE].indecation.activeSelf);
			Assert.True(items[eJackpotType.GOLD].unqualified.activeSelf);
			Assert.Equal("1,000,000", Text(items[eJackpotType.GOLD], "Amount").text);

			TestServer.Run(1.05f);
			// In 1.05 seconds Gold rises from 1,000,000 to 1,000,040.
			Assert.Equal("1,000,040", Text(items[eJackpotType.GOLD], "Amount").text);
			Assert.Equal("50,004", Text(screen, "Bronze/Amount").text);

			screen.m_GoldButton.SimulateClick();
			TestServer.Run(1f);
			Assert.Null(UnityEngine.Object.FindObjectOfType<ProgressiveJackpotScreen>());
			Assert.Equal("10", s.gui.betLabel.text);
			Assert.True(items[eJackpotType.GOLD].indecation.activeSelf);
			Assert.False(items[eJackpotType.GOLD].unqualified.activeSelf);
			Assert.True(items[eJackpotType.GOLD].qualifiedBanner.activeSelf);
			// The Gold qualified banner is gone after 5.5 seconds.
			TestServer.Run(5.5f);
			Assert.False(items[eJackpotType.GOLD].qualifiedBanner.activeSelf);
			AssertNoExceptions();
		}

		[Fact]
		public void TheVerticalGUIsAutoSpinButtonTogglesAutoSpinAndItsSpinButtonSpinsOnRelease()
		{
			using var server = new TestServer();
			var s = Open(server, "Rhino");
			// The cast throws if Rhino's GUI is not the vertical one, so this also checks its
			// layout.
			var gui = (MachineGUIVertical)s.gui;
			UnityEngine.Object.FindObjectOfType<ProgressiveJackpotScreen>().m_BronzeButton.SimulateClick();

			UnityEngine.Random.InitState(1);
			s.gui.spinButton.UIButton.SimulateDown();
			// A press alone does not spin; the spin starts only on release.
			Assert.Empty(s.shown);
			s.gui.spinButton.UIButton.SimulateUp();
			RunUntil(() => s.spinEnds > 0, 10f);
			Assert.Single(s.shown);

			// The separate auto-spin button starts auto spin with one tap, with no hold.
			gui.AutoSpinBtn.UIButton.SimulateClick();
			Assert.Equal("Auto_Spins_pressed", gui.AutoSpinBtn.sprite.CurrentSprite.name);
			Assert.True(gui.AutoSpinBtn.AutoSpinParticles.isPlaying);
			RunUntil(() => s.spinEnds >= 4, 30f);
			Assert.True(s.spinEnds >= 4);

			gui.AutoSpinBtn.UIButton.SimulateClick();
			int ends = s.spinEnds;
			TestServer.Run(8f);
			// The spin running at the tap may still finish, so at most one more end is allowed.
			Assert.InRange(s.spinEnds, ends, ends + 1);
			Assert.Equal("Auto_Spins", gui.AutoSpinBtn.sprite.CurrentSprite.name);
			Assert.False(gui.AutoSpinBtn.AutoSpinParticles.isPlaying);
			TestServer.Run(2f);
			// Every spin cost 25 at the Bronze bet, with all wins added back.
			Assert.Equal(100000 - 25 * s.spinEnds + s.shown.Sum(r => r.winAmount), s.Balance);
			AssertNoExceptions();
		}

		[Fact]
		public void ThemedFreeSpinsCountInTheirOwnContainerOverTheFreeSpinsBackground()
		{
			using var server = new TestServer();
			var s = Open(server, "Rhino");
			UnityEngine.Object.FindObjectOfType<ProgressiveJackpotScreen>().m_BronzeButton.SimulateClick();
			var changer = UnityEngine.Object.FindObjectOfType<RhinoFreeSpinBackgroundChanger>();
			var background = changer.transform.Find("BackgroundG").GetComponent<SpriteRenderer>();
			var original = background.sprite;
			// Passing true also finds the container while it is inactive.
			var container = s.gui.GetComponentsInChildren<ThemedFreeSpinsContainer>(true)[0];

			// Seed 575 draws a scatter on Rhino.
			UnityEngine.Random.InitState(575);
			s.gui.spinButton.UIButton.SimulateClick();
			WinScatterScreen scatter = null;
			RunUntil(() => (scatter = UnityEngine.Object.FindObjectOfType<WinScatterScreen>()) != null, 10f);
			// The themed container is still hidden while the scatter screen is up.
			Assert.False(container.gameObject.activeSelf);
			scatter.transform.Find("CloseButton").GetComponent<tk2dUIItem>().SimulateClick();
			TestServer.Run(1f);

			Assert.Same(changer.backgroundImageToPut, background.sprite);
			Assert.Same(changer.leftWaysSprite, changer.leftWaysSign.sprite);
			Assert.True(container.gameObject.activeSelf);
			Assert.Equal("5", Text(container, "Amount").text);
			// Unlike Ghost, Rhino keeps its spin button visible during free spins.
			Assert.True(s.gui.spinButton.gameObject.activeSelf);
			RunUntil(() => s.spinEnds > 0, 60f);
			TestServer.Run(1f);

			// The triggering spin plus 5 free spins; the container then hides and the background
			// returns.
			Assert.Equal(6, s.shown.Count);
			Assert.False(container.gameObject.activeSelf);
			Assert.Same(original, background.sprite);
			AssertNoExceptions();
		}

		[Fact]
		public void AWinningWildPlaysItsSpriteAnimationAndTheWinScalesDownIntoTheWinLabel()
		{
			using var server = new TestServer();
			var s = Open(server, "Rhino");
			UnityEngine.Object.FindObjectOfType<ProgressiveJackpotScreen>().m_BronzeButton.SimulateClick();

			// Seed 2 draws a line win on Rhino that includes a wild.
			UnityEngine.Random.InitState(2);
			s.gui.spinButton.UIButton.SimulateClick();
			RunUntil(() => s.shown.Count > 0, 10f);
			EngineLoop.RunFrame();
			var result = s.shown[0];

			var gain = UnityEngine.Object.FindObjectOfType<LineWinScaleDown>();
			Assert.Equal(result.lineWinAmount.ToString(), gain.GetComponent<TMPro.TextMeshPro>().text);
			// Wild animations are found by their instance name, and at least one must be playing a
			// clip.
			var animations = UnityEngine.Object.FindObjectsOfType<tk2dSpriteAnimator>().Where(a => a.name == "wildAnimation(Clone)").ToList();
			Assert.NotEmpty(animations);
			Assert.Contains(animations, a => a.CurrentClip != null);
			RunUntil(() => UnityEngine.Object.FindObjectOfType<LineWinScaleDown>() == null, 5f);
			// Once the amount has finished scaling down, the win label holds the line win.
			Assert.Equal(result.lineWinAmount, s.Win);
			AssertNoExceptions();
		}

		[Fact]
		public void ACascadeBurstsTheWinningSymbolsDropsNewOnesInAndPaysEveryStep()
		{
			using var server = new TestServer();
			var s = Open(server, "Bursting");
			// Bursting's spin director must be the cascading one.
			Assert.IsType<CascadingSpinDirector>(s.view.GetComponentInChildren<SpinDirector>());

			UnityEngine.Random.InitState(2);
			s.gui.spinButton.UIButton.SimulateClick();
			// Spin is disabled while a cascade runs, so no second spin can start.
			Assert.False(s.gui.spinButton.UIButton.enabled);
			RunUntil(() => UnityEngine.Object.FindObjectsOfType<BurstingMainExplosionAnimation>().Length > 0, 10f);
			// The explosions start before any result is shown.
			Assert.Empty(s.shown);
			RunUntil(() => s.shown.Count > 0, 10f);
			var first = (CascadingSpinResult)s.shown.Single();
			Assert.True(first.hasCascade);
			var bursts = UnityEngine.Object.FindObjectsOfType<BurstingMainExplosionAnimation>();
			Assert.All(bursts, b => Assert.NotNull(b.GetComponentInParent<Symbol>()));
			// Secondary explosions must come to outnumber the main ones.
			RunUntil(() => UnityEngine.Object.FindObjectsOfType<BurstingSecondayExplosionAnimation>().Length > bursts.Length, 5f);
			Assert.True(UnityEngine.Object.FindObjectsOfType<BurstingSecondayExplosionAnimation>().Length > bursts.Length);
			RunUntil(() => s.spinEnds > 0, 20f);
			TestServer.Run(2f);

			// The first result holds the cascade; the second is the last step in the sequence.
			Assert.Equal(2, s.shown.Count);
			var last = (CascadingSpinResult)s.shown[1];
			Assert.True(last.isLastInSequence);
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<BurstingMainExplosionAnimation>());
			Assert.True(first.lineWinAmount > 0 && last.lineWinAmount > 0);
			// The win label adds the line wins of both steps.
			Assert.Equal(first.lineWinAmount + last.lineWinAmount, s.Win);
			Assert.Equal(100000 - 25 + s.Win, s.Balance);
			AssertReelsShow(s, last);
			// The button is enabled again once the sequence is over.
			Assert.True(s.gui.spinButton.UIButton.enabled);
			AssertNoExceptions();
		}

		[Fact]
		public void TheVolcanoShakesAndSendsABannerWhenTheCascadesWinFiftyTimesTheBet()
		{
			using var server = new TestServer();
			var s = Open(server, "Bursting");
			var volcano = UnityEngine.Object.FindObjectOfType<VolcanoAnimationController>();

			// Seed 15 draws cascades that win at least 50 at the bet of 1.
			UnityEngine.Random.InitState(15);
			s.gui.spinButton.UIButton.SimulateClick();
			GameObject banner = null;
			RunUntil(() => (banner = GameObject.Find("WinBanner(Clone)")) != null, 20f);

			Assert.True(s.shown.Sum(r => r.lineWinAmount) >= 50);
			// The banner uses the volcano animator's great-win sprite.
			Assert.Same(volcano.GetComponent<GalapagosVolcanoMatchEntryPointsAnimator>().m_GreatSprite, banner.GetComponent<SpriteRenderer>().sprite);
			Assert.Equal(VolcanoAnimationController.AnimationType.SHAKE_SMALL, volcano.currentAnimation);
			RunUntil(() => GameObject.Find("WinBanner(Clone)") == null, 3f);
			Assert.Null(GameObject.Find("WinBanner(Clone)"));
			RunUntil(() => s.spinEnds > 0, 20f);
			TestServer.Run(1.5f);
			// The volcano settles back to no animation once the spin is over.
			Assert.Equal(VolcanoAnimationController.AnimationType.NONE, volcano.currentAnimation);
			AssertNoExceptions();
		}

		[Fact]
		public void TheSlotBonanzaSpinButtonAutoSpinsOnAHoldAndLightsUpWhileItDoes()
		{
			using var server = new TestServer();
			var s = Open(server, "Bursting");
			var button = (SpinButtonBonanza)s.gui.spinButton;

			button.UIButton.SimulateDown();
			// Held for 1.2 seconds, which starts auto spin on release.
			TestServer.Run(1.2f);
			button.UIButton.SimulateUp();
			RunUntil(() => s.spinEnds >= 1, 20f);
			TestServer.Run(0.1f);
			// While auto spin runs, the button shows its active reel-spin sprite.
			Assert.Equal("Animates/SpinButton/Ui_spin_button_reel spin_active", Sprite(button.UIButton));
			Assert.True(button.UIButton.enabled);
			RunUntil(() => s.spinEnds >= 2, 20f);

			// The tap stops auto spin, allowing at most the spin already running to finish.
			button.UIButton.SimulateClick();
			int ends = s.spinEnds;
			TestServer.Run(10f);
			Assert.InRange(s.spinEnds, ends, ends + 1);
			Assert.Equal("Animates/SpinButton/Ui_spin_button_normal", Sprite(button.UIButton));
			AssertNoExceptions();
		}

		[Fact]
		public void TheCollectButtonPaysTheCollectBonusOnceAndShootsCoinsAtTheBalance()
		{
			using var server = new TestServer();
			var s = OpenGhost(server);

			s.gui.collectButton.button.SimulateClick();
			// Coins are found by their name prefix, since each clone gets a suffix.
			Func<bool> coinFlying = () => UnityEngine.Object.FindObjectsOfType<GameObject>().Any(g => g.name.StartsWith("coin_to_shoot_at_balance_object"));
			RunUntil(coinFlying, 2f);
			Assert.True(coinFlying());
			TestServer.Run(3f);
			Assert.False(coinFlying());
			// At level 10 the bonus is 500 + 20 × (10 − 1) = 680, so the balance becomes 100,680.
			Assert.Equal(100000 + 500 + 20 * (10 - 1), s.Balance);

			s.gui.collectButton.button.SimulateClick();
			TestServer.Run(3f);
			// A second tap pays nothing more, so the balance stays at 100,680.
			Assert.Equal(100000 + 680, s.Balance);
			AssertNoExceptions();
		}

		[Fact]
		public void AFireBuildupKeepsTheLaterReelsTurningLongerAfterTwoEarlyScatters()
		{
			using var server = new TestServer();
			var s = Open(server, "Rhino");
			UnityEngine.Object.FindObjectOfType<ProgressiveJackpotScreen>().m_BronzeButton.SimulateClick();
			float plain = SpinAnimationTime(s, 1);

			// Seed 181 draws two scatters on Rhino's first two reels.
			float suspense = SpinAnimationTime(s, 181);

			Assert.Equal(2, s.shown.Last().resultSet.actualSymbols.Take(2).SelectMany(c => c).Count(x => x.symbolIdentifier == (int)OddsData.SYMBOLS.SCATTER));
			Assert.True(suspense > plain + 1f);
			// Assert.IsType fails on null, so this checks that a fire buildup is in the scene.
			Assert.IsType<FireScatterBuildupExecutor>(UnityEngine.Object.FindObjectOfType<FireScatterBuildupExecutor>());
			AssertNoExceptions();
		}

		[Fact]
		public void ABurningCascadeBurnsTheWinningSymbolsAndDropsTheRestAndNewOnesDown()
		{
			using var server = new TestServer();
			var s = Open(server, "Burning");

			// Seed 4 draws a cascade on Burning.
			UnityEngine.Random.InitState(4);
			s.gui.spinButton.UIButton.SimulateClick();
			RunUntil(() => s.shown.Count > 0, 10f);
			var first = (CascadingSpinResult)s.shown[0];
			Assert.True(first.hasCascade);
			// A symbol on more than one winning line burns only once, hence Distinct.
			int burnt = first.lineWinsList.SelectMany(l => l.winningSymbols).Distinct().Count();
			int flames = 0;
			RunUntil(() => (flames = UnityEngine.Object.FindObjectsOfType<GameObject>().Count(g => g.name == "Cascade-VFX-Falling-Symbol-Animation(Clone)")) > 0, 10f);
			// One falling flame effect appears per burnt symbol.
			Assert.Equal(burnt, flames);
			RunUntil(() => s.spinEnds > 0, 20f);
			TestServer.Run(2f);

			var last = (CascadingSpinResult)s.shown.Last();
			Assert.Equal(2, s.shown.Count);
			Assert.True(last.isLastInSequence);
			AssertReelsShow(s, last);
			// The win label holds only the first step's line win.
			Assert.Equal(first.lineWinAmount, s.Win);
			Assert.Equal(100000 - 25 + s.Win, s.Balance);
			AssertNoExceptions();
		}

		[Theory]
		[InlineData("ThreeDragons")]
		[InlineData("Wizard")]
		[InlineData("LuckyLeprechaun")]
		public void FreeSpinsFromAScatterSwapTheStagesBackgroundAndTheLastRestoresIt(string machine)
		{
			using var server = new TestServer();
			var s = Open(server, machine);
			// Both the stage background and the reel background are read from the machine's
			// Background object.
			var background = s.machine.Background.transform.Find("BackgroundG").GetComponent<SpriteRenderer>();
			var reels = s.machine.Background.transform.Find("ReelBackground_G").GetComponent<SpriteRenderer>();
			Sprite original = background.sprite, originalReels = reels.sprite;

			// Seed 16 draws a scatter on each of these machines.
			UnityEngine.Random.InitState(16);
			s.gui.spinButton.UIButton.SimulateClick();
			WinScatterScreen scatter = null;
			RunUntil(() => (scatter = UnityEngine.Object.FindObjectOfType<WinScatterScreen>()) != null, 10f);
			scatter.transform.Find("CloseButton").GetComponent<tk2dUIItem>().SimulateClick();
			TestServer.Run(1f);
			// Closing the scatter screen starts free spins, which swap both sprites.
			Assert.NotSame(original, background.sprite);
			Assert.NotSame(originalReels, reels.sprite);
			RunUntil(() => s.spinEnds > 0, 40f);
			TestServer.Run(1f);

			// After the triggering spin and its 5 free spins, both original sprites are back.
			Assert.Equal(6, s.shown.Count);
			Assert.Same(original, background.sprite);
			Assert.Same(originalReels, reels.sprite);
			AssertNoExceptions();
		}

		[Fact]
		public void TheDragonFliesInThenIdlesAndAFiftyTimesBetWinSendsItsBanner()
		{
			using var server = new TestServer();
			var s = Open(server, "DragonMatchMachine");
			var dragon = UnityEngine.Object.FindObjectOfType<DragonMatchEntryPointsAnimator>().GetComponent<SkeletonAnimation>();

			// On opening, the dragon plays its intro and has switched to its idle loop 2 seconds
			// later.
			Assert.Equal("Dragon_Intro_Trigger", dragon.AnimationName);
			TestServer.Run(2f);
			Assert.Equal("Dragon_Idle_Base_Loop", dragon.AnimationName);
			var entry = dragon.GetComponent<DragonMatchEntryPointsAnimator>();

			UnityEngine.Random.InitState(1);
			s.gui.spinButton.UIButton.SimulateClick();
			GameObject banner = null;
			RunUntil(() => (banner = GameObject.Find("WinBanner(Clone)")) != null, 20f);
			// The line wins must reach 50 times the first result's bet.
			Assert.True(s.shown.Sum(r => r.lineWinAmount) >= 50 * s.shown[0].bet);
			Assert.Same(entry.greatSprite, banner.GetComponent<SpriteRenderer>().sprite);
			Assert.Equal("Dragon_Win_Details50_Trigger_Normal_Expression", dragon.AnimationName);
			RunUntil(() => GameObject.Find("WinBanner(Clone)") == null, 3f);
			Assert.Null(GameObject.Find("WinBanner(Clone)"));
			RunUntil(() => s.spinEnds > 0, 20f);
			TestServer.Run(2f);
			// Once the spin ends, the dragon returns to its idle loop.
			Assert.Equal("Dragon_Idle_Base_Loop", dragon.AnimationName);
			AssertReelsShow(s, s.shown.Last());
			AssertNoExceptions();
		}
	}
}
