using System;
using System.Collections.Generic;
using System.Linq;
using MelriRia;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Area D: the Ghost machine stage (src/Resources/Ghost/Stage.json) and its HUD, opened behind the launch
	/// check the way the lobby opens it, driven by tk2d clicks and frames.</summary>
	public class MachineTests : EngineTest
	{
		/// <summary>An open machine stage with what the tests watch: its GUI, and the results and ends its view reports.</summary>
		sealed class Session
		{
			public Machine machine;
			public MachineGUI gui;
			public MachineView view;
			public readonly List<ISpinResult> shown = new List<ISpinResult>();
			public int spinEnds;

			public long Balance { get { return ParseNumber(gui.balanceLabel.text); } }
			public long Win { get { return ParseNumber(gui.winLabel.text); } }
		}

		static long ParseNumber(string text) { return long.Parse(text.Replace(",", "")); }

		/// <summary>The player as the app keeps it in PlayerPrefs: a level with several bets unlocked (and far from the next), and coins.</summary>
		static void SetPlayer(int level, long balance)
		{
			PlayerPrefs.SetInt(GameData.LEVEL_ENTRY_TAG, level);
			PlayerPrefs.SetString(GameData.BALANCE_ENTRY_TAG, balance.ToString());
		}

		static Session Watch(Machine machine)
		{
			var s = new Session { machine = machine, gui = machine.machineGUI, view = machine.GetComponentInChildren<MachineView>() };
			s.view.onDisplayResult += r => s.shown.Add(r);
			s.view.onSpinEnd += () => s.spinEnds++;
			return s;
		}

		static Session OpenGhost(TestServer server, int level = 10, long balance = 100000)
		{
			SetPlayer(level, balance);
			Assert.True(server.StartApp());
			AppEnvironment.instance.ReplaceStage("Ghost", StageOpenTriggerType.OpenedFromAnotherStage);
			EngineLoop.RunFrames(2);
			return Watch(UnityEngine.Object.FindObjectOfType<Machine>());
		}

		static void RunUntil(Func<bool> done, float seconds)
		{
			float end = Time.time + seconds;
			while (!done() && Time.time < end) TestServer.Run(0.1f);
		}

		/// <summary>Taps Spin with Unity's Random seeded, runs until the spin ends, then lets the labels' count-up finish.</summary>
		static ISpinResult Spin(Session s, int seed)
		{
			int ends = s.spinEnds, shown = s.shown.Count;
			UnityEngine.Random.InitState(seed);
			s.gui.spinButton.UIButton.SimulateClick();
			RunUntil(() => s.spinEnds > ends, 10f);
			Assert.True(s.spinEnds > ends, "the spin did not end");
			TestServer.Run(2f);
			return s.shown.Skip(shown).First();
		}

		static string Sprite(Component c) { return c.GetComponentInChildren<tk2dSprite>().CurrentSprite.name; }

		/// <summary>Exceptions of the code under test (the ad manager's failing requests without a server are area J's).</summary>
		static void AssertNoExceptions()
		{
			Assert.DoesNotContain(EngineLoop.Exceptions, e => !e.StackTrace.Contains("AdManager"));
		}

		[Fact]
		public void ASpinTakesTheBetStopsTheReelsOnTheDrawnSymbolsAndPaysTheWin()
		{
			using var server = new TestServer();
			var s = OpenGhost(server);
			Assert.Equal("100,000", s.gui.balanceLabel.text);
			Assert.Equal("25", s.gui.totalBetLabel.text);

			var result = Spin(s, 3);

			Assert.True(result.winAmount > 0 && result.lineWinsList.Count > 0);
			Assert.Equal(100000 - 25 + result.winAmount, s.Balance);
			Assert.Equal(result.winAmount, s.Win);
			var reels = s.view.getReelSystem().reelsList;
			for (int x = 0; x < 5; x++)
				for (int y = 0; y < 3; y++)
				{
					var drawn = (OddsData.SYMBOLS)result.resultSet.visualSymbols[x][y].symbolIdentifier;
					Assert.Contains(reels[x].symbolList[y].sprite.CurrentSprite.name, s.machine.GetComponentInChildren<MachineSettings>().SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(drawn));
				}
			AssertNoExceptions();
		}

		[Fact]
		public void BetLinesAndMaxBetSetTheTotalBetAndMaxBetSpinsAtIt()
		{
			using var server = new TestServer();
			var s = OpenGhost(server);
			Assert.Equal("1", s.gui.betLabel.text);
			Assert.False(s.gui.betDownButton.enabled);
			Assert.Equal("Ui_Spinner_bet_left_inactive", Sprite(s.gui.betDownButton));

			s.gui.betUpButton.SimulateClick();
			Assert.Equal("5", s.gui.betLabel.text);
			Assert.Equal("125", s.gui.totalBetLabel.text);
			Assert.True(s.gui.betDownButton.enabled);

			s.gui.linesDown.SimulateClick();
			s.gui.linesDown.SimulateClick();
			Assert.Equal("BET X 23 LINES", s.gui.LineLabel.text);
			Assert.Equal("115", s.gui.totalBetLabel.text);
			EngineLoop.RunFrames(2);
			Assert.Equal(23, UnityEngine.Object.FindObjectsOfType<FireLineMovement>().Length);

			s.gui.betDownButton.SimulateClick();
			Assert.Equal("23", s.gui.totalBetLabel.text);

			int ends = s.spinEnds;
			s.gui.maxBetButton.SimulateClick();
			Assert.Equal("200", s.gui.betLabel.text);
			Assert.Equal("4,600", s.gui.totalBetLabel.text);
			Assert.False(s.gui.betUpButton.enabled);
			RunUntil(() => s.spinEnds > ends, 10f);
			TestServer.Run(2f);
			Assert.Equal(100000 - 4600 + s.shown.Last().winAmount, s.Balance);
			AssertNoExceptions();
		}

		[Fact]
		public void ABetAboveTheBalanceTakesTheNoMoreCoinsPathAndDoesNotSpin()
		{
			using var server = new TestServer();
			var s = OpenGhost(server, balance: 20);

			s.gui.spinButton.UIButton.SimulateClick();
			TestServer.Run(3f);

			Assert.Empty(s.shown);
			Assert.Equal("20", s.gui.balanceLabel.text);
			Assert.Equal(Machine.NO_MORE_COINS_TEXT, UnityEngine.Object.FindObjectOfType<Dialog>().transform.Find("Message").GetComponent<tk2dTextMesh>().text);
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
			TestServer.Run(0.8f);
			Assert.Equal(0, s.shown.Count + s.spinEnds);
			TestServer.Run(0.4f);
			s.gui.spinButton.UIButton.SimulateUp();
			Assert.Equal("AUTOSPIN", head.text);
			Assert.True(s.gui.spinButton.AutoSpinParticles.isPlaying);
			RunUntil(() => s.spinEnds >= 3, 20f);
			Assert.True(s.spinEnds >= 3);

			s.gui.spinButton.UIButton.SimulateClick();
			int ends = s.spinEnds;
			TestServer.Run(8f);
			Assert.Equal(ends + 1, s.spinEnds);
			Assert.NotEqual("AUTOSPIN", head.text);
			Assert.False(s.gui.spinButton.AutoSpinParticles.isPlaying);
			Assert.Equal(100000 - 25 * s.spinEnds + s.shown.Sum(r => r.winAmount), s.Balance);
			AssertNoExceptions();
		}

		[Fact]
		public void AutoSpinStopsWhenTheCoinsRunOut()
		{
			using var server = new TestServer();
			var s = OpenGhost(server, balance: 80);
			var head = s.gui.spinButton.headText.GetComponent<tk2dTextMesh>();

			UnityEngine.Random.InitState(1);
			s.gui.spinButton.UIButton.SimulateDown();
			TestServer.Run(1.2f);
			s.gui.spinButton.UIButton.SimulateUp();
			RunUntil(() => s.Balance < 25 && head.text == "SPIN", 40f);

			Assert.Equal("SPIN", head.text);
			Assert.True(s.Balance < 25);
			int ends = s.spinEnds;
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
			server.On("getDailySale.php", "{\"coin_store_type\":\"store\"}");
			var s = OpenGhost(server);

			s.gui.transform.Find(button).GetComponent<tk2dUIItem>().SimulateClick();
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
			Assert.Equal(0, s.spinEnds);
			AssertNoExceptions();
		}

		[Fact]
		public void FreeSpinsFromAScatterTakeNoBetCountDownAndKeepTheirWildsSticky()
		{
			using var server = new TestServer();
			var s = OpenGhost(server);

			UnityEngine.Random.InitState(16);
			s.gui.spinButton.UIButton.SimulateClick();
			WinScatterScreen scatter = null;
			RunUntil(() => (scatter = UnityEngine.Object.FindObjectOfType<WinScatterScreen>()) != null, 10f);
			Assert.Equal(5, s.shown[0].freeSpins);
			scatter.transform.Find("CloseButton").GetComponent<tk2dUIItem>().SimulateClick();
			TestServer.Run(1f);
			Assert.Equal("5", s.gui.freeSpinsAmount.text);
			Assert.True(s.gui.freeSpinsContainer.activeSelf);
			Assert.False(s.gui.spinButton.gameObject.activeSelf);
			RunUntil(() => s.shown.Count == 3, 20f);
			Assert.Equal("4", s.gui.freeSpinsAmount.text);
			RunUntil(() => s.spinEnds > 0, 40f);
			TestServer.Run(2f);

			Assert.Equal(6, s.shown.Count);
			Assert.All(s.shown.Skip(1), r => Assert.True(r.isFreeSpin));
			Assert.Equal(100000 - 25 + s.shown.Sum(r => r.winAmount), s.Balance);
			Assert.Equal("0", s.gui.freeSpinsAmount.text);
			Assert.False(s.gui.freeSpinsContainer.activeSelf);
			Assert.True(s.gui.spinButton.gameObject.activeSelf);
			var wilds = new HashSet<Vector2>();
			foreach (var r in s.shown.Skip(1))
			{
				var now = new HashSet<Vector2>(r.resultSet.actualSymbols.SelectMany((reel, x) => reel.Select((symbol, y) => (symbol, p: new Vector2(x, y))))
					.Where(t => t.symbol.symbolIdentifier == (int)OddsData.SYMBOLS.WILD).Select(t => t.p));
				Assert.Subset(now, wilds);
				wilds = now;
			}
			Assert.True(wilds.Count > 1);
			Assert.Equal(wilds.OrderBy(p => p.x * 10 + p.y), s.machine.StickyWildSymbols.Keys.OrderBy(p => p.x * 10 + p.y));
			AssertNoExceptions();
		}

		[Fact]
		public void LineWinsAreDrawnAndTheirAmountFliesToTheWinLabel()
		{
			using var server = new TestServer();
			var s = OpenGhost(server);
			UnityEngine.Random.InitState(3);
			s.gui.spinButton.UIButton.SimulateClick();
			RunUntil(() => s.shown.Count > 0, 10f);
			var result = s.shown[0];
			Assert.Equal(2, result.lineWinsList.Count);
			EngineLoop.RunFrame();

			Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<GameObject>().Count(g => g.name == "Line"));
			var gain = UnityEngine.Object.FindObjectOfType<LineWinScaleUp>();
			Assert.Equal(result.lineWinAmount.ToString(), gain.GetComponent<TMPro.TextMeshPro>().text);
			Assert.Equal("0", s.gui.winLabel.text);
			RunUntil(() => UnityEngine.Object.FindObjectOfType<LineWinScaleUp>() == null, 3f);
			Assert.Equal(s.gui.winLabel.transform.position + new Vector3(0, 0, -1), gain.transform.position);
			Assert.Equal(result.lineWinAmount, s.Win);

			// then the winning lines take turns, each with a box around its symbols
			TestServer.Run(1.5f);
			int symbols = result.lineWinsList[0].winningSymbols.Count;
			Assert.Equal(symbols + symbols + 1, UnityEngine.Object.FindObjectsOfType<GameObject>().Count(g => g.name == "Line"));
			AssertNoExceptions();
		}

		[Fact]
		public void XPStarsFlyFromTheSpinButtonToTheLevelStarThenTheLevelBarRises()
		{
			using var server = new TestServer();
			var s = OpenGhost(server, level: 1);
			Assert.Equal("1", s.gui.levelLabel.text);
			Assert.Equal(0f, s.gui.scoreProgressBar.Value);

			s.gui.spinButton.UIButton.SimulateClick();
			EngineLoop.RunFrame();

			var stars = UnityEngine.Object.FindObjectsOfType<ExperienceGainStar>();
			Assert.Equal(4, stars.Length);
			Assert.Equal(0f, s.gui.scoreProgressBar.Value);
			TestServer.Run(1.5f);
			Assert.True(Vector3.Distance(stars[0].transform.position, s.gui.levelLabel.transform.position) < Vector3.Distance(s.gui.spinButton.transform.position, s.gui.levelLabel.transform.position) / 2);
			TestServer.Run(1f);
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<ExperienceGainStar>());
			Assert.Equal(25f / 200f, s.gui.scoreProgressBar.Value, 4);
			Assert.Equal("12%", s.gui.scoreLabel.text);
			AssertNoExceptions();
		}

		static float SpinAnimationTime(Session s, int seed, Action whileSpinning = null)
		{
			bool stopped = false;
			MachineView.OnSpinAnimationEnd end = () => stopped = true;
			s.view.onSpinAnimationEnd += end;
			float start = Time.time;
			UnityEngine.Random.InitState(seed);
			s.gui.spinButton.UIButton.SimulateClick();
			if (whileSpinning != null) { TestServer.Run(0.5f); whileSpinning(); }
			RunUntil(() => stopped, 10f);
			s.view.onSpinAnimationEnd -= end;
			float time = Time.time - start;
			RunUntil(() => s.spinEnds > 0, 10f);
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
			Assert.True(s.gui.spinButton.btn_quick.IsOn);

			float quick = SpinAnimationTime(s, 1);

			Console.WriteLine("TIMES " + normal + " " + quick);
			Assert.InRange(quick, normal * 0.4f, normal * 0.7f);
			AssertNoExceptions();
		}

		[Fact]
		public void TappingSpinWhileTheReelsTurnStopsThemOnTheDrawnSymbols()
		{
			using var server = new TestServer();
			var s = OpenGhost(server);
			float normal = SpinAnimationTime(s, 1);
			s.spinEnds = 0;

			float stopped = SpinAnimationTime(s, 2, () => s.gui.spinButton.UIButton.SimulateClick());

			Console.WriteLine("TIMES " + normal + " " + stopped);
			Assert.True(stopped < normal * 0.6f);
			var result = s.shown.Last();
			var reels = s.view.getReelSystem().reelsList;
			var sprites = s.machine.GetComponent<MachineSettings>().SYMBOL_SPRITES_DEFINITIONS;
			for (int x = 0; x < 5; x++)
				for (int y = 0; y < 3; y++)
					Assert.Contains(reels[x].symbolList[y].sprite.CurrentSprite.name, sprites.GetSymbolSpriteNames((OddsData.SYMBOLS)result.resultSet.visualSymbols[x][y].symbolIdentifier));
			AssertNoExceptions();
		}
	}
}
