/*
 * Animates the bucket-filling version of the item-picking bonus, where each result's value names
 * the bucket that a picked item flies into. init activates the child items but leaves their
 * components disabled, and PlayGameStartAnimation enables them only after the start button's
 * shrink tween ends. animateAction flips the item, returns control as it starts flying, then fills
 * and squeezes the bucket. playGameOverAnimation pulses the winning bucket in a loop and counts
 * the score up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using MelriRia;

namespace MelriRia {
    public class BucketFillingBonusAnimator : MonoBehaviour, IItemSelectionAnimationComponent {
        public List<ItemSelectionBucket> buckets;
        public List<string> spriteNames;
        public List<AudioClip> soundsPerItem = new List<AudioClip>();
        public GameObject instructions;
        public GameObject scoreTextObject;

        ITextComponent scoreText;
        int _displayedScore = 0;
        /// <summary>
        /// The setter also rewrites the score text, so init must set scoreText first. The game-over
        /// tween drives this property through its name string, which must match.
        /// </summary>
        public int displayedScoreProp {
            set {
                _displayedScore = value;
                this.scoreText.text = Tools.getNumericFormatString(value);
            } 
            
            get {
                return _displayedScore;
            }
        }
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
        public void init() {
            this.scoreText = (ITextComponent)scoreTextObject.GetComponent(typeof(ITextComponent));
            var itemSelectionBonusItems = this.GetComponentsInChildren<ItemSelectionBonusItem>(true).ToList();
            foreach (var item in itemSelectionBonusItems) {
                item.gameObject.SetActive(true);
                // A disabled item's Start, where it subscribes to its button, does not run until
                // PlayGameStartAnimation enables it, so presses do nothing until then.
                item.enabled = false;
            }
        }

        public void PlayGameStartAnimation(Action onComplete) {
            this.instructions.SetActive(true);
            // The first tk2dUIItem found under instructions serves as the start button.
            var startButton = this.instructions.GetComponentsInChildren<tk2dUIItem>()[0];
            startButton.OnClick += delegate {
                GoTween instructionsHidingTween = this.instructions.transform.scaleTo(
                    INSTRUCTIONS_SCALE_DURATION,
                    new Vector3(0, 0, 1)
                );
                instructionsHidingTween.setOnCompleteHandler((tween) => {
                    this.instructions.SetActive(false);
                    var itemSelectionBonusItems = this.GetComponentsInChildren<ItemSelectionBonusItem>(true).ToList();
                    foreach (var item in itemSelectionBonusItems) {
                        item.enabled = true;
                    }
                    if (onComplete != null) {
                        onComplete();
                    }
                });
                Go.addTween(
                    instructionsHidingTween
                );

            };
        }

        public void animateAction(BonusResultEntry result, ItemSelectionBonusItem item, Action onComplete) {
            // Disabling the button keeps this item from being picked again.
            item.button.enabled = false;
            // The result value is used as an index: 2 selects buckets[2], spriteNames[2] and
            // soundsPerItem[2], so the three lists must line up and hold that index.
            var resultBucketNumber = (int)result.EntryValue;
            var bucketItselfPosition = this.buckets[resultBucketNumber].gameObject.transform.position;
            var itemPosition = item.gameObject.transform.position;

            SoundManager.sharedManager().playEffect(this.itemClickSound);

            var tween = new GoTweenChain();
            var itemTweenIn = item.gameObject.transform.scaleTo(
                ITEM_SCALE_TWEEN_DURATION,
                new Vector3(0, 0, 1)
            );
            // The sprite is swapped while the item is at zero scale, which hides the change
            // between shrinking and regrowing.
            itemTweenIn.setOnCompleteHandler(t => {
                item.sprite.SetSprite(this.spriteNames[resultBucketNumber]);
            });
            itemTweenIn.easeType = GoEaseType.BackIn;
            tween.append(itemTweenIn);

            var itemTweenOut = item.gameObject.transform.scaleTo(
                ITEM_SCALE_TWEEN_DURATION,
                new Vector3(1, 1, 1)
            );
            itemTweenOut.easeType = GoEaseType.BackOut;
            tween.append(itemTweenOut);

            var itemHiding = new GoTweenFlow();
            // onComplete fires when the flight begins, not when the chain ends, so the bonus
            // accepts the next pick while this item is still moving.
            itemHiding.setOnBeginHandler((t) => {
                    SoundManager.sharedManager().playEffect(shootingSound);
                    if (onComplete != null) {
                        onComplete();
                    }
                });

            var itemMovingTween = item.gameObject.transform.positionTo(
                ITEM_SHOOTING_DURATION,
                this.buckets[resultBucketNumber].gameObject.transform.position + new Vector3(0, 0, -0.5f)
            );
            itemMovingTween.easeType = GoEaseType.BackIn;
            // Both tweens sit at time 0 of the flow, so the item moves to the bucket, offset by
            // -0.5 on z, and shrinks to half size at the same time.
            itemHiding.insert(0, itemMovingTween);
            var itemShrinkingTween = item.gameObject.transform.scaleTo(
                ITEM_SHOOTING_DURATION,
                0.5f
            );
            itemShrinkingTween.easeType = GoEaseType.BackIn;
            itemHiding.insert(0, itemShrinkingTween);
            // On landing, the item is deactivated, and the bucket reveals its next preset item and
            // plays its own sound.
            itemHiding.setOnCompleteHandler((t) => {
                    item.gameObject.SetActive(false);
                    // добъемся того чтобы ушло вон
                    this.buckets[resultBucketNumber].addItemToBucket();
                    SoundManager.sharedManager().playEffect(this.soundsPerItem[resultBucketNumber]);
                });

            var to = buckets[resultBucketNumber].gameObject.transform.position + ((bucketItselfPosition - itemPosition) / 10f);
            tween.append(itemHiding);
            // After landing, the bucket squashes to scale 0.4 and recovers to 1, each over 0.3
            // seconds.
            var squeezeBucket = this.buckets[resultBucketNumber].gameObject.transform.scaleTo(0.3f, 0.4f);
            squeezeBucket.easeType = GoEaseType.BackIn;
            var unquuezeBucket = this.buckets[resultBucketNumber].gameObject.transform.scaleTo(0.3f, 1f);
            unquuezeBucket.easeType = GoEaseType.BackOut;
            tween.setOnCompleteHandler((t) => {});
            tween.append(squeezeBucket);
            tween.append(unquuezeBucket);
            tween.play();
        }

        public void playGameOverAnimation(Action onComplete) {
            var scoreParent = this.scoreTextObject.transform.parent.gameObject;
            // Starting from zero scale lets the flow below pop the score panel up to
            // MAX_SCALE_FOR_WIN_UI.
            scoreParent.transform.localScale = new Vector3(0, 0, 1);
            
            scoreParent.SetActive(true);
            var itemSelect = this.GetComponent<MelriRia.Bonuses.ItemSelectionBonus>();
            // The winning bucket is the one named by the last generated result, read from the
            // bonus on the same object.
            var winningBucket =  (int)itemSelect.resultsAsList.Last().EntryValue;
            // An iteration count of -1 makes this chain repeat until the main chain's completion
            // handler destroys it.
            var scaleForever = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));

            var WinningAnimationWithAdditionalTweens = new GoTweenFlow();
            WinningAnimationWithAdditionalTweens.setOnBeginHandler((tween) => {
                SoundManager.sharedManager().playEffect(bonusEndSound);

                // start bonus round end animation
                var bucketMove1 = scaleForever.append(buckets[winningBucket].transform.scaleTo(
                        0.4f,
                        1.25f
                ));
                var bucketMove2 = scaleForever.append(buckets[winningBucket].transform.scaleTo(
                        0.8f,
                        0.75f
                ));
                var bucketMove3 = scaleForever.append(buckets[winningBucket].transform.scaleTo(
                        0.4f,
                        1f
                ));
                scaleForever.play();
            });

            WinningAnimationWithAdditionalTweens.insert(0, scoreParent.transform.scaleTo(
                0.7f,
                MAX_SCALE_FOR_WIN_UI
            ));

            var tweenConfig = new GoTweenConfig();
            tweenConfig.setEaseType(GoEaseType.ExpoOut); // overall ease type for this tween
            
            // create tween properties
            var changeText = new IntTweenProperty(
                                "displayedScoreProp", itemSelect.resultScore, false
            );
            
            tweenConfig.addTweenProperty(changeText);
            var goTween = new GoTween(
                this,     // instance we're tweening
                SCORE_RAISING_DURATION,       // duration
                tweenConfig,                   // tween config
                (tween) => {}                   // parity with setOnComplete
            );
            WinningAnimationWithAdditionalTweens.insert(0, goTween);
            var mainChain = new GoTweenChain();
            // The chain waits, runs the pulse, the panel pop and the score count together, then
            // waits again before completing.
            mainChain.appendDelay(DELAY_BEFORE_WIN_ANIMATION);
            mainChain.append(WinningAnimationWithAdditionalTweens);
            mainChain.appendDelay(DELAY_AFTER_WIN_ANIMATION);

            mainChain.setOnCompleteHandler((tween) => {
                // Destroying scaleForever ends the endless pulse; onComplete then lets the bonus
                // close its screen.
                mainChain.destroy();
                scaleForever.destroy();
                if (onComplete != null) {
                    onComplete();
                }
            });
            mainChain.play();            // play TweenChain

        }
    }   
}
