/*
 * Opens the game's bonus screens and plays them to their end with simulated clicks, and calls the
 * bonus result generators directly to check the strips they build. Each play test starts the app
 * through a TestServer. It opens a bonus either through OpenBonus or by spinning a machine, and
 * seeds UnityEngine.Random so the draw repeats from run to run. It then advances frames with
 * EngineLoop, tapping until the bonus reports its amount. The end callback records the paid amount
 * in won and, through the shown delegate set after opening, copies the on-screen score into
 * shownAtEnd at that same moment, so each test can check the value the player saw. xUnit builds a
 * new class instance for each test case, so these fields start empty every time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelriRia;
using MelriRia.Bonuses;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Game.Tests
{
	/// <summary>The bonus result generators and the pick bonuses, each opened the way Machine.DisplayBonus opens
	/// a machine's "BonusScreen" (by the machine's tag) behind the launch check, played by clicks to its end.</summary>
	public class BonusFrameworkTests : EngineTest
	{
		/// <summary>
		/// Filled by the bonus end callback. A bonus that ends once adds one entry, so tests
		/// compare it with a one-element array of the score, and most play loops use won.Count &gt;
		/// 0 as their end signal.
		/// </summary>
		readonly List<int> won = new List<int>();
		/// <summary>
		/// Screen text captured inside the end callback; it stays null when a test never sets
		/// shown.
		/// </summary>
		string shownAtEnd;
		/// <summary>
		/// Set by each test after opening, because it needs the bonus instance; the callback calls
		/// it so the score is read at payment time rather than after later frames change the
		/// screen.
		/// </summary>
		Func<string> shown;

		/// <summary>Starts the app behind the launch check, then does what Machine.DisplayBonus does for a machine with this
		/// tag: loads its "BonusScreen", instantiates it, sets the flags, tag and denominator and starts it with the score.</summary>
		T OpenBonus<T>(TestServer server, string machineTag, int score, int seed, bool overMachine = false) where T : AbstractBonus
		{
			// Every later step needs a started app, so a failed start stops the test here.
			Assert.True(server.StartApp());
			// overMachine loads the Ghost machine stage first and lets two frames pass, so the
			// bonus opens above a running machine as the Bonanza selection tests need.
			if (overMachine)
			{
				AppEnvironment.instance.ReplaceStage("Ghost", StageOpenTriggerType.OpenedFromAnotherStage);
				EngineLoop.RunFrames(2);
			}
			// Seeding right before the prefab is built makes the bonus draw its results from the
			// same sequence each run, which is what lets each test fix outcomes such as a VIP
			// level or a wild.
			Random.InitState(seed);
			// The prefab is looked up under the machine's tag, so each tag yields its own
			// BonusScreen.
			GameObject bonusPrefab = ResourceManager.sharedManager.LoadPrefab("BonusScreen", machineTag);
			GameObject bonusInstance = Object.Instantiate(bonusPrefab);
			var bi = bonusInstance.GetComponent<AbstractBonus>();
			// Instructions are turned off so the first taps reach the game; the Ghost machine test
			// checks that a bonus opened by a spin has them on.
			bi.ShouldShowInstructions = false;
			bi.SetResourceRequestTag(machineTag);
			// The denominator of 25 matches the unit used by the generator tests; every score
			// passed in these tests is a multiple of 25.
			bi.SetBonusDenominator(25);
			bi.StartBonus(score, amount => { won.Add(amount); shownAtEnd = shown == null ? null : shown(); });
			// One frame lets the new object run its start-up before tests search its children.
			EngineLoop.RunFrame();
			// Assert.IsType requires the exact type T, not a subclass, and returns the component
			// typed as T.
			return Assert.IsType<T>(bi);
		}

		static T Find<T>(Component root, string path) where T : Component
		{
			// Transform.Find takes a slash-separated path of child names, such as
			// ScorePanel/Score.
			var t = root.transform.Find(path);
			// A missing path fails with its name here rather than as a null reference further on.
			Assert.True(t != null, path + " not found");
			return t.GetComponent<T>();
		}

		/// <summary>
		/// Turns shown amounts into numbers: "+1,250" loses its comma and plus and parses to 1250;
		/// int.Parse throws on anything else, including an empty string.
		/// </summary>
		static int Amount(string text) { return int.Parse(text.Replace(",", "").TrimStart('+')); }

		// ---------------------------------------------------------------- Pyramid

		/// <summary>Taps a lit brick of each layer in turn until the bonus is over; gives the amounts the bricks revealed.</summary>
		static List<int> PlayPyramid(PyramidBonus bonus, Func<bool> over)
		{
			var revealed = new List<int>();
			// Six taps is the most tried; a pyramid still running after that leaves the caller's
			// won or balance checks to decide.
			for (int pick = 0; pick < 6; pick++)
			{
				Brick brick = null;
				// Waits up to ten seconds for the end or for an enabled brick; the assignment
				// inside the predicate keeps the first lit brick found in hierarchy order.
				EngineLoop.RunUntil(() => over() || (brick = bonus.GetComponentsInChildren<Brick>().FirstOrDefault(b => b.isEnabled)) != null, 10f);
				// The wait also returns on the end or on timeout, so over is checked again before
				// brick is used.
				if (over()) break;
				// The Score text is fetched before the click so it can be read once the brick
				// reacts.
				var text = brick.transform.Find("Score").GetComponent<tk2dTextMesh>();
				brick.GetComponent<tk2dUIItem>().SimulateClick();
				// Only a brick whose Score text is visible after the click adds to the revealed
				// list, so bricks that show no amount add nothing.
				if (text.gameObject.activeSelf) revealed.Add(Amount(text.text));
				// Waits until some brick is enabled again, or the bonus is over, before the next
				// tap.
				EngineLoop.RunUntil(() => over() || bonus.GetComponentsInChildren<Brick>().Any(b => b.isEnabled), 10f);
			}
			return revealed;
		}

		[Fact]
		public void PyramidPaysTheBricksItRevealsLayerByLayer()
		{
			int seed = 7, score = 600;
			using var server = new TestServer();
			var bonus = OpenBonus<PyramidBonus>(server, "Pyramid", score, seed);
			shown = () => Find<tk2dTextMesh>(bonus, "ScorePanel/Score").text;

			// Opened directly, the bonus has no machine to close it, so its end is detected
			// through won.
			var revealed = PlayPyramid(bonus, () => won.Count > 0);

			Assert.Equal(new[] { score }, won);
			// The bricks shown must add up to the score: with seed 7 the revealed amounts sum to
			// 600.
			Assert.Equal(score, revealed.Sum());
			Assert.Equal(Tools.getNumericFormatString(score), shownAtEnd);
		}

		// ---------------------------------------------------------------- Fortune cookies

		/// <summary>Cracks open the cookies that can be tapped until the bonus is over; gives the amounts they showed and
		/// whether the VIP level came.</summary>
		static (List<int> revealed, bool vip) PlayCookies(FortuneCookies bonus, Func<bool> over)
		{
			var revealed = new List<int>();
			bool vip = false;
			// Twelve taps is the most tried per game.
			for (int pick = 0; pick < 12; pick++)
			{
				Cookie cookie = null;
				// A cookie counts as tappable while its button is enabled; the first such one is
				// taken.
				EngineLoop.RunUntil(() => over() || (cookie = bonus.GetComponentsInChildren<Cookie>().FirstOrDefault(c => c.cookieButton.enabled)) != null, 10f);
				if (over()) break;
				// vip is latched with |=, so the background being hidden at any single pick marks
				// the VIP level as reached even if it later returns.
				vip |= !bonus.background.activeSelf;
				cookie.cookieButton.SimulateClick();
				// A cookie whose text stays empty after the click adds nothing to the revealed
				// sum.
				if (cookie.cookieText.text != "") revealed.Add(Amount(cookie.cookieText.text));
			}
			return (revealed, vip);
		}

		/// <summary>
		/// Seed 3 with score 400 plays through without the VIP level; seed 2 with score 325 reaches
		/// it.
		/// </summary>
		[Theory]
		[InlineData(3, 400, false)]
		[InlineData(2, 325, true)]
		public void FortuneCookiesPayTheCookiesCrackedUntilTheEndCookieWithAVipLevelBetween(int seed, int score, bool vip)
		{
			using var server = new TestServer();
			var bonus = OpenBonus<FortuneCookies>(server, "FortuneCookies", score, seed);
			shown = () => Find<tk2dTextMesh>(bonus, "ScorePanel/Score").text;

			var played = PlayCookies(bonus, () => won.Count > 0);

			Assert.Equal(new[] { score }, won);
			Assert.Equal(vip, played.vip);
			Assert.Equal(score, played.revealed.Sum());
			Assert.Equal(Tools.getNumericFormatString(score), shownAtEnd);
		}

		// ---------------------------------------------------------------- Stop to match

		[Fact]
		public void StopToMatchPaysTheReelsStoppedOnTheTargetImageOverThreeRounds()
		{
			int seed = 9, score = 625;
			using var server = new TestServer();
			var bonus = OpenBonus<StopToMatchBonus>(server, "StopToMatch", score, seed);
			// The score board and stop button are the bonus's own fields, read once and reused
			// every round.
			var board = bonus._scoreBoard;
			var stop = bonus._stopButtonItem;
			// The start dialog's go button begins the first round.
			bonus._startDialog._goButtonItem.SimulateClick();
			int matched = 0;
			for (int round = 0; round < 3; round++)
			{
				// The stop button turning on marks a round ready to be stopped.
				Assert.True(EngineLoop.RunUntil(() => stop.enabled, 5f));
				// The board's score before stopping, compared after the round to tell whether it
				// rose.
				int before = board.Score;
				// Panel1 to Panel3 show the target image of rounds one to three; its sprite name
				// is what the stopped reels are compared with.
				var target = Find<tk2dSprite>(bonus, "ImagePanel/Panel" + (round + 1) + "/Image").CurrentSprite.name;
				// One click per reel, half a second apart, stops the reels one after another.
				foreach (var reel in bonus._reels)
				{
					EngineLoop.RunSeconds(0.5f);
					stop.SimulateClick();
				}
				// After the last reel the button must be off until the next round.
				Assert.False(stop.enabled);
				EngineLoop.RunSeconds(1f);
				// The last child of each reel's scrolling content is read as the image that reel
				// stopped on.
				var stopped = bonus._reels.Select(r => r._scrollableAreaContent.transform.GetChild(r._scrollableAreaContent.transform.childCount - 1).GetComponent<tk2dSprite>().CurrentSprite.name).ToList();
				matched += stopped.Count(n => n == target);
				// The board rises in a round exactly when at least one reel stopped on that
				// round's target.
				Assert.Equal(board.Score > before, stopped.Contains(target));
			}
			// After the third round the bonus pays through the end callback within ten seconds.
			Assert.True(EngineLoop.RunUntil(() => won.Count > 0, 10f));

			Assert.Equal(new[] { score }, won);
			Assert.Equal(score, board.Score);
			Assert.Equal(Tools.getNumericFormatString(score), board._scoreText.text);
			// Over three rounds the matches must total between 3 and 9.
			Assert.InRange(matched, 3, 9);
		}

		// ---------------------------------------------------------------- Item selection bonuses

		/// <summary>Taps the items one after another, as a player does, until the bonus hands its amount back; an item
		/// counts as picked once the bonus took the tap (its button goes off).</summary>
		List<ItemSelectionBonusItem> PickItems(Component bonus, Action<ItemSelectionBonusItem> revealed = null)
		{
			var picked = new List<ItemSelectionBonusItem>();
			// One hundred taps bound the loop, so it stops even if the bonus never ends.
			for (int tap = 0; tap < 100; tap++)
			{
				ItemSelectionBonusItem item = null;
				// Only direct children of Items that are active, have an enabled button and were
				// not picked count; the search runs afresh on each check, so items that appear
				// later are seen.
				EngineLoop.RunUntil(() => won.Count > 0 || (item = bonus.transform.Find("Items").GetComponentsInChildren<ItemSelectionBonusItem>()
					.FirstOrDefault(i => i.transform.parent.name == "Items" && i.isActiveAndEnabled && i.button.enabled && !picked.Contains(i))) != null, 10f);
				if (won.Count > 0) break;
				item.button.SimulateClick();
				EngineLoop.RunFrame();
				// A button still on a frame after the click means the bonus ignored the tap; the
				// loop waits 0.2 seconds and searches again, which can offer the same item.
				if (item.button.enabled) { EngineLoop.RunSeconds(0.2f); continue; }
				picked.Add(item);
				// Half a second lets the picked item show its prize before the callback reads its
				// sprite or text.
				EngineLoop.RunSeconds(0.5f);
				if (revealed != null) revealed(item);
			}
			return picked;
		}

		[Fact]
		public void FixedLengthItemSelectionRevealsPrizesThatAddUpToTheScore()
		{
			int seed = 5, score = 625;
			using var server = new TestServer();
			var bonus = OpenBonus<ItemSelectionBonus>(server, "ItemSelection", score, seed);
			shown = () => Find<tk2dTextMesh>(bonus, "ScorePanel/Score").text;
			var animator = bonus.GetComponent<FixedLengthItemSelectionAnimator>();

			var prizes = new List<int>();
			// The planned strip is read before play; the prizes seen must match its entries in
			// order.
			var strip = bonus.resultsAsList;

			// The prize is decoded from the sprite's position in the animator's spriteNames: 25
			// shifted left by the index, so index 0 is 25, 2 is 100 and 4 is 400.
			var picked = PickItems(bonus, i => prizes.Add(25 << animator.spriteNames.IndexOf(i.sprite.CurrentSprite.name)));

			Assert.Equal(new[] { score }, won);
			// A fixed-length game takes exactly three picks.
			Assert.Equal(3, picked.Count);
			Assert.Equal(strip.Select(r => (int)r.EntryValue), prizes);
			Assert.Equal(score, prizes.Sum());
			Assert.Equal(Tools.getNumericFormatString(score), shownAtEnd);
		}

		[Fact]
		public void PickADancerAddsEachDancersPrizeToTheScore()
		{
			int seed = 6, score = 450;
			using var server = new TestServer();
			var bonus = OpenBonus<ItemSelectionBonus>(server, "PickADancer", score, seed);
			shown = () => Find<tk2dTextMesh>(bonus, "ScorePanel/Score").text;
			var floating = new List<int>();

			// Each dancer carries one text mesh, inactive ones included; Single fails if there is
			// not exactly one, and its amount is the prize.
			var picked = PickItems(bonus, i => floating.Add(Amount(i.GetComponentsInChildren<tk2dTextMesh>(true).Single().text)));

			Assert.Equal(new[] { score }, won);
			Assert.Equal(3, picked.Count);
			Assert.Equal(score, floating.Sum());
			Assert.Equal(Tools.getNumericFormatString(score), shownAtEnd);
		}

		/// <summary>
		/// Each row gives the tag, seed, score, the bucket expected to fill and whether a wild
		/// entry appears.
		/// </summary>
		[Theory]
		[InlineData("BucketFilling", 2, 300, 1, false)]
		[InlineData("PickAHorse", 5, 575, 3, false)]
		[InlineData("Garviza", 6, 325, 1, true)]
		[InlineData("Garviza", 8, 500, 2, false)]
		public void BucketFillingFillsTheBucketOfTheScoreFirstAndPaysTheScore(string machineTag, int seed, int score, int winningBucket, bool wild)
		{
			using var server = new TestServer();
			var bonus = OpenBonus<ItemSelectionBonus>(server, machineTag, score, seed);
			// The buckets are found once; their order gives the indexes the strip entries use.
			var buckets = bonus.GetComponentsInChildren<ItemSelectionBucket>();
			int[] fills = null;
			shown = () =>
			{
				// Fill levels are counted in the end callback, when the final picks have shown.
				fills = buckets.Select(b => b.bucketItems.Count(i => i.activeSelf)).ToArray();
				return Find<tk2dTextMesh>(bonus, "ScorePanel/Score").text;
			};
			var strip = bonus.resultsAsList;
			// A tap before the instructions' start button must be ignored: after a second the
			// first item's button is still on.
			var first = bonus.transform.Find("Items").GetComponentsInChildren<ItemSelectionBonusItem>()[0];
			first.button.SimulateClick();
			EngineLoop.RunSeconds(1f);
			Assert.True(first.button.enabled);

			// The start button dismisses the instructions so picks are accepted.
			Find<tk2dUIItem>(bonus, "Instructions/StartButton").SimulateClick();
			var picked = PickItems(bonus);

			Assert.Equal(new[] { score }, won);
			// Every strip entry costs one pick.
			Assert.Equal(strip.Count, picked.Count);
			// The last entry of the strip is the index of the bucket that fills.
			Assert.Equal(winningBucket, (int)strip.Last().EntryValue);
			// An entry equal to the bucket count, one past the last index, marks the wild.
			Assert.Equal(wild, strip.Any(e => e.EntryValue == buckets.Length));
			// The winning bucket ends full at three items, while each other bucket holds at most
			// two.
			Assert.Equal(3, fills[winningBucket]);
			Assert.All(fills.Where((f, i) => i != winningBucket), f => Assert.InRange(f, 0, 2));
			Assert.Equal(Tools.getNumericFormatString(score), shownAtEnd);
		}

		// ---------------------------------------------------------------- Multi-selection

		[Fact]
		public void MultiSelectionPaysTheItemScoresUntilTheEndItemThroughShufflesAndDoubling()
		{
			int seed = 19, score = 350;
			using var server = new TestServer();
			var bonus = OpenBonus<MultiSelectionItemBonus>(server, "MultiSelection", score, seed);
			var items = bonus.GetComponentsInChildren<CommonMultiSelectionBonusItem>();
			string[] statics = null;
			shown = () =>
			{
				statics = items.Select(i => i.s_staticSprite.CurrentSprite.name).ToArray();
				return Find<tk2dTextMesh>(bonus, "ScorePanel/Score").text;
			};
			var wins = new List<int>();
			int shuffles = 0, doubled = 0;
			// The loop ends when the bonus pays or after sixty taps.
			for (int tap = 0; tap < 60 && won.Count == 0; tap++)
			{
				// The first unselected item is tapped; the test needs one to exist on every pass.
				var item = items.FirstOrDefault(i => !i.isSelected());
				Assert.NotNull(item);
				item.btn_activate.SimulateClick();
				EngineLoop.RunSeconds(0.5f);
				// A tap that did not select the item is tried again on the next pass.
				if (!item.isSelected()) continue;
				var pressed = item.s_pressedSprite.CurrentSprite.name;
				// The suffix of the pressed sprite tells the outcome: normal_selected carries a
				// score text, shuffle_selected means a shuffle.
				if (pressed.EndsWith("normal_selected"))
				{
					var text = item.scoreTextObject.GetComponent<tk2dTextMesh>().text;
					if (text.EndsWith("x2")) doubled++;
					// A text ending in x2 counts the number before it doubled, so "75x2" adds 150;
					// any other text is read after "Win: ", so "Win: 50" adds 50.
					wins.Add(text.EndsWith("x2") ? 2 * int.Parse(text.Substring(0, text.Length - 2)) : int.Parse(text.Substring("Win: ".Length)));
				}
				if (pressed.EndsWith("shuffle_selected")) shuffles++;
				// after a shuffle every item is offered again
				EngineLoop.RunUntil(() => won.Count > 0 || !pressed.EndsWith("shuffle_selected") || items.All(i => !i.isSelected()), 5f);
			}

			Assert.Equal(new[] { score }, won);
			Assert.Equal(score, wins.Sum());
			// Seed 19 is chosen so the game includes at least one shuffle and one doubled win.
			Assert.True(shuffles > 0);
			Assert.True(doubled > 0);
			// When the bonus pays, every item's static sprite must be gold_static.
			Assert.All(statics, name => Assert.Equal("gold_static", name));
			Assert.Equal(Tools.getNumericFormatString(score), shownAtEnd);
		}

		// ---------------------------------------------------------------- Rock paper scissors

		[Fact]
		public void RockPaperScissorsPaysThePlayersVictoriesUntilThreeWinsOfEitherSide()
		{
			int seed = 3, score = 400;
			using var server = new TestServer();
			var bonus = OpenBonus<RockPaperScissors>(server, "RockPaperScissors", score, seed);
			int playerLights = 0, enemyLights = 0;
			shown = () =>
			{
				playerLights = bonus.scoreBoard.playerWinLights.Count(l => l.activeSelf);
				enemyLights = bonus.scoreBoard.enemyWinLights.Count(l => l.activeSelf);
				return bonus.scoreText.text;
			};
			var buttons = bonus.GetComponentsInChildren<WeaponSelectButton>();
			var animator = bonus.GetComponent<Animator>();
			int rounds = 0, playerClashes = 0, enemyClashes = 0;
			for (; rounds < 20; rounds++)
			{
				// rounds % 3 cycles through the first three weapon buttons, one per round.
				var button = buttons[rounds % 3];
				EngineLoop.RunUntil(() => won.Count > 0 || button.button.enabled, 10f);
				if (won.Count > 0) break;
				button.button.SimulateClick();
				// The chosen button must turn off as soon as it is clicked.
				Assert.False(button.button.enabled);
				// Waits for the player's clash sprite, then one more frame so the animator is in
				// the clash state read below.
				EngineLoop.RunUntil(() => won.Count > 0 || bonus.playerClashSprite.activeSelf, 5f);
				EngineLoop.RunFrame();
				// The animator's clash state records which side won the round.
				if (animator.GetCurrentAnimatorStateInfo(0).IsName("ClashPlayerWin")) playerClashes++;
				if (animator.GetCurrentAnimatorStateInfo(0).IsName("ClashEnemyWin")) enemyClashes++;
			}

			Assert.Equal(new[] { score }, won);
			// The game ends when either side has three win lights.
			Assert.True(playerLights == 3 || enemyLights == 3);
			// each side's victory plays its own clash
			Assert.Equal((playerLights, enemyLights), (playerClashes, enemyClashes));
			// Reaching three wins needs at least three rounds, and the loop stops before twenty.
			Assert.InRange(rounds, 3, 19);
			Assert.Equal(Tools.getNumericFormatString(score), shownAtEnd);
		}

		// ---------------------------------------------------------------- Roulette

		[Fact]
		public void RouletteShowsAScoreTimesTheMultiplierSpikeTheBallEntersAndPaysThePresetWin()
		{
			int seed = 1, score = 300;
			using var server = new TestServer();
			var bonus = OpenBonus<RoulletteBonus>(server, "Roulette", score, seed);
			shown = () => Find<tk2dTextMesh>(bonus, "ScorePanel/Score").text;
			// The spin button is pressed through mouse input at its screen point: the button goes
			// down for one frame and is then released.
			var spinButton = bonus.RoullletteSpinButton.transform.position;
			Input.SetMousePosition(Camera.main.WorldToScreenPoint(spinButton));
			Input.PressMouseButton(0);
			EngineLoop.RunFrame();
			Input.ReleaseMouseButton(0);
			EngineLoop.RunSeconds(1f);
			// A second after the press the ball must be out.
			Assert.True(bonus.BallController.activeSelf);

			// Eleven more seconds let the wheel stop; the score panel then shows the wheel's
			// score.
			EngineLoop.RunSeconds(11f);
			int wheelScore = Amount(shown());
			Assert.Contains(wheelScore, new[] { 10, 25, 50, 75, 100, 125, 150, 175 });
			// The score must be a whole multiple of the wheel score: for 300, a wheel score of 75
			// gives multiplier 4, 100 gives 3 and 150 gives 2.
			Assert.Equal(0, score % wheelScore);
			int multiplier = score / wheelScore;
			Assert.InRange(multiplier, 1, 4);
			// once the wheel stops, the ball drops through the preset multiplier's opened spikes and strikes a spike
			Assert.True(EngineLoop.RunUntil(() => shown() == Tools.getNumericFormatString(score), 7f));
			// Only emitting particle systems under parents named SpikeX count.
			var lit = bonus.GetComponentsInChildren<ParticleSystem>().Where(p => p.enableEmission && p.transform.parent.name.StartsWith("SpikeX")).Select(p => p.transform.parent.name);
			// The names are sorted, so Lower comes before Upper for the multiplier's pair of
			// spikes.
			Assert.Equal(new[] { "SpikeX" + multiplier + "Lower", "SpikeX" + multiplier + "Upper" }, lit.OrderBy(n => n));

			Assert.True(EngineLoop.RunUntil(() => won.Count > 0, 10f));
			Assert.Equal(new[] { score }, won);
			Assert.Equal(Tools.getNumericFormatString(score), shownAtEnd);
		}

		// ---------------------------------------------------------------- The machine's bonus

		[Fact]
		public void ABonusWinOnTheGhostMachineOpensItsBonusAndTheBonusEndPaysTheMachine()
		{
			using var server = new TestServer();
			// Level and balance are stored before the app starts so the machine opens with them.
			PlayerPrefs.SetInt(GameData.LEVEL_ENTRY_TAG, 10);
			PlayerPrefs.SetString(GameData.BALANCE_ENTRY_TAG, "100000");
			Assert.True(server.StartApp());
			AppEnvironment.instance.ReplaceStage("Ghost", StageOpenTriggerType.OpenedFromAnotherStage);
			EngineLoop.RunFrames(2);
			var machine = Object.FindObjectOfType<Machine>();
			var gui = machine.machineGUI;
			// Seeding right before the spin fixes its result to one that opens the pyramid bonus.
			Random.InitState(140);
			gui.spinButton.UIButton.SimulateClick();
			PyramidBonus bonus = null;
			Assert.True(EngineLoop.RunUntil(() => (bonus = Object.FindObjectOfType<PyramidBonus>()) != null, 15f));
			// A bonus opened by a spin shows its instructions, unlike those opened by OpenBonus.
			Assert.True(bonus.ShouldShowInstructions);
			// The balance before payment, to check the bonus win is added exactly once.
			long before = PlayerPreferencesWriter.GetLong(GameData.BALANCE_ENTRY_TAG);

			// Unity's == reports a destroyed object as null, so play stops once the bonus screen
			// has been removed.
			var revealed = PlayPyramid(bonus, () => bonus == null);
			WinBonusScreen winScreen = null;
			Assert.True(EngineLoop.RunUntil(() => (winScreen = Object.FindObjectOfType<WinBonusScreen>()) != null, 10f));
			EngineLoop.RunSeconds(1f);
			long bonusWin = winScreen.BonusWin;
			// Closing the win screen hands the win back to the machine.
			winScreen.m_CloseButton.SimulateClick();
			EngineLoop.RunSeconds(1f);

			// seed 140 draws a bonus of score 400 (multiplier 1, bet 1 a line)
			Assert.Equal(400, revealed.Sum());
			Assert.Equal(400, bonusWin);
			// The stored balance rises by exactly the bonus win.
			Assert.Equal(before + bonusWin, PlayerPreferencesWriter.GetLong(GameData.BALANCE_ENTRY_TAG));
			// The machine's win label shows the same amount.
			Assert.Equal(bonusWin, Amount(gui.winLabel.text));
		}

		/// <summary>Each bonus has a machine under its own tag, whose spin with bonus symbols (the odds server's reels are
		/// nearly all bonus symbols) opens that tag's bonus.</summary>
		[Theory]
		[InlineData("ItemSelection")] [InlineData("BucketFilling")] [InlineData("Garviza")] [InlineData("PickADancer")] [InlineData("PickAHorse")]
		[InlineData("MultiSelection")] [InlineData("FortuneCookies")] [InlineData("StopToMatch")] [InlineData("Roulette")] [InlineData("RockPaperScissors")]
		[InlineData("Bonanza")] [InlineData("CatCapture")] [InlineData("CauldronFilling")] [InlineData("MonsterTruck")] [InlineData("Pinata")]
		[InlineData("VaultCoins")] [InlineData("MoneyJar")] [InlineData("LuckyRainbows")] [InlineData("MegaBall")] [InlineData("SpaceGems")]
		public void ASpinWithBonusSymbolsOnABonusMachineOpensTheBonusOfItsTag(string machineTag)
		{
			using var server = new TestServer();
			// The same reel string is served for six reels as the regular-spin odds.
			string reel = "[1,1,1,1,1,1,1,1,0,100,0,0]";
			server.On("https://odds.example/get_odds.php", "{\"odds\":{\"odds\":[{\"type\":\"RegularSpinsOdds\",\"max_spins_duration\":0,\"data\":["
				+ string.Join(",", Enumerable.Repeat(reel, 6)) + "]}]},\"sack_odds\":[{},{},{},{},{},{}],\"side_experience\":[]}");
			Assert.True(server.StartApp());
			AppEnvironment.instance.ReplaceStage(machineTag, StageOpenTriggerType.OpenedFromAnotherStage);
			// A second of running lets the stage load before the machine is looked up.
			TestServer.Run(1f);
			var machine = Object.FindObjectOfType<Machine>();
			UnityEngine.Random.InitState(1);
			machine.machineGUI.spinButton.UIButton.SimulateClick();
			AbstractBonus bonus = null;
			// The spin must open a bonus within fifteen seconds.
			Assert.True(EngineLoop.RunUntil(() => (bonus = Object.FindObjectOfType<AbstractBonus>()) != null, 15f));

			// The stage must still be the tag's machine.
			Assert.Equal(machineTag, machine.getStageName());
			// The expected type comes from the tag's own BonusScreen prefab, so each tag is
			// checked against the class on its prefab.
			Assert.IsType(Resources.Load<GameObject>(machineTag + "/BonusScreen").GetComponent<AbstractBonus>().GetType(), bonus);
		}

		/// <summary>CoinRain has no bonus of its own: a bonus in its free spins (the odds server's free-spin reels are nearly
		/// all bonus symbols) opens the default one, the root "BonusScreen", which pays, and the free spins go on.</summary>
		[Fact]
		public void ABonusInTheFreeSpinsOfCoinRainOpensTheDefaultBonusWhichPaysAndTheFreeSpinsGoOn()
		{
			using var server = new TestServer();
			// Repeats one reel string for six reels.
			Func<string, string> reels = reel => string.Join(",", Enumerable.Repeat(reel, 6));
			// Regular spins get one set of reels and free spins another; only the free-spin reels
			// are the ones the summary says bring bonuses.
			server.On("https://odds.example/get_odds.php", "{\"odds\":{\"odds\":[{\"type\":\"RegularSpinsOdds\",\"max_spins_duration\":0,\"data\":[" + reels("[10,10,10,10,10,10,10,10,40,0,0,0]")
				+ "]},{\"type\":\"FreeSpinsOdds\",\"max_spins_duration\":0,\"data\":[" + reels("[1,1,1,1,1,1,1,1,0,100,0,0]") + "]}]},\"sack_odds\":[{},{},{},{},{},{}],\"side_experience\":[]}");
			Assert.True(server.StartApp());
			AppEnvironment.instance.ReplaceStage("CoinRainMachine", StageOpenTriggerType.OpenedFromAnotherStage);
			TestServer.Run(1f);
			var gui = Object.FindObjectOfType<Machine>().machineGUI;
			Random.InitState(1);
			gui.spinButton.UIButton.SimulateClick();

			// The bonus is played twice, each time inside the free spins.
			for (int round = 0; round < 2; round++)
			{
				PyramidBonus bonus = null;
				// On every check any scatter or big-win screen is closed, until a pyramid bonus
				// exists or thirty seconds pass.
				Assert.True(EngineLoop.RunUntil(() =>
				{
					foreach (var screen in Object.FindObjectsOfType<WinScatterScreen>()) screen.m_CloseButton.SimulateClick();
					foreach (var screen in Object.FindObjectsOfType<WinBigScreen>()) screen.m_CloseButton.SimulateClick();
					return (bonus = Object.FindObjectOfType<PyramidBonus>()) != null;
				}, 30f));
				// The machine's win label before this bonus, to compare once it pays.
				long winBefore = Amount(gui.winLabel.text);
				int revealed = PlayPyramid(bonus, () => bonus == null).Sum();
				WinBonusScreen winScreen = null;
				Assert.True(EngineLoop.RunUntil(() => (winScreen = Object.FindObjectOfType<WinBonusScreen>()) != null, 10f));
				EngineLoop.RunSeconds(1f);
				// The bonus win is read from the win screen's text.
				long bonusWin = Amount(winScreen.TextBonusWinObject.GetComponent<tk2dTextMesh>().text);
				winScreen.m_CloseButton.SimulateClick();
				EngineLoop.RunSeconds(1f);
				// The win must be a whole multiple of the revealed sum: 400 revealed and 800 won
				// passes, while nothing revealed fails.
				Assert.True(revealed > 0 && bonusWin % revealed == 0, revealed + " revealed, " + bonusWin + " won");
				// The win label must grow by at least the bonus win; larger values are accepted.
				Assert.True(Amount(gui.winLabel.text) >= winBefore + bonusWin, winBefore + " + " + bonusWin + " -> " + gui.winLabel.text);
			}
			// Any exception logged during the run fails the test unless its stack trace mentions
			// AdManager.
			Assert.DoesNotContain(EngineLoop.Exceptions, e => !e.StackTrace.Contains("AdManager"));
		}

		// ---------------------------------------------------------------- Bonus selection

		/// <summary>The test server hands out each bonus bundle the way the game server does: asset_bundle_url gives its
		/// address, and the address answers with the bundle.</summary>
		static void ServeBundles(TestServer server)
		{
			// The address request answers with the pyramid bundle when the posted form mentions
			// PyramidBonus and with the fortune cookie bundle otherwise; the address is built on
			// ServerRequest.HOST_MELRIRIA so the bundle request reaches the routes below.
			server.On("asset_bundle_url", form => "{\"data\":\"" + ServerRequest.HOST_MELRIRIA + "bundles/" + (form.Contains("PyramidBonus") ? "PyramidBonus" : "FortuneCookiesBonus") + ".unity3d\"}");
			// Both bundle routes answer with the same body.
			server.On("bundles/PyramidBonus.unity3d", "bundle").On("bundles/FortuneCookiesBonus.unity3d", "bundle");
		}

		/// <summary>Runs frames, letting the network answer, until the bonus that the selection opened is there.</summary>
		static AbstractBonus WaitForChosenBonus()
		{
			AbstractBonus chosen = null;
			// Up to 300 rounds, each waiting 0.2 seconds for responses and running a frame.
			for (int i = 0; i < 300 && chosen == null; i++)
			{
				WebRequests.WaitForResponses(0.2f);
				EngineLoop.RunFrame();
				// The selection screen is itself an AbstractBonus, so it is skipped.
				chosen = Object.FindObjectsOfType<AbstractBonus>().FirstOrDefault(b => !(b is BonanzaBonusSelectionScreen));
			}
			Assert.NotNull(chosen);
			return chosen;
		}

		int PlayChosen(AbstractBonus chosen)
		{
			// Anything that is not a pyramid is cast to FortuneCookies, matching the two bundles
			// ServeBundles serves; any other type throws InvalidCastException.
			if (chosen is PyramidBonus pyramid) return PlayPyramid(pyramid, () => won.Count > 0).Sum();
			return PlayCookies((FortuneCookies)chosen, () => won.Count > 0).revealed.Sum();
		}

		[Fact]
		public void BonusSelectionStopsOnABonusDownloadsItsBundlePlaysItAndUnloadsIt()
		{
			// Seed 4 makes the selection stop on the fortune cookie bonus.
			int seed = 4, score = 200; string bundle = "FortuneCookiesBonus";
			using var server = new TestServer();
			ServeBundles(server);
			var selection = OpenBonus<BonanzaBonusSelectionScreen>(server, "Bonanza", score, seed, overMachine: true);
			var box = selection.regularBonusBox;
			var icons = new HashSet<string>();
			box.boxButton.SimulateClick();
			// Twenty samples 0.1 seconds apart collect the icons shown while the box cycles; both
			// bundles' icons must appear.
			for (int i = 0; i < 20; i++) { EngineLoop.RunSeconds(0.1f); icons.Add(box.gameIconSprite.CurrentSprite.name); }
			Assert.Equal(new[] { "bonus_icon_FortuneCookiesBonus", "bonus_icon_PyramidBonus" }, icons.OrderBy(n => n));
			// The box button turns off while the selection runs.
			Assert.False(box.boxButton.enabled);

			box.stopButton.SimulateClick();
			var chosen = WaitForChosenBonus();
			Assert.Equal(bundle, chosen is PyramidBonus ? "PyramidBonus" : "FortuneCookiesBonus");
			Assert.Equal("bonus_icon_" + bundle, box.gameIconSprite.CurrentSprite.name);
			// The chosen bundle stays loaded while its bonus plays.
			Assert.True(AssetBundleManager.instance.loadedAssetBundles.ContainsKey(bundle));
			EngineLoop.RunSeconds(0.5f);
			// Half a second later the selection screen has been destroyed, which Unity's ==
			// reports as null.
			Assert.True(selection == null);

			Assert.Equal(score, PlayChosen(chosen));

			Assert.Equal(new[] { score }, won);
			// Once the bonus pays, its bundle is unloaded.
			Assert.False(AssetBundleManager.instance.loadedAssetBundles.ContainsKey(bundle));
		}

		[Fact]
		public void WhenTheBonusBundleCannotBeDownloadedTheSelectionOffersToTryAgain()
		{
			using var server = new TestServer();
			// No bundle routes are registered yet, so the download the stop triggers gets no
			// bundle.
			var selection = OpenBonus<BonanzaBonusSelectionScreen>(server, "Bonanza", 300, 5, overMachine: true);
			selection.regularBonusBox.boxButton.SimulateClick();
			EngineLoop.RunSeconds(0.5f);
			selection.regularBonusBox.stopButton.SimulateClick();
			Dialog dialog = null;
			// Polls up to a hundred times for the error dialog.
			for (int i = 0; i < 100 && dialog == null; i++) { WebRequests.WaitForResponses(0.2f); EngineLoop.RunFrame(); dialog = Object.FindObjectOfType<Dialog>(); }

			Assert.NotNull(dialog);
			// The message is the two localisation keys joined, as the dialog displays them here.
			Assert.Equal(Tools.LocalizedTextKeysStrings.BUG_REPORT_GENERAL_SERVER_ERROR + Tools.LocalizedTextKeysStrings.BONUS_FILE_INTERNET_ERROR, dialog.messageTextObject.GetComponent<tk2dTextMesh>().text);
			Assert.Equal(Tools.LocalizedTextKeysStrings.TRY_AGAIN, dialog.button1TextObject.GetComponent<tk2dTextMesh>().text);
			// No other bonus opened: the selection screen is the only one.
			Assert.Single(Object.FindObjectsOfType<AbstractBonus>());

			// Routes are added before the retry so the second download succeeds.
			ServeBundles(server);
			EngineLoop.RunFrame();
			// Try again repeats the download, and the chosen bonus then pays the same 300.
			dialog.button1.SimulateClick();
			Assert.Equal(300, PlayChosen(WaitForChosenBonus()));
			Assert.Equal(new[] { 300 }, won);
		}

		// ---------------------------------------------------------------- Cloud row, Card pick (their controllers are not in src: the test plays it)

		[Fact]
		public void ACloudRowTakesOneCloudAndShowsItsWinOnIt()
		{
			using var server = new TestServer();
			Assert.True(server.StartApp());
			var row = Object.Instantiate(Resources.Load<GameObject>("Clouds/CloudRow")).GetComponent<CloudRow>();
			var selected = new List<CloudRow>();
			// The handler records the row and shows 250 on the chosen cloud.
			row.onCloudSelect += r => { selected.Add(r); r.Display(250); };
			EngineLoop.RunFrame();
			var clouds = row.getAllClouds();
			// The row holds three clouds, none showing a score yet.
			Assert.Equal(3, clouds.Length);
			Assert.All(clouds, c => Assert.False(c.scoreText.gameObject.activeSelf));

			clouds[1].cloudItem.SimulateClick();
			// A second cloud tapped in the same round is ignored.
			clouds[2].cloudItem.SimulateClick();

			Assert.Equal(new[] { row }, selected);
			Assert.Same(clouds[1], row.GetSelectedCloud());
			// The chosen cloud shows the clouds sprite while the others keep cloud.
			Assert.Equal("clouds", clouds[1].cloudSprite.CurrentSprite.name);
			Assert.Equal("cloud", clouds[2].cloudSprite.CurrentSprite.name);
			// The win shows with a leading plus sign.
			Assert.Equal("+250", clouds[1].scoreText.text);
			Assert.True(clouds[1].scoreText.gameObject.activeSelf);
			EngineLoop.RunSeconds(2.5f);
			// The score text hides again within 2.5 seconds.
			Assert.False(clouds[1].scoreText.gameObject.activeSelf);

			// Enable plus ShowSelected(false) readies the row for another round, so the next tap
			// is taken.
			row.Enable();
			row.ShowSelected(false);
			clouds[0].cloudItem.SimulateClick();
			Assert.Equal(2, selected.Count);
			Assert.Same(clouds[0], row.GetSelectedCloud());
		}

		/// <summary>
		/// Each card prefab is tried with an END treasure showing its win and an AGAIN treasure
		/// showing no text.
		/// </summary>
		[Theory]
		[InlineData("BonusPick/Card", TreasureType.END, 150, "150")]
		[InlineData("BonusPick/Card", TreasureType.AGAIN, 0, "")]
		[InlineData("BonusPick/EgyptCard", TreasureType.END, 75, "75")]
		[InlineData("BonusPick/EgyptCard", TreasureType.AGAIN, 0, "")]
		public void ACardTouchedRevealsItsTreasureOnceAndResetsForTheNextRound(string prefab, TreasureType type, int win, string text)
		{
			using var server = new TestServer();
			Assert.True(server.StartApp());
			var card = Object.Instantiate(Resources.Load<GameObject>(prefab)).GetComponent<AbstractCard>();
			var touched = new List<object>();
			// Each touch records the card that raised it.
			card.onCardTouch += (sender, args) => touched.Add(sender);
			// A second lets the card settle before its starting position is stored.
			EngineLoop.RunSeconds(1f);
			var start = card.transform.position;
			var button = card.GetComponentInChildren<tk2dUIItem>();
			var treasure = Resources.Load<Sprite>("BonusPick/slot_seven");
			int ended = 0;

			button.SimulateClick();
			Assert.Equal(new object[] { card }, touched);
			// Displaying the treasure turns the card's button off.
			card.Display(new TreasureData { winAmount = win, type = type }, treasure, () => ended++);
			Assert.False(button.enabled);
			// A second Display on a card already showing is ignored: ended ends at 1, not 11, and
			// 999 is never shown.
			card.Display(new TreasureData { winAmount = 999 }, treasure, () => ended += 10);
			Assert.True(EngineLoop.RunUntil(() => ended > 0, 6f));

			Assert.Equal(1, ended);
			Assert.True(card.wasRevealed);
			Assert.Equal(text, card.GetComponentsInChildren<tk2dTextMesh>(true).Single().text);
			Assert.Contains(card.GetComponentsInChildren<SpriteRenderer>(true), r => r.sprite == treasure);
			// The prefabs name their again effect either Electric or Again; only AGAIN treasures
			// turn it on.
			var againEffect = card.GetComponentsInChildren<ParticleSystem>(true).Single(p => p.name == "Electric" || p.name == "Again");
			Assert.Equal(type == TreasureType.AGAIN, againEffect.gameObject.activeSelf);
			// Enable does not turn the button back on for a card that has been revealed.
			card.Enable();
			Assert.False(button.enabled);

			// displayReset plays the reset and calls back once it ends.
			card.displayReset(() => ended++);
			Assert.True(EngineLoop.RunUntil(() => ended > 1, 6f));
			// Reset turns the button on, clears wasRevealed and returns the card to its starting
			// position.
			card.Reset();
			Assert.True(button.enabled);
			Assert.False(card.wasRevealed);
			Assert.Equal(start, card.transform.position);
		}

		// ---------------------------------------------------------------- Result generators

		static int Sum(IEnumerable<BonusResultEntry> strip) { return strip.Where(e => e.EntryType == BonusEntryType.DecimalValue).Sum(e => (int)e.EntryValue); }

		[Fact]
		public void TheFactoryGivesEachGeneratorThatSplitsAWinIntoPicks()
		{
			var types = new Dictionary<BonusResultsGeneratorFactory.BonusResultsGeneratorType, Type>
			{
				{ BonusResultsGeneratorFactory.BonusResultsGeneratorType.FixedLength, typeof(FixedLengthBonusResultGenerator) },
				{ BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLength, typeof(LimitedLengthBonusResultsGenerator) },
				{ BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLengthWithLevels, typeof(LimitedLengthWithLevelsBonusResultsGenerator) },
				{ BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLengthWithCompletionReward, typeof(LimitedLengthBonusResultsGeneratorWithCompletionReward) },
				{ BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLengthWithBucketFilling, typeof(LimitedLengthBucketFillingBonusResultsGenerator) },
				{ BonusResultsGeneratorFactory.BonusResultsGeneratorType.UnlimitedLengthWithInventory, typeof(UnlimitedLengthWithInventoryBonusResultsGenerator) },
			};
			foreach (var pair in types)
			{
				// Each enum value must give exactly its generator class.
				var generator = BonusResultsGeneratorFactory.GetResultsGenerator(pair.Key);
				Assert.IsType(pair.Value, generator);
			}
		}

		[Theory]
		[InlineData(1, 250, 3)]
		[InlineData(4, 75, 3)]
		public void TheFixedLengthGeneratorSplitsTheWinIntoExactlyTheStripOfDoublingPrizes(int seed, int win, int stripLength)
		{
			// Seeding fixes the draw; 75 over three picks can only be 25, 25, 25, while 250 can be
			// split in several ways such as 50, 100, 100.
			Random.InitState(seed);
			var strip = new FixedLengthBonusResultGenerator().GenerateBonusResults(win, stripLength, 25, 5);

			Assert.Equal(stripLength, strip.Count);
			Assert.Equal(win, Sum(strip));
			// Every prize comes from the doubling set 25 to 400.
			Assert.All(strip, e => Assert.Contains((int)e.EntryValue, new[] { 25, 50, 100, 200, 400 }));
		}

		[Theory]
		[InlineData(true, false, 450, 9, 0, 9, 9)]
		[InlineData(true, false, 75, 9, 0, 3, 3)]
		[InlineData(false, true, 275, 9, 3, 3, 9)]
		[InlineData(false, true, 100, 9, 6, 4, 4)]
		[InlineData(false, false, 625, 4, 0, 1, 4)]
		public void TheLimitedLengthGeneratorSplitsTheWinIntoAStripWithinItsLengths(bool fixedLength, bool minLength, int win, int maxStrip, int minStrip, int shortest, int longest)
		{
			// These calls are not seeded, so each row runs forty times to cover several draws.
			for (int run = 0; run < 40; run++)
			{
				// 75 is only three units of 25, so even a fixed request for 9 yields 3 entries;
				// 100 with a minimum of 6 is held to 4.
				var strip = new LimitedLengthBonusResultsGenerator { isFixedLengthStripRequest = fixedLength, isMinLengthStripRequest = minLength, MinimumLengthStrip = minStrip }
					.GenerateBonusResults(win, maxStrip, 25);

				Assert.InRange(strip.Count, shortest, longest);
				Assert.Equal(win, Sum(strip));
				Assert.All(strip, e => Assert.True(e.EntryValue >= 25 && e.EntryValue % 25 == 0));
			}
		}

		[Theory]
		[InlineData(100, 4, false)]
		[InlineData(350, 4, false)]
		[InlineData(600, 4, true)]
		public void TheCompletionRewardGeneratorGivesAShortStripOrTheFullOneWithTheRewardLast(int win, int maxStrip, bool fullStripEveryOtherTime)
		{
			var lengths = new HashSet<int>();
			for (int run = 0; run < 200; run++)
			{
				// The reward generator is not seeded, so two hundred runs gather the lengths it
				// can give.
				var strip = new LimitedLengthBonusResultsGeneratorWithCompletionReward().GenerateBonusResults(win, maxStrip, 25);
				lengths.Add(strip.Count);

				Assert.Equal(win, Sum(strip));
				// Entries must come in ascending order.
				Assert.Equal(strip.Select(e => e.EntryValue).OrderBy(v => v), strip.Select(e => e.EntryValue));
				Assert.NotEqual(maxStrip, strip.Count);
				// A strip never has exactly maxStrip entries: for 100 at most min(5, 4) = 4 is
				// allowed, so 1 to 3 remain, while 600 may reach 5.
				Assert.InRange(strip.Count, 1, Math.Min(maxStrip + 1, win / 25));
			}
			Assert.True(lengths.Count > 1);
			// For 600 the full length maxStrip + 1 must appear at least once.
			if (fullStripEveryOtherTime) Assert.Contains(maxStrip + 1, lengths);
		}

		[Theory]
		[InlineData(1, 75, new[] { 1, 1, 1 }, false, 0)]
		[InlineData(4, 400, new[] { 2, 2, 1, 1 }, false, 1)]
		[InlineData(5, 575, new[] { 2, 2, 1, 1 }, false, 3)]
		[InlineData(6, 325, new[] { 1, 1, 1 }, true, 1)]
		public void TheBucketFillingGeneratorFillsTheBucketOfTheWinsRangeLastAndNoOtherBucket(int seed, int win, int[] ratios, bool hasWild, int bucket)
		{
			Random.InitState(seed);
			// Every bucket holds three items.
			var sizes = ratios.Select(r => 3).ToList();
			var generator = new LimitedLengthBucketFillingBonusResultsGenerator();
			var strip = hasWild ? generator.GenerateBonusResults(win, 10, sizes, ratios.ToList(), true, 100) : generator.GenerateBonusResults(win, 10, sizes, ratios.ToList());

			// An entry equal to the bucket count is the wild.
			int wilds = strip.Count(e => e.EntryValue == ratios.Length);
			Assert.Equal(hasWild ? 1 : 0, wilds);
			Assert.Equal(bucket, (int)strip.Last().EntryValue);
			Assert.InRange(strip.Count, 3, 10);
			for (int b = 0; b < ratios.Length; b++)
			{
				// Each wild adds to every bucket's count.
				int filled = strip.Count(e => e.EntryValue == b) + wilds;
				if (b == bucket) Assert.Equal(3, filled); else Assert.InRange(filled, 0, 2);
			}
		}

		[Theory]
		[InlineData(4, 500, false)]
		[InlineData(3, 325, true)]
		[InlineData(7, 450, true)]
		public void TheLevelsGeneratorSplitsTheWinAroundOneLevelUpIntoLevelsOfAtMostSixPicks(int seed, int win, bool levelUp)
		{
			Random.InitState(seed);
			var strip = new LimitedLengthWithLevelsBonusResultsGenerator().GenerateBonusResults(win, 11, 25);

			Assert.Equal(win, Sum(strip));
			var levelUps = strip.Where(e => e.EntryType == BonusEntryType.EnumValue).ToList();
			Assert.Equal(levelUp ? 1 : 0, levelUps.Count);
			Assert.All(levelUps, e => Assert.Equal((uint)BonusLevelsEnum.LEVEL_UP, e.EntryValue));
			int at = strip.FindIndex(e => e.EntryType == BonusEntryType.EnumValue);
			// With no level-up the strip is one level of Count + 1 picks; with one at index at,
			// the levels are at + 1 and Count - at picks, so 7 entries with the level-up at 2 give
			// 3 and 5.
			var levels = at < 0 ? new[] { strip.Count + 1 } : new[] { at + 1, strip.Count - at };
			Assert.All(levels, picks => Assert.InRange(picks, 1, 6));
		}

		[Fact]
		public void TheInventoryGeneratorTakesEachItemOncePerRoundUntilTheWinIsPaid()
		{
			int seed = 2, win = 625;
			Random.InitState(seed);
			var items = new List<int> { 25, 50, 100, 150 };
			var strip = new UnlimitedLengthWithInventoryBonusResultsGenerator().GenerateBonusResult(win, items);

			Assert.Equal(win, Sum(strip));
			var round = new List<int>();
			foreach (var e in strip)
			{
				// AGAIN ends a round, so the values seen so far are cleared.
				if (e.EntryType == BonusEntryType.EnumValue) { Assert.Equal((uint)UnlimitedLengthEnum.AGAIN, e.EntryValue); round.Clear(); continue; }
				// Within one round no value appears twice.
				Assert.DoesNotContain((int)e.EntryValue, round);
				round.Add((int)e.EntryValue);
			}
		}

		[Fact]
		public void TheInventoryGeneratorsPayARemainderThatNoItemFitsAndComeBack()
		{
			Random.InitState(3);
			var items = new List<int> { 50, 100 };
			var generator = new UnlimitedLengthWithInventoryBonusResultsGenerator();
			// Both calls run off the test thread and the test waits at most ten seconds, so it
			// ends even if a call does not return.
			var strips = System.Threading.Tasks.Task.Run(() => new[] { generator.GenerateBonusResult(75, items), generator.GenerateBonusResultWithX2Item(75, items, 6) });

			Assert.True(strips.Wait(TimeSpan.FromSeconds(10)));
			// 75 cannot be made from 50 and 100 alone, yet both strips must sum to 75.
			Assert.All(strips.Result, strip => Assert.Equal(75, Sum(strip)));
		}

		[Theory]
		[InlineData(1, 350, 6, false)]
		[InlineData(19, 350, 6, true)]
		[InlineData(7, 625, 4, false)]
		public void TheX2InventoryGeneratorPaysTheWinWithinRoundsThatFitTheItemsAndDoublesOnlyAfterX2(int seed, int win, int itemsOnScreen, bool doubling)
		{
			Random.InitState(seed);
			var strip = new UnlimitedLengthWithInventoryBonusResultsGenerator().GenerateBonusResultWithX2Item(win, new List<int> { 25, 50, 100 }, itemsOnScreen);

			Assert.Equal(win, Sum(strip));
			int x2 = strip.FindIndex(e => e.EntryType == BonusEntryType.EnumValue && e.EntryValue == (uint)UnlimitedLengthEnum.X2);
			// Seed 19 draws an X2 entry; seeds 1 and 7 do not.
			Assert.Equal(doubling, x2 >= 0);
			for (int i = 0; i < strip.Count; i++)
				if (strip[i].EntryType == BonusEntryType.DecimalValue)
					Assert.Contains((int)strip[i].EntryValue, x2 < 0 || i < x2 ? new[] { 25, 50, 100 } : new[] { 50, 100, 200 });
			int picks = 0;
			// An AGAIN appended at the end closes the last round, so it is counted too.
			foreach (var e in strip.Concat(new[] { new BonusResultEntry(BonusEntryType.EnumValue, UnlimitedLengthEnum.AGAIN) }))
			{
				picks++;
				// Each round counts its closing AGAIN as a pick and must fit the items on screen:
				// with 4 on screen, three values and an AGAIN make 4, which is allowed.
				if (e.EntryType == BonusEntryType.EnumValue && e.EntryValue == (uint)UnlimitedLengthEnum.AGAIN) { Assert.InRange(picks, 1, itemsOnScreen); picks = 0; }
			}
		}
	}
}
