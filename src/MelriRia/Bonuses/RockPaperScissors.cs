/*
 * Runs a best-of-three rock-paper-scissors bonus in which the code, not chance alone, decides each
 * round's outcome. StartBonus stores the end callback and asks a results generator for a list of
 * score entries. Each player win takes the first entry and adds it to the displayed score. A
 * weapon press hides the buttons, picks the enemy weapon and plays the clash animation. The
 * buttons then come back, or once either side has three wins, EndGame runs, closes the screen and
 * reports back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses
{
	[RequireComponent(typeof(Screen))]
	public class RockPaperScissors : AbstractBonus
	{
		/// <summary>
		/// Percent chance per round, checked first, that the enemy copies the player's weapon.
		/// </summary>
		private const int CHANCE_TO_MAKE_DRAW = 20;
		/// <summary>
		/// Percent chance of forcing an enemy win while the enemy has fewer than two wins; checked
		/// only after a draw is ruled out.
		/// </summary>
		private const int PERCENTAGE_TO_STOP_ENEMY_VICTORY_STREAK = 70;
		/// <summary>
		/// Score step: amounts given to StartBonus must be a multiple of it, and it is passed to
		/// the generator as the entry size.
		/// </summary>
		private int victoryFrequencyPerScore = 25;

		/// <summary>
		/// Score entries still to be handed out; player wins take from the front, so an empty list
		/// means the player cannot win a round.
		/// </summary>
		private List<int> currentLevelAvailableVictories = new List<int>();

		private Action<int> onBonusEnd;
		private Screen screen;

		private List<WeaponSelectButton> weaponButtons = new List<WeaponSelectButton>();

		private int currentAmountOfEnemyVictories;
		private int currentAmountOfPlayerVictories;

		public GameObject enemyClashSprite;
		public GameObject playerClashSprite;

		public RockPaperScissorsScoreBoard scoreBoard;

		public Sprite rockSprite;
		public Sprite paperSprite;
		public Sprite scissorSprite;

		public Animator bonusAnimator;

		/// <summary>
		/// Set by DisplayClash and run from OnClashAnimationEnd; holds what the current round does
		/// after its clash.
		/// </summary>
		private Action onClashAnimationEnd;

		/// <summary>
		/// Reset at each weapon choice and set only on a player win, so coins fly only for those
		/// hits.
		/// </summary>
		private bool playerWonWithAddedCoins;

		public AudioClip hitSound;
		public AudioClip backgroundSound;
		public AudioClip itemFlyingSound;

		/// <summary>
		/// Running total of awarded entries; each score tween animates toward this value.
		/// </summary>
		private int wonScore;

		private int _displayedScore;

		/// <summary>
		/// The score tween sets this property by its string name, so renaming it breaks the
		/// count-up; each set also rewrites the score text.
		/// </summary>
		public int displayedScoreProp
		{
			get
			{
				return this._displayedScore;
			}
			set
			{
				this._displayedScore = value;
				this.scoreText.text = Tools.getNumericFormatString(value);
			}
		}

		private int startScoreTotal;
		private bool rewardHasCompletionBonus;

		public GameObject player;
		public GameObject enemy;

		public GameObject InstructionsScreen;
		public GameObject infoScreen;

		public tk2dUIItem infoScreenButton;

		public tk2dTextMesh ChooseYourWeaponTextMesh;
		public tk2dTextMesh scoreText;

		public override void StartBonus(int scoreAmount, Action<int> onBonusEnd)
		{
			// Kept unchanged and passed to onBonusEnd at the end, whatever was won in the rounds.
			startScoreTotal = scoreAmount;

			if (ShouldShowInstructions)
			{
				Instantiate(InstructionsScreen);
			}

			this.onBonusEnd = onBonusEnd;

			// Fills the entry list before any round; if the amount is not a multiple of the step,
			// the list stays empty and every non-draw round goes to the enemy.
			Display(scoreAmount);

			SoundManager.sharedManager().crossInBackgroundMusic(backgroundSound);
		}

		private void Start()
		{
			screen = GetComponent<Screen>();

			// Each button found here gets onWeaponChoose wired to its event; buttons added later
			// are not wired.
			WeaponSelectButton[] buttons = GetComponentsInChildren<WeaponSelectButton>();

			foreach (WeaponSelectButton button in buttons)
			{
				weaponButtons.Add(button);
				button.onWeaponSelect += onWeaponChoose;
			}

			enemyClashSprite.SetActive(false);
			playerClashSprite.SetActive(false);

			infoScreenButton.OnClick += onInfoScreenPress;
		}

		private void onInfoScreenPress()
		{
            Instantiate(infoScreen);
        }

		private void DisplayClash(WeaponTypes playerWeapon, WeaponTypes enemyWeapon, Action onEnd)
		{
			enemyClashSprite.SetActive(true);
			SpriteRenderer renderer = enemyClashSprite.GetComponent<SpriteRenderer>();
			renderer.sprite = getSpriteForWeaponType(enemyWeapon);

			playerClashSprite.SetActive(true);
			SpriteRenderer renderer2 = playerClashSprite.GetComponent<SpriteRenderer>();
			renderer2.sprite = getSpriteForWeaponType(playerWeapon);

			if (itemFlyingSound != null)
			{
				SoundManager.sharedManager().playEffect(itemFlyingSound);
			}

			onClashAnimationEnd = onEnd;

			// isTwoWeaponsWin is called with the enemy weapon first, so true here means the
			// enemy's weapon beats the player's.
			if (playerWeapon == enemyWeapon)
			{
				bonusAnimator.SetTrigger("ClashDraw");
			}
			else if (isTwoWeaponsWin(enemyWeapon, playerWeapon))
			{
				bonusAnimator.SetTrigger("ClashEnemyWin");
			}
			else
			{
				bonusAnimator.SetTrigger("ClashPlayerWin");
			}
		}

		/// <summary>
		/// True when the first argument beats the second, e.g. (SCISSORS, PAPER) is true and
		/// (PAPER, SCISSORS) is false; equal weapons give false.
		/// </summary>
		private bool isTwoWeaponsWin(WeaponTypes playerWeapon, WeaponTypes enemyWeapon)
		{
			if (playerWeapon == WeaponTypes.PAPER && enemyWeapon == WeaponTypes.ROCK)
			{
				return true;
			}

			if (playerWeapon == WeaponTypes.SCISSORS && enemyWeapon == WeaponTypes.PAPER)
			{
				return true;
			}

			if (playerWeapon == WeaponTypes.ROCK && enemyWeapon == WeaponTypes.SCISSORS)
			{
				return true;
			}

			return false;
		}

		private Sprite getSpriteForWeaponType(WeaponTypes weaponType)
		{
			if (weaponType == WeaponTypes.PAPER)
				return paperSprite;
			if (weaponType == WeaponTypes.ROCK)
				return rockSprite;
			
			// Any value other than PAPER or ROCK gets the scissors sprite.
			return scissorSprite;
		}

		private void OnClashAnimationEnd()
		{
			// The round's continuation runs before the sprites are hidden and the lights updated;
			// the win counters were already raised when the enemy weapon was chosen, so the lights
			// include this round.
			onClashAnimationEnd();
			enemyClashSprite.SetActive(false);
			playerClashSprite.SetActive(false);

			scoreBoard.showEnemyWinLights(currentAmountOfEnemyVictories);
			scoreBoard.showPlayerWinLights(currentAmountOfPlayerVictories);
		}

		private void EnableUI()
		{
			foreach (WeaponSelectButton button in weaponButtons)
			{
				button.Enable();
			}

			infoScreenButton.enabled = true;
		}

		private void DisableUI()
		{
			foreach (WeaponSelectButton button in weaponButtons)
			{
				button.Disable();
			}

			infoScreenButton.enabled = false;
		}

		/// <summary>
		/// Returns the weapon the given one beats: PAPER gives ROCK, ROCK gives SCISSORS, anything
		/// else gives PAPER; used when the enemy must lose.
		/// </summary>
		private WeaponTypes getVectoryWeaponFor(WeaponTypes chosenWeapon)
		{
			if (chosenWeapon == WeaponTypes.PAPER)
				return WeaponTypes.ROCK;
			if (chosenWeapon == WeaponTypes.ROCK)
				return WeaponTypes.SCISSORS;

			return WeaponTypes.PAPER;
		}

		/// <summary>
		/// Returns the weapon that beats the given one: PAPER gives SCISSORS, ROCK gives PAPER,
		/// anything else gives ROCK.
		/// </summary>
		private WeaponTypes getLoseWeaponFor(WeaponTypes chosenWeapon)
		{
			if (chosenWeapon == WeaponTypes.PAPER)
				return WeaponTypes.SCISSORS;
			if (chosenWeapon == WeaponTypes.ROCK)
				return WeaponTypes.PAPER;

			return WeaponTypes.ROCK;
		}

		private void onEnemyWeaponHit()
		{
			ParticleSystem enemyParticleSystem = enemyClashSprite.GetComponentInChildren<ParticleSystem>();
			enemyParticleSystem.Play();
			SoundManager.sharedManager().playEffectAndDestroy(hitSound);
		}

		private void onPlayerWeaponHit()
		{
			ParticleSystem playerParticleSystem = playerClashSprite.GetComponentInChildren<ParticleSystem>();
			playerParticleSystem.Play();
			SoundManager.sharedManager().playEffectAndDestroy(hitSound);

			if (playerWonWithAddedCoins)
			{
				// Coins start 200 units below the scoreboard and fly up into it.
				Vector3 sourcePosition = scoreBoard.transform.position - new Vector3(0f, 200f, 0f);

				Tools.ShootCoinsAt(
					sourcePosition,
					scoreBoard.transform.position,
					duration: 1.0f,
					numberOfCoins: 10,
					target: this
				);
			}
		}

		private void addPlayerVictory()
		{
			currentAmountOfPlayerVictories++;
		}

		private void addEnemyVictory()
		{
			currentAmountOfEnemyVictories++;
		}

		private void addToScore(int score, float delay)
		{
			wonScore += score;
			// Stops any running count-up so two tweens never drive displayedScoreProp at once; the
			// new tween runs to the new total.
			Go.killAllTweensWithTarget(this);
			GoTweenConfig scoreConfig = new GoTweenConfig()
				.addTweenProperty(new IntTweenProperty("displayedScoreProp", wonScore))
				.setEaseType(GoEaseType.ExpoInOut)
				.setDelay(delay);

			// Two-second ease; on completion only the backing field is set, so the text keeps the
			// last value the tween wrote.
			GoTween scoreTween = new GoTween(this, 2f, scoreConfig, tween => {
				this._displayedScore = wonScore;
			});

			Go.addTween(scoreTween);
		}

		private GoTween getUIMovementTween(GameObject gameObject, float yMovement)
		{
			// Relative move: the object shifts by yMovement from where it is, so down 300 and then
			// up 300 returns it to its start.
			GoTweenConfig scoreConfig = new GoTweenConfig()
				.addTweenProperty(new PositionTweenProperty(new Vector3(0.0f, yMovement, 0.0f), true, true))
				.setEaseType(GoEaseType.ExpoInOut);

			GoTween scoreTween = new GoTween(gameObject.transform, 1f, scoreConfig, tween => {
			});

			return scoreTween;
		}

		private void HideChooseWeaponText()
		{
			Go.killAllTweensWithTarget(ChooseYourWeaponTextMesh);
			GoTweenConfig scoreConfig = new GoTweenConfig()
				.addTweenProperty(new ColorTweenProperty("color", new Color(1, 1, 1, 0)))
				.setEaseType(GoEaseType.SineIn);

			GoTween scoreTween = new GoTween(ChooseYourWeaponTextMesh, 1f, scoreConfig, tween => {
			});

			Go.addTween(scoreTween);
		}

		private void ShowChooseWeaponText()
		{
			Go.killAllTweensWithTarget(ChooseYourWeaponTextMesh);
			GoTweenConfig scoreConfig = new GoTweenConfig()
				.addTweenProperty(new ColorTweenProperty("color", new Color(1, 1, 1, 1)))
				.setEaseType(GoEaseType.SineIn);

			GoTween scoreTween = new GoTween(ChooseYourWeaponTextMesh, 1f, scoreConfig, tween => {
			});

			Go.addTween(scoreTween);
		}

		private void onWeaponChoose(WeaponTypes weapon, GameObject button)
		{
			// Cleared first so that a draw or a loss after an earlier player win shoots no coins.
			playerWonWithAddedCoins = false;

			HideChooseWeaponText();

			GoTweenFlow uiAnimationComplexTween = new GoTweenFlow();

			foreach (WeaponSelectButton weaponButton in weaponButtons)
			{
				float uiDelay = 0;

				if (weaponButton.gameObject == button)
				{
					// The pressed button leaves half a second after the others.
					uiDelay = 0.5f;
				}

				uiAnimationComplexTween
					.insert(uiDelay, getUIMovementTween(weaponButton.gameObject, -300.0f));
			}

			uiAnimationComplexTween.insert(0, getUIMovementTween(infoScreenButton.gameObject, -300.0f));

			// Buttons stay disabled until the return tween completes, so a second press cannot
			// start an overlapping round.
			DisableUI();

			uiAnimationComplexTween.setOnCompleteHandler(tween => {
				WeaponTypes chosenPlayerWeapon = weapon;
				WeaponTypes enemyWeapon;

				bool isEndingFight = false;

				// Outcome order: 20% draw; otherwise, while the enemy has under two wins, 70%
				// enemy win; otherwise an enemy win if no entries remain, else a player win.
				// Example: enemy at 0 wins, rolls 50 then 30: no draw, 30 < 70, so the enemy wins.
				if (UnityEngine.Random.Range(0, 100) < CHANCE_TO_MAKE_DRAW)
				{
					enemyWeapon = chosenPlayerWeapon;
				}
				else if (currentAmountOfEnemyVictories < 2 && UnityEngine.Random.Range(0, 100) < PERCENTAGE_TO_STOP_ENEMY_VICTORY_STREAK)
				{
					enemyWeapon = getLoseWeaponFor(chosenPlayerWeapon);
					addEnemyVictory();
				}
				else if (currentLevelAvailableVictories.Count == 0)
				{
					enemyWeapon = getLoseWeaponFor(chosenPlayerWeapon);
					addEnemyVictory();
				}
				else
				{
					// Despite the name, this is the entry's value, added straight to the score.
					int addedToScoreEntryIndex = currentLevelAvailableVictories[0];

					// The 2.5 s delay lets the count-up start after the clash has played.
					addToScore(addedToScoreEntryIndex, 2.5f);
					currentLevelAvailableVictories.RemoveAt(0);

					addPlayerVictory();
					playerWonWithAddedCoins = true;
					enemyWeapon = getVectoryWeaponFor(chosenPlayerWeapon);
				}

				// The first side to three wins ends the bonus; draws add to neither count.
				if (currentAmountOfPlayerVictories == 3 || currentAmountOfEnemyVictories == 3)
				{
					isEndingFight = true;
				}

				DisplayClash(chosenPlayerWeapon, enemyWeapon, () => {
					if (isEndingFight)
					{
						// Buttons stay hidden and disabled from here on; EndGame takes over.
						StartCoroutine(EndGame());
					}
					else
					{
						GoTweenFlow uiAnimationComplexTween2 = new GoTweenFlow();

						foreach (WeaponSelectButton weaponButton in weaponButtons)
						{
							uiAnimationComplexTween2
								.insert(0.0f, getUIMovementTween(weaponButton.gameObject, 300.0f));
						}

						uiAnimationComplexTween2.insert(0.0f, getUIMovementTween(infoScreenButton.gameObject, 300.0f));
						uiAnimationComplexTween2.setOnCompleteHandler(flowTween => {
							EnableUI();
							ShowChooseWeaponText();
						});
						uiAnimationComplexTween2.play();
					}
				});
			});

			uiAnimationComplexTween.play();
		}

		private IEnumerator EndGame()
		{
			// With a completion bonus, the first remaining entry is paid after one second, coins
			// fly from board to player, and a five-second wait follows; otherwise there is a plain
			// four-second wait.
			if (rewardHasCompletionBonus)
			{
				yield return new WaitForSeconds(1.0f);

				if (currentLevelAvailableVictories.Count > 0)
				{
					// After three player wins with four entries this is the fourth entry; after
					// fewer wins it is the next unclaimed one.
					int limitedBonus = currentLevelAvailableVictories[0];
					addToScore(limitedBonus, 0f);
					Tools.ShootCoinsAt(
						scoreBoard.transform.position,
						player.transform.position,
						duration: 2.0f,
						numberOfCoins: 20,
						target: this
					);

					yield return new WaitForSeconds(5.0f);
				}
			}
			else
			{
				yield return new WaitForSeconds(4.0f);
			}
			

			SoundManager.sharedManager().crossInSpinSound();

			// The callback runs once the screen has closed and receives the starting amount.
			screen.Close(() =>
			{
				onBonusEnd(startScoreTotal);
			});
		}

		private void Display(int winAmount)
		{
			// Example: with step 25, 100 passes, while 110 leaves 10 and returns early, with no
			// entries and no completion bonus.
			if (winAmount % victoryFrequencyPerScore != 0)
			{
				Debug.Log("Erroneous score display - resorting to default score bonus");
				return;
			}

			LimitedLengthBonusResultsGeneratorWithCompletionReward generator = (LimitedLengthBonusResultsGeneratorWithCompletionReward)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLengthWithCompletionReward);

			// Requests entries for three rounds at the score step; they are kept in the
			// generator's order.
			List<BonusResultEntry> limitedBonus = generator.GenerateBonusResults(winAmount, 3, victoryFrequencyPerScore);

			// A fourth entry beyond the three rounds is treated as the completion reward.
			if (limitedBonus.Count == 4)
			{
				rewardHasCompletionBonus = true;
			}

			foreach (BonusResultEntry entry in limitedBonus)
			{
				// Entry values are cast to int, dropping any fraction.
				currentLevelAvailableVictories.Add((int)entry.EntryValue);
			}
		}
	}
}
