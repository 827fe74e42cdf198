/*
 * Tests each slot-machine side experience in two ways. One way opens the machine stage as the
 * lobby does and drives its Spin button through the game loop. The other calls the spin service
 * the machine would create and checks the spin results directly. Both paths register a JSON odds
 * answer on the test server, start the app, may seed player preferences, and seed Unity's Random
 * so spins repeat. UI tests record what the machine view raises in a Session and poll with Play.
 * Spin-service tests loop spin(bet, 25), read side-experience records off the result symbols, and
 * often ask the matching director for its win.
 */
using System.Collections.Generic;
using System.Linq;
using MelriRia;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Each test creates its TestServer in a using declaration, so the server is disposed when that
	/// test method returns.
	/// </summary>
	public class SideExperienceTests : EngineTest
	{
		/// <summary>
		/// Route the odds answer is registered under. Both setup helpers register it before
		/// StartApp, so the answer is in place when the app starts.
		/// </summary>
		const string OddsRoute = "https://odds.example/get_odds.php";
		/// <summary>
		/// Read in the weight order of Odds: each of the eight common symbols weighs 10, the
		/// scatter 1, the bonus 0, the wild 3 and the jackpot 0.
		/// </summary>
		const string Plain = "10,10,10,10,10,10,10,10,1,0,3,0";
		/// <summary>
		/// A symbol's index here is the symbolIdentifier the tests expect for it; for example,
		/// symbolB sits at 1.
		/// </summary>
		static readonly string[] Letters = { "symbolA", "symbolB", "symbolC", "symbolD", "symbolE", "symbolF", "symbolY", "symbolZ" };

		// the odds server's answer: reel weights (NORMAL_1..8, SCATTER, BONUS, WILD, JACKPOT) and the side experiences' odds
		static string Odds(string reelWeights, params string[] sideExperiences)
		{
			// The same bracketed weight list is repeated six times and joined by commas to form
			// the data array, so every entry carries identical weights.
			var reels = string.Join(",", Enumerable.Repeat("[" + reelWeights + "]", 6));
			// Builds one RegularSpinsOdds entry inside odds.odds, six empty sack_odds objects, and
			// the side-experience objects joined as given; with none given the result is
			// "side_experience":[].
			return "{\"odds\":{\"odds\":[{\"type\":\"RegularSpinsOdds\",\"max_spins_duration\":0,\"data\":[" + reels + "]}]},"
				+ "\"sack_odds\":[{},{},{},{},{},{}],\"side_experience\":[" + string.Join(",", sideExperiences) + "],\"_serverRequestId\":\"test-odds\"}";
		}

		// the odds server's answer with other reel weights during free spins
		static string OddsWithFreeSpins(string reelWeights, string freeSpinsReelWeights, params string[] sideExperiences)
		{
			// Starts from the regular answer and splices a FreeSpinsOdds entry into the same odds
			// array.
			var regular = Odds(reelWeights, sideExperiences);
			var freeSpins = "{\"type\":\"FreeSpinsOdds\",\"max_spins_duration\":0,\"data\":[" + string.Join(",", Enumerable.Repeat("[" + freeSpinsReelWeights + "]", 6)) + "]}";
			// The searched text is where the regular entry's data array, the entry, the odds array
			// and the odds object close, just before sack_odds. The replacement keeps the first
			// two closings, adds a comma and the free-spins entry, then closes the array and the
			// object again, so odds.odds becomes [Regular, FreeSpins].
			return regular.Replace("]}]},\"sack_odds\"", "]}," + freeSpins + "]},\"sack_odds\"");
		}

		static MachineSettings LoadSettings(string machineTag)
		{
			// Instantiates a new copy of the machine's MachineConfiguration prefab on every call
			// and returns its MachineSettings; tests also call it to read sprite definitions or
			// table settings.
			return Object.Instantiate(Resources.Load<GameObject>(machineTag + "/MachineConfiguration")).GetComponent<MachineSettings>();
		}

		// a spin service as Machine.Start creates it for the machine, with the odds the server gave (none: the default odds)
		static ISpinService SpinServiceFor(string machineTag, TestServer server, string odds, int seed, System.Action beforeMachine = null)
		{
			// Registration has to come before StartApp for the app to start with these odds; with
			// null nothing is registered.
			if (odds != null) server.On(OddsRoute, odds);
			Assert.True(server.StartApp());
			// Runs after the app has started and before the settings and MachineData are built,
			// which lets tests write the player preferences a side experience reads.
			beforeMachine?.Invoke();
			var settings = LoadSettings(machineTag);
			// Cascade machines get a CascadingSpinService and all others a SpinService, each built
			// on the loaded settings and a MachineData for the same tag.
			ISpinService spinService = settings.MACHINE_TYPE == MachineType.CASCADE ? new CascadingSpinService(settings, new MachineData(machineTag)) : new SpinService(settings, new MachineData(machineTag));
			spinService.setPlayer(new Player());
			// Half a second of game loop lets pending start-up work run. Random is seeded only
			// after that, so nothing drawn during start-up can shift the sequence the spins use.
			TestServer.Run(0.5f);
			Random.InitState(seed);
			return spinService;
		}

		static List<T> SymbolData<T>(ISpinResult result) where T : ISideExperienceSymbolData
		{
			// Flattens the result's symbols, skips null entries and collects every side-experience
			// record of type T. The list is empty when no symbol carries one, and tests read that
			// as "did not happen".
			return result.resultSet.actualSymbolsArray.getResultSymbolsList().Where(s => s != null).SelectMany(s => s.sideExperiences).OfType<T>().ToList();
		}

		static ISpinResult SpinUntil(ISpinService spinService, int bet, System.Func<ISpinResult, bool> condition, int maxSpins = 200)
		{
			// Each attempt is a spin of the given bet on 25. The loop returns the first result the
			// condition accepts.
			for (int i = 0; i < maxSpins; i++)
			{
				var result = spinService.spin(bet, 25);
				if (condition(result)) return result;
			}
			// Assert.Fail throws, so no caller ever receives the null return.
			Assert.Fail("no spin of " + maxSpins + " met the condition");
			return null;
		}

		/// <summary>An open machine stage with the results its view showed and its spin ends.</summary>
		sealed class Session
		{
			public Machine machine;
			public MachineView view;
			/// <summary>
			/// The view's events fill these in OpenMachine: shown gets each displayed result, wins
			/// gets each win, and spinEnds counts spin ends. Callers compare counts taken before a
			/// click with later ones.
			/// </summary>
			public readonly List<ISpinResult> shown = new List<ISpinResult>();
			public readonly List<IWin> wins = new List<IWin>();
			public int spinEnds;
		}

		// opens the machine the way the lobby does, the server giving these odds (none: the default odds)
		static Session OpenMachine(TestServer server, string machineTag, string odds, System.Action beforeMachine = null)
		{
			if (odds != null) server.On(OddsRoute, odds);
			// Level 10 and a balance of 100000 are written before StartApp, so the app starts with
			// them.
			PlayerPrefs.SetInt(GameData.LEVEL_ENTRY_TAG, 10);
			PlayerPrefs.SetString(GameData.BALANCE_ENTRY_TAG, "100000");
			Assert.True(server.StartApp());
			beforeMachine?.Invoke();
			// Opens the machine stage with the trigger the lobby uses; two frames then let the
			// stage spawn before the Machine is looked up.
			AppEnvironment.instance.ReplaceStage(machineTag, StageOpenTriggerType.OpenedFromAnotherStage);
			EngineLoop.RunFrames(2);
			var machine = Object.FindObjectOfType<Machine>();
			var s = new Session { machine = machine, view = machine.GetComponentInChildren<MachineView>() };
			// Handlers are attached before the half-second run, so results, wins and spin ends
			// raised while the stage settles are recorded too.
			s.view.onDisplayResult += r => s.shown.Add(r);
			s.view.onSpinEnd += () => s.spinEnds++;
			s.view.onWin += w => s.wins.Add(w);
			TestServer.Run(0.5f);
			return s;
		}

		static void RunUntil(System.Func<bool> done, float seconds)
		{
			// Polls done between 0.1 s steps of game loop until it holds or Time.time passes the
			// limit. A timeout returns quietly, so callers assert afterwards.
			float end = Time.time + seconds;
			while (!done() && Time.time < end) TestServer.Run(0.1f);
		}

		// runs the machine, the player closing the big-win and free-spins screens when they show
		static void Play(System.Func<bool> done, float seconds)
		{
			RunUntil(() =>
			{
				// On each poll this clicks the close button of every big-win and scatter screen
				// found, and only then evaluates done.
				foreach (var screen in Object.FindObjectsOfType<WinBigScreen>()) screen.m_CloseButton.SimulateClick();
				foreach (var screen in Object.FindObjectsOfType<WinScatterScreen>()) screen.m_CloseButton.SimulateClick();
				return done();
			}, seconds);
		}

		// taps Spin with Random seeded and runs until the spin (and what it shows) ended
		static ISpinResult Spin(Session s, int seed, float seconds = 90f)
		{
			// Counts are taken before the click. The end is detected by spinEnds growing past its
			// count, and the result returned is the first one shown after the click.
			int ends = s.spinEnds, shown = s.shown.Count;
			Random.InitState(seed);
			s.machine.machineGUI.spinButton.UIButton.SimulateClick();
			Play(() => s.spinEnds > ends, seconds);
			Assert.True(s.spinEnds > ends, "the spin did not end");
			// First throws when the spin showed nothing; when a spin shows several results, only
			// the first is returned.
			return s.shown.Skip(shown).First();
		}

		static void AssertNoExceptions()
		{
			// Any exception the engine loop caught fails the test unless its stack trace mentions
			// AdManager.
			Assert.DoesNotContain(EngineLoop.Exceptions, e => !e.StackTrace.Contains("AdManager"));
		}

		// spins (seeds 1, 2...) until a spin shows this side experience's symbols
		static ISpinResult SpinUntilShown<T>(Session s, int maxSpins = 10) where T : ISideExperienceSymbolData
		{
			// Seeds run 1, 2 and so on, one full UI spin each, so a given machine and set of odds
			// reach the same result on every run.
			for (int seed = 1; seed <= maxSpins; seed++)
			{
				var result = Spin(s, seed);
				if (SymbolData<T>(result).Count > 0) return result;
			}
			Assert.Fail("no spin showed " + typeof(T).Name);
			return null;
		}

		// ---- each side experience on a machine whose settings enable it: spin, director, displayer, reel hook ----

		[Fact]
		public void WildExpandedMachine_AWildOnAMiddleReelGrowsIntoAWildReel()
		{
			using var server = new TestServer();
			// No scatter or bonus weight and a wild weight of 6 keep spins plain and put wilds on
			// the reels often.
			var s = OpenMachine(server, "WildExpandedMachine", Odds("10,10,10,10,10,10,10,10,0,0,6,0"));

			var result = SpinUntilShown<WildExpandedSideExperienceSymbolData>(s);

			var expanded = SymbolData<WildExpandedSideExperienceSymbolData>(result);
			// Every symbol of an expanded reel must already show the wild sprite.
			Assert.All(expanded, d => Assert.Equal("symbols/wild", d.symbol.sprite.CurrentSprite.name));
			var columns = expanded.Where(d => d.isInTheMiddle).Select(d => d.column).ToList();
			var tallWilds = Object.FindObjectsOfType<tk2dSpriteAnimator>().Where(a => a.name == "TallWild(Clone)").ToList();
			// One TallWild animation is expected per record marked as the middle of its reel, and
			// each must hang under that reel's transform.
			Assert.Equal(columns.Count, tallWilds.Count);
			Assert.All(tallWilds, w => Assert.Contains(columns, c => w.transform.parent == s.view.getReelSystem().reelsList[c].transform));
			AssertNoExceptions();
		}

		[Fact]
		public void WildMultiplierMachine_InFreeSpinsTheWildsMultiplyTheWin()
		{
			using var server = new TestServer();
			// Regular spins weigh the scatter 40. The free-spin odds drop the scatter and weigh
			// the wild 8.
			var s = OpenMachine(server, "WildMultiplierMachine", OddsWithFreeSpins("10,10,10,10,10,10,10,10,40,0,0,0", "10,10,10,10,10,10,10,10,0,0,8,0"));
			System.Func<ISpinResult> multiplied = () => s.shown.FirstOrDefault(r => SymbolData<WildMultiplierSideExperienceSymbolData>(r).Count > 0);

			Random.InitState(1);
			s.machine.machineGUI.spinButton.UIButton.SimulateClick();
			// The run ends once a multiplied result has been shown and a later result has followed
			// it, so the multiplied spin's display has finished.
			Play(() => multiplied() != null && s.shown.Last() != multiplied(), 300f);

			var result = multiplied();
			Assert.NotNull(result);
			Assert.True(result.isFreeSpin);
			// A multiplier is at least 2 and the extra is the line win times the multiplier minus
			// one, so the extra is at least the line win; for example, a 40 line win with one x2
			// adds 40.
			Assert.True(result.sideExperincesWins >= result.lineWinAmount);
			// Commas are stripped before parsing the label, and only a lower bound is asserted.
			Assert.True(long.Parse(s.machine.machineGUI.winLabel.text.Replace(",", "")) >= result.lineWinAmount + result.sideExperincesWins);
			AssertNoExceptions();
		}

		[Fact]
		public void WildMultiplierMachine_EachWildOfAMultipliedWinShowsItsX2OrX3Mark()
		{
			using var server = new TestServer();
			var s = OpenMachine(server, "WildMultiplierMachine", OddsWithFreeSpins("10,10,10,10,10,10,10,10,40,0,0,0", "10,10,10,10,10,10,10,10,0,0,8,0"));
			// A mark is any tk2dSprite whose object name ends in Multiplier(Clone); below, marks
			// are matched to wilds by sprite name.
			System.Func<List<tk2dSprite>> marks = () => Object.FindObjectsOfType<tk2dSprite>().Where(m => m.name.EndsWith("Multiplier(Clone)")).ToList();

			Random.InitState(1);
			s.machine.machineGUI.spinButton.UIButton.SimulateClick();
			Play(() => marks().Count > 0, 300f);

			var wilds = SymbolData<WildMultiplierSideExperienceSymbolData>(s.shown.Last());
			// Both sides are sorted, so the marks must match the wilds' multipliers as multisets;
			// for example, wilds x2, x3, x2 need marks wild_x2, wild_x2, wild_x3.
			Assert.Equal(wilds.Select(d => d.isDoubleMultiplier ? "wild_x2" : "wild_x3").OrderBy(n => n), marks().Select(m => m.CurrentSprite.name).OrderBy(n => n));
			// While the marks show, each multiplying wild's own symbol object is inactive.
			Assert.All(wilds, d => Assert.False(d.symbol.gameObject.activeSelf));
			AssertNoExceptions();
		}

		[Fact]
		public void WildDragonMachine_TheDragonFliesOverTheReelsAndBurnsTheSymbolsIntoWilds()
		{
			using var server = new TestServer();
			// experienceOdds 1 makes the dragon experience come, with symbolReplaceOdds 0.5; seed
			// 3 fixes which spin is played.
			var s = OpenMachine(server, "WildDragonMachine", Odds(Plain,
				"{\"experienceName\":\"WILD_DRAGON_EXPERIENCE\",\"type\":\"WILD_DRAGON_EXPERIENCE\",\"symbolReplaceOdds\":0.5,\"buildUpOdds\":0,\"experienceOdds\":1}"));

			// Inactive children are included in the search because the dragon's object is inactive
			// outside its flight, as the final assertion expects.
			var dragon = s.machine.GetComponentsInChildren<WildDragonAnimationController>(true)[0];
			List<string> shownWhenTheDragonComes = null;
			int ends = s.spinEnds;
			Random.InitState(3);
			s.machine.machineGUI.spinButton.UIButton.SimulateClick();
			Play(() =>
			{
				// The sprite names are captured on the first poll that finds the dragon active.
				// Last() throws if no dragon win has been raised by then.
				if (shownWhenTheDragonComes == null && dragon.gameObject.activeSelf)
					shownWhenTheDragonComes = s.wins.OfType<WildDragonSideExperienceWin>().Last().getSymbolsSideExperienceData().Select(d => d.symbol.sprite.CurrentSprite.name).ToList();
				return s.spinEnds > ends;
			}, 90f);

			// Single also requires that the spin raised exactly one dragon win.
			var burnt = s.wins.OfType<WildDragonSideExperienceWin>().Single().getSymbolsSideExperienceData();
			Assert.NotEmpty(burnt);
			// the reels showed the common symbols the dragon then burnt into wilds
			var sprites = LoadSettings("WildDragonMachine").SYMBOL_SPRITES_DEFINITIONS;
			// Each captured name is compared, in order, with the first sprite name the settings
			// define for that record's original symbol type.
			Assert.Equal(burnt.Select(d => sprites.GetSymbolSpriteNames((OddsData.SYMBOLS)d.origSymbolIdentifier)[0]), shownWhenTheDragonComes);
			Assert.All(burnt, d => Assert.Equal("symbols/wild", d.symbol.sprite.CurrentSprite.name));
			// Once the spin has ended, the dragon is inactive again.
			Assert.False(dragon.gameObject.activeSelf);
			AssertNoExceptions();
		}

		[Fact]
		public void GenieMachine_OnALosingSpinTheGenieTurnsSymbolsWild()
		{
			using var server = new TestServer();
			// spinCoolDown 0 and ExperienceDisplayOdds 1 let the genie come on any spin, changing
			// between 4 and 6 symbols.
			var s = OpenMachine(server, "GenieMachine", Odds(Plain,
				"{\"experienceName\":\"GENIE_SIDE_EXPERIENCE\",\"spinCoolDown\":0,\"ExperienceDisplayOdds\":1,\"minNumOfWildsToChange\":4,\"maxNumOfWildsToChange\":6}"));

			var genie = Object.FindObjectOfType<GenieAnimationController>();
			List<string> shownWhenTheLampAppears = null;
			// Up to ten seeded spins are made, stopping after the spin during which the lamp
			// appeared.
			for (int seed = 1; shownWhenTheLampAppears == null && seed <= 10; seed++)
			{
				int ends = s.spinEnds;
				Random.InitState(seed);
				s.machine.machineGUI.spinButton.UIButton.SimulateClick();
				Play(() =>
				{
					// The changed symbols' sprite names are captured on the first poll that finds
					// the lamp active.
					if (shownWhenTheLampAppears == null && genie.m_lamp.activeSelf)
						shownWhenTheLampAppears = s.wins.OfType<GenieSideExperienceWin>().Last().getSymbolsSideExperienceData().Select(d => d.Symbol.sprite.CurrentSprite.name).ToList();
					return s.spinEnds > ends;
				}, 90f);
			}

			// Single requires that only one genie win was raised across all the spins made.
			var changed = s.wins.OfType<GenieSideExperienceWin>().Single().getSymbolsSideExperienceData();
			Assert.InRange(changed.Count, 4, 6);
			// the reels showed the symbols the genie then turned wild
			var sprites = LoadSettings("GenieMachine").SYMBOL_SPRITES_DEFINITIONS;
			Assert.Equal(changed.Select(d => sprites.GetSymbolSpriteNames((OddsData.SYMBOLS)d.OrigSymbolIdentifier)[0]), shownWhenTheLampAppears);
			Assert.All(changed, d => Assert.Equal("symbols/wild", d.Symbol.sprite.CurrentSprite.name));
			// The genie and its lamp are both inactive once the spin has ended.
			Assert.False(genie.m_GenieGameObject.activeSelf);
			Assert.False(genie.m_lamp.activeSelf);
			AssertNoExceptions();
		}

		[Fact]
		public void PuzzleMachine_PiecesFlyIntoTheBagAndTheTenthCompletesThePuzzleWhoseCollectPays()
		{
			using var server = new TestServer();
			// chanceToGetPiece 1 gives a piece on every spin; totalBetModifier 0.5 sets the
			// completed puzzle's pay.
			var s = OpenMachine(server, "PuzzleMachine", Odds(Plain, "{\"experienceName\":\"PUZZLE_EXPERIENCE\",\"chanceToGetPiece\":1,\"totalBetModifier\":0.5}"));
			var bag = Object.FindObjectOfType<PuzzleBag>();
			var piecesLeft = bag.puzzlePiecesLeftTextObject.GetComponent<tk2dTextMesh>();

			// the first visit opens the bag on the puzzle's instructions; the player taps the bag to close it
			Assert.True(bag.puzzleFrame.instructions.activeSelf);
			// the open bag's close button covers the screen, the Spin button with it
			var cover = bag.screenButton.GetComponent<BoxCollider>().bounds;
			var spinAt = s.machine.machineGUI.spinButton.transform.position;
			// The collider's bounds are tested at the Spin button's x and y, at the collider's own
			// depth, and the collider must lie at a smaller z than the button.
			Assert.True(cover.Contains(new Vector3(spinAt.x, spinAt.y, cover.center.z)) && cover.center.z < spinAt.z);
			// One second of game loop after the tap lets the bag close.
			bag.bagButton.SimulateClick();
			TestServer.Run(1f);

			// Seeds 1 to 9 each give exactly one piece, and the counter reads 1/10 through 9/10.
			for (int spin = 1; spin <= 9; spin++)
			{
				var result = Spin(s, spin);
				Assert.Single(SymbolData<PuzzleSideExperienceSymbolData>(result));
				Assert.Equal(spin + "/10", piecesLeft.text);
			}
			int ends = s.spinEnds;
			// The tenth spin is driven by hand because collect must be clicked before waiting for
			// the spin's end.
			Random.InitState(10);
			s.machine.machineGUI.spinButton.UIButton.SimulateClick();
			var collect = bag.puzzleFrame.collectButtonObject.GetComponent<tk2dUIItem>();
			Play(() => bag.puzzleFrame.CollectMenu.activeInHierarchy, 30f);

			var last = s.shown.Last();
			// Ten total bets of 25 at a modifier of 0.5 give 10 × 25 / 2 = 125, which the collect
			// text shows as well.
			Assert.Equal(10 * 25 / 2, last.sideExperincesWins);
			Assert.Equal("125", bag.puzzleFrame.collectTextAmountObject.GetComponent<tk2dTextMesh>().text);
			// After collecting, the spin ends, the counter restarts at 0/10 and the win label
			// holds at least 125.
			collect.SimulateClick();
			Play(() => s.spinEnds > ends, 30f);
			Assert.Equal("0/10", piecesLeft.text);
			Assert.True(long.Parse(s.machine.machineGUI.winLabel.text.Replace(",", "")) >= 125);
			AssertNoExceptions();
		}

		[Fact]
		public void SideBarMachine_TheInstructionsLeftOpenGoWithTheMachine()
		{
			using var server = new TestServer();
			// Null odds: the machine opens with the default odds.
			OpenMachine(server, "SideBarMachine", null);
			// The instruction screen is open on the first visit.
			Assert.NotNull(Object.FindObjectOfType<SymbolSideBarInstructionScreen>());

			// Leaving for the lobby must remove the still-open instruction screen along with the
			// machine.
			AppEnvironment.instance.ReplaceStage("Lobby", StageOpenTriggerType.OpenedFromAnotherStage);
			EngineLoop.RunFrames(2);

			Assert.Null(Object.FindObjectOfType<SymbolSideBarInstructionScreen>());
		}

		[Fact]
		public void SideBarMachine_CollectedSymbolsFillTheBarWhoseFullRewardIsCollected()
		{
			using var server = new TestServer();
			// The presets run after StartApp and before the stage opens: target symbolB, 749
			// collected and a stored reward of 5000. The odds set goal 300 and a totalBetModifier
			// of 0.01.
			var s = OpenMachine(server, "SideBarMachine", Odds(Plain, "{\"experienceName\":\"SYMBOL_SIDE_BAR_EXPERIENCE\",\"goal\":300,\"totalBetModifier\":0.01}"), () =>
			{
				PlayerPreferencesWriter.SetString(SymbolSideBarSideExperience.CURRENT_SYMBOL_TO_COLLECT + "SideBarMachine", "symbolB");
				PlayerPreferencesWriter.SetString(SymbolSideBarSideExperience.NUMBER_OF_CURRENTLY_COLLECTED_SYMBOLS_STRING + "SideBarMachine", "749");
				PlayerPreferencesWriter.SetString(SymbolSideBarSideExperience.CURRENT_REWARD_STRING + "SideBarMachine", "5000");
			});
			var bar = Object.FindObjectOfType<SymbolSideBarComponent>();
			// On opening, the bar shows the preset target and count.
			Assert.Equal("symbolB", bar.symbolSprite.CurrentSprite.name);
			Assert.Contains("749", bar.progressInTextObj.GetComponent<tk2dTextMesh>().text);

			// the first visit shows the bar's instructions, which the player closes
			var instructions = Object.FindObjectOfType<SymbolSideBarInstructionScreen>();
			Assert.NotNull(instructions);
			instructions.button.SimulateClick();
			TestServer.Run(0.5f);
			Assert.Null(Object.FindObjectOfType<SymbolSideBarInstructionScreen>());

			SymbolSideBarWinScreen endScreen = null;
			// Up to ten spins; each poll looks up the win screen only while the spin has not
			// ended, and the loop stops as soon as the screen is found.
			for (int seed = 1; endScreen == null && seed <= 10; seed++)
			{
				int ends = s.spinEnds;
				Random.InitState(seed);
				s.machine.machineGUI.spinButton.UIButton.SimulateClick();
				Play(() => s.spinEnds > ends || (endScreen = Object.FindObjectOfType<SymbolSideBarWinScreen>()) != null, 30f);
			}
			Assert.NotNull(endScreen);
			var result = s.shown.Last();
			// The expected reward is the stored 5000 plus one per collected-symbol record on the
			// last shown spin; for example, 12 records give 5012, formatted with N0.
			long reward = 5000 + SymbolData<SymbolSideBarSideExperienceData>(result).Count;
			Assert.Equal(reward.ToString("N0"), endScreen.scoreText.text);
			// Closing the win screen lets the spin end; the label then holds at least the reward.
			endScreen.button.SimulateClick();
			int before = s.spinEnds;
			Play(() => s.spinEnds > before, 30f);

			Assert.True(long.Parse(s.machine.machineGUI.winLabel.text.Replace(",", "")) >= reward);
			// The bar restarts at 0 toward the odds' goal of 300, with a target other than
			// symbolB.
			Assert.Contains("300", bar.progressInTextObj.GetComponent<tk2dTextMesh>().text);
			Assert.StartsWith("<color=#FFC750FF>0</color>", bar.progressInTextObj.GetComponent<tk2dTextMesh>().text);
			Assert.NotEqual("symbolB", bar.symbolSprite.CurrentSprite.name);
			AssertNoExceptions();
		}

		[Fact]
		public void MatchAnyMachine_TheVolcanoThrowsMeteorsThatTurnSymbolsOfALosingPatternWild()
		{
			using var server = new TestServer();
			// The odds force a losing pattern, turn the regular wild experience off and set
			// genieExperienceOdds to 1; one seeded spin is made.
			var s = OpenMachine(server, "MatchAnyMachine", Odds(Plain,
				"{\"experienceName\":\"MATCH_ANY_EXPERIENCE\",\"forceLoseOdds\":1,\"wildExperienceOdds\":0,\"shouldWildExperienceBeActive\":false,\"regularWildTransformationWeights\":[1,1,1,1,1,1],\"genieExperienceOdds\":1,\"genieExperienceSpinCooldown\":50}"));

			Spin(s, 1);

			var wilds = s.wins.OfType<MatchAnySideExperienceWin>().First().getSymbolsSideExperienceData();
			// The count must be 6, 9 or 12, and every record must be a SPECIAL_WILD with a
			// WildAnimation child.
			Assert.Contains(wilds.Count, new[] { 6, 9, 12 });
			Assert.All(wilds, d => Assert.Equal(MatchAnySideExperienceSymbolData.matchExperienceType.SPECIAL_WILD, d.experienceType));
			Assert.All(wilds, d => Assert.NotNull(d.symbol.transform.Find("WildAnimation(Clone)")));
			// The volcano's animation is back to NONE once the spin has ended.
			Assert.Equal(VolcanoAnimationController.AnimationType.NONE, Object.FindObjectOfType<VolcanoAnimationController>().currentAnimation);
			AssertNoExceptions();
		}

		[Fact]
		public void DragonMatchMachine_TheDragonShootsFireballsThatTurnLetterSymbolsWild()
		{
			using var server = new TestServer();
			// These are the same odds as on MatchAnyMachine; only the machine differs.
			var s = OpenMachine(server, "DragonMatchMachine", Odds(Plain,
				"{\"experienceName\":\"MATCH_ANY_EXPERIENCE\",\"forceLoseOdds\":1,\"wildExperienceOdds\":0,\"shouldWildExperienceBeActive\":false,\"regularWildTransformationWeights\":[1,1,1,1,1,1],\"genieExperienceOdds\":1,\"genieExperienceSpinCooldown\":50}"));

			Spin(s, 1);

			var wilds = s.wins.OfType<MatchAnySideExperienceWin>().First().getSymbolsSideExperienceData();
			Assert.Contains(wilds.Count, new[] { 6, 9, 12 });
			// each fireball leaves the wild animation of the letter it hit
			Assert.All(wilds, d => Assert.NotNull(d.symbol.transform.Find("LetterWild_" + "ABCDEF"[d.origSymbolIdentifier] + "(Clone)")));
			// No fireball particle system is left after the spin.
			Assert.Empty(Object.FindObjectsOfType<ParticleSystem>().Where(p => p.name == "FireBall(Clone)"));
			AssertNoExceptions();
		}

		[Fact]
		public void CoinRainMachine_ItRainsCoinsThatAddUpToTheCoinRainWin()
		{
			using var server = new TestServer();
			// With rewardModifier 10, the expected 250 equals ten times a total bet of 25.
			var s = OpenMachine(server, "CoinRainMachine", Odds(Plain, "{\"experienceName\":\"COIN_RAIN\",\"spinModifier\":1,\"rewardModifier\":10}"));
			// Coins are added to the set on every poll, since they need not exist any more when
			// the spin ends; the set keeps one entry per coin seen.
			var coins = new HashSet<CoinRainCoin>();
			int ends = s.spinEnds;

			Random.InitState(1);
			s.machine.machineGUI.spinButton.UIButton.SimulateClick();
			Play(() =>
			{
				coins.UnionWith(Object.FindObjectsOfType<CoinRainCoin>());
				return s.spinEnds > ends;
			}, 60f);

			var result = s.shown.Last();
			Assert.Equal(250, result.sideExperincesWins);
			Assert.Equal(250, s.wins.OfType<CoinRainWin>().Single().getWinAmount());
			Assert.True(coins.Count > 1);
			// Each coin's text is parsed with its leading + and commas removed, and together they
			// must add to 250; for example, +100, +100 and +50.
			Assert.Equal(250, coins.Sum(c => long.Parse(c.textObject.text.TrimStart('+').Replace(",", ""))));
			// The win label equals the whole win, and no coin-rain screen remains.
			Assert.Equal(result.winAmount, long.Parse(s.machine.machineGUI.winLabel.text.Replace(",", "")));
			Assert.Null(Object.FindObjectOfType<CoinRainScreen>());
			AssertNoExceptions();
		}

		[Fact]
		public void AllWaysWildMachine_EachSpinOneReelShowsOnlyWilds()
		{
			using var server = new TestServer();
			// Default odds: nothing is registered.
			var s = OpenMachine(server, "AllWaysWildMachine", null);

			Spin(s, 1);

			Assert.Single(s.wins.OfType<AllwaysWildSideExperienceWin>());
			var reels = s.view.getReelSystem().reelsList;
			// Single requires exactly one reel whose symbols all show the wild sprite, and it must
			// sit at index 1, 2 or 3.
			var wildReel = reels.Single(r => r.symbolList.All(symbol => symbol.sprite.CurrentSprite.name == "symbols/wild"));
			Assert.Contains(reels.IndexOf(wildReel), new[] { 1, 2, 3 });
			AssertNoExceptions();
		}

		[Fact]
		public void FeatureReelsMachine_ThePickedFreeSpinsChangeTheReelsAndTurnStackedWildsIntoTheFeatureSymbols()
		{
			using var server = new TestServer();
			var s = OpenMachine(server, "FeatureReelsMachine", null);

			DragonsWinScatterSelectionScreen selection = null;
			// Up to 30 spins until the selection screen appears; each poll looks for the screen
			// only while the spin has not ended.
			for (int seed = 1; selection == null && seed <= 30; seed++)
			{
				int ends = s.spinEnds;
				Random.InitState(seed);
				s.machine.machineGUI.spinButton.UIButton.SimulateClick();
				Play(() => s.spinEnds > ends || (selection = Object.FindObjectOfType<DragonsWinScatterSelectionScreen>()) != null, 30f);
			}
			Assert.NotNull(selection);
			// After option one is picked, the run waits for the first WildInto_ animation.
			selection.m_OptionOneButton.SimulateClick();
			Play(() => Object.FindObjectsOfType<tk2dSpriteAnimator>().Any(a => a.name.StartsWith("WildInto_")), 120f);

			// the stacked wilds of a reel turned into one feature symbol each: shown as wilds under their transform animation
			var win = s.wins.OfType<ConstReelsChangedDuringFreeSpinsSideExperienceWin>().Last();
			var symbols = win.getSymbolsSideExperienceData();
			Assert.True(symbols.Count > 1);
			// Each changed symbol records NORMAL_1 or NORMAL_2 yet still shows the wild sprite,
			// and a WildInto_ animator named after that identifier exists.
			Assert.All(symbols, d => Assert.Contains(d.resultSymbolData.itemIdentifier, new[] { "NORMAL_1", "NORMAL_2" }));
			Assert.All(symbols, d => Assert.Equal("symbols/wild", d.symbol.sprite.CurrentSprite.name));
			Assert.All(symbols, d => Assert.NotNull(Object.FindObjectsOfType<tk2dSpriteAnimator>().FirstOrDefault(a => a.name == "WildInto_" + d.resultSymbolData.itemIdentifier + "(Clone)")));
			Assert.True(s.shown.Last().isFreeSpin);
			// One more shown result is awaited to check that free spins continue after the change.
			int shown = s.shown.Count;
			Play(() => s.shown.Count > shown, 30f);
			Assert.True(s.shown.Last().isFreeSpin);
			AssertNoExceptions();
		}

		// ---- the rules the side experiences rest on, through the spin services as Machine creates them ----

		[Fact]
		public void AWildOnAMiddleReelExpandsOverItsReelAndWildsLeaveTheOuterReels()
		{
			using var server = new TestServer();
			// Wild weight 10 with no scatter or bonus weight; seed 43 fixes the 20 spins.
			var spinService = SpinServiceFor("WildExpandedMachine", server, Odds("10,10,10,10,10,10,10,10,0,0,10,0"), 43);

			int expanded = 0;
			for (int spin = 0; spin < 20; spin++)
			{
				var result = spinService.spin(1, 25);
				var symbols = result.resultSet.actualSymbols;
				// The outer reels 0 and 4 never hold a WILD.
				Assert.DoesNotContain(symbols[0], s => s.itemIdentifier == "WILD");
				Assert.DoesNotContain(symbols[4], s => s.itemIdentifier == "WILD");
				for (int reel = 1; reel < 4; reel++)
				{
					// A middle reel holding any wild is counted, and it must be wild from top to
					// bottom.
					if (!symbols[reel].Any(s => s.itemIdentifier == "WILD")) continue;
					expanded++;
					Assert.All(symbols[reel], s => Assert.Equal("WILD", s.itemIdentifier));
					var data = symbols[reel].Select(s => s.sideExperiences.OfType<WildExpandedSideExperienceSymbolData>().Single()).ToList();
					// Each expanded reel must have exactly three records, only the second marked
					// as the middle, each naming its own reel as its column.
					Assert.Equal(new[] { false, true, false }, data.Select(d => d.isInTheMiddle));
					Assert.All(data, d => Assert.Equal(reel, d.column));
				}
				// Whenever a middle reel holds a wild, the director must return a win for the
				// result.
				if (symbols.Skip(1).Take(3).Any(r => r.Any(s => s.itemIdentifier == "WILD")))
					Assert.NotNull(new WildExpandedSideExperienceDirector().getExperienceWin(result));
			}
			// At least one of the 20 spins must have expanded a reel, so the checks above ran.
			Assert.True(expanded > 0);
		}

		[Fact]
		public void InFreeSpinsEachWildMultipliesTheWinByTwoOrThree()
		{
			using var server = new TestServer();
			var spinService = SpinServiceFor("WildMultiplierMachine", server, Odds("10,10,10,10,10,10,10,10,0,0,8,0"), 7);
			// Fifty free spins are added before spinning, so every spin in the search is a free
			// spin.
			spinService.addFreeSpinsToSpinResult(50);

			var result = SpinUntil(spinService, 1, r => r.lineWinAmount > 0 && SymbolData<WildMultiplierSideExperienceSymbolData>(r).Count > 0);

			// The multiplier is the product over the records, x2 for a double multiplier and x3
			// otherwise. For example, x2 and x3 give 6, so a line win of 10 must become a win of
			// 60, with 50 coming from the side experience.
			long multiplier = SymbolData<WildMultiplierSideExperienceSymbolData>(result).Aggregate(1L, (m, d) => m * (d.isDoubleMultiplier ? 2 : 3));
			// There are as many multiplier records as symbolJ symbols on the reels.
			Assert.Equal(result.resultSet.actualSymbolsArray.getResultSymbolsList().Count(s => s.itemIdentifier == "symbolJ"), SymbolData<WildMultiplierSideExperienceSymbolData>(result).Count);
			Assert.True(result.isFreeSpin);
			Assert.Equal(result.lineWinAmount * multiplier, result.winAmount);
			Assert.Equal(result.lineWinAmount * (multiplier - 1), result.sideExperincesWins);
			Assert.NotNull(new WildMultiplierSideExperienceDirector().getExperienceWin(result));
		}

		[Fact]
		public void OutsideFreeSpinsWildsDoNotMultiply()
		{
			using var server = new TestServer();
			var spinService = SpinServiceFor("WildMultiplierMachine", server, Odds("10,10,10,10,10,10,10,10,0,0,8,0"), 7);

			// No free spins are added; the first spin with both a line win and a symbolJ is taken.
			var result = SpinUntil(spinService, 1, r => r.lineWinAmount > 0 && r.resultSet.actualSymbolsArray.getResultSymbolsList().Any(s => s.itemIdentifier == "symbolJ"));

			// Outside free spins there is no multiplier record, the win is the line win alone, and
			// the director returns null.
			Assert.Empty(SymbolData<WildMultiplierSideExperienceSymbolData>(result));
			Assert.Equal(result.lineWinAmount, result.winAmount);
			Assert.Null(new WildMultiplierSideExperienceDirector().getExperienceWin(result));
		}

		[Fact]
		public void TheDragonBurnsEveryCommonSymbolIntoAWild()
		{
			using var server = new TestServer();
			// symbolReplaceOdds 1 and experienceOdds 1; one spin with seed 3.
			var spinService = SpinServiceFor("WildDragonMachine", server, Odds(Plain,
				"{\"experienceName\":\"WILD_DRAGON_EXPERIENCE\",\"type\":\"WILD_DRAGON_EXPERIENCE\",\"symbolReplaceOdds\":1,\"buildUpOdds\":0,\"experienceOdds\":1}"), 3);

			var result = spinService.spin(1, 25);

			var burnt = SymbolData<WildDragonSideExperienceSymbolData>(result);
			Assert.NotEmpty(burnt);
			// Each record's original type is the index of its original identifier in Letters, and
			// no Letters identifier is left on the reels.
			Assert.All(burnt, d => Assert.Equal(Letters.ToList().IndexOf(d.origItemIdentifier), d.origSymbolIdentifier));
			Assert.All(result.resultSet.actualSymbolsArray.getResultSymbolsList(), s => Assert.DoesNotContain(s.itemIdentifier, Letters));
			var win = (WildDragonSideExperienceWin)new WildDragonSideExperienceDirector().getExperienceWin(result);
			// The director's win lists as many symbols as the result has dragon records.
			Assert.Equal(burnt.Count, win.getSymbolsSideExperienceData().Count);
		}

		[Fact]
		public void TheDragonsBuildupShowsOneWildAsACommonSymbol()
		{
			using var server = new TestServer();
			// buildUpOdds 1 and experienceOdds 0, so only the build-up can occur.
			var spinService = SpinServiceFor("WildDragonMachine", server, Odds(Plain,
				"{\"experienceName\":\"WILD_DRAGON_EXPERIENCE\",\"type\":\"WILD_DRAGON_EXPERIENCE\",\"symbolReplaceOdds\":1,\"buildUpOdds\":1,\"experienceOdds\":0}"), 5);

			var result = SpinUntil(spinService, 1, r => r.resultSet.actualSymbolsArray.getResultSymbolsList().Any(s => s.itemIdentifier == "symbolJ"));

			// A spin showing symbolJ carries exactly one dragon record. Its original identifier is
			// one of Letters, and its type matches the height configuration's dimension for that
			// identifier.
			var teaser = Assert.Single(SymbolData<WildDragonSideExperienceSymbolData>(result));
			Assert.Contains(teaser.origItemIdentifier, Letters);
			Assert.Equal((int)LoadSettings("WildDragonMachine").HEIGHT_CONFIGURATION.getSymbolDimensionByItemId(teaser.origItemIdentifier).symbolIdentifier, teaser.origSymbolIdentifier);
		}

		[Fact]
		public void TheGenieTurnsFourToSixSymbolsOfALosingSpinWildThenCoolsDown()
		{
			using var server = new TestServer();
			// spinCoolDown 3 with display odds 1; seed 11 fixes the 30 spins.
			var spinService = SpinServiceFor("GenieMachine", server, Odds(Plain,
				"{\"experienceName\":\"GENIE_SIDE_EXPERIENCE\",\"spinCoolDown\":3,\"ExperienceDisplayOdds\":1,\"minNumOfWildsToChange\":4,\"maxNumOfWildsToChange\":6}"), 11);
			var settings = LoadSettings("GenieMachine");
			// A calculator built from the same settings rescores the result as it stood before the
			// genie.
			var calculator = new SpinResultsCalcualtor(new PayTable(settings, false), settings.LOWEST_BONUS_DENOMINATION, settings.BONUS_CONFIGURATION, settings.GetMachineTableDimensions(), settings.MACHINE_TABLE_TYPE, settings.CALCULATION_TYPE);

			var genieSpins = new List<int>();
			for (int spin = 0; spin < 30; spin++)
			{
				var result = spinService.spin(1, 25);
				// Only records flagged IsNeedsToBeChanged count as changed.
				var changed = SymbolData<GenieSideExperienceSymbolData>(result).Where(d => d.IsNeedsToBeChanged).ToList();
				if (changed.Count == 0) continue;
				genieSpins.Add(spin);
				Assert.InRange(changed.Count, 4, 6);
				// Each changed symbol carries the GenieSideExperience identifier.
				Assert.Equal(changed.Count, result.resultSet.actualSymbolsArray.getResultSymbolsList().Count(s => s.itemIdentifier == "GenieSideExperience"));
				// the spin the genie changed would have lost
				var before = result.resultSet.Clone();
				var symbols = result.resultSet.actualSymbols;
				for (int i = 0; i < symbols.Length; i++)
					for (int j = 0; j < symbols[i].Length; j++)
					{
						var data = symbols[i][j].sideExperiences.OfType<GenieSideExperienceSymbolData>().FirstOrDefault();
						if (data != null && data.IsNeedsToBeChanged) { before.actualSymbols[i][j].itemIdentifier = data.OrigItemIdentifier; before.actualSymbols[i][j].symbolIdentifier = data.OrigSymbolIdentifier; }
					}
				// The restored spin must pay nothing at bet 1 on 25 lines.
				Assert.Equal(0, calculator.calculate(before, 1, 25, new Jackpot(1), before.SackWin).winAmount);
				Assert.NotNull(new GenieSideExperienceDirector().getExperienceWin(result));
			}

			Assert.True(genieSpins.Count >= 2);
			// Consecutive genie spin indices must differ by at least 3; for example, spins 2 and 5
			// pass while 2 and 4 fail. At least two genie spins are required so there is a gap to
			// check.
			Assert.All(genieSpins.Zip(genieSpins.Skip(1), (a, b) => b - a), gap => Assert.True(gap >= 3));
		}

		[Fact]
		public void TenPuzzlePiecesCompleteThePuzzleWhichPaysItsShareOfTheBets()
		{
			using var server = new TestServer();
			var spinService = SpinServiceFor("PuzzleMachine", server, Odds(Plain,
				"{\"experienceName\":\"PUZZLE_EXPERIENCE\",\"chanceToGetPiece\":1,\"totalBetModifier\":0.5}"), 13);

			var pieces = new List<PuzzleSideExperienceSymbolData>();
			ISpinResult result = null;
			for (int spin = 0; spin < 10; spin++)
			{
				// Bet 2 on 25 lines is a total bet of 50 per spin.
				result = spinService.spin(2, 25);
				pieces.Add(Assert.Single(SymbolData<PuzzleSideExperienceSymbolData>(result)));
				// Nothing is paid before the tenth piece.
				if (spin < 9) Assert.Equal(0, result.sideExperincesWins);
			}

			// The ten pieces must all differ and come from a single atlas.
			Assert.Equal(10, pieces.Select(p => p.puzzlePiece).Distinct().Count());
			Assert.Single(pieces.Select(p => p.puzzlePieceAtlas).Distinct());
			// Ten total bets of 50 make 500, and half of that is 250.
			Assert.Equal(250, result.sideExperincesWins);
			Assert.Equal(250, ((PuzzleSideExperienceWin)new PuzzleSideExperienceDirector().getExperienceWin(result)).getWinAmount());
			// The next spin's piece comes from another atlas, starting a new puzzle.
			var next = Assert.Single(SymbolData<PuzzleSideExperienceSymbolData>(spinService.spin(2, 25)));
			Assert.NotEqual(pieces[0].puzzlePieceAtlas, next.puzzlePieceAtlas);
		}

		[Fact]
		public void TheSideBarCollectsTheTargetSymbolAndKeepsItsProgressPerMachine()
		{
			using var server = new TestServer();
			// Default odds with nothing preset; seed 17.
			var spinService = SpinServiceFor("SideBarMachine", server, null, 17);
			string target = PlayerPreferencesWriter.GetString(SymbolSideBarSideExperience.CURRENT_SYMBOL_TO_COLLECT + "SideBarMachine");
			// Start-up picks one of symbolA to symbolC and stores a goal of 750 for this machine.
			Assert.Contains(target, new[] { "symbolA", "symbolB", "symbolC" });
			Assert.Equal("750", PlayerPreferencesWriter.GetString(SymbolSideBarSideExperience.CURRENT_GOAL + "SideBarMachine"));

			// the bar's symbols are the common symbols by type: symbolA is NORMAL_1...
			int type = System.Array.IndexOf(Letters, target);
			// The target's index in Letters is its symbolIdentifier, so symbolC gives 2; spins at
			// bet 4 continue until one shows it.
			var result = SpinUntil(spinService, 4, r => r.resultSet.actualSymbolsArray.getResultSymbolsList().Any(s => s.symbolIdentifier == type));

			int collected = result.resultSet.actualSymbolsArray.getResultSymbolsList().Count(s => s.symbolIdentifier == type);
			Assert.Equal(collected, SymbolData<SymbolSideBarSideExperienceData>(result).Count);
			// Each collected symbol adds a reward of 1. The director's win counts them but pays 0,
			// since the bar is not full.
			Assert.All(SymbolData<SymbolSideBarSideExperienceData>(result), d => Assert.Equal(1, d.addedReward));
			var win = (SymbolSideBarSideExperienceWin)new SymbolSideBarSideExperienceDirector().getExperienceWin(result);
			Assert.Equal(collected, win.data.numberOfSymbolsCollected);
			Assert.Equal(0, win.getWinAmount());
			// The stored count equals this spin's collected count, so the count started at 0.
			Assert.Equal(collected.ToString(), PlayerPreferencesWriter.GetString(SymbolSideBarSideExperience.NUMBER_OF_CURRENTLY_COLLECTED_SYMBOLS_STRING + "SideBarMachine"));
		}

		[Fact]
		public void AFullSideBarPaysItsRewardAndStartsOverWithAnotherSymbol()
		{
			using var server = new TestServer();
			// The presets leave one symbol short of 750, with 5000 stored. The odds set the next
			// goal to 300 and a modifier of 0.01, so at bet 4 on 25 lines each symbol adds 100 ×
			// 0.01 = 1.
			var spinService = SpinServiceFor("SideBarMachine", server, Odds(Plain, "{\"experienceName\":\"SYMBOL_SIDE_BAR_EXPERIENCE\",\"goal\":300,\"totalBetModifier\":0.01}"), 19, () =>
			{
				PlayerPreferencesWriter.SetString(SymbolSideBarSideExperience.CURRENT_SYMBOL_TO_COLLECT + "SideBarMachine", "symbolB");
				PlayerPreferencesWriter.SetString(SymbolSideBarSideExperience.CURRENT_GOAL + "SideBarMachine", "750");
				PlayerPreferencesWriter.SetString(SymbolSideBarSideExperience.NUMBER_OF_CURRENTLY_COLLECTED_SYMBOLS_STRING + "SideBarMachine", "749");
				PlayerPreferencesWriter.SetString(SymbolSideBarSideExperience.CURRENT_REWARD_STRING + "SideBarMachine", "5000");
			});

			// The first spin showing NORMAL_2, symbolB's type, fills the bar.
			var result = SpinUntil(spinService, 4, r => r.resultSet.actualSymbolsArray.getResultSymbolsList().Any(s => s.symbolIdentifier == (int)OddsData.SYMBOLS.NORMAL_2));

			int collected = result.resultSet.actualSymbolsArray.getResultSymbolsList().Count(s => s.symbolIdentifier == (int)OddsData.SYMBOLS.NORMAL_2);
			// The pay is the stored 5000 plus 1 per symbol collected that spin; for example, 3
			// symbols give 5003.
			Assert.Equal(5000 + collected, result.sideExperincesWins);
			var win = (SymbolSideBarSideExperienceWin)new SymbolSideBarSideExperienceDirector().getExperienceWin(result);
			Assert.True(win.data.isComplete);
			Assert.Equal(5000 + collected, win.getWinAmount());
			Assert.NotEqual("symbolB", win.data.nextSymbolToCollect);
			// The bar is reset: goal 300 from the odds, count 0, and the stored target set to the
			// next symbol.
			Assert.Equal("300", PlayerPreferencesWriter.GetString(SymbolSideBarSideExperience.CURRENT_GOAL + "SideBarMachine"));
			Assert.Equal("0", PlayerPreferencesWriter.GetString(SymbolSideBarSideExperience.NUMBER_OF_CURRENTLY_COLLECTED_SYMBOLS_STRING + "SideBarMachine"));
			Assert.Equal(win.data.nextSymbolToCollect, PlayerPreferencesWriter.GetString(SymbolSideBarSideExperience.CURRENT_SYMBOL_TO_COLLECT + "SideBarMachine"));
		}

		[Fact]
		public void MatchAnysForcedLosePatternsLeaveNoLineWin()
		{
			using var server = new TestServer();
			// forceLoseOdds 1, with every other experience's odds at 0.
			var spinService = SpinServiceFor("MatchAnyMachine", server, Odds(Plain,
				"{\"experienceName\":\"MATCH_ANY_EXPERIENCE\",\"forceLoseOdds\":1,\"wildExperienceOdds\":0,\"shouldWildExperienceBeActive\":false,\"regularWildTransformationWeights\":[1,1,1,1,1,1],\"genieExperienceOdds\":0,\"genieExperienceSpinCooldown\":0}"), 23);

			for (int spin = 0; spin < 10; spin++)
			{
				var result = spinService.spin(1, 25);
				// Each of the ten spins must have no line win and an empty line-win list.
				Assert.Equal(0, result.lineWinAmount);
				Assert.Empty(result.lineWinsList);
			}
		}

		[Fact]
		public void MatchAnyPlacesItsWildsApartFromEachOther()
		{
			using var server = new TestServer();
			// wildExperienceOdds 1 puts all transformation weight on the last entry; the test
			// expects six regular wilds.
			var spinService = SpinServiceFor("MatchAnyMachine", server, Odds(Plain,
				"{\"experienceName\":\"MATCH_ANY_EXPERIENCE\",\"forceLoseOdds\":0,\"wildExperienceOdds\":1,\"shouldWildExperienceBeActive\":true,\"regularWildTransformationWeights\":[0,0,0,0,0,1],\"genieExperienceOdds\":0,\"genieExperienceSpinCooldown\":0}"), 29);

			var result = spinService.spin(1, 25);

			var wilds = new List<(int reel, int row)>();
			var symbols = result.resultSet.actualSymbols;
			for (int i = 0; i < symbols.Length; i++)
				for (int j = 0; j < symbols[i].Length; j++)
					if (symbols[i][j].sideExperiences.OfType<MatchAnySideExperienceSymbolData>().Any())
					{
						wilds.Add((i, j));
						Assert.Equal("WILD", symbols[i][j].itemIdentifier);
						Assert.Equal(MatchAnySideExperienceSymbolData.matchExperienceType.REGULAR_WILD, symbols[i][j].sideExperiences.OfType<MatchAnySideExperienceSymbolData>().Single().experienceType);
					}
			Assert.Equal(6, wilds.Count);
			// Two wilds are neighbours when their reel and row differences sum to 1. A wild paired
			// with itself sums to 0 and diagonal pairs sum to 2, so only side-by-side or stacked
			// wilds fail.
			Assert.DoesNotContain(wilds, a => wilds.Any(b => System.Math.Abs(a.reel - b.reel) + System.Math.Abs(a.row - b.row) == 1));
			// The director must also produce a win for the placed wilds.
			Assert.NotNull(new MatchAnySideExperienceDirector().getExperienceWin(result));
		}

		/// <summary>
		/// Total bets are 25, 50 and 75, and three times each is 75, 150 and 225. The expected
		/// values round down to tens and give 0 below 100, which makes 0, 150 and 220.
		/// </summary>
		[Theory]
		[InlineData(1, 0)]
		[InlineData(2, 150)]
		[InlineData(3, 220)]
		public void CoinRainPaysThreeTimesTheTotalBetInTensFromAHundredOn(int bet, long reward)
		{
			using var server = new TestServer();
			var spinService = SpinServiceFor("CoinRainMachine", server, Odds(Plain, "{\"experienceName\":\"COIN_RAIN\",\"spinModifier\":1,\"rewardModifier\":3}"), 31);

			var result = spinService.spin(bet, 25);

			Assert.Equal(reward, result.sideExperincesWins);
			var win = new CoinRainDirector().getExperienceWin(result);
			// A null director win counts as 0, which the first case expects.
			Assert.Equal(reward, win == null ? 0 : win.getWinAmount());
		}

		[Theory]
		[InlineData(100)]
		[InlineData(150)]
		[InlineData(2470)]
		public void CoinRainSplitsItsWinIntoCoinsThatAddUpToIt(int win)
		{
			using var server = new TestServer();
			Assert.True(server.StartApp());
			// Random is seeded with the amount, so each case splits its win the same way on every
			// run.
			Random.InitState(win);
			long gained = 0;
			bool ended = false;
			// as Machine creates and calls it
			var displayer = new CoinRainDisplayer("CoinRainMachine");
			// Every amount a coin adds is summed into gained; the completion callback sets ended.
			displayer.SetOnDisplayWinGain(amount => gained += amount);

			displayer.DisplaySideExperience(new CoinRainWin(win), amount => ended = true);
			RunUntil(() => ended, 30f);

			Assert.True(ended);
			// The coins must add up to exactly the win; for example, 2470 spread over coins
			// summing to 2470.
			Assert.Equal(win, gained);
		}

		/// <summary>
		/// With null the default odds apply, putting the wild reel at index 1, 2 or 3; [0,0,0,0,1]
		/// puts all the weight on index 4.
		/// </summary>
		[Theory]
		[InlineData(null, new[] { 1, 2, 3 })]
		[InlineData("[0,0,0,0,1]", new[] { 4 })]
		public void AllWaysWildTurnsOneWeightedReelWild(string reelOdds, int[] possibleReels)
		{
			using var server = new TestServer();
			var odds = reelOdds == null ? null : Odds(Plain, "{\"experienceName\":\"ALL_WAYS_WILD_EXPERIENCE\",\"reelOdds\":" + reelOdds + "}");
			var spinService = SpinServiceFor("AllWaysWildMachine", server, odds, 37);

			for (int spin = 0; spin < 20; spin++)
			{
				var result = spinService.spin(1, 25);
				// A reel counts only when every symbol has identifier Wild and type WILD, and
				// exactly one such reel must appear on each spin.
				var wildReels = Enumerable.Range(0, 5).Where(i => result.resultSet.actualSymbols[i].All(s => s.itemIdentifier == "Wild" && s.symbolIdentifier == (int)OddsData.SYMBOLS.WILD)).ToList();
				Assert.Contains(Assert.Single(wildReels), possibleReels);
			}
		}

		[Fact]
		public void DuringFreeSpinsStackedWildsTurnIntoTheFeatureSymbolsThenTheReelsGoBack()
		{
			using var server = new TestServer();
			var spinService = SpinServiceFor("FeatureReelsMachine", server, null, 41);
			// Ten free spins are added, and the first loop makes exactly ten spins.
			spinService.addFreeSpinsToSpinResult(10);

			int changedSpins = 0;
			for (int spin = 0; spin < 10; spin++)
			{
				var result = spinService.spin(1, 25);
				Assert.True(result.isFreeSpin);
				var symbols = result.resultSet.actualSymbols;
				// Reel 0 never carries side-experience data.
				Assert.DoesNotContain(symbols[0], s => s.sideExperiences.Count > 0);
				for (int reel = 1; reel < 5; reel++)
				{
					var changed = symbols[reel].Where(s => s.sideExperiences.OfType<ConstReelsChangedDuringFreeSpinsSymbolData>().Any()).ToList();
					// A reel with changed symbols keeps no WILD, so all of its wilds were
					// replaced.
					Assert.DoesNotContain(symbols[reel], s => s.itemIdentifier == "WILD" && changed.Count > 0);
					if (changed.Count == 0) continue;
					Assert.True(changed.Count > 1);
					// A reel's changed symbols share one variant: NORMAL_1 with type 0, or
					// NORMAL_2 with type 1.
					var variant = Assert.Single(changed.Select(s => s.itemIdentifier).Distinct());
					Assert.Contains(variant, new[] { "NORMAL_1", "NORMAL_2" });
					Assert.All(changed, s => Assert.Equal(variant == "NORMAL_1" ? 0 : 1, s.symbolIdentifier));
				}
				if (SymbolData<ConstReelsChangedDuringFreeSpinsSymbolData>(result).Count > 0) changedSpins++;
			}
			Assert.True(changedSpins > 0);

			// These ten spins come after the free spins: no change records appear, and no reel
			// holds more than one WILD.
			for (int spin = 0; spin < 10; spin++)
			{
				var result = spinService.spin(1, 25);
				Assert.Empty(SymbolData<ConstReelsChangedDuringFreeSpinsSymbolData>(result));
				Assert.All(result.resultSet.actualSymbols, reel => Assert.True(reel.Count(s => s.itemIdentifier == "WILD") <= 1));
			}
		}
	}
}
