using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;
using MelriRia;

namespace MelriRia.Bonuses
{
	/// <summary>
	/// Guarantees the Screen that startGame fetches and BonusEnd closes.
	/// </summary>
	[RequireComponent(typeof (Screen))]
	public class MoneyJar : AbstractBonus
	{
		public AudioClip					coinHitJarSound;
		public AudioClip					coinHitCoinSound;
		public AudioClip					coinWinSound;
		public AudioClip					JarDraggingSound;
		public AudioClip					correctAnswer;
		public AudioClip					wrongAnswer;
		public AudioClip					torchesBurn;
		public AudioClip					backgroundTune;
		public AudioClip					lionRoar;
		public AudioClip					megaStagePassageTune;
		public AudioClip					megaJarWin;

		private AudioSource					spinningCoinSoundChannel;
		private AudioSource					jarDraggingSoundChanel;
		private AudioSource					coinWinSoundChanelPlaying;
		private AudioSource					torchesBurningSound;

		public	GameObject					o_jar1;
		public	GameObject					o_jar2;
		public	GameObject					o_jar3;
		public	GameObject					o_megaJar;
		public	GameObject					o_BackGround;
		public	GameObject					o_LionHead;
		public	GameObject					o_coinSpawningPoint;
		public	GameObject					o_questionBar;

		public GameObject					o_BronzeCoinPref;
		public GameObject					o_SilverCoinPref;
		public GameObject					o_GoldCoinPref;

		public GameObject					o_DiamondPref;
		public GameObject					o_RubyPref;
		public GameObject					o_EmeraldPref;
		public GameObject					o_SaphirPref;
		public GameObject					o_AmethystPref;

		public GameObject					o_BG_1;
		public GameObject					o_BG_2;
		public GameObject					o_BG_3;
		public GameObject					o_BG_MEGA;
		public GameObject					o_LeftEyeParticle;
		public GameObject					o_rightEyeParticle;

		public	GameObject					o_Vanim;
		public	GameObject					o_Xanim;
		public	tk2dTextMesh				o_TotalScoreText;
		public	tk2dTextMesh				o_RoundScoreText;
		public	tk2dTextMesh				o_option_1_text;
		public	tk2dTextMesh				o_option_2_text;
		public	tk2dTextMesh				o_option_3_text;

		public	tk2dButton					o_option_1_btn;
		public	tk2dButton					o_option_2_btn;
		public	tk2dButton					o_option_3_btn;

		private List<GameObject>			s_SpawnedCoins				= new List<GameObject>();

		private List<BonusResultEntry>		s_RoundsResultsList			= new List<BonusResultEntry>();
		private Vector3						s_QuestionBarInitialPosition;
		private Vector3						s_QuestionBarInFocusPosition;

		private	enum eCoin
		{
			bronze = 1,
			silver = 5,
			gold = 10,
		}

		private enum eGem
		{
			Ruby = 1,
			Saphir = 2,
			Emerald = 3,
			Amethyst = 4,
			Diamond = 5
		}
		
		private System.Random s_RandomValueGenerator = new System.Random ();
		private enum eLevel 
		{
			one = 0,
			two = 1,
			three = 2,
			mega = 3,
			end = 4
		};

		private const int	kNumberOfMiniGames				= 4;
		private const int   kNumberOfRegularMiniGames		= 3;
		private const int	kBonusMultiplier				= 50;
		
		private	int			s_CoinMinCount					= kBonusMultiplier;
		private	int			s_CoinMaxCount					= kBonusMultiplier * 2;

		private	bool		[] s_WinConditions				= new bool[kNumberOfMiniGames];
		private	int			s_InitialBonusScore;
		private	int			s_NumberOfRounds;
		private	bool		s_IsMegaStageExecuted;
		private eLevel		s_Level;

		private Vector3		s_portaitCameraPosition;
		private Vector3		s_landscapeCameraPosition;

		// NUMBER OF ROUND RESULTS
		private int			s_roundsCounter;
		private int			s_currentRoundCoinAmount;
		private int			s_buttonValue;
		private int			s_totalBonusGain;

		// BONUS ENDING CALLBACK FUNCTION
		private	Action<int> s_onBonusEndCallback;

		private Screen		s_Screen;

		private bool		isUserInteractionPermited;

		private GameObject	s_currentActiveJar;

		void Start ()
		{
		}
		
		// "overide" StartBonus to be able to define OnEnd callback 
		public override void StartBonus(	int scoreAmount,
											Action<int> onBonusEnd)
		{
			s_totalBonusGain = scoreAmount;
			s_InitialBonusScore = scoreAmount;

			s_RoundsResultsList = new LimitedLengthBonusResultsGeneratorWithCompletionReward().GenerateBonusResults (scoreAmount,
																													kNumberOfRegularMiniGames,
																													kBonusMultiplier);

			s_onBonusEndCallback = onBonusEnd;

			initGame ();
			startGame ();
		}

