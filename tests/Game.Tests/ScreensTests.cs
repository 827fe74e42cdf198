/*
 * Drives the game's win, level-up, info and update screens inside a running engine loop and checks
 * their text, timing and how they hand control back. Most tests open a machine through
 * OpenMachine, which starts the app on a TestServer and switches stage. They then fire a win or
 * spin result by invoking a SpinDirector delegate field through reflection, advance simulated time
 * with Run, find the screen and click its buttons. They end by asserting the screen was destroyed
 * and the machine view is no longer paused. Private fields of the machine are read by reflection
 * through Field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelriRia;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>The win, level and info screens, opened from the machine's own paths (a spin's win or result
	/// reaching the Machine, its GUI's buttons), the lobby's, or the way their callers open them.</summary>
	public class ScreensTests : EngineTest, IDisposable
	{
		/// <summary>
		/// Covers public and non-public instance members so Field and Raise can reach private
		/// fields; static fields are not matched, so a static name makes GetField return null and
		/// the following call throw.
		/// </summary>
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>
		/// xUnit builds a new class instance per test, so each test gets its own server.
		/// </summary>
		readonly TestServer server = new TestServer();
		/// <summary>
		/// Set only by the instance OpenMachine; Settings, View, Player and Gui read it and throw
		/// if a test never opened a machine.
		/// </summary>
		Machine machine;

		void IDisposable.Dispose()
		{
			server.Dispose();
			// The list is snapshotted with ToArray before the base disposal runs, and exceptions
			// whose stack trace mentions "AdManager" are left out; an exception with a null
			// StackTrace would throw here.
			var exceptions = EngineLoop.Exceptions.Where(e => !e.StackTrace.Contains("AdManager")).ToArray();
			// Base disposal runs before the assert so the engine is torn down even when the assert
			// then fails.
			Dispose();
			Assert.Empty(exceptions);
		}

		/// <summary>Starts the app behind the launch check and opens a machine (the Ghost machine unless named) as the lobby does.</summary>
		internal static Machine OpenMachine(TestServer server, string stage = "Ghost")
		{
			Assert.True(server.StartApp());
			AppEnvironment.instance.ReplaceStage(stage, StageOpenTriggerType.OpenedFromAnotherStage);
			// Half a second of engine time lets the stage load so its Machine exists before the
			// search.
			TestServer.Run(0.5f);
			// If the stage holds no Machine the NotNull assert fails the test here.
			var opened = Object.FindObjectOfType<Machine>();
			Assert.NotNull(opened);
			return opened;
		}

		void OpenMachine(string stage = "Ghost") { machine = OpenMachine(server, stage); }

		/// <summary>
		/// Looks the field up on the runtime type; a private field declared only on a base class is
		/// not found, GetField returns null and GetValue throws.
		/// </summary>
		internal static object Field(object o, string name) { return o.GetType().GetField(name, Any).GetValue(o); }
		/// <summary>
		/// Reads the private field afresh on every access instead of caching it.
		/// </summary>
		MachineSettings Settings { get { return (MachineSettings)Field(machine, "machineSettings"); } }
		MachineView View { get { return machine.GetComponentInChildren<MachineView>(); } }
		Player Player { get { return (Player)Field(machine, "player"); } }
		/// <summary>
		/// The path is relative to the machine GUI's transform; a missing path makes Find return
		/// null and GetComponent throw.
		/// </summary>
		string Gui(string path) { return machine.machineGUI.transform.Find(path).GetComponent<tk2dTextMesh>().text; }

		/// <summary>What the spin director hands on to the machine view and the machine when a spin ends in a win or shows its result.</summary>
		static void Raise(string callback, object argument)
		{
			// Takes the first SpinDirector in the scene, reads the named delegate field and calls
			// it with one argument; a field with no subscriber is null and throws, and an argument
			// of the wrong type makes DynamicInvoke throw.
			var director = Object.FindObjectOfType<SpinDirector>();
			((Delegate)typeof(SpinDirector).GetField(callback, Any).GetValue(director)).DynamicInvoke(argument);
		}
		internal static void Win(IWin win) { Raise("onWinCallBack", win); }

		static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }
		/// <summary>
		/// SimulateClick fires the item's click without input, so screens react exactly as to a
		/// press.
		/// </summary>
		internal static void Click(Component screen, string path) { screen.transform.Find(path).GetComponent<tk2dUIItem>().SimulateClick(); }
		/// <summary>
		/// Reads through ITextComponent, so any text component implementing it works whatever its
		/// concrete type.
		/// </summary>
		internal static string Text(Component screen, string path) { return ((ITextComponent)screen.transform.Find(path).GetComponent(typeof(ITextComponent))).text; }
		/// <summary>
		/// Advances simulated engine time; the waits in each test are the durations the screens'
		/// animations need.
		/// </summary>
		static void Run(float seconds) { EngineLoop.RunSeconds(seconds); }

		[Fact]
		public void ABigWinCountsUpToItsAmountAndItsCloseButtonHandsBackToTheMachine()
		{
			OpenMachine();

			Win(new BigWin(5000, BIG_WIN_TYPE.BIG_WIN));
			Run(0.1f);
			var screen = Find<WinBigScreen>();
			Assert.True(View.isPaused());
			// 4.2 seconds lets the count-up reach its end before the amount is read.
			Run(4.2f);
			Assert.Equal("5,000", Text(screen, "WinAmount"));
			Click(screen, "CloseButton");
			Run(0.1f);

			// Unity's overloaded == reports a destroyed object as null even though the reference
			// is still held, which is how closing is detected.
			Assert.True(screen == null);
			Assert.False(View.isPaused());
		}

		[Fact]
		public void AMegaWinCountsToHalfTurnsMegaThenCountsToItsAmount()
		{
			OpenMachine();

			Win(new BigWin(8000, BIG_WIN_TYPE.MEGA_WIN));
			Run(4.2f);
			var screen = Find<WinBigScreen>();
			// At this point the counter stands at half of the 8,000 mega win, 4,000.
			Assert.Equal("4,000", Text(screen, "WinAmount"));
			Run(1.2f);
			// Compared to three decimal places after the switch to the mega look.
			Assert.Equal(0.8235294f, screen.m_WinAmountLayer.color.r, 3);
			Assert.True(screen.transform.Find("RubyRain").gameObject.activeSelf);
			Run(5.2f);
			// The remaining 5.2 seconds finish the count from 4,000 to 8,000.
			Assert.Equal("8,000", Text(screen, "WinAmount"));
			Click(screen, "CloseButton");
			Run(0.1f);

			Assert.True(screen == null);
			Assert.False(View.isPaused());
		}

		[Theory]
		[InlineData(199, BIG_WIN_TYPE.NONE, null)]
		[InlineData(200, BIG_WIN_TYPE.BIG_WIN, typeof(PandaBigWinScreen))]
		[InlineData(399, BIG_WIN_TYPE.BIG_WIN, typeof(PandaBigWinScreen))]
		[InlineData(400, BIG_WIN_TYPE.MEGA_WIN, typeof(PandaMegaWinScreen))]
		[InlineData(600, BIG_WIN_TYPE.ULTRA_WIN, typeof(PandaUltraWinScreen))]
		public void TheWinToBetMultiplierChoosesTheBigMegaOrUltraScreen(int bonusWin, BIG_WIN_TYPE expected, Type screenType)
		{
			OpenMachine("Bursting");
			// With bet 1 the cases bracket the thresholds: 199 gives no big win, 200 and 399 a big
			// win, 400 mega and 600 ultra.
			var calculator = new SpinResultsCalcualtor(null, 25, new BonusConfiguration(), Settings.GetMachineTableDimensions(), Settings.MACHINE_TABLE_TYPE);
			var result = new SpinResult(null) { bet = 1, lines = 25, bonusResult = new BonusResult { bonusMultiplier = 1 } };

			calculator.AddBonusScoreToWinResult(bonusWin, result);

			Assert.Equal(expected, result.bigWinType);
			// The no-big-win case checks only the type, since no screen should open.
			if (screenType == null) return;
			Win(new BigWin(result.winAmount, result.bigWinType));
			Run(2.1f);
			var screen = (Component)Object.FindObjectOfType(screenType);
			// The ultra screen nests its amount under Popup; the others keep it at the top level.
			Assert.Equal(Tools.getNumericFormatString(bonusWin), Text(screen, screenType == typeof(PandaUltraWinScreen) ? "Popup/Amount" : "Amount"));
			// ScreenButton is pressed first and given half a second before CollectButton closes
			// the screen.
			Click(screen, "ScreenButton");
			Run(0.5f);
			Click(screen, "CollectButton");
			Run(0.1f);
			Assert.True(screen == null);
			Assert.False(View.isPaused());
		}

		[Fact]
		public void AnUltraWinOnABonanzaMachineCountsUpAndClosesOnItsSecondPress()
		{
			OpenMachine("Grape");

			Win(new BigWin(7000, BIG_WIN_TYPE.ULTRA_WIN));
			Run(3f);
			var screen = Find<BonanzaUltraWinScreen>();
			Click(screen, "CloseButton");
			Run(0.1f);
			// After 3 seconds and one press the amount already reads the full 7,000; the second
			// press closes, and 12 seconds let the close finish.
			Assert.Equal("7,000", Text(screen, "AmountLayer/Amount"));
			Click(screen, "CloseButton");
			Run(12f);

			Assert.True(screen == null);
			Assert.False(View.isPaused());
		}

		[Fact]
		public void AJackpotShowsItsAmountAddsItToTheWinAndClosesOnlyOnceItsButtonIsReady()
		{
			OpenMachine();

			Win(new JackpotWin(250000, eJackpotType.REGULAR));
			Run(2.1f);
			var screen = Find<JackpotWinScreen>();
			Assert.Equal("250,000", Text(screen, "WinAmount"));
			// The jackpot amount is also written to the machine GUI's win label.
			Assert.Equal("250,000", Gui("WinLabel"));
			Click(screen, "CloseButton");
			Run(0.1f);
			// A press 2.1 seconds in is ignored because the button is not ready yet; after 5 more
			// seconds a press closes.
			Assert.False(screen == null);
			Run(5f);
			Click(screen, "CloseButton");
			Run(0.1f);

			Assert.True(screen == null);
			Assert.False(View.isPaused());
		}

		[Fact]
		public void AJackpotScreenLeftAloneClosesByItselfAfterTenSeconds()
		{
			OpenMachine();

			Win(new JackpotWin(1000, eJackpotType.REGULAR));
			Run(2.1f);
			var screen = Find<JackpotWinScreen>();
			// Found 2.1 seconds after the win, the screen is still open 9.8 seconds later and gone
			// by 10.2.
			Run(9.8f);
			Assert.False(screen == null);
			Run(0.4f);

			Assert.True(screen == null);
			Assert.False(View.isPaused());
		}

		[Fact]
		public void ThePandaJackpotScreenShowsItsCollectButtonAfterTheDragonsAndCollectCloses()
		{
			OpenMachine("Rhino");

			Win(new JackpotWin(90000, eJackpotType.BRONZE));
			Run(2.1f);
			var screen = Find<PandaJackpotWinScreen>();
			Assert.Equal("90,000", Text(screen, "WinAmount"));
			// The collect button starts hidden and is pressed only after 5.1 seconds, once the
			// left dragon's animation is active.
			Assert.False(screen.transform.Find("CollectButton").gameObject.activeSelf);
			Run(5.1f);
			Assert.True(screen.transform.Find("LeftDragon/Animation").gameObject.activeSelf);
			Click(screen, "CollectButton");
			Run(0.1f);

			Assert.True(screen == null);
			Assert.False(View.isPaused());
		}

		[Theory]
		[InlineData(5, OddsData.SYMBOLS.NORMAL_1, true)]
		[InlineData(4, OddsData.SYMBOLS.NORMAL_1, false)]
		[InlineData(5, OddsData.SYMBOLS.SCATTER, false)]
		[InlineData(5, OddsData.SYMBOLS.BONUS, false)]
		public void FiveOfAKindOnALinePlaysItsCelebrationThenHandsBack(int symbols, OddsData.SYMBOLS symbol, bool celebrates)
		{
			OpenMachine("CoinRainMachine");
			var line = new List<Vector2>();
			// Builds a line along row 1 through columns 0 to symbols-1; only five NORMAL_1 symbols
			// are expected to celebrate, not four or five scatter or bonus symbols.
			for (int i = 0; i < symbols; i++) line.Add(new Vector2(i, 1));
			var result = new SpinResult(null) { bet = 1, lines = 25 };
			result.lineWinsList.Add(new LineWinData(0, line, 0, symbol));

			// Goes through the result callback, not the win callback, as a shown spin result does.
			Raise("displaySpinResultCallBack", result);
			Run(0.1f);

			var screen = Find<FiveOfAKindScreenController>();
			Assert.Equal(celebrates, screen != null);
			if (!celebrates) return;
			Assert.True(View.isPaused());
			Run(3.2f);
			Assert.True(screen == null);
			Assert.False(View.isPaused());
		}

		[Fact]
		public void AScatterWinShowsTheFreeSpinsWonAndClosingHandsBack()
		{
			OpenMachine();

			Win(new ScatterWin(10));
			Run(2.1f);
			var screen = Find<WinScatterScreen>();
			Assert.Equal("10", Text(screen, "FreeSpins"));
			Click(screen, "CloseButton");
			Run(0.1f);

			Assert.True(screen == null);
			Assert.False(View.isPaused());
		}

		[Theory]
		[InlineData("OptionOne", 10)]
		[InlineData("OptionTwo", 15)]
		[InlineData("OptionThree", 20)]
		public void TheDragonsScatterSelectionHandsOnTheChosenOption(string option, int freeSpins)
		{
			OpenMachine("FeatureReelsMachine");
			var win = new ScatterWin(5);

			Win(win);
			Run(2.1f);
			var screen = Find<DragonsWinScatterSelectionScreen>();
			Click(screen, option);
			Run(0.1f);

			// Choosing OptionTwo, for example, sets 15 additional spins and a decrease of 5, so
			// the counter reads 15 - 5 = 10.
			Assert.Equal(freeSpins, win.AdditionalFreeSpins);
			Assert.Equal(5, win.DecreaseFreeSpins);
			Assert.Equal((freeSpins - 5).ToString(), Gui("FreeSpinsContainer/Amount"));
			Assert.True(screen == null);
			Assert.False(View.isPaused());
		}

		[Fact]
		public void TheBonusWinScreenShowsTheBonusAndItsCloseButtonReportsBack()
		{
			OpenMachine();
			bool closed = false;

			// Created directly rather than through a win, so the test subscribes to onClosePressed
			// itself to see the close.
			var screen = WinBonusScreen.Create(Settings.MACHINE_TAG, machine.gameObject);
			screen.BonusWin = 1234;
			screen.onClosePressed += () => closed = true;
			Run(0.1f);
			Assert.Equal("1,234", Text(screen, "BonusWin"));
			Click(screen, "CloseButton");
			Run(0.1f);

			Assert.True(closed);
			Assert.True(screen == null);
		}

		[Fact]
		public void TheMysteryBoxOpensOnTheFirstPressShowsTheWinAndClosesOnTheNext()
		{
			OpenMachine();

			Win(new MysteryBoxWin(3000));
			Run(2.1f);
			var screen = Find<MysteryBoxWinScreen>();
			Assert.Equal("3,000", Text(screen, "WinScreen/Amount"));
			// The win panel starts hidden; the first press reveals it and hides the open-the-box
			// panel, and the second press closes.
			Assert.False(screen.m_winScreen.activeSelf);
			Click(screen, "CloseButton");
			Run(1f);
			Assert.True(screen.m_winScreen.activeSelf);
			Assert.False(screen.m_openTheBoxScreen.activeSelf);
			Click(screen, "CloseButton");
			Run(0.1f);

			Assert.True(screen == null);
			Assert.Equal("3,000", Gui("WinLabel"));
			Assert.False(View.isPaused());
		}

		[Theory]
		[InlineData(1, "Max bet unlocked: 5")]
		[InlineData(5, null)]
		public void ALevelUpCountsUpItsBonusShowsTheBetUnlockedAndPaysOnClose(int level, string betUnlocked)
		{
			// Set before the machine opens so the player starts at this level: level 1 shows star
			// 2 with the unlock text, level 5 shows 6 without it.
			PlayerPrefs.SetInt("level", level);
			OpenMachine();
			// Captured before the level-up so closing can be checked to pay exactly the 2,000
			// bonus.
			long balance = Player.getBalance();

			Win(new LevelUp(2000));
			Run(0.1f);
			var screen = Find<LevelUpScreen>();
			Assert.Equal((level + 1).ToString(), Text(screen, "Star/Level"));
			Assert.Equal(betUnlocked != null, screen.betUnlockedText.GetComponent<Renderer>().enabled);
			if (betUnlocked != null) Assert.Equal(betUnlocked, Text(screen, "BetUnlocked"));
			Click(screen, "ScreenButton");
			Run(0.1f);
			Assert.Equal("2,000", Text(screen, "Bonus"));
			Click(screen, "CloseButton");
			Run(0.1f);

			Assert.True(screen == null);
			Assert.Equal(balance + 2000, Player.getBalance());
			Assert.False(View.isPaused());
		}

		[Fact]
		public void ThePandaLevelUpSceneShowsTheNewLevelsCollectBonusAndAFirstPressEndsItsAnimation()
		{
			OpenMachine("Bursting");

			Win(new LevelUp(2500));
			Run(0.1f);
			var screen = Find<PandaLevelUpScreen>();
			// The test expects the player to reach level 2, so the collect bonus shown is the one
			// for level 2.
			Assert.Equal(Tools.getNumericFormatString(AppEnvironment.instance.getCollectAmountForLevel(2)), Text(screen, "CollectBonus/Amount"));
			Assert.Equal("2,500", Text(screen, "Reward/Amount"));
			Assert.Equal("5", Text(screen, "NewBet/Amount"));
			Click(screen, "ScreenButton");
			Run(0.1f);
			// After the first press the star shows the new level and the screen stays open until
			// CloseButton.
			Assert.Equal("2", Text(screen, "Star/Level"));
			Assert.False(screen == null);
			Click(screen, "CloseButton");
			Run(0.1f);

			Assert.True(screen == null);
			Assert.False(View.isPaused());
		}

		[Theory]
		[InlineData(1, true)]
		[InlineData(5, false)]
		public void TheRhinoLevelUpScreenShowsTheLevelAndHidesTheMaxBetWithoutAnUnlock(int level, bool unlock)
		{
			PlayerPrefs.SetInt("level", level);
			OpenMachine("Rhino");

			Win(new LevelUp(500));
			Run(0.1f);
			var screen = Find<RhinoLevelUpScreen>();
			Assert.Equal((level + 1).ToString(), Text(screen, "Level"));
			Assert.Equal("500", Text(screen, "Reward/Amount"));
			Assert.Equal(unlock, screen.transform.Find("MaxBet").gameObject.activeSelf);
			Click(screen, "CloseButton");
			Run(0.1f);

			Assert.True(screen == null);
			Assert.False(View.isPaused());
		}

		[Fact]
		public void ARetriggerDuringFreeSpinsFloatsPlusItsFreeSpinsAboveTheCounterAndGoes()
		{
			OpenMachine("CoinRainMachine");
			var gui = Find<MachineGUI>();
			((ISpinService)Field(machine, "spinService")).addFreeSpinsToSpinResult(7);
			gui.setFreeSpins(7);

			Win(new ScatterWin(3));
			Run(2.1f);
			var screen = Find<RetriggerAnimationScreen>();
			Assert.Equal("+3", screen.m_FreeSpins.text);
			// The +3 label is parented to the counter's amount so it floats from it.
			Assert.Equal(gui.transform.Find("FreeSpinsContainer/Amount"), screen.transform.parent);
			Run(1f);
			Assert.True(screen.transform.localPosition.y > 0f);
			Run(1f);

			Assert.True(screen == null);
			// Once the label is gone the counter still reads 7.
			Assert.Equal("7", Gui("FreeSpinsContainer/Amount"));
			Assert.False(View.isPaused());
		}

		[Fact]
		public void WhatsNewOpensInTheLobbyAfterAnUpdateAndClosesOnItsButton()
		{
			// Seeds a stored app version so the lobby treats this launch as coming after an
			// update.
			PlayerPrefs.SetString("last_app_version", "1.0.0");
			Assert.True(server.StartApp());
			TestServer.Run(0.2f);

			var screen = Find<WhatsNewScreen>();
			Click(screen, "CheckItOutButton");
			Run(0.1f);

			Assert.True(screen == null);
			// Pressing the button stores the current version under a key with the app id appended.
			Assert.Equal(GameConfig.data.APP_VERSION, PlayerPrefs.GetString("last_app_version" + GameConfig.data.APP_ID));
		}

		[Fact]
		public void ThePayTableButtonOpensTheMachinesPayoutsAndItsCloseButtonClosesIt()
		{
			OpenMachine();

			Click(Find<MachineGUI>(), "PayTableButton");
			Run(0.1f);
			var screen = Find<BonanzaSlotsInfoScreen>();
			// The payout rows come from cloned description templates, hence the (Clone) segments
			// in the paths.
			Assert.Equal("1200 / 200 / 50 / 7", Text(screen, "Items/Symbol1/FourLinesDescription(Clone)/valuesText"));
			Assert.Equal("200 / 80 / 20", Text(screen, "Items/Symbol4/ThreeLinesDescription(Clone)/valuesText"));
			Assert.Equal("sym_scatter", screen.transform.Find("Scatter/sym_scatter/Sprite").GetComponent<tk2dSprite>().CurrentSprite.name);
			Click(screen, "CloseButton");
			Run(0.1f);

			Assert.True(screen == null);
		}
	}
}
