/*
 * Runs a pyramid pick bonus. StartBonus fills a queue of win values, and Start wires every
 * BrickLayer to onBrickLayerSelect, then plays a light sweep before enabling layer 0. Each pick
 * takes the next win, shows it on the chosen brick, adds it to the animated score, and advances to
 * the next layer after a delayed sink tween. When the queue is empty, the brick disappears
 * instead. Either ending waits three seconds, closes the Screen and passes the original
 * scoreAmount to the stored callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelriRia;

namespace MelriRia.Bonuses
{
    [ RequireComponent( typeof( Screen ))]
	public class PyramidBonus : AbstractBonus
	{
        private Screen screen;
		BrickLayer[] layers;
		/// <summary>
		/// Index into layers, which are in GetComponentsInChildren order, of the row currently in
		/// play.
		/// </summary>
		int curLayer = 0;

		/// <summary>
		/// Win values are used front to back, one per pick. Their count decides whether a pick
		/// wins, ends on the last row or cashes out. StartBonus must fill this before the first
		/// pick.
		/// </summary>
		List<int> wins = new List<int>();
		int scoreAmount;
        
        public AudioClip backgroundMusic;
        public AudioClip cashOut;
        public AudioClip brickCrack;
        public AudioClip pyramidSink;
        public AudioClip[] brickWin;
        
        public GameObject pyramid;
        
        Action<int> callback;

		int score = 0;
        
        // display score

        public tk2dTextMesh scoreText;
		int finalScore = 0;
        /// <summary>
        /// The setter also writes the text, so when the tween in addToScore drives this property by
        /// name, the shown number updates as it counts.
        /// </summary>
        public int displayedScoreProp
        {
            set
            {
                finalScore = value;
                scoreText.text = Tools.getNumericFormatString(value);
            }
            
            get
            {
                return finalScore;
            }
        }
        

		void Start()
		{
            // get reference to screen
            screen = GetComponent<Screen>();
            SoundManager.sharedManager().crossInBackgroundMusic(backgroundMusic);
            
            
			// get brick layers
			layers = gameObject.GetComponentsInChildren<BrickLayer>();

			// set callbacks
			foreach (BrickLayer layer in layers)
				layer.onBrickSelect += onBrickLayerSelect;

			// reset game
			StartCoroutine(showLights());

		}
        
		void MovePyramidDown(Action OnEnd)
		{
			// The sink starts after a 2 second wait and lasts 1 second, so OnEnd runs about 3
			// seconds after the pick.
			StartCoroutine(MovePyramidDownAfterDelay(OnEnd, 2));
		}

		IEnumerator MovePyramidDownAfterDelay(Action OnEnd, float delay)
		{
			yield return new WaitForSeconds(delay);

			SoundManager.sharedManager().playEffect(pyramidSink);

			GoTweenConfig config =
				new GoTweenConfig()
				.setEaseType(GoEaseType.ExpoInOut)
				.addTweenProperty(
					new PositionTweenProperty(
					new Vector3(0, -93, 0f),
					true, true));

			GoTween tween = new GoTween(
				                pyramid.transform, 
				                1, 
				                config,
				                delegate(AbstractGoTween t)
                {
                    OnEnd();
                });

			Go.addTween(tween);
		}

		void StartGame()
		{
			// show the first res for the player
			BrickLayer layer = layers[curLayer];
			layer.ShowEnabled(true);
			layer.Enable();
		}

		void MoveToNextBrickLayer()
		{
			foreach (BrickLayer brickLayer in layers)
				brickLayer.Disable();

			// This branch handles moving onto the last row, which is enabled without the light.
			// For example, with 5 layers and curLayer 3, layer 4 gets ShowEnabled(false) and then
			// Enable(). On the last row neither branch runs, so nothing advances.
			if (curLayer == layers.Length - 2)
			{
				/********
					** If this is the 2nd to last layer:
					*  move down 1 level
					*********/
				curLayer++;
				layers[curLayer].ShowEnabled(false);
				layers[curLayer].Enable();
			}
			else if (curLayer < layers.Length - 1)
			{
				/********
					* Else if this is between 1st and 2nd to last layer:
					*  move down 1 level and enable bricks for next pic
					*********/
				curLayer++;

				BrickLayer layer = layers[curLayer];
				layer.ShowEnabled(true);
				layer.Enable();
			}
		}

		void onBrickLayerSelect(BrickLayer brickLayer)
		{
			// The last-row branch applies only when exactly one win remains and play is on the
			// last row. Otherwise a single remaining win falls through to the normal move-down
			// path.
			if (wins.Count == 1)
			{
				/*****
						** if this is last win, it has to be for the Jackpot **
						*********/
				if (curLayer == layers.Length - 1)
				{
					int brickValue = wins[0];

					brickLayer.Display(brickValue, false);
					addToScore(brickValue);
                    
					wins.RemoveAt(0);
					brickLayer.ShowEnabled(true);
					brickLayer.Disable();
                    
                    SoundManager.sharedManager().playEffect(brickWin[0]);
                    
					EndGame();

					return;
				}
			}


			/*****
					** if this player has at least one more win, move down **
					*********/
			if (wins.Count > 0)
			{
				int brickValue = wins[0];
                addToScore(brickValue);
				
				brickLayer.Display(brickValue, false);
				wins.RemoveAt(0);
				// The layer is disabled during the sink so no second pick lands before
				// MoveToNextBrickLayer enables the next row.
				brickLayer.Disable();
   
				MovePyramidDown(delegate()
				                {
                    					MoveToNextBrickLayer();
				                });
                
                SoundManager.sharedManager().playEffect(brickCrack);
                SoundManager.sharedManager().playEffect(brickWin[UnityEngine.Random.Range(0,brickWin.Length-1)]);
				return;
			}

			/*****
					** otherwise end the game **
					*********/

			brickLayer.Disappear();
			brickLayer.Disable();
            
            SoundManager.sharedManager().playEffect(cashOut);
            
			EndGame();
		}
        
        void addToScore(int score)
        {
            this.score += score;
            
            // The running score tween is stopped so only one tween drives displayedScoreProp, and
            // a new one counts toward the new total.
            Go.killAllTweensWithTarget(this);
            
			GoTweenConfig config =
				new GoTweenConfig()
				.setEaseType(GoEaseType.ExpoInOut)
				.addTweenProperty(
					new IntTweenProperty(
					"displayedScoreProp",
					this.score));
            
			GoTween tween = new GoTween(
				                this, 
				                1, 
				                config,
                							delegate(AbstractGoTween t)
                							{
                									// When the tween completes, finalScore is set to the
                									// exact total.
                									finalScore = this.score;
                							});
            
			Go.addTween(tween);
        }

		IEnumerator showLights()
		{
			// Each layer lights up for 0.5 seconds in turn, so with N layers StartGame runs after
			// about N × 0.5 seconds.
			foreach (BrickLayer layer in layers)
			{
				layer.ShowEnabled(true);
				yield return new WaitForSeconds(0.5f);

				layer.ShowEnabled(false);
			}

			// Resume normal Game
			StartGame();

			yield return null;
		}

		void EndGame()
		{
			StartCoroutine(EndRoutine());
			return;
		}

		IEnumerator EndRoutine()
		{
			yield return new WaitForSeconds(3.0f);
	
            SoundManager.sharedManager().crossInSpinSound();
            screen.Close( delegate() {
                // The callback gets the scoreAmount passed to StartBonus, not the accumulated
                // score.
                callback(scoreAmount);
            } );
        }

		public override void StartBonus(int scoreAmount, Action<int> onBonusEnd)
		{
			this.scoreAmount = scoreAmount;

			LimitedLengthBonusResultsGeneratorWithCompletionReward resultsGenerator =
				(LimitedLengthBonusResultsGeneratorWithCompletionReward)BonusResultsGeneratorFactory.GetResultsGenerator(
					BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLengthWithCompletionReward);

			List<BonusResultEntry> results = resultsGenerator.GenerateBonusResults(scoreAmount, 4, 25);

			// Only DecimalValue entries become wins, so wins.Count can be smaller than
			// results.Count.
			for (int i = 0; i < results.Count; i++)
			{
				if (results[i].EntryType == BonusEntryType.DecimalValue)
				{
					wins.Add((int)results[i].EntryValue);
				}
			}
            
            // The callback stays null until this runs, and EndRoutine invokes it.
            callback += onBonusEnd;
		}

		// Update is called once per frame
		void Update()
		{

		}
	}
}
