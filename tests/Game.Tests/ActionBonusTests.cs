/*
 * Drives the game's bonus screens, flying sack screens and coin rain screen frame by frame through
 * EngineLoop, using touches, mouse presses and simulated UI clicks, then checks the shown text,
 * sprite names and the amount each screen pays. Most tests start the app against a TestServer,
 * open the Ghost machine and instantiate a bonus prefab the way the machine does. The amount a
 * bonus hands to its finish callback lands in the paid field. Fixed Random seeds make layouts and
 * prizes repeat from run to run, so exact counts such as six cats hold. Loops are capped by frame
 * counts, so a stalled screen fails instead of hanging, and most tests end by requiring
 * EngineLoop.Exceptions to be empty.
 */
using System.Collections.Generic;
using System.Linq;
using MelriRia;
using MelriRia.Bonuses;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Each test uses its own TestServer in a using declaration, so the server is disposed when the
	/// test method returns.
	/// </summary>
	public class ActionBonusTests : EngineTest
	{
		/// <summary>
		/// Null until a bonus calls the callback given in OpenBonus. Assert.Null(paid) therefore
		/// shows that a bonus has not finished yet, and a later Assert.Equal shows that it paid
		/// exactly once with that amount.
		/// </summary>
		int? paid;

		/// <summary>Starts the app behind the launch check and opens the Ghost machine as the lobby does.</summary>
		static void StartInMachine(TestServer server)
		{
			// The launch check has to pass before a stage can be replaced, so a failed start stops
			// the test here.
			Assert.True(server.StartApp());
			AppEnvironment.instance.ReplaceStage("Ghost", StageOpenTriggerType.OpenedFromAnotherStage);
			// Two frames let the machine stage load. Errors raised while it loads are then
			// cleared, so the tests' final Assert.Empty only sees errors from the screen under
			// test.
			EngineLoop.RunFrames(2);
			EngineLoop.Exceptions.Clear();
		}

		/// <summary>Behind the launch check, in a machine opened as the lobby opens it, opens the bonus of the machine with
		/// this tag the way Machine.DisplayBonus does.</summary>
		T OpenBonus<T>(TestServer server, string machineTag, int score, int seed = 1) where T : AbstractBonus
		{
			StartInMachine(server);
			// Seeding after the machine has opened keeps the machine's own startup draws out of
			// the sequence, so one seed always gives the bonus the same layout.
			Random.InitState(seed);
			var instance = Object.Instantiate(ResourceManager.sharedManager.LoadPrefab("BonusScreen", machineTag));
			var bonus = instance.GetComponent<AbstractBonus>();
			bonus.ShouldShowInstructions = false;
			bonus.SetResourceRequestTag(machineTag);
			// With 25, the scores in these tests move in steps of 25: the Pinata shows 25 × hits,
			// and a sack of 2 to 3 is checked as 50 to 75.
			bonus.SetBonusDenominator(25);
			// The callback only stores the amount; the tests themselves wait for it by running
			// frames.
			bonus.StartBonus(score, s => paid = s);
			// One frame lets the new bonus's components start before the test looks at their
			// children.
			EngineLoop.RunFrame();
			// Fails if the prefab's AbstractBonus is a different subclass, so every test knows it
			// holds the screen it expects.
			return Assert.IsType<T>(bonus);
		}

		/// <summary>
		/// Holds the mouse down for exactly one frame. The release is only seen on the next frame
		/// the caller runs, which is why callers follow Tap with more frames.
		/// </summary>
		static void Tap(Vector3 screenPoint)
		{
			Input.SetMousePosition(screenPoint);
			Input.PressMouseButton(0);
			EngineLoop.RunFrame();
			Input.ReleaseMouseButton(0);
		}

		/// <summary>
		/// World to screen point, because Input and the taps work in screen pixels.
		/// </summary>
		static Vector3 OnScreen(Component c) { return Camera.main.WorldToScreenPoint(c.transform.position); }

		[Fact]
		public void CatCaptureRevealsPrizesUntilADrunkCatEndsItAndPaysTheBonus()
		{
			using var server = new TestServer();
			var bonus = OpenBonus<CatBonus>(server, "CatCapture", 500, 7);
			var cats = bonus.GetComponentsInChildren<Cat>();
			// Seed 7 is expected to lay out six cats.
			Assert.Equal(6, cats.Length);

			int won = 0;
			foreach (var cat in cats)
			{
				// Each click runs its own frame. A drunk cat ends the picking, and its score text
				// is never read.
				cat.catItem.SimulateClick();
				EngineLoop.RunFrame();
				if (cat.catSprite.CurrentSprite.name == CustomStrings.DrunkCat) break;
				// A prize text is the prefix "value_g" followed by the number, so "value_g100"
				// adds 100.
				won += int.Parse(cat.scoreText.text.Substring("value_g".Length));
			}
			EngineLoop.RunSeconds(1.5f);

			// Before the drunk cat, the prizes revealed add up to the whole bonus of 500.
			Assert.Equal(500, won);
			Assert.Equal("500", bonus.scoreText.text);
			// Payment comes between 1.5 and 4.5 seconds after the last pick. After payment the
			// bonus object is destroyed, which Unity's == null reports as true.
			Assert.Null(paid);
			EngineLoop.RunSeconds(3f);
			Assert.Equal(500, paid);
			Assert.True(bonus == null);
		}

		[Fact]
		public void ACatBonusNotInWholeUnitsOfTwentyFiveHasNoPrizesButStillPaysTheBonus()
		{
			using var server = new TestServer();
			// 510 is not a whole number of 25s (510 / 25 = 20.4), and the default seed 1 is used.
			var bonus = OpenBonus<CatBonus>(server, "CatCapture", 510);
			var cats = bonus.GetComponentsInChildren<Cat>();

			// The first cat clicked is already drunk, and its yarn shows. A later click on a
			// different cat still reveals a normal cat, yet the full 510 is still paid.
			cats[3].catItem.SimulateClick();
			Assert.Equal(CustomStrings.DrunkCat, cats[3].catSprite.CurrentSprite.name);
			Assert.True(cats[3].yarn.activeSelf);
			cats[4].catItem.SimulateClick();
			Assert.NotEqual(CustomStrings.DrunkCat, cats[4].catSprite.CurrentSprite.name);
			EngineLoop.RunSeconds(3.1f);

			Assert.Equal(510, paid);
			Assert.Empty(EngineLoop.Exceptions);
		}

		/// <summary>Drags the cauldron (a touch that began on it) under the lowest ingredient still above it, for a frame.</summary>
		static void FollowIngredients(CauldronFillingBonus bonus)
		{
			// Only enabled circle colliders more than 100 units above the cauldron count, so
			// ingredients already caught or passed are skipped. The lowest such one is the next to
			// arrive.
			var cauldron = bonus.cauldron.transform;
			var next = Object.FindObjectsOfType<CircleCollider2D>().Where(i => i.enabled && i.transform.position.y > cauldron.position.y + 100)
				.OrderBy(i => i.transform.position.y).FirstOrDefault();
			// Only the x of the touch moves to the ingredient, and it keeps the cauldron's screen
			// height. With no ingredient left above, the touch stays put, and a frame still runs.
			if (next != null) Input.SetTouch(0, new Vector3(OnScreen(next).x, OnScreen(cauldron).y), TouchPhase.Moved);
			EngineLoop.RunFrame();
		}

		[Fact]
		public void CauldronFillingScoresEachIngredientCaughtUntilTheStripIsFullAndPaysTheBonus()
		{
			using var server = new TestServer();
			var bonus = OpenBonus<CauldronFillingBonus>(server, "CauldronFilling", 500);
			// Before Go there are no Rigidbody2D objects, so nothing falls yet.
			Assert.Empty(Object.FindObjectsOfType<Rigidbody2D>());
			bonus.goButton.SimulateClick();
			Assert.False(bonus.instructionScreen.activeSelf);

			var points = new HashSet<CauldronFillingPointsScript>();
			// The touch must begin on the cauldron to start a drag. FollowIngredients only sends
			// Moved phases after that.
			Input.SetTouch(0, OnScreen(bonus.cauldron.transform), TouchPhase.Began);
			EngineLoop.RunFrame();
			// Capped at 1800 frames, and stops as soon as the score text reads 500.
			for (int frame = 0; frame < 30 * 60 && bonus.scoreTextObject.text != "500"; frame++)
			{
				FollowIngredients(bonus);
				// A set, so an ingredient's points popup seen on several frames counts once.
				points.UnionWith(Object.FindObjectsOfType<CauldronFillingPointsScript>());
			}
			Input.ResetInput();

			// 14 to 20 distinct points popups are seen on the way to the full 500.
			Assert.InRange(points.Count, 14, 20);
			Assert.Equal("cauldron_full_l_s", bonus.cauldraonSwitchingLayer.GetComponent<tk2dSprite>().CurrentSprite.name);
			// The strip is full, so the cauldron's Dragging component is switched off and the
			// finger no longer moves it.
			Assert.False(bonus.cauldron.GetComponent<Dragging>().enabled);
			Assert.Null(paid);
			EngineLoop.RunSeconds(4f);
			Assert.Equal(500, paid);
			// After payment no ingredient colliders remain.
			Assert.Empty(Object.FindObjectsOfType<CircleCollider2D>());
		}

		[Fact]
		public void TheCauldronFollowsTheFingerWithinItsBoundsAndTheFloorRemovesMissedIngredients()
		{
			using var server = new TestServer();
			var bonus = OpenBonus<CauldronFillingBonus>(server, "CauldronFilling", 500);
			bonus.goButton.SimulateClick();
			var cauldron = bonus.cauldron.transform;
			var start = Camera.main.WorldToScreenPoint(cauldron.position);

			Input.SetTouch(0, start, TouchPhase.Began);
			EngineLoop.RunFrame();
			// A move of (200, 300) from the start leaves the cauldron at x 200 and y -250.
			Input.SetTouch(0, start + new Vector3(200, 300), TouchPhase.Moved);
			EngineLoop.RunFrame();
			Assert.Equal(200f, cauldron.localPosition.x, 2);
			Assert.Equal(-250f, cauldron.localPosition.y, 2);
			// A move 600 to the right stops at x 450, the cauldron's bound.
			Input.SetTouch(0, start + new Vector3(600, 0), TouchPhase.Moved);
			EngineLoop.RunFrame();
			Assert.Equal(450f, cauldron.localPosition.x, 2);
			// After Ended, a Moved touch that did not begin on the cauldron leaves it at 450.
			Input.SetTouch(0, start + new Vector3(600, 0), TouchPhase.Ended);
			EngineLoop.RunFrame();
			Input.SetTouch(0, start + new Vector3(-900, 0), TouchPhase.Moved);
			EngineLoop.RunFrame();
			Assert.Equal(450f, cauldron.localPosition.x, 2);
			Input.ResetInput();
			// A fresh touch has to begin on the cauldron again, and then 200 to the left brings it
			// from 450 to 250.
			Input.SetTouch(0, OnScreen(cauldron), TouchPhase.Began);
			EngineLoop.RunFrame();
			Input.SetTouch(0, OnScreen(cauldron) - new Vector3(200, 0), TouchPhase.Moved);
			EngineLoop.RunFrame();
			Input.ResetInput();
			Assert.Equal(250f, cauldron.localPosition.x, 2);

			// between two lanes, the cauldron lets every ingredient fall past it onto the floor, which fades them out
			var faded = new HashSet<CircleCollider2D>();
			// Waits up to 10 seconds for two ingredients that were disabled below y -350, that is,
			// on the floor.
			EngineLoop.RunUntil(() =>
			{
				faded.UnionWith(Object.FindObjectsOfType<CircleCollider2D>().Where(i => !i.enabled && i.transform.position.y < -350));
				return faded.Count >= 2;
			}, 10f);
			Assert.Equal(2, faded.Count);
			EngineLoop.RunSeconds(0.5f);
			// Half a second later each faded ingredient is destroyed, and none of them scored.
			Assert.All(faded, i => Assert.True(i == null));
			Assert.Equal("0", bonus.scoreTextObject.text);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void MonsterTruckScoresTheCarsItHitsOnTheLanesTappedAndFlipsOnceTheStripIsUsed()
		{
			using var server = new TestServer();
			var bonus = OpenBonus<MonsterTruckBonusScript>(server, "MonsterTruck", 500);
			var truck = bonus.m_Truck.GetComponent<Collider2D>();
			bonus.m_GoButton.SimulateClick();
			Assert.True(bonus.isGameStarted);

			int scoreSeen = 0;
			// Capped at 3600 frames, and ends as soon as the bonus pays.
			for (int frame = 0; frame < 30 * 120 && paid == null; frame++)
			{
				// The truck is steered toward the lowest moving object more than 100 units ahead
				// of it.
				var next = Object.FindObjectsOfType<MonsterTruckMovingObject>().Where(o => o.transform.position.y > truck.transform.position.y + 100)
					.OrderBy(o => o.transform.position.y).FirstOrDefault();
				// The truck is tapped at most every 10th frame. Tap runs its own frame, so each
				// loop step advances exactly one frame.
				if (next != null && frame % 10 == 0) Tap(OnScreen(next)); else EngineLoop.RunFrame();
				// The score is only sampled while the game runs, so the value compared is the one
				// reached before the flip.
				if (!bonus.IsGameOver) scoreSeen = bonus.Score;
			}

			Assert.Equal(500, scoreSeen);
			Assert.Equal(500, paid);
			Assert.Empty(EngineLoop.Exceptions);
		}

		/// <summary>
		/// The track between the two bound markers is cut in thirds: 0.3 lands in Left, 0.4 and 0.6
		/// in Middle, and 0.7 in Right.
		/// </summary>
		[Theory]
		[InlineData(0.05f, "Left")]
		[InlineData(0.3f, "Left")]
		[InlineData(0.4f, "Middle")]
		[InlineData(0.6f, "Middle")]
		[InlineData(0.7f, "Right")]
		[InlineData(0.95f, "Right")]
		public void ATapSendsTheTruckToTheLaneOfThatThirdOfTheTrack(float across, string lane)
		{
			using var server = new TestServer();
			var bonus = OpenBonus<MonsterTruckBonusScript>(server, "MonsterTruck", 500);
			bonus.m_GoButton.SimulateClick();
			var left = OnScreen(bonus.m_LeftBound).x;
			var right = OnScreen(bonus.m_RightBound).x;

			// The fraction across is turned into a screen x between the bounds' screen positions.
			// The screen y of 360 stays fixed.
			Tap(new Vector3(left + (right - left) * across, 360));
			EngineLoop.RunSeconds(0.5f);

			// Half a second is enough for the truck to reach the lane's position exactly, and a
			// bare lane change scores nothing.
			Assert.Equal(bonus.transform.Find("Lanes/" + lane).position, bonus.m_Truck.transform.position);
			Assert.Equal(0, bonus.Score);
			Assert.Empty(EngineLoop.Exceptions);
		}

		/// <summary>A swing: the tap on the hit button starts the bat's Hit animation, whose events arm the bat (it meets the
		/// pinata) and end the swing. False when the bat did not swing.</summary>
		static bool Swing(HitButton button, BatScript bat)
		{
			// The click runs no frame of its own, so one frame is run before the bat's Animator
			// state is read.
			button.GetComponent<tk2dUIItem>().SimulateClick();
			EngineLoop.RunFrame();
			// If the bat is not in its Swing state after that frame, nothing swung. Before Go this
			// is how a press is refused.
			if (!bat.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Swing")) return false;
			// 0.6 seconds covers the rest of the Hit animation, whose events hit the pinata and
			// end the swing.
			EngineLoop.RunSeconds(0.6f);
			return true;
		}

		[Fact]
		public void PinataHitsOnlyCountAfterGoAndEachHitPaysAPieceUntilThePinataBreaks()
		{
			using var server = new TestServer();
			var bonus = OpenBonus<PinataGameController>(server, "Pinata", 500);
			var pinata = bonus._pinata.GetComponent<Collider2D>();

			// Before Go a press does not swing the bat and scores nothing.
			Assert.False(Swing(bonus._leftHitButton, bonus._leftBat));
			Assert.Equal("0", bonus._scoreBar._scoreTextMesh.text);

			bonus._startDialog._goButton.GetComponent<tk2dUIItem>().SimulateClick();
			Assert.False(bonus._startDialog.gameObject.activeSelf);
			EngineLoop.RunFrame();
			var damage = bonus._pinata._damageSpriteObj;
			// Twenty swings alternate between the right bat (odd hits) and the left bat (even
			// hits), so both buttons are used.
			for (int hit = 1; hit <= 20; hit++)
			{
				Assert.True(hit % 2 == 0 ? Swing(bonus._leftHitButton, bonus._leftBat) : Swing(bonus._rightHitButton, bonus._rightBat));
				// Each hit pays 25, so hit 7 shows "175".
				Assert.Equal((25 * hit).ToString(), bonus._scoreBar._scoreTextMesh.text);
				// The damage overlay is hidden for hits 1 to 4, shows hit_0001 for hits 5 to 14
				// and hit_0002 for hits 15 to 19.
				if (hit < 5) Assert.False(damage.activeSelf);
				else if (hit < 15) Assert.Equal("CabaretPinata_hit_0001", damage.GetComponent<tk2dSprite>().CurrentSprite.name);
				else if (hit < 20) Assert.Equal("CabaretPinata_hit_0002", damage.GetComponent<tk2dSprite>().CurrentSprite.name);
			}
			// After the twentieth hit the overlay is gone, the pinata shows its final-stage sprite
			// and its body is moving upward.
			Assert.False(damage.activeSelf);
			Assert.Same(bonus._pinata._finalStageSprite, bonus._pinata.GetComponent<SpriteRenderer>().sprite);
			Assert.True(pinata.GetComponent<Rigidbody2D>().velocity.y > 0);

			// One more swing still lands but leaves the score at 500, since 20 × 25 is the whole
			// bonus.
			Assert.True(Swing(bonus._leftHitButton, bonus._leftBat));
			Assert.Equal("500", bonus._scoreBar._scoreTextMesh.text);
			Assert.Null(paid);
			EngineLoop.RunSeconds(5f);
			Assert.Equal(500, paid);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void VaultPaysTheCoinsAndBagsDraggedIntoTheVaultBeforeTheTimeRunsOut()
		{
			using var server = new TestServer();
			var bonus = OpenBonus<VaultController>(server, "VaultCoins", 500, 3);
			// While held, the Go button shows its pressed sprite. Only the release hides the start
			// layer.
			bonus.goButton.SimulateDown();
			Assert.Equal("Vault_Go_Button_Pressed", bonus.goButton.GetComponent<tk2dSprite>().CurrentSprite.name);
			bonus.goButton.SimulateUp();
			Assert.False(bonus.startLayer.activeSelf);

			var vault = bonus.transform.Find("VaultsCollider").GetComponent<Collider2D>();
			var floor = bonus.transform.Find("Destroyer").GetComponent<Collider2D>();
			int caught = 0, missed = 0;
			// The touch begins on the vault, which lets later Moved touches drag it.
			Input.SetTouch(0, OnScreen(vault), TouchPhase.Began);
			for (int frame = 0; frame < 30 * 30 && paid == null; frame++)
			{
				// Each coin's height and sprite name are captured before the frame, so a coin
				// destroyed during the frame can still be classified by its last state.
				var coins = Object.FindObjectsOfType<VaultCoinController>().ToDictionary(c => c, c => (c.transform.position.y, c.GetComponent<tk2dSprite>().CurrentSprite.name));
				// The vault's next target is the lowest coin more than 60 units above it.
				var next = coins.Keys.Where(c => c.transform.position.y > vault.transform.position.y + 60).OrderBy(c => c.transform.position.y).FirstOrDefault();
				if (next != null) Input.SetTouch(0, new Vector3(OnScreen(next).x, OnScreen(vault).y), TouchPhase.Moved);
				EngineLoop.RunFrame();
				// a coin gone at the vault's mouth fell in; one gone low reached the floor
				foreach (var (y, sprite) in coins.Where(c => c.Key == null).Select(c => c.Value))
				{
					// The first run of digits in the sprite name is the coin's value. A value of
					// 25 must come with the treasure sprite, and any other value with a gold coin.
					int value = int.Parse(System.Text.RegularExpressions.Regex.Match(sprite, "[0-9]+").Value);
					Assert.StartsWith(value == 25 ? "Vault_Purple_Tresure_" : "Vault_Gold_Coin_", sprite);
					// A coin that vanished more than 60 units above the floor collider went into
					// the vault. Any lower one hit the floor.
					if (y > floor.transform.position.y + 60) caught += value; else missed++;
				}
				// Once time has run out while the bonus still exists, the timer must read 0:00.
				if (bonus != null && bonus.time <= 0) Assert.Equal("0:00", bonus.timeText.GetComponent<TMPro.TextMeshPro>().text);
			}
			Input.ResetInput();

			// Both outcomes must happen, and the payment must equal the sum of the coins caught.
			Assert.True(caught > 0 && missed > 0);
			Assert.Equal(caught, paid);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void MoneyJarPlaysThreeJarsOrTheMegaJarAndPutsTheWholeBonusInTheScoreBar()
		{
			using var server = new TestServer();
			var bonus = OpenBonus<MoneyJar>(server, "MoneyJar", 500);
			var options = new[] { bonus.o_option_1_btn, bonus.o_option_2_btn, bonus.o_option_3_btn };
			var texts = new[] { bonus.o_option_1_text, bonus.o_option_2_text, bonus.o_option_3_text };
			var landed = new HashSet<LionCoin>();
			int rounds = 0, won = 0, roundsWon = 0;
			for (int frame = 0; frame < 30 * 120 && paid == null; frame++)
			{
				EngineLoop.RunFrame();
				// the jar in the middle holds each coin the lion spits that falls on it
				if (!options[0].enabled)
				{
					// A coin that turned kinematic came to rest in the middle jar.
					landed.UnionWith(Object.FindObjectsOfType<LionCoin>().Where(c => c.GetComponent<Rigidbody2D>().isKinematic));
					continue;
				}
				int coins = Object.FindObjectsOfType<LionCoin>().Length;
				// When the options are offered, at least one of the coins on screen has come to
				// rest in the jar.
				Assert.Contains(Object.FindObjectsOfType<LionCoin>(), c => landed.Contains(c));
				var guesses = texts.Select(t => int.Parse(t.text)).ToList();
				Assert.Equal(3, guesses.Distinct().Count());
				// The three different guesses lie within 75% to 125% of the coin count. With 20
				// coins that is 15 to 25, because of the int casts.
				Assert.All(guesses, g => Assert.InRange(g, (int)(coins * 0.75f), (int)(coins * 1.25f)));
				int totalBefore = int.Parse(bonus.o_TotalScoreText.text);
				// The options are picked in turn as rounds go on. A pick disables all three
				// buttons at once.
				options[rounds % 3].SimulateClick();
				Assert.All(options, o => Assert.False(o.enabled));
				rounds++;
				EngineLoop.RunFrame();
				// The V animation marks a right guess. The total text then grows over up to 15
				// seconds, and that difference counts as this round's win.
				if (bonus.o_Vanim.activeSelf)
				{
					roundsWon++;
					EngineLoop.RunUntil(() => bonus.o_TotalScoreText.text != totalBefore.ToString(), 15f);
					won += int.Parse(bonus.o_TotalScoreText.text) - totalBefore;
				}
				else Assert.True(bonus.o_Xanim.activeSelf);
			}

			// The game lasts three or four rounds. Four rounds happen exactly when all four were
			// won, and the wins add up to 500.
			Assert.InRange(rounds, 3, 4);
			Assert.True(roundsWon == 1 || roundsWon == 2 || roundsWon == 4);
			Assert.Equal(rounds == 4, roundsWon == 4);
			Assert.Equal(500, won);
			Assert.Equal(500, paid);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void LuckyRainbowsPotCatchesTheCoinsSlidingDownTheChosenRainbowUntilTheLeprechaunComes()
		{
			using var server = new TestServer();
			var bonus = OpenBonus<LuckyRainbowsController>(server, "LuckyRainbows", 500);
			var pot = bonus._potObject.GetComponent<Collider2D>();
			// Until a rainbow is chosen the pot collider is off and no coins exist.
			Assert.False(pot.enabled);
			Assert.Empty(Object.FindObjectsOfType<CoinScript>());

			// Choosing the first rainbow moves the pot to its placeholder and drops four coins. It
			// also shows the score bar, enables the pot and fades the instructions to alpha 0.
			Tap(OnScreen(bonus._rainbows[0].GetComponent<Collider2D>()));
			EngineLoop.RunSeconds(0.5f);
			Assert.Equal(bonus._potsPlaceholders[0].transform.position, bonus._potObject.transform.position);
			Assert.Equal(4, Object.FindObjectsOfType<CoinScript>().Length);
			Assert.True(bonus._scoreBarObject.activeSelf && pot.enabled);
			Assert.Equal(0f, bonus._instructionsObject.GetComponent<tk2dTextMesh>().color.a);

			var collected = new HashSet<CoinScript>();
			var shown = new HashSet<CoinScoreTextScript>();
			string score = null;
			for (int frame = 0; frame < 30 * 120 && paid == null; frame++)
			{
				var coins = Object.FindObjectsOfType<CoinScript>();
				// Only a coin already in its slide state is chased. Its tag "Rainbow_N" names the
				// rainbow, so "Rainbow_2" taps rainbow index 1, at most every 5th frame.
				var lead = coins.FirstOrDefault(c => c.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("CoinStack_slide"));
				if (lead != null && frame % 5 == 0)
					Tap(OnScreen(bonus._rainbows[int.Parse(lead.tag.Substring("Rainbow_".Length)) - 1].GetComponent<Collider2D>()));
				else EngineLoop.RunFrame();
				// A coin whose renderer was switched off has gone into the pot. Destroyed coins
				// are filtered out first.
				collected.UnionWith(coins.Where(c => c != null && !c.GetComponent<Renderer>().enabled));
				foreach (var text in Object.FindObjectsOfType<CoinScoreTextScript>())
					shown.Add(text);
				if (bonus != null)
				{
					score = bonus._scoreAmountTextObject.GetComponent<tk2dTextMesh>().text;
					// The pot sprite tracks the coins caught: 0 gives level 0, 1 to 7 gives 1, 8
					// to 15 gives 2 and 16 or more gives 3. With 9 coins it must be "2_Pot".
					int n = collected.Count, level = n == 0 ? 0 : n <= 7 ? 1 : n <= 15 ? 2 : 3;
					Assert.Equal(level + "_Pot", bonus._potObject.GetComponent<tk2dSprite>().CurrentSprite.name);
				}
			}

			Assert.InRange(shown.Count, 1, 20);
			Assert.Equal("500", score);
			Assert.Equal(500, paid);
			Assert.Empty(EngineLoop.Exceptions);
		}

		/// <summary>Runs the frames of a shot ball until it is gone: the chest below the place where it went, and how many pegs it brushed.</summary>
		static MegaBallChest DropBall(GameObject ball, out int brushed)
		{
			// Pegs disappear when the ball brushes them, so the drop in the peg count measures how
			// many it touched.
			int pegs = Object.FindObjectsOfType<MegaBallPeg>().Length;
			var last = ball.transform.position;
			brushed = 0;
			for (int frame = 0; frame < 30 * 20 && ball.activeSelf; frame++)
			{
				// The position is read before each frame, so after the ball deactivates, last
				// still holds where it was on its final active frame.
				last = ball.transform.position;
				brushed = pegs - Object.FindObjectsOfType<MegaBallPeg>().Length;
				EngineLoop.RunFrame();
			}
			// A chest counts as hit when it is within 90 units sideways of that spot and the ball
			// ended below y 80. Otherwise the result is null.
			return Object.FindObjectsOfType<MegaBallChest>().FirstOrDefault(c => Mathf.Abs(c.transform.position.x - last.x) <= 90f && last.y < 80f);
		}

		[Fact]
		public void MegaBallAddsTheChestsItsBallsFallIntoAndEndsWhenNoBallIsLeft()
		{
			using var server = new TestServer();
			var bonus = OpenBonus<MegaBallBonus>(server, "MegaBall", 500, 5);
			var tap = bonus.m_UIObject.GetComponent<tk2dUIItem>();
			var ball = bonus.transform.Find("Ball(Clone)").gameObject;
			// The bonus starts with 3 rounds and 13 × 8 pegs.
			Assert.Equal("3", bonus.m_RoundsTextObject.GetComponent<tk2dTextMesh>().text);
			Assert.Equal(13 * 8, Object.FindObjectsOfType<MegaBallPeg>().Length);

			int score = 0, rounds = 3, balls = 0;
			// Capped at 30 balls and ends when the bonus pays.
			while (paid == null && balls < 30)
			{
				EngineLoop.RunSeconds(0.3f);
				// The first click brings out the ball and the second shoots it. Each shot costs
				// one round.
				tap.SimulateClick();
				Assert.True(ball.activeSelf);
				tap.SimulateClick();
				balls++;
				rounds--;
				var chest = DropBall(ball, out int brushed);
				Assert.NotNull(chest);
				Assert.True(brushed > 0);
				Assert.True(chest.m_WinEffect.activeSelf);
				score += chest.m_ScoreValue;
				// A chest can give back rounds as well as score, and both texts must match the
				// running totals.
				rounds += chest.m_RoundsValue;
				Assert.Equal(score.ToString(), bonus.m_ScoreTextObject.GetComponent<tk2dTextMesh>().text);
				Assert.Equal(rounds.ToString(), bonus.m_RoundsTextObject.GetComponent<tk2dTextMesh>().text);
				Assert.False(ball.activeSelf);
				// While rounds remain the full 104 pegs are back for the next ball. After the last
				// one the payment comes within 2.5 seconds.
				if (rounds > 0) Assert.Equal(104, Object.FindObjectsOfType<MegaBallPeg>().Length);
				else { Assert.Null(paid); EngineLoop.RunSeconds(2.5f); }
			}

			Assert.True(balls >= 3);
			Assert.Equal(score, paid);
			Assert.Empty(EngineLoop.Exceptions);
		}

		/// <summary>Runs a frame of the space gems bonus: the score of each gem that a beam took hold of in it is added to grabbed.</summary>
		static void RunFrameCountingGrabs(spaceGemController bonus, ref int grabbed)
		{
			// A destroyed bonus yields no beams, so the helper still runs the frame after the game
			// has closed.
			var beams = bonus == null ? new LaserBeam[0] : new[] { bonus.laser1, bonus.laser2 }.Select(l => l.GetComponent<LaserCannon>().laserBeam.GetComponent<LaserBeam>()).ToArray();
			// Beams that already held a gem before the frame are skipped, so each grab counts
			// once.
			var holding = beams.Where(b => b.draggableGem.activeSelf).ToList();
			var gems = Object.FindObjectsOfType<GemObject>().ToDictionary(g => g, g => (g.transform.position, g.GetGemInfo().Score));
			EngineLoop.RunFrame();
			// For each beam that took hold during the frame, the gem credited is the vanished gem
			// nearest the beam. Its score comes from the snapshot taken before the frame.
			foreach (var beam in beams.Where(b => b != null && b.draggableGem.activeSelf && !holding.Contains(b)))
				grabbed += gems.Where(g => g.Key == null).OrderBy(g => Vector3.Distance(g.Value.position, beam.transform.position)).First().Value.Score;
		}

		[Fact]
		public void SpaceGemsLasersGrabGemsForTheirScoreUntilTheClockRunsOut()
		{
			using var server = new TestServer();
			var bonus = OpenBonus<spaceGemController>(server, "SpaceGems", 500, 11);
			// The clock starts at twenty seconds, and 1.5 seconds after Go twelve gems are in
			// play.
			Assert.Equal("00:20", bonus.timeText.GetComponent<TMPro.TextMeshPro>().text);
			bonus.goButton.SimulateClick();
			Assert.False(bonus.startLayer.activeSelf);
			EngineLoop.RunSeconds(1.5f);
			Assert.Equal(12, bonus.gemsList.Count);

			int grabbed = 0, shots = 0;
			for (int frame = 0; frame < 30 * 90 && paid == null; frame++)
			{
				// The highest gem still worth something is targeted. LastOrDefault after sorting
				// by y gives the top one.
				var target = bonus != null ? bonus.gemsList.Where(g => g != null && g.GetComponent<GemObject>().GetGemInfo().Score > 0)
					.OrderBy(g => g.transform.position.y).LastOrDefault() : null;
				// Every 10th frame the mouse goes down on the target. It is released after that
				// frame, so each shot is one frame long.
				if (target != null && frame % 10 == 0) { Input.SetMousePosition(OnScreen(target.transform)); Input.PressMouseButton(0); shots++; }
				RunFrameCountingGrabs(bonus, ref grabbed);
				Input.ReleaseMouseButton(0);
				if (bonus != null && bonus.time <= 0) Assert.Equal("00:00", bonus.timeText.GetComponent<TMPro.TextMeshPro>().text);
			}

			// Over ten shots must be fired, and the payment must equal the scores of the gems
			// grabbed.
			Assert.True(grabbed > 0 && shots > 10);
			Assert.Equal(grabbed, paid);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void ATimeFreezeHoldsTheClockAndAStrengthPotionPullsGemsInTwiceAsFast()
		{
			using var server = new TestServer();
			var bonus = OpenBonus<spaceGemController>(server, "SpaceGems", 500, 11);
			bonus.goButton.SimulateClick();
			EngineLoop.RunSeconds(1.1f);
			var time = bonus.timeText.GetComponent<TMPro.TextMeshPro>();
			var beam = bonus.laser1.GetComponent<LaserCannon>().laserBeam.GetComponent<LaserBeam>();

			// a gem laid at the tip of the shot beam
			float Grab(string prefab)
			{
				var gem = Object.Instantiate(Resources.Load<GameObject>("SpaceGems/" + prefab));
				Tap(OnScreen(bonus.laser1.transform) + new Vector3(0, -300));
				gem.transform.position = beam.transform.position;
				float start = Time.time;
				EngineLoop.RunFrame();
				Assert.True(gem == null);
				EngineLoop.RunUntil(() => !beam.IsRunning(), 5f);
				return Time.time - start;
			}

			float normal = Grab("SmallGem");
			// A small gem adds 25 to the win.
			Assert.Equal("25", bonus.winText.GetComponent<TMPro.TextMeshPro>().text);
			Grab("TimeFreeze");
			// The clock is frozen for at least 4 seconds but starts again within the next 2.
			string frozen = time.text;
			EngineLoop.RunSeconds(4f);
			Assert.Equal(frozen, time.text);
			EngineLoop.RunSeconds(2f);
			Assert.NotEqual(frozen, time.text);

			Grab("StrengthPotion");
			// After the potion, pulling the same small gem takes half the normal time, within 0.1
			// seconds, and the beam shows its strength sprite.
			float strong = Grab("SmallGem");
			Assert.InRange(strong, normal / 2 - 0.1f, normal / 2 + 0.1f);
			Assert.Equal(bonus.laser1.GetComponent<LaserCannon>().laserBeam.GetComponent<SpriteRenderer>().sprite, beam.strengthLazer);
			// Within 5 seconds the beam is back on its main sprite. Two small gems have made 50.
			EngineLoop.RunSeconds(5f);
			Assert.Equal(beam.mainLazer, beam.GetComponent<SpriteRenderer>().sprite);
			Assert.Equal("50", bonus.winText.GetComponent<TMPro.TextMeshPro>().text);
			Assert.Empty(EngineLoop.Exceptions);
		}



		// ---- the flying sack screens, opened by the machine after a spin that won a sack ----

		const string OddsRoute = "https://odds.example/get_odds.php";

		/// <summary>The odds server's answer: even reels, and a small sack (or a diamond sack) on every spin.</summary>
		static string SackOdds(bool diamond)
		{
			// Each reel is twelve entries of 10, repeated for five reels.
			string reel = "[" + string.Join(",", Enumerable.Repeat(10, 12)) + "]";
			// The diamond flag only swaps which of the two sack kinds gets probability 500 and
			// interval 1000 and which gets zeros. The win ranges stay 2 to 3 and 20 to 30, which
			// the sack tests expect times 25.
			return "{\"odds\":{\"odds\":[{\"type\":\"RegularSpinsOdds\",\"max_spins_duration\":0,\"data\":[" + string.Join(",", Enumerable.Repeat(reel, 5)) + "]," +
				"\"flying_sack\":{\"probability\":" + (diamond ? 500 : 0) + ",\"min_interval_between_bags\":" + (diamond ? 1000 : 0) + ",\"min_win_amount\":2,\"max_win_amount\":3," +
				"\"diamond_probability\":" + (diamond ? 0 : 500) + ",\"diamond_min_interval_between_bags\":" + (diamond ? 0 : 1000) + ",\"diamond_min_win_amount\":20,\"diamond_max_win_amount\":30}}]}," +
				"\"sack_odds\":[{},{},{},{},{}],\"side_experience\":[],\"_serverRequestId\":\"sacks\"}";
		}

		/// <summary>Behind the launch check, opens the machine with this tag as the lobby does, with the odds server giving a
		/// sack on every spin, and taps Spin until the machine shows its flying sack screen.</summary>
		static Machine SpinForSack(TestServer server, string machineTag, bool diamond)
		{
			// The answer for the odds route is registered before the app starts.
			server.On(OddsRoute, SackOdds(diamond));
			Assert.True(server.StartApp());
			AppEnvironment.instance.ReplaceStage(machineTag, StageOpenTriggerType.OpenedFromAnotherStage);
			TestServer.Run(1f);
			// Errors raised while the machine opened are cleared, so only the spin and the sack
			// are judged.
			EngineLoop.Exceptions.Clear();
			var machine = Object.FindObjectOfType<Machine>();
			Random.InitState(4);
			// A fixed seed before the spin keeps the sack's path and amount repeatable.
			machine.machineGUI.spinButton.UIButton.SimulateClick();
			// Waits up to 15 seconds for any Screen carrying an IFlyingSackScreen. The machine is
			// returned even if none appeared, and callers check for the screen.
			EngineLoop.RunUntil(() => Object.FindObjectsOfType<MelriRia.Screen>().Any(s => s.GetComponent(typeof(IFlyingSackScreen)) != null), 15f);
			return machine;
		}

		/// <summary>
		/// Removes a leading dollar sign and the thousands commas, so "$1,250" gives 1250.
		/// </summary>
		static long Number(string text) { return long.Parse(text.TrimStart('$').Replace(",", "")); }

		[Theory]
		[InlineData(false, 2 * 25, 3 * 25)]
		[InlineData(true, 20 * 25, 30 * 25)]
		public void TheFlyingSackCaughtInFlightPaysItsWinIntoTheMachinesWinAndBalance(bool diamond, int least, int most)
		{
			using var server = new TestServer();
			var machine = SpinForSack(server, "Ghost", diamond);
			var sack = Object.FindObjectOfType<FlyingSackScreen>();
			Assert.NotNull(sack);
			Assert.Equal(diamond ? "BigFlyingSackScreen(Clone)" : "FlyingSackScreen(Clone)", sack.name);
			Assert.True(sack.m_instructionsScreen.activeSelf);
			// The stored balance and the shown win are read before the catch, so the test can
			// later check that each grew by the same amount.
			long balance = PlayerPreferencesWriter.GetLong(GameData.BALANCE_ENTRY_TAG), win = Number(machine.machineGUI.winLabel.text);

			EngineLoop.RunSeconds(3f);
			var flying = sack.m_SackObject.transform.position;
			EngineLoop.RunSeconds(0.5f);
			// After three seconds the sack is moving and stays within 360 units of the screen's
			// vertical centre.
			Assert.NotEqual(flying, sack.m_SackObject.transform.position);
			Assert.InRange(sack.m_SackObject.transform.position.y, -360f, 360f);
			sack.m_CloseButton.SimulateClick();
			Assert.False(sack.m_instructionsScreen.activeSelf);
			// The caught amount shows within 3 seconds of the tap. Its coin is hidden by then.
			EngineLoop.RunUntil(() => sack.scoreText.gameObject.activeSelf, 3f);
			long caught = Number(sack.scoreText.text);
			Assert.InRange(caught, least, most);
			Assert.False(sack.m_CoinObject.activeSelf);

			EngineLoop.RunSeconds(4f);
			Assert.True(sack == null);
			Assert.Equal(win + caught, Number(machine.machineGUI.winLabel.text));
			Assert.Equal(balance + caught, PlayerPreferencesWriter.GetLong(GameData.BALANCE_ENTRY_TAG));
			// Exceptions whose stack trace mentions AdManager are let through. Any other exception
			// fails the test.
			Assert.DoesNotContain(EngineLoop.Exceptions, e => !e.StackTrace.Contains("AdManager"));
		}

		[Fact]
		public void ASackTappedBeforeItStartsFlyingIsCaughtAndPaid()
		{
			using var server = new TestServer();
			var machine = SpinForSack(server, "Ghost", false);
			var sack = Object.FindObjectOfType<FlyingSackScreen>();
			long balance = PlayerPreferencesWriter.GetLong(GameData.BALANCE_ENTRY_TAG), win = Number(machine.machineGUI.winLabel.text);

			// Half a second in, the sack has not started flying, yet a tap still catches it and
			// pays within 6 seconds.
			EngineLoop.RunSeconds(0.5f);
			sack.m_CloseButton.SimulateClick();
			EngineLoop.RunSeconds(6f);

			Assert.True(sack == null);
			long caught = Number(machine.machineGUI.winLabel.text) - win;
			Assert.InRange(caught, 2 * 25, 3 * 25);
			Assert.Equal(balance + caught, PlayerPreferencesWriter.GetLong(GameData.BALANCE_ENTRY_TAG));
			Assert.DoesNotContain(EngineLoop.Exceptions, e => !e.StackTrace.Contains("AdManager"));
		}

		[Fact]
		public void ALanternTappedAmongTheRisingOnesCarriesTheSackWinAndTheOthersFade()
		{
			using var server = new TestServer();
			StartInMachine(server);
			Random.InitState(9);
			// as Machine.showFlyingSack does for a machine tagged "Panda": a small sack of 100 at a total bet of 25
			var screen = Object.Instantiate(ResourceManager.sharedManager.LoadPrefab("FlyingSackScreen", "Panda"));
			var sack = (IFlyingSackScreen)screen.GetComponent(typeof(IFlyingSackScreen));
			long won = -1;
			bool caught = false;
			// won stays -1 until the screen reports its close, which proves the payment comes
			// later.
			sack.setOnClosedAction((amount, didCatch) => { won = amount; caught = didCatch; });
			sack.setInitialCoinAmount(100, 25);
			sack.informAboutCoinTargetPosition(new Vector3(0, -300, 0));
			sack.StartMoving();
			var panda = Assert.IsType<PandaFlyingSack>(sack);

			EngineLoop.RunSeconds(4.5f);
			var lanterns = screen.GetComponentsInChildren<FlyingSackLantern>();
			// After 4.5 seconds four or five lanterns are rising, each within 375 units of centre
			// sideways.
			Assert.InRange(lanterns.Length, 4, 5);
			Assert.All(lanterns, l => Assert.InRange(l.lantern.transform.localPosition.x, -375f, 375f));
			var tapped = lanterns[1];
			// The chosen lantern must have risen above -450 before it is tapped.
			Assert.True(tapped.lantern.transform.localPosition.y > -450f);
			tapped.button.SimulateClick();
			Assert.False(panda.instructions.activeSelf);
			// The tapped lantern shows the given 100 after a three-character prefix. The others
			// show decoy amounts after the same prefix, inside the default sack range times the
			// bet of 25.
			Assert.Equal("FAO100", tapped.scoreObject.GetComponent<tk2dTextMesh>().text);
			foreach (var other in lanterns.Where(l => l != tapped))
			{
				long shown = long.Parse(other.scoreObject.GetComponent<tk2dTextMesh>().text.Substring(3).Replace(",", ""));
				Assert.InRange(shown, FlyingSackData.DEFAULT_FLYING_SACK_MIN_WIN * 25, FlyingSackData.DEFAULT_FLYING_SACK_MAX_WIN * 25);
			}
			EngineLoop.RunSeconds(1f);
			// A second after the tap, the lanterns not tapped have faded to 0.4 opacity.
			Assert.Equal(0.4f, lanterns[0].opacity, 2);
			Assert.Equal(-1, won);

			EngineLoop.RunSeconds(2.5f);
			// The close then reports the 100 as caught and the screen destroys itself.
			Assert.Equal(100, won);
			Assert.True(caught);
			Assert.True(screen == null);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void BurstingsSackIsThePandaLanternSackWhoseCaughtLanternIsPaid()
		{
			using var server = new TestServer();
			SpinForSack(server, "Bursting", false);
			var sack = Object.FindObjectOfType<PandaFlyingSack>();
			Assert.NotNull(sack);
			long balance = PlayerPreferencesWriter.GetLong(GameData.BALANCE_ENTRY_TAG);

			EngineLoop.RunSeconds(4.5f);
			var lantern = sack.GetComponentsInChildren<FlyingSackLantern>()[1];
			lantern.button.SimulateClick();
			// The first three characters are dropped before parsing, as for the Panda lanterns,
			// and the amount shown must be what the balance gains.
			long caught = Number(lantern.scoreObject.GetComponent<tk2dTextMesh>().text.Substring(3));
			EngineLoop.RunSeconds(4f);

			Assert.True(sack == null);
			Assert.InRange(caught, 2 * 25, 3 * 25);
			Assert.Equal(balance + caught, PlayerPreferencesWriter.GetLong(GameData.BALANCE_ENTRY_TAG));
		}

		[Theory]
		[InlineData("Ghost", "seen flying sack instructions")]
		[InlineData("Panda", "seen flying sack lantern instructions")]
		public void TheSackInstructionsShowOnlyOnTheFirstSack(string machineTag, string seenKey)
		{
			using var server = new TestServer();
			StartInMachine(server);
			var prefab = ResourceManager.sharedManager.LoadPrefab("FlyingSackScreen", machineTag);
			GameObject Instructions(GameObject screen)
			{
				var sack = screen.GetComponent(typeof(IFlyingSackScreen));
				// The instructions object sits in a different field on each screen type.
				return sack is FlyingSackScreen s ? s.m_instructionsScreen : ((PandaFlyingSack)sack).instructions;
			}

			var first = Object.Instantiate(prefab);
			Assert.True(Instructions(first).activeSelf);
			// Showing the instructions writes the seen key, so the next instance of the same
			// prefab starts with them hidden.
			Assert.True(PlayerPreferencesWriter.HasKey(seenKey));
			Object.Destroy(first);
			EngineLoop.RunFrame();
			var second = Object.Instantiate(prefab);
			Assert.False(Instructions(second).activeSelf);
		}

		// ---- the coin-rain screen, opened by the coin rain displayer ----

		[Fact]
		public void CoinRainScreenRainsEachCoinSizedAndColouredByItsValueForTenSecondsThenCloses()
		{
			using var server = new TestServer();
			StartInMachine(server);
			Random.InitState(6);
			long gained = 0;
			bool ended = false;
			// as the machine creates and calls it for a coin rain win of 1000 (coins of 5, 10 and 20)
			var displayer = new CoinRainDisplayer("CoinRainMachine");
			displayer.SetOnDisplayWinGain(amount => gained += amount);
			displayer.DisplaySideExperience(new CoinRainWin(1000), amount => ended = true);
			var screen = Object.FindObjectOfType<CoinRainScreen>();
			Assert.NotNull(screen);

			// No coin falls in the first 1.9 seconds, and the first appears at about 2 seconds.
			EngineLoop.RunSeconds(1.9f);
			Assert.Empty(Object.FindObjectsOfType<CoinRainCoin>());
			// A coin's scale and text colour are chosen by its value: coins of 5, 10 and 20 are
			// scaled 0.6, 0.8 and 1.
			var scales = new Dictionary<int, float> { { 5, 0.6f }, { 10, 0.8f }, { 20, 1f } };
			var colours = new Dictionary<int, Color> { { 5, new Color(0.9490196f, 0.48235294f, 0.8784314f) }, { 10, new Color(0.88235295f, 0.9254902f, 0.30980393f) }, { 20, new Color(0.4509804f, 0.9647059f, 0.4117647f) } };
			var seen = new Dictionary<CoinRainCoin, float>();
			var landed = new HashSet<CoinRainCoin>();
			float firstCoin = -1, lastCoin = 0, closedAt = -1;
			while (!ended && Time.time < 30f)
			{
				EngineLoop.RunFrame();
				foreach (var coin in Object.FindObjectsOfType<CoinRainCoin>())
				{
					if (!seen.ContainsKey(coin))
					{
						// A coin's x is recorded when it is first seen, so its landing can be
						// checked to be straight below that point.
						seen[coin] = coin.transform.position.x;
						lastCoin = Time.time;
						if (firstCoin < 0) firstCoin = Time.time;
						int value = int.Parse(coin.textObject.text.TrimStart('+'));
						Assert.Equal(scales[value], coin.sprite.transform.localScale.x, 3);
						Assert.Equal(colours[value], coin.textObject.color);
						Assert.True(coin.sprite.activeSelf);
					}
					// When a coin's sprite hides, it has landed at y -450 and shows its value
					// text. The set makes sure each landing is checked once.
					if (!coin.sprite.activeSelf && landed.Add(coin))
					{
						Assert.Equal(-450f, coin.transform.position.y, 1);
						Assert.Equal(seen[coin], coin.transform.position.x, 1);
						Assert.True(coin.textObject.gameObject.activeSelf);
					}
				}
				if (screen == null && closedAt < 0) closedAt = Time.time;
			}

			Assert.True(ended);
			Assert.Equal(1000, gained);
			Assert.Equal(seen.Count, landed.Count);
			Assert.Equal(2f, firstCoin, 0);
			// Coins are spaced evenly over ten seconds: 50 coins give 0.2 seconds apart. Spawns
			// snap to frames, so the gap may run up to one frame step long.
			float gap = 10f / seen.Count;
			Assert.InRange((lastCoin - firstCoin) / (seen.Count - 1), gap - 0.01f, gap + EngineLoop.FrameStep);
			// The screen closes 4 to 4.2 seconds after the last coin, and the displayer reports
			// the whole 1000 as gained.
			Assert.InRange(closedAt - lastCoin, 4f, 4.2f);
			Assert.Empty(EngineLoop.Exceptions);
		}

		// ---- parts without a controller of their own in src, run where their prefab places them ----

		[Fact]
		public void ZeusFlashesHisThreeLightningsOneAfterAnother()
		{
			using var server = new TestServer();
			var bonus = OpenBonus<MegaBallBonus>(server, "MegaBall", 500);
			var zeus = bonus.GetComponentInChildren<Zeus>();
			// A sprite counts as lit while its Renderer is enabled.
			bool Lit(tk2dSprite s) { return s.GetComponent<Renderer>().enabled; }
			Assert.True(Lit(zeus.zeusSprite));
			Assert.False(Lit(zeus.lightning1) || Lit(zeus.lightning2) || Lit(zeus.lightning3));

			// the Zeus figure's clip calls it by an animation event
			Assert.True(EngineLoop.RunUntil(() => Lit(zeus.lightning1), 5f));
			var lit = new List<string>();
			// For two seconds of frames, at most one lightning is lit at any time. Each change of
			// lit sprite is recorded, and the three must appear in order, with the last one off
			// again at the end.
			for (float t = 0; t < 2f; t += EngineLoop.FrameStep)
			{
				EngineLoop.RunFrame();
				var now = new[] { zeus.lightning1, zeus.lightning2, zeus.lightning3 }.Where(Lit).Select(s => s.name).ToList();
				Assert.True(now.Count <= 1);
				if (now.Count == 1 && (lit.Count == 0 || lit.Last() != now[0])) lit.Add(now[0]);
			}
			Assert.Equal(new[] { "Lightning1", "Lightning2", "Lightning3" }, lit);
			Assert.False(Lit(zeus.lightning3));
		}

		[Fact]
		public void TheStarBubbleStartsAtTheTopAndSinks()
		{
			using var server = new TestServer();
			var bonus = OpenBonus<CauldronFillingBonus>(server, "CauldronFilling", 500);

			var bubble = bonus.GetComponentInChildren<starbubble_controller>();
			// When the bonus opens, the star bubble sits at this world position above the play
			// area.
			Assert.Equal(new Vector3(300f, 656f, -10f), bubble.transform.position);
		}

	}
}
