/*
 * Runs a pick-a-cat bonus: StartBonus splits the awarded amount into prize values, and each cat
 * press draws one at random until the prizes run out. A press after that shows a losing cat and
 * ends the round, as does pressing every cat. Ending plays a cash-out sound, waits three seconds,
 * closes the screen and hands the original amount back through the callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace MelriRia.Bonuses
{
	[RequireComponent(typeof(Screen))]
	public class CatBonus : AbstractBonus{

		int cumulativeBonus=0;

		int displayedScore;
		/// <summary>
		/// Setting this updates the on-screen text, which lets the score tween animate it by
		/// property name.
		/// </summary>
		public int displayedScoreProp
		{
			set{
				displayedScore = value;
				scoreText.text = Tools.getNumericFormatString(value);
			}
			get
			{
				return displayedScore;
			}
		}


		public AudioClip backgroundMusic;
		public AudioClip cashOut;
		public AudioClip collectBall;

//		cat game

		List<int> results = new List<int>();

		int scoreUnit = 25;

		int numDisplayed = 0;
		int numCaught = 0;
		int totalCountForThisGame;

		int finalScore;
		Cat[] allCats;

		public tk2dTextMesh scoreText;

		Action<int> onBonusEnd;

		Screen screen;

		// Use this for initialization
		void Start ()
		{
			screen = GetComponent<Screen>();

			allCats = GetComponentsInChildren<Cat>();
			totalCountForThisGame = allCats.Length;

			foreach(Cat c in allCats)
			{
				c.onCatPress+=onCatPress;
			}

			SoundManager.sharedManager().crossInBackgroundMusic(backgroundMusic);

		}

		void onCatPress(Cat cat)
		{
			// With 4 prizes the first four presses win and the fifth loses.
			if(numCaught < numDisplayed)
			{
				// Integer Range excludes the max, so any remaining prize can be drawn, and
				// removing it prevents a repeat.
				int resultIndx = UnityEngine.Random.Range(0, results.Count);

				// add to the results

				int result = results[resultIndx];
				results.RemoveAt(resultIndx);
				addToScore(result);

				cat.Display(true, result);
				SoundManager.sharedManager().playEffect(collectBall);
			}
			else
			{
				// hand is over
				cat.Display(false, 0);
				DisableAll();
				End();
				return;
			}
			numCaught++;

			// we finished the game, wait a sec, and end it

			if(numCaught == totalCountForThisGame)
			{
				DisableAll();
				End();
			}
		}

		void DisableAll()
		{
			//disable all cats
			foreach(Cat cat in allCats)
			{
				cat.Disable();
			}
		}

		void End()
		{
			StartCoroutine(EndRoutine());
		}

		IEnumerator EndRoutine()
		{
			SoundManager.sharedManager().playEffect(cashOut);
			yield return new WaitForSeconds(3f);

			SoundManager.sharedManager().crossInSpinSound();
			screen.Close(delegate {
				// The callback receives finalScore, the amount passed to StartBonus, not the sum
				// of revealed prizes.
				onBonusEnd(finalScore);				
			});
		}
					
		public void Display(int winAmount)
		{
			// For example 110 leaves remainder 10, so no prizes are made, numDisplayed stays 0 and
			// the first press loses.
			if((winAmount%scoreUnit)!=0)
			{
				Debug.Log(CustomStrings.mod0NotSupportedException);
			}
			else
			{
				// initialize result
				var generator = BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLength) as LimitedLengthBonusResultsGenerator;
	
				List<BonusResultEntry> _results = generator.GenerateBonusResults(winAmount, 5, scoreUnit);
	
				foreach(BonusResultEntry entry in _results)
				{
					results.Add((int)entry.EntryValue);
				}
	
				numDisplayed = results.Count;
			}
		}

		void addToScore(int score)
		{
			cumulativeBonus+= score;


			// Stopping the running count lets each new prize restart the one-second climb from the
			// value currently shown to the new total.
			Go.killAllTweensWithTarget(this);
			GoTweenConfig config = new GoTweenConfig();
			config.setEaseType(GoEaseType.ExpoInOut);

			IntTweenProperty intTween = new IntTweenProperty("displayedScoreProp", cumulativeBonus, false);
			config.addTweenProperty(intTween);

			GoTween t = new GoTween(this, 1f, config, delegate(AbstractGoTween tween) {
				// Sets the backing field only, so the text keeps whatever the tween last wrote.
				displayedScore = cumulativeBonus;

			});

			Go.addTween(t);
		}

		/// <summary>
		/// Starts the bonus.
		/// </summary>
		/// <param name="scoreAmount">Score amount.</param>
		/// <param name="onBonusEnd">On bonus end.</param>
		public override void StartBonus (int scoreAmount, Action<int> onBonusEnd)
		{
			finalScore = scoreAmount;
			this.onBonusEnd = onBonusEnd;
			Display(scoreAmount);
		}
	}
}