		/// <summary>
		/// Use this for initialization
		/// </summary>
		private void initGame ()
		{

			// All four jars report hits to the same handler.
			o_jar1.GetComponentInChildren<Jar>().onCoinHit	= 	coinCollisionWithJar;
			o_jar2.GetComponentInChildren<Jar>().onCoinHit	= 	coinCollisionWithJar;
			o_jar3.GetComponentInChildren<Jar>().onCoinHit	= 	coinCollisionWithJar;
			o_megaJar.GetComponentInChildren<Jar>().onCoinHit	= 	coinCollisionWithJar;

			s_NumberOfRounds 			= 	s_RoundsResultsList.Count;
			decideWhichRoundWillBeWon();

			o_option_1_btn.ButtonPressedEvent += OnButtonClick;
			o_option_2_btn.ButtonPressedEvent += OnButtonClick;
			o_option_3_btn.ButtonPressedEvent += OnButtonClick;

			// Buttons stay off until executeLevel enables them after the coins have spawned.
			disableButtons ();

			s_portaitCameraPosition 	= 	Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0f));
			// This is jar1's x mirrored across the camera centre. Example: jar1 at x = -10 and
			// camera at x = 0 gives 10. Jars leave toward this point.
			s_landscapeCameraPosition	= 	new Vector3(o_jar1.transform.position.x + Math.Abs(s_portaitCameraPosition.x - o_jar1.transform.position.x)*2, 
															o_jar1.transform.position.y, 
															o_jar1.transform.position.z);

			s_roundsCounter				= 	s_RoundsResultsList.Count;
			// The mega stage runs only when the generator returned exactly kNumberOfMiniGames
			// entries; getNextLevel reads this flag after level three.
			s_IsMegaStageExecuted		= 	s_roundsCounter == 4;

