/*
 * Animates a bonus where each picked item flies into one of several buckets. init activates all
 * items but turns off their components until a click dismisses the instructions, which shrink away
 * before the items are turned on. Each pick flips the item to its bucket's sprite, shoots it into
 * that bucket and squeezes the bucket. The bucket index from the result entry selects the bucket,
 * sprite and sound from parallel lists. At game over the bucket of the last result pulses on a
 * loop while the score panel grows and counts up to the bonus's resultScore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MelriRia.Bonuses;

namespace MelriRia
{
    public class PickingHorseBucketFillingBonusAnimator : MonoBehaviour, IItemSelectionAnimationComponent
    {
        public List<ItemSelectionBucket> buckets;
        /// <summary>
        /// Indexed by the same bucket number as buckets, so it needs at least as many entries;
        /// soundsPerItem may be shorter because it is bounds-checked.
        /// </summary>
        public List<string> spriteNames;
        public List<AudioClip> soundsPerItem = new List<AudioClip>();
        public GameObject instructions;
        public GameObject scoreTextObject;
        public float INSTRUCTIONS_SCALE_DURATION;
        public float ITEM_SCALE_TWEEN_DURATION;
        public float ITEM_SHOOTING_DURATION;
        public float MAX_SCALE_FOR_WIN_UI;
        public float SCORE_RAISING_DURATION;
        public float DELAY_BEFORE_WIN_ANIMATION;
        public float DELAY_AFTER_WIN_ANIMATION;
        public AudioClip shootingSound;
        public AudioClip itemClickSound;
        public AudioClip bonusEndSound;
        

        private ITextComponent scoreText;
        private int _displayedScore;

		/// <summary>
		/// Tweened by name in playGameOverAnimation. Each set also rewrites the score text, so init
		/// must have run first.
		/// </summary>
		public int displayedScoreProp
		{
			set
			{
                _displayedScore = value;
				scoreText.text = Tools.getNumericFormatString(value);
			}

		    get { return _displayedScore; }
		}

        public void init()
        {
            scoreText = (ITextComponent)scoreTextObject.GetComponent(typeof(ITextComponent));
            
            List<ItemSelectionBonusItem> items = GetComponentsInChildren<ItemSelectionBonusItem>(true).ToList();
            foreach (var item in items)
            {
                item.gameObject.SetActive(true);
                // Turns off the item's component, not its GameObject, so items are visible but
                // can't be picked until the instructions are dismissed.
                item.enabled = false;
            }
        }
       
        public void PlayGameStartAnimation(Action onComplete)
        {
            instructions.SetActive(true);
            // Uses the first clickable UI item under the instructions as the dismiss control and
            // throws if there is none.
            var instructionsRecognized = instructions.GetComponentsInChildren<tk2dUIItem>()[0];
            instructionsRecognized.OnClick += () =>
                {
                    // Scaling to (0,0,1) collapses x and y while keeping z, so the instructions
                    // vanish before being deactivated; the callback runs only after this shrink
                    // ends.
                    var fadeOutInstructions = instructions.transform.scaleTo(INSTRUCTIONS_SCALE_DURATION, new Vector3(0, 0, 1), false);
					fadeOutInstructions.setOnCompleteHandler(tween =>
                        {
                            instructions.SetActive(false);

                            List<ItemSelectionBonusItem> items = GetComponentsInChildren<ItemSelectionBonusItem>(true).ToList();
                            foreach (var item in items)
                            {
                                item.enabled = true;
                            }

                            if (onComplete!=null) onComplete();
                        });
                    Go.addTween(fadeOutInstructions);
                };
        }
        public void animateAction (BonusResultEntry result, ItemSelectionBonusItem item, Action onComplete)
        {                
            item.button.enabled = false;
            // The result's value is the bucket index: 2 selects buckets[2], spriteNames[2] and, if
            // present, soundsPerItem[2].
            var bucketNumber = (int)result.EntryValue;
			Debug.Log("Bucket " + bucketNumber);
            Vector3 bucketPosition = buckets[bucketNumber].gameObject.transform.position;
            Vector3 itemPos = item.gameObject.transform.position;
            SoundManager.sharedManager().playEffect(itemClickSound);

            
            var tweenChain = new GoTweenChain();
            
            // The BackIn ease shrinks the item to nothing, and the sprite swaps only then so the
            // change isn't seen. The next tween grows it back to full size.
            var scaleHalfAndChangeSprite = item.gameObject.transform.scaleTo(ITEM_SCALE_TWEEN_DURATION, new Vector3(0, 0, 1), false);
            scaleHalfAndChangeSprite.setOnCompleteHandler(
                tween =>
            	{
					item.sprite.SetSprite(spriteNames[bucketNumber]);
				}
                );
            scaleHalfAndChangeSprite.easeType = GoEaseType.BackIn;
            tweenChain.append(scaleHalfAndChangeSprite);

			var scaleBackToNormal = item.gameObject.transform.scaleTo(ITEM_SCALE_TWEEN_DURATION, new Vector3(1, 1, 1), false);
            scaleBackToNormal.easeType = GoEaseType.BackOut;
			tweenChain.append(scaleBackToNormal);

            var shootFlow = new GoTweenFlow();
			// The caller is notified when the shot begins, not when it lands, so the result can be
			// shown while the item is still in flight.
			shootFlow.setOnBeginHandler(tween => {
				SoundManager.sharedManager().playEffect(shootingSound);

                // notify upper-level about animation start that UI wants to show win item
				if (onComplete!=null) onComplete();
			});
			// The -0.5 z offset keeps the item in front of the bucket during the flight. The move
			// and the shrink to half scale run together in this flow.
			var moveToBucket = item.gameObject.transform.positionTo(ITEM_SHOOTING_DURATION, buckets[bucketNumber].gameObject.transform.position + new Vector3(0, 0, -0.5f), false);
            moveToBucket.easeType = GoEaseType.BackIn;
            shootFlow.insert(0, moveToBucket);
            
			var shrinkAnimator = item.gameObject.transform.scaleTo(ITEM_SHOOTING_DURATION, 0.5f, false);
            shrinkAnimator.easeType = GoEaseType.BackIn;
            shootFlow.insert(0, shrinkAnimator);
            
            shootFlow.setOnCompleteHandler(
                tween =>
                    {
					    // The item is hidden and the bucket is told to count it only after
					    // landing, so the bucket's fill changes at impact.
					    item.gameObject.SetActive(false);
					    buckets[bucketNumber].addItemToBucket();
                        if (soundsPerItem.Count > bucketNumber)
                            SoundManager.sharedManager().playEffect(soundsPerItem[bucketNumber]);
					});

            Vector3 bumped = bucketPosition + (bucketPosition - itemPos)/10f;
            // After the item lands, the bucket squeezes to 0.4 scale and springs back to 1, each
            // over 0.3 seconds, as the last two steps of the chain.
            var squeezeBucket = buckets[bucketNumber].gameObject.transform.scaleTo(0.3f, 0.4f, false);
            squeezeBucket.easeType = GoEaseType.BackIn;
            var unsqueezeBucket = buckets[bucketNumber].gameObject.transform.scaleTo(0.3f, 1f, false);
            unsqueezeBucket.easeType = GoEaseType.BackOut;
            
            tweenChain.append(shootFlow);
            tweenChain.setOnCompleteHandler(tween => { });
            tweenChain.append(squeezeBucket);
            tweenChain.append(unsqueezeBucket);
        	tweenChain.play();
        }

        public void playGameOverAnimation(Action onComplete)
        {
            GameObject scoreContainer = scoreTextObject.transform.parent.gameObject;
            // The score panel starts with zero x and y scale, then is activated; the flow below
            // grows it to MAX_SCALE_FOR_WIN_UI.
            scoreContainer.transform.localScale = new Vector3(0, 0, 1);
            scoreContainer.SetActive(true);

            var bonus = GetComponent<MelriRia.Bonuses.ItemSelectionBonus>();
            // The winning bucket is the one the last result entry points to; an empty result list
            // throws here.
            int winningBucket = (int)bonus.resultsAsList[bonus.resultsAsList.Count - 1].EntryValue;
            // Iterations of -1 make this chain loop until it is destroyed in the completion
            // handler below.
            var scaleForever = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));

            int displayScore = GetComponent<MelriRia.Bonuses.ItemSelectionBonus>().resultScore;
            GoTweenFlow flow = new GoTweenFlow();
	        // The pulse steps are appended only when the flow begins, after
	        // DELAY_BEFORE_WIN_ANIMATION. Each cycle scales to 1.25, then 0.75, then back to 1,
	        // taking 1.6 seconds.
	        flow.setOnBeginHandler(tween => {
                SoundManager.sharedManager().playEffect(bonusEndSound);

		        scaleForever.append(buckets[winningBucket].transform.scaleTo(0.4f, 1.25f, false));
		        scaleForever.append(buckets[winningBucket].transform.scaleTo(0.8f, 0.75f, false));
		        scaleForever.append(buckets[winningBucket].transform.scaleTo(0.4f, 1.00f, false));

		        scaleForever.play();
	        });
			flow.insert (0, scoreContainer.transform.scaleTo (0.7f, MAX_SCALE_FOR_WIN_UI, false));
			GoTweenConfig scoreTween = new GoTweenConfig().setEaseType( GoEaseType.ExpoOut );
			// Counts the display from its current value up to resultScore with ExpoOut, in
			// parallel with the panel growing over 0.7 seconds.
			var scoreTweenProp = new IntTweenProperty("displayedScoreProp", displayScore, false);
			scoreTween.addTweenProperty(scoreTweenProp);
		    var raiseScore = new GoTween(this, SCORE_RAISING_DURATION, scoreTween, tween => { });
			flow.insert(0, raiseScore);
            var tweenChain = new GoTweenChain();
            tweenChain.appendDelay(DELAY_BEFORE_WIN_ANIMATION);
            tweenChain.append(flow);
            tweenChain.appendDelay(DELAY_AFTER_WIN_ANIMATION);
            
            // Both the main chain and the looping pulse are destroyed before calling back, so the
            // bucket stops pulsing once DELAY_AFTER_WIN_ANIMATION has passed.
            tweenChain.setOnCompleteHandler(tween =>
                {
                    tweenChain.destroy();
                    scaleForever.destroy();

					if (onComplete != null) onComplete();
                    
                });
            tweenChain.play();
        }
    }
}