			// DEFINE SCORE BAR POSITIONS
			moveStaticElementsToProperPosition();
		}

		private void coinCollisionWithJar(GameObject coin)
		{
			SoundManager.sharedManager().playEffect(coinHitJarSound);
			var coinTraits 	= 	coin.GetComponentInChildren<Rigidbody2D>();
			// Freezing on contact keeps coins that reach the jar from bouncing back out.
			coinTraits.isKinematic 		= 	true;
		}

		private void coinCollisionWithCoin(GameObject coin)
		{
			// On the mega stage coinHitCoinSound is played only in about a third of the hits.
			if (s_Level == eLevel.mega) 
			{
				if (s_RandomValueGenerator.Next() % 3 == 0)
				{
					SoundManager.sharedManager().playEffect(coinHitCoinSound);
				}
			}
			else
			{
				SoundManager.sharedManager().playEffect(coinHitCoinSound);
			}
		}

		///	<summary>
		///	This function decides which round the player will win.
		///	We need this to create a game experiance that will not feel cheating.
		///	</summary>
		private void decideWhichRoundWillBeWon()
		{
			// Winning rounds must line up with result entries, because getCurrentLevelCoinAmount
			// removes one entry per winning round. With 4 entries every level wins, including
			// mega. With 1 entry one regular level wins. Otherwise two of the three regular levels
			// win and mega does not.
			if (s_NumberOfRounds == kNumberOfMiniGames) 
			{
				for (int roundNumber = 0; roundNumber < kNumberOfMiniGames; roundNumber++)
				{
					s_WinConditions[roundNumber] = true;
				}
			}
			else if (s_NumberOfRounds == 1)
			{
				// Next() % 3 gives 0 to 2, so the single winning round is always a regular level
				// and never mega.
				int winningRound = s_RandomValueGenerator.Next() % kNumberOfRegularMiniGames;
				for (int roundNumber = 0; roundNumber < kNumberOfMiniGames; roundNumber++)
				{
					s_WinConditions[roundNumber] = roundNumber == winningRound;
				}
			}
			else
			{
				int losingRound = s_RandomValueGenerator.Next() % kNumberOfRegularMiniGames;
				for (int roundNumber = 0; roundNumber < kNumberOfRegularMiniGames; roundNumber++)
				{
					s_WinConditions[roundNumber] = roundNumber != losingRound;
				}
				// Mega is marked lost here; it is only played when there are exactly 4 entries,
				// and that case takes the first branch.
				s_WinConditions[kNumberOfRegularMiniGames] = false;
			}
		}

		private void startGame()
		{
			// play background music
			SoundManager.sharedManager().crossInBackgroundMusic (backgroundTune);
			s_Screen		=	GetComponent<Screen>();
			StartCoroutine (executeLevel (eLevel.one));
		}

		private IEnumerator executeLevel (eLevel level)
		{
			loadNextLevel (level);

			moveJarToCenter (s_currentActiveJar);

			// This wait matches the 3-second jar entrance tween, so coins start falling once the
			// jar is centred.
			yield return new WaitForSeconds (3.0f);
			// s_currentRoundCoinAmount is the money for the round, while s_buttonValue, set inside
			// spitCoinsFromLionMouth, is the number of objects spawned. setButtonValues must
			// therefore run after the spitting coroutine finishes.
			s_currentRoundCoinAmount = getCurrentLevelCoinAmount ();
			// spit number 'gold' from lion mouth
			yield return StartCoroutine (spitCoinsFromLionMouth (s_currentRoundCoinAmount));
			yield return new WaitForSeconds (1.0f);
			setButtonValues (s_buttonValue);
			// raise up score bar
			moveScoreBar(true);

			// enable start player interaction
			yield return new WaitForSeconds (2.5f);
			enableButtons ();
			yield return new WaitForSeconds (1.0f);
			// Coins get one more second of physics after the buttons appear to settle, then freeze
			// so they stay in place.
			disableCoinsMovement ();
		}

		// <summary>
		// Disable coins interaction to not make things complex
		// </summary>
		private void disableCoinsMovement ()
		{
			foreach (var coin in s_SpawnedCoins)
			{
				var coinTraits = coin.GetComponentInChildren<Rigidbody2D>();
				coinTraits.isKinematic = true;
			}
		}

		private void enableCoinsMovement()
		{
			foreach (var coin in s_SpawnedCoins) 
			{
				var coinTraits = coin.GetComponentInChildren<Rigidbody2D>();
				coinTraits.isKinematic = false;
			}
		}

		private void setButtonValues(int numberOfCoins)
		{
			var buttonValueList 	= generateButtonResultsFromActualCoinAmount(numberOfCoins);
			o_option_1_text.text  = buttonValueList[0].ToString ();
			o_option_2_text.text  = buttonValueList[1].ToString ();
			o_option_3_text.text  = buttonValueList[2].ToString ();
		}

		/// <summary>
		/// Function generates 3 distinct button values
		/// around the number of coins generated by lion mouth 
		/// </summary>
		private List<int> generateButtonResultsFromActualCoinAmount(int numberOfCoins)
		{
			List<int> buttonResultsList = new List<int>(3);
			const float startingPoint	= 0.75f;
			const float endingPoint		= 1.25f;

			// The answer range is 75% to 125% of the count, truncated. Example: 50 coins gives 37
			// to 62, and Next's upper bound is exclusive, hence the +1. The range must hold at
			// least three integers or the uniqueness loop below never ends.
			int startingNumber			= (int)(numberOfCoins * startingPoint);
			int endingNumber			= (int)(numberOfCoins * endingPoint);

			for (int unique = 0; unique < 3; unique++) 
			{
				var isButtonValueUnique = false;
				while(!isButtonValueUnique)
				{
					var buttonValue = s_RandomValueGenerator.Next(startingNumber, endingNumber + 1);
					if (!buttonResultsList.Contains(buttonValue))
					{
						buttonResultsList.Add(buttonValue);
						isButtonValueUnique = true;
					}
				}
			}

			return buttonResultsList;
		}


		///<summary>
		///	EVENT RECEIVER:
		///	Function receives event while player clicks some button with answer.
		///	If the current round is a winning one, coins will be placed 
		///	in balance and round will end successfuly.
		///	Otherwise balance will remain the same and round will end with failure.
		///</summary>
		private void OnButtonClick(tk2dButton btn)
		{
			// disableButtons runs before the coroutine starts, so a second press on the same
			// answer is ignored instead of starting a second onGuess.
			if (isUserInteractionPermited)
			{
				disableButtons();

				// The outcome is fixed by s_WinConditions for the current level, so which of the
				// three buttons was pressed never changes the result; btn is not read.
				if (s_WinConditions[(int)s_Level]) 
				{
					StartCoroutine(onGuess(true));
				}
				else
				{
					StartCoroutine(onGuess(false));
				}
			}
		}
		///<summary>
		///	animates answer and according to animation outside it calls the next routine corresponding 
		///	to result of player response.
		///</summary>
		///<param name="isWinAnimation">defines if player clicked right or wrong answer</param>
		private IEnumerator onGuess(bool isWinAnimation)
		{
			var animationObject			= isWinAnimation ? o_Vanim : o_Xanim;
			animationObject.SetActive(true);

			animateGuess(animationObject);

			AudioClip requiredAudioStream = isWinAnimation ? correctAnswer : wrongAnswer;

			// On mega the win clip replaces both answer clips; mega is only reached when every
			// round is won.
			if (s_Level == eLevel.mega) 
			{
				requiredAudioStream = megaJarWin;
			}

			SoundManager.sharedManager().playEffect(requiredAudioStream);
			/// WAIT SEVERAL MILISECONDS TO GIVE TO ANIMATION BE VISIBLE
			yield return new WaitForSeconds(0.5f);
			// MOVE SCORE BAR OUT OF VIEW
			moveScoreBar(false);
			// wait 1 second to make sound animation done
			yield return new WaitForSeconds(1.0f);
			// DISABLE ANIMATION
			animationObject.SetActive(false);
			if (isWinAnimation)
			{
				// MELTING THE GEMS
				if (s_Level == eLevel.mega)
				{
					tornOffParticlesOnGems();
				}
				StartCoroutine(putCoinsFromJarToBalance());
				yield return new WaitForSeconds(0.3f);
				// This looped sound is stopped in onLastCoinEnteredLionMouth when the last coin's
				// tween completes.
				spinningCoinSoundChannel = SoundManager.sharedManager().PlayEffectLooped (coinWinSound);
			}
			else
			{
				// Reparenting lets the coins ride along with the jar's exit tween rather than
				// staying on screen.
				foreach(var coin in s_SpawnedCoins)
				{
					// ATTACH COINS TO THE JAR SO THEY LEAVE WITH IT
					coin.transform.parent = s_currentActiveJar.transform;
				}
				// move to next level
				var on_round_complete					=	StartCoroutine(onLevelComplete(false));
			}
		}
		
		private void tornOffParticlesOnGems()
		{
			foreach(var gem in s_SpawnedCoins)
			{
				// Each spawned gem must have a ParticleSystem in its children, or this throws.
				gem.GetComponentInChildren<ParticleSystem>().Stop ();
			}
		}

		private IEnumerator onLevelComplete(bool isWinningRound)
		{
			var next_level				=	getNextLevel();

			/// MOVE OUT JAR WITH ITS CONTEXT 
			if (next_level != eLevel.end)
			{
				// The 1.5 s + 1.5 s waits cover the 3-second exit tween before the coins are
				// destroyed and the next level starts.
				moveJarOutFromView(s_currentActiveJar);
				yield return new WaitForSeconds(1.5f);
				if (isWinningRound)
				{
					updateScoreBar();
				}

				yield return new WaitForSeconds(1.5f);
				// Destroy takes effect at the end of the frame, so indexing the list stays valid
				// until Clear.
				for (int coin = 0; coin < s_SpawnedCoins.Count; ++coin)
				{
					Destroy(s_SpawnedCoins[coin]);
				}
				s_SpawnedCoins.Clear ();
				StartCoroutine(executeLevel(next_level));
			}
			else
			{
				yield return new WaitForSeconds(1.5f);
				if (isWinningRound)
				{
					updateScoreBar();
				}

				yield return new WaitForSeconds(1.0f);
				for (int coin = 0; coin < s_SpawnedCoins.Count; ++coin)
				{
					Destroy(s_SpawnedCoins[coin]);
				}
				s_SpawnedCoins.Clear ();
				BonusEnd();
			}
		}

		private void updateScoreBar()
		{
			// Both texts must hold integers, as int.Parse throws otherwise.
			o_TotalScoreText.text = (int.Parse (o_TotalScoreText.text) + 
														int.Parse(o_RoundScoreText.text)).ToString ();
			o_RoundScoreText.text = A.j.wg(26102);
		}
		/// <summary>
		/// this function returns the next level
		/// </summary>
		private eLevel getNextLevel()
		{
			switch (s_Level)
			{
				case eLevel.end:
					return eLevel.end;
				case eLevel.one:
					return eLevel.two;
				case eLevel.two:
					return eLevel.three;
				case eLevel.three:
					if (s_IsMegaStageExecuted)
						return eLevel.mega;
					else
						return eLevel.end;
				case eLevel.mega:
					return eLevel.end;
			}
			return eLevel.end;
		}

		///<summary>
		///	Function moves the spawned coins into balance.
		///	
		///	Function "moveCoinFromJarToScoreBar"
		///	creates the path that coins should pass from position X to Y and also add tweening effect.
		///</summary>
		private IEnumerator putCoinsFromJarToBalance()
		{
			float				time_to_transfer;
			if (s_Level == eLevel.mega) 
			{
				time_to_transfer	= 3.0f;
			}
			else
			{
				time_to_transfer = 2.0f;
			}
			float				time_gap_between_each_time_coin_transfer	= time_to_transfer/s_buttonValue;
			// calculate the coeficient 
			var						coin_amount_for_iteration					= s_currentRoundCoinAmount 
																					  / (s_buttonValue - 1);
			var						delta										= 1;

			// When the amount is smaller than the step count, the per-coin share rounds to 0. The
			// score then rises by 1 every delta coins instead. Example: 30 over 60 coins gives
			// ratio 0.5 and delta 2, so 1 is added every second coin.
			if (coin_amount_for_iteration == 0) 
			{
				float ratio = s_currentRoundCoinAmount / (float)s_buttonValue;
				delta = (int)Math.Ceiling(1/ratio);
				coin_amount_for_iteration = 1;
			}
			var								clock								= 0;
			for(int iterator_on_coins = 0;
					iterator_on_coins < s_buttonValue;
					++iterator_on_coins)
			{
				// Coins are taken from the end of the list, so the list must hold at least
				// s_buttonValue items. spitCoinsFromLionMouth spawns exactly that many. The last
				// coin carries the callback that ends the round.
				moveCoinFromJarToScoreBar(s_SpawnedCoins[s_SpawnedCoins.Count - 1 - iterator_on_coins], 
												iterator_on_coins == s_buttonValue - 1);
				// WAIT TO NEXT COIN
				yield return new WaitForSeconds(time_gap_between_each_time_coin_transfer);

				++clock;
				// this condition fix the gain to not be more than requierd gain.
				if (iterator_on_coins != s_buttonValue - 1)
				{
					if (clock == delta)
					{
						o_RoundScoreText.text = (int.Parse(o_RoundScoreText.text) + 
																		  coin_amount_for_iteration).ToString ();
						clock = 0;
					}
				}
				else
				{
					o_RoundScoreText.text = s_currentRoundCoinAmount.ToString();
				}
			}
		}

		///<summary>
		///	Function moves coin from jar to the score bar.
		///	Function controls the path to walk.
		///	Function launches Tweening effect on scoreBar to animate all process.
		///	Depending on is it last coin of the round stop coin sound when the last coin
		///	enters lion mouth.
		///</summary>
		private void moveCoinFromJarToScoreBar(GameObject  coin, bool isLastCoin)
		{
			var questionBarPathCreatorForCoinMovement 		= 	new GoTweenChain();
			// This edge lies one full lion-head sprite height (twice the extents) below the
			// spawning point.
			var leftEdgeOfQuestionBar						= 	o_coinSpawningPoint.transform.position.y - 
																(o_LionHead.GetComponentInChildren<SpriteRenderer>().bounds.extents.y * 2);
			var beforeMovementCoinPosition					= 	coin.transform.position.y;
			// FIRST CONTROL POINT 
			var checkpointInGame							= 	new Vector3(	s_currentActiveJar.transform.position.x, 
																								s_RandomValueGenerator.Next((int)(beforeMovementCoinPosition), 
																											  (int)(leftEdgeOfQuestionBar)), 
																			coin.transform.position.z);
			questionBarPathCreatorForCoinMovement.append(new GoTween(coin.transform,
															  										0.2f, 
															  										new GoTweenConfig()
															  															.setEaseType(GoEaseType.ExpoIn)
															  															.addTweenProperty(new PositionTweenProperty(checkpointInGame))));
			var lionSpittingPosition = o_coinSpawningPoint.transform.position;
			if (isLastCoin)
			{
				questionBarPathCreatorForCoinMovement.append(new GoTween(coin.transform,
						  										0.3f, 
						  										new GoTweenConfig()
						  															.setEaseType(GoEaseType.ExpoOut)
						  															.addTweenProperty(new PositionTweenProperty(lionSpittingPosition)),
						  										c => { 
						  													onLastCoinEnteredLionMouth();
						  												}));
			}
			else
			{
				questionBarPathCreatorForCoinMovement.append(new GoTween(coin.transform,
						  										0.3f, 
						  										new GoTweenConfig()
						  															.setEaseType(GoEaseType.ExpoOut)
						  															.addTweenProperty(new PositionTweenProperty(lionSpittingPosition))));			
			}
			questionBarPathCreatorForCoinMovement.play();

		}

		///<summary>
		///	Function receives call from tweening function when the last gold enter lion mouth.
		///	Function stops gold audio current stream,
		///	then Function calls level completion callback 
		///	</summary>
		private void onLastCoinEnteredLionMouth()
		{
			SoundManager.sharedManager().StopEffectLooped(spinningCoinSoundChannel);
			var on_round_complete					=	StartCoroutine(onLevelComplete(true));
		}

		///<summary>
		/// animates response of player (correct/incorrect) by playing corresponding lion animation
		///</summary>
		private void animateGuess(GameObject animationObject)
		{
			animationObject.transform.position = new Vector3(s_currentActiveJar.transform.position.x, 
					s_currentActiveJar.transform.position.y, 
					s_currentActiveJar.transform.position.z - 3.8f);
			var animationTraits 					= 	animationObject.GetComponentInChildren<tk2dSpriteAnimator>();
			animationTraits.Play();
		}

		///<summary>
		///	Enable player interaction to start guessing
		///</summary>
		private void enableButtons ()
		{
			isUserInteractionPermited = true;

			o_option_1_btn.enabled = true;
			o_option_2_btn.enabled = true;
			o_option_3_btn.enabled = true;
		}

		///<summary>
		///	disable player interactions if needed
		///</summary>
		private void disableButtons ()
		{
			isUserInteractionPermited = false;

			o_option_1_btn.enabled = false;
			o_option_2_btn.enabled = false;
			o_option_3_btn.enabled = false;
		}
		///	<summary>
		///	Function creates coins and give some default force, with initial point.
		///	then transfer control to another Function which control coin movement direction. 
		///	</summary>
		private IEnumerator spitCoinsFromLionMouth(int amountOfGoldToSpit)
		{
			List<eCoin> spittingWay = new List<eCoin>();
			List<eGem> rubyWay		= new List<eGem>();

			var numberOfCoins		= 0;
			s_buttonValue				= getTheActualNumberOfCoinsToGenerate(amountOfGoldToSpit);
			SoundManager.sharedManager ().playEffect (lionRoar);

			if (s_Level != eLevel.mega) 
			{
				spittingWay 		= createNumberOfCoins(s_buttonValue);
				numberOfCoins		= spittingWay.Count;
			}
			else
			{
				rubyWay				= createNumberOfGems(s_buttonValue);
				numberOfCoins		= rubyWay.Count;
			}
			// define time of happening of next event
			var timeGap = 3.0f/numberOfCoins;

			for (int iterator = 0; iterator < numberOfCoins; ++iterator)
			{
				// SPIT COINS
				if (s_Level != eLevel.mega) 
				{
					createCoin(spittingWay[iterator]);
				}
				else
				{
					createGem(rubyWay[iterator]);
				}
				yield return new WaitForSeconds(timeGap);
			}
			yield break;
		}


		/// <summary>
		/// Function computes the number of coins to spawn for the given amount,
		/// scaled by the initial bonus score.
		/// </summary>
		private int getTheActualNumberOfCoinsToGenerate(int amountOfGoldToSpit)
		{
			// ratio places the initial score between the generator's min and max multipliers.
			// Count = 50 + coefficient * (100 - 50) * 2. Example: ratio 0.5 with the amount equal
			// to the initial score gives coefficient 0.5, so 50 + 0.5 * 50 * 2 = 100 objects.
			float ratio															= (s_InitialBonusScore - BonusScoreGenerator.MIN_SCORE_MULTIPLYIER) / (float)(BonusScoreGenerator.MAX_SCORE_MULTIPLYIER - BonusScoreGenerator.MIN_SCORE_MULTIPLYIER);
			float fourth_level_coefficient										= (ratio * amountOfGoldToSpit)/s_InitialBonusScore;
			int modified_gold_to_spit											= s_CoinMinCount + (int)(fourth_level_coefficient * (s_CoinMaxCount - s_CoinMinCount)*2);

			return modified_gold_to_spit;
		}

		///	<summary>
		///		Create coin depending on coin type.
		///		Function instantiates one of three types of coins. 
		///		Next saves reference in the list of spawned coins. 
		///		Assigns new spawning position, and moves control to tha 
		///		function that control add force movement.
		///	</summary>
		private void createCoin(eCoin coinType)
		{
			GameObject nextCoin;

			switch(coinType) 
			{
				case eCoin.bronze:
					nextCoin = Instantiate(o_BronzeCoinPref);
				break;
				case eCoin.silver:
					nextCoin = Instantiate(o_SilverCoinPref);
				break;
				case eCoin.gold:
					nextCoin = Instantiate(o_GoldCoinPref);
				break;
				default:
					nextCoin = Instantiate(o_BronzeCoinPref);
				break;
			}
			s_SpawnedCoins.Add(nextCoin);
			nextCoin.GetComponent<LionCoin>().onCoinHit += coinCollisionWithCoin;
			nextCoin.transform.position = o_coinSpawningPoint.transform.position;
			addForceToCoinGeneration(nextCoin);
		}

		private void createGem(eGem gemType)
		{
			GameObject nextGem;
			switch (gemType) 
			{
				case eGem.Amethyst:
					nextGem = Instantiate(o_AmethystPref);
					break;
				case eGem.Diamond:
					nextGem = Instantiate(o_DiamondPref);
					break;
				case eGem.Emerald:
					nextGem = Instantiate(o_EmeraldPref);
					break;
				case eGem.Ruby:
					nextGem = Instantiate(o_RubyPref);
					break;
				case eGem.Saphir:
					nextGem = Instantiate(o_SaphirPref);
					break;
				default:
					nextGem = Instantiate(o_DiamondPref);
					break;
			}

			s_SpawnedCoins.Add(nextGem);
			nextGem.GetComponent<LionCoin>().onCoinHit += coinCollisionWithCoin;
			nextGem.transform.position = o_coinSpawningPoint.transform.position;
			addForceToCoinGeneration(nextGem);
		}

		///	<summary>
		///		Function controls force of adding to coin generated in mouth of lion.
		///		Default force is randomly one of:
		///		(20, -20) or
		///		(-20, -10) or
		///		(0, 0)
		///		
		///		Function "createCoin" define the point in space where to create the 
		///		the object, for ex - at where the mouth of lion is.
		///	</summary>
		///	<param name="coin">
		///		@coin is the spawned coin or gem object
		///	</param>
		private void addForceToCoinGeneration(GameObject coin)
		{
			int force_x					= 0;
			int force_y					= 0;
			switch (s_RandomValueGenerator.Next() % 3)
			{
				case 0:
					force_x				= 20;
					force_y				= -20;
					break;
				case 1:
					force_x				= -20;
					force_y				= -10;
					break;
				case 2:
					force_x				= 0;
					force_y				= 0;
					break;
				default: break;
			}
			var tutorialCoin					= 	coin.GetComponentInChildren<Rigidbody2D>();
			tutorialCoin.AddForce(new Vector2(force_x, force_y));
		}

		///	<summary>
		///		creates coins by configuring number and values of coin
		///		depending on probability. Probability belong to ranges of random number:
		///		If( [range 0 to 4] )	then bronze
		///		If( [range 5 to 7] )	then silver
		///		If( [range 8 or 9] )	then gold
		///	</summary>
		///	<param name="amountOfGoldToSpit">
		///		@amountOfGoldToSpit defines number of coins to generate 
		///	</param>
		private List<eCoin> createNumberOfCoins(int amountOfGoldToSpit)
		{
			List<eCoin> coinsList			= new List<eCoin>();
			for (int iterator = 0; iterator < amountOfGoldToSpit; ++iterator) 
			{
				eCoin type;
				// Bronze 5 of 10 (50%), silver 3 of 10 (30%), gold 2 of 10 (20%). The coin type
				// only chooses the prefab; the round amount does not depend on it.
				switch (s_RandomValueGenerator.Next() % 10)
				{
					case 0:
					case 1:
					case 2:
					case 3:
					case 4:
						type = eCoin.bronze;
						break;
					case 5:
					case 6:
					case 7:
						type = eCoin.silver;
						break;
					case 8:
					case 9:
						type = eCoin.gold;
						break;
					default:
						type = eCoin.bronze;
						break;
				}
				coinsList.Add(type);
			}
			return coinsList;
		}

		///	<summary>
		///		creates gems by configuring number and values of gems
		///		depending on probability. Probability belong to ranges of random number:
		///		If( [range 0] ) then ruby
		///		If( [range 1] ) then saphir
		///		If( [range 2] )	then emerald
		///		If( [range 3] )	then amethyst
		///		If( [range 4] )	then diamond
		///	</summary>
		///	<param name="amountOfGoldToSpit">
		///		@amountOfGoldToSpit defines number of gems to generate 
		///	</param>
		private List<eGem> createNumberOfGems(int amountOfGoldToSpit)
		{
			List<eGem> gemsList			= new List<eGem>();
			for (int iterator = 0; iterator < amountOfGoldToSpit; ++iterator) 
			{
				eGem type;
				// Each gem has a 1-in-5 chance.
				switch (s_RandomValueGenerator.Next() % 5)
				{
					case 0:
						type = eGem.Ruby;
						break;
					case 1:
						type = eGem.Saphir;
						break;
					case 2:
						type = eGem.Emerald;
						break;
					case 3:
						type = eGem.Amethyst;
						break;
					case 4:
						type = eGem.Diamond;
						break;
					default:
						type = eGem.Diamond;
						break;
				}
				gemsList.Add(type);
			}
			return gemsList;
		}

		#region Utility functions
		private int getCurrentLevelCoinAmount()
		{
			var tempCoinAmount = 0;
			// ONLY WINNING ROUNDS CONSUME A RESULT ENTRY
			if (s_WinConditions[(int)s_Level])
			{
				// Takes the front entry, so winning rounds consume results in list order.
				var currentControllEntry	= 	s_RoundsResultsList[0];
				s_RoundsResultsList.RemoveAt(0);
				tempCoinAmount				= (int)currentControllEntry.EntryValue;
			}
			else
			{
				// A losing round shows a made-up amount: 50 plus Next(50, 101), so 100 to 150.
				// This is never taken from the results list.
				tempCoinAmount			= s_CoinMinCount + s_RandomValueGenerator.Next(s_CoinMinCount, s_CoinMaxCount + 1);
			}
			return tempCoinAmount;
		}

		///<summary>
		///	defines score bar positions depending on camera view,
		///	by utilizing the bounds of its renderer
		///</summary>
		private void moveStaticElementsToProperPosition()
		{
			// Define Initial Position of Score Bar
			s_QuestionBarInitialPosition			=	o_questionBar.transform.localPosition;
			// The in-focus y is the camera centre in the bar parent's space, raised by 0.8 of the
			// bar's half-height.
			s_QuestionBarInFocusPosition			=	new Vector3(s_QuestionBarInitialPosition.x, 
				o_questionBar.transform.parent.
				InverseTransformPoint(0, s_portaitCameraPosition.y, 0).y + 
				o_questionBar.GetComponent<Renderer>().bounds.extents.y * 0.8f, 
				s_QuestionBarInitialPosition.z);
		}

		///<summary>
		/// load next level and activate jar according to level
		/// level_one  -> o_jar1
		/// level_two  -> o_jar2
		/// level_three  -> o_jar3
		/// level_mega  -> o_megaJar
		/// other  -> o_jar1
		///</summary>
		///<param name="level"></param>
		private void loadNextLevel(eLevel level)
		{
			// s_Level is set before anything else, because the coin amount, the win lookup and the
			// sounds all read it.
			s_Level		=		level;
			switch (level)
			{
				case eLevel.one:
					// ACTIVATE JAR ONE OBJECT
					s_currentActiveJar		=		o_jar1;
				break;
				case eLevel.two:
					// ACTIVATE JAR TWO OBJECT
					s_currentActiveJar= o_jar2;
					changeBGs(o_BG_1, o_BG_2);
				break;
				case eLevel.three:
					// ACTIVATE JAR THREE OBJECT
					s_currentActiveJar= o_jar3;
					changeBGs(o_BG_2, o_BG_3);
				break;
				case eLevel.mega:
					// ACTIVATE MEGA JAR OBJECT
					s_currentActiveJar= o_megaJar;
					changeBGs(o_BG_3, o_BG_MEGA);
					addSpecialEffectsOnMegaStage();
				break;
				default:
					// ACTIVATE JAR ONE OBJECT
					s_currentActiveJar= o_jar1;
				break;
			}
		}

		/// <summary>
		/// Add needed particles on mega stage, and play needed sounds.
		/// </summary>
		private void addSpecialEffectsOnMegaStage()
		{
			SoundManager.sharedManager().playEffect (megaStagePassageTune);
			o_LeftEyeParticle.GetComponent<ParticleSystem>().Play();
			o_rightEyeParticle.GetComponent<ParticleSystem>().Play();
		}

		/// <summary>
		/// Depending on which level we defined, 
		/// we active sprite and then hide another sprite using tween fade in and fade out.
		/// </summary>
		private void changeBGs(GameObject from, GameObject to)
		{
			// The new background takes the old one's place at alpha 0. Both fades are relative: +1
			// alpha on the new one and -1 on the old one over the same 2 seconds. The old one is
			// deactivated when its fade ends.
			to.transform.position	=	from.transform.position;

			to.transform.GetComponent<Renderer>().material.color = 
			new Color(to.transform.GetComponent<Renderer>().material.color.r,
					  to.transform.GetComponent<Renderer>().material.color.g,
					  to.transform.GetComponent<Renderer>().material.color.b,
					  0f);

			Color fadeIn = new Color (0.0f, 0.0f, 0.0f, 1.0f);
			Color fadeOut = new Color (0.0f, 0.0f, 0.0f, -1.0f);

			GoTween fadeInTween						= 	new GoTween(to.transform.GetComponent<Renderer>().material,
					2.0f, 
					new GoTweenConfig()
					.setEaseType(GoEaseType.Linear)
					.addTweenProperty(new 
					ColorTweenProperty(A.j.wg(25298), 
					fadeIn, true)));
			GoTween fadeOutTween					= 	new GoTween(from.transform.GetComponent<Renderer>().material, 
					2.0f, 
					new GoTweenConfig()
					.setEaseType(GoEaseType.Linear)
					.
					addTweenProperty(new ColorTweenProperty(
					A.j.wg(25298), fadeOut, true)),
					c=>{from.SetActive(false);});
			Go.addTween(fadeInTween);
			Go.addTween(fadeOutTween);


		}

		///<summary>
		/// Coordinates bonus ending
		/// </summary>
		private void BonusEnd()
		{
			// FADE BACKGROUND MUSIC
			SoundManager.sharedManager ().crossInSpinSound ();
			// END BONUSE ... MOVE OUT EVERYTHING OFF SCREEN
			StopCoroutine(executeLevel(eLevel.end));
			s_Screen.Close();
			// NOTIFY BONUS WIN CALLBACK
			s_onBonusEndCallback(s_InitialBonusScore);
		}

		/// <summary>
		/// Use for jar level entrance
		/// </summary>
		private void moveJarToCenter(GameObject jar)
		{
			jarDraggingSoundChanel = SoundManager.sharedManager ().PlayEffectLooped (JarDraggingSound);
			// The camera centre is converted into the jar parent's space because the tween moves
			// the local position.
			var inverse_of_view = jar.transform.parent.InverseTransformPoint(s_portaitCameraPosition.x, 
																			 			0, 
																			 			0).x;
			var	path		= new Vector3(inverse_of_view,
																jar.transform.localPosition.y, 
																jar.transform.localPosition.z);
			GoTween moveScoreBarTween					= 	new GoTween(		jar.transform,
																			3.0f, 
																			new GoTweenConfig()
																				.setEaseType(GoEaseType.Linear)
																				.addTweenProperty(
																					new PositionTweenProperty(path,
																					false, 
																					true)),
																					c => {
																							// The looped drag sound is held in a shared field
																							// and stopped when this tween completes.
																							SoundManager.sharedManager ().StopEffectLooped(jarDraggingSoundChanel);
																						});
			Go.addTween(moveScoreBarTween);
		}

		///<summary>
		/// Use for jar level going out
		///</summary>
		private void moveJarOutFromView(GameObject jar)
		{
			jarDraggingSoundChanel = SoundManager.sharedManager ().PlayEffectLooped (JarDraggingSound);
			GoTween moveScoreBarTween					= 	new GoTween(		jar.transform,
				3.0f, 
				new GoTweenConfig()
				.setEaseType(GoEaseType.Linear)
				.addTweenProperty(	new PositionTweenProperty(
						new Vector3(jar.transform.parent.InverseTransformPoint(s_landscapeCameraPosition.x, 
							0, 
							0).x,
							jar.transform.localPosition.y, 
							jar.transform.localPosition.z),
						false, 
						true)),
				c => {
					SoundManager.sharedManager ().StopEffectLooped(jarDraggingSoundChanel);
				});
			Go.addTween(moveScoreBarTween);
		}

		///<summary>
		///	Function moves score bar inside visible view of camera,
		///	and outside view
		///</summary>
		private void moveScoreBar(bool inView)
		{
			// false returns the bar to the position recorded at init.
			var path = inView ? s_QuestionBarInFocusPosition : s_QuestionBarInitialPosition;
			GoTween moveScoreBarTween					= 	new GoTween(		o_questionBar.transform,
					3.0f, 
					new GoTweenConfig()
					.setEaseType(GoEaseType.ExpoOut)
					.addTweenProperty(	new PositionTweenProperty(path,
							false, 
							true)));
			Go.addTween(moveScoreBarTween);
		}

		#endregion Utility functions
	}
}
