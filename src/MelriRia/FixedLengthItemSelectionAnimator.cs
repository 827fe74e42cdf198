/*
 * Animates the fixed-length version of the item-picking bonus, where each result's value is a
 * score amount. init resets the displayed score and activates the child items, and
 * PlayGameStartAnimation shows the instructions and returns at once. animateAction flips the
 * picked item to a sprite chosen from its amount and returns control through onComplete. It then
 * floats a "+amount" label and counts the display up to the running total in _localScore.
 * playGameOverAnimation only moves and enlarges the score panel.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;
using MelriRia.Bonuses;

namespace MelriRia {
    public class FixedLengthItemSelectionAnimator : MonoBehaviour, IItemSelectionAnimationComponent {
        public List<string> spriteNames;
        public List<AudioClip> soundsPerItem;
        public GameObject instructions;
        public GameObject scoreTextObject;
        public GameObject AddedScoreTextPrefab;
        private AbstractBonus bonus;
        ITextComponent scoreText;
        int _displayedScore = 0;
        /// <summary>
        /// The setter rewrites the score text. The IntTweenProperty in animateAction names this
        /// property by string, so the two must match.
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
        public float ITEM_SCALE_TWEEN_DURATION;
        public float MAX_SCALE_FOR_WIN_UI;
        public float SCORE_RAISING_DURATION;
        public float DELAY_BEFORE_WIN_ANIMATION;
        public float DELAY_AFTER_WIN_ANIMATION;
        
        public AudioClip itemClickSound;
        public AudioClip bonusEndSound;

        public void init() {
            this.scoreText = (ITextComponent)scoreTextObject.GetComponent(typeof(ITextComponent));
            // The bonus on the same object supplies LOWEST_BONUS_DENOMINATOR, which animateAction
            // uses to map amounts to sprites.
            bonus = (AbstractBonus)GetComponent(typeof(AbstractBonus));
            var itemSelectionBonusItems = this.GetComponentsInChildren<ItemSelectionBonusItem>(true).ToList();
            displayedScoreProp = 0;
            foreach (var item in itemSelectionBonusItems) {
                item.gameObject.SetActive(true); }
        }

        public void PlayGameStartAnimation(Action onComplete) {
            this.instructions.SetActive(true);
            if (onComplete != null) {
                onComplete();
            }
        }
        /// <summary>
        /// Running total of the picked amounts; init does not reset it.
        /// </summary>
        int _localScore = 0;
        public void animateAction(BonusResultEntry result, ItemSelectionBonusItem item, Action onComplete) {
            SoundManager.sharedManager().playEffect(itemClickSound);

            item.button.enabled = false;
            var resultAdditionalScore = (int)result.EntryValue;
            // Amounts are read as the denominator times a power of two. With a denominator of 10,
            // 40 gives log2(4) = 2, selecting spriteNames[2] and soundsPerItem[2]. The cast
            // truncates, so 30 gives log2(3) ≈ 1.58 and index 1.
            var resultItemNumber = (int)Mathf.Log(resultAdditionalScore / bonus.LOWEST_BONUS_DENOMINATOR, 2f);
            // The total is added before the tween is built, so the score target already includes
            // this pick: picks of 20 then 40 count the display to 20, then to 60.
            _localScore += resultAdditionalScore;
            var itemPosition = item.gameObject.transform.position;

            var tween = new GoTweenChain();
            var itemTweenIn = item.gameObject.transform.scaleTo(
                ITEM_SCALE_TWEEN_DURATION,
                new Vector3(0, 0, 1)
            );
            // The sprite is swapped while the item is at zero scale, hiding the change.
            itemTweenIn.setOnCompleteHandler(t => {
                item.sprite.SetSprite(this.spriteNames[resultItemNumber]);
            });
            itemTweenIn.easeType = GoEaseType.BackIn;
            tween.append(itemTweenIn);

            var itemTweenOut = item.gameObject.transform.scaleTo(
                ITEM_SCALE_TWEEN_DURATION,
                new Vector3(1, 1, 1)
            );
            itemTweenOut.easeType = GoEaseType.BackOut;
            itemTweenOut.setOnCompleteHandler(t => {
            });
            tween.append(itemTweenOut);

            var itemHiding = new GoTweenFlow();
            var tweenConfig = new GoTweenConfig();
            tweenConfig.setEaseType(GoEaseType.ExpoInOut); // overall ease type for this tween
            
            // create tween properties
            var changeText = new IntTweenProperty(
                                "displayedScoreProp", _localScore, false
            );
            
            tweenConfig.addTweenProperty(changeText);
            var goTween = new GoTween(
                this,     // instance we're tweening
                SCORE_RAISING_DURATION,       // duration
                tweenConfig,                   // tween config
                (t) => {}                   // parity with setOnComplete
            );
            itemHiding.insert(0, goTween);
            // onComplete runs as the score count starts, after the flip, so the bonus accepts the
            // next pick while the count and label are still animating.
            itemHiding.setOnBeginHandler((t) => {
                if (onComplete != null) {
                    onComplete();
                }
                SoundManager.sharedManager().playEffect(soundsPerItem[resultItemNumber]);
                // The label is parented to the item at local z -1. It rises 100 units over
                // SCORE_RAISING_DURATION on its own tween, then is deactivated.
                var scoreForItem = GameObject.Instantiate(this.AddedScoreTextPrefab).GetComponent(typeof(ITextComponent)) as ITextComponent;
                scoreForItem.gameObject.transform.parent = item.gameObject.transform;
                scoreForItem.gameObject.transform.localPosition = new Vector3(0, 0, -1);
                scoreForItem.text = String.Format("+{0}", resultAdditionalScore);
                var itemTweenForScore = scoreForItem.gameObject.transform.localPositionTo(
                    SCORE_RAISING_DURATION,
                    Vector3.up * 100f + new Vector3(0f, 0f, -1f)
                );
                itemTweenForScore.setOnCompleteHandler(score_tween => {
                    scoreForItem.gameObject.SetActive(false);
                });
                Go.addTween(itemTweenForScore);
            });
            tween.append(itemHiding);
            tween.play();
        }
        public void playGameOverAnimation(Action onComplete) {
            var scoreParent = this.scoreTextObject.transform.parent.gameObject;
            
            GoTweenFlow WinningAnimationWithAdditionalTweens = new GoTweenFlow();
            // The flow moves the panel to local x and y zero over 1 second, using its world z as
            // its local z. At 1.05 seconds it scales the panel to MAX_SCALE_FOR_WIN_UI over 0.7.
            WinningAnimationWithAdditionalTweens.insert(1.05f, scoreParent.transform.scaleTo(
                0.7f,
                MAX_SCALE_FOR_WIN_UI
            ));
                
            var moveToCentreFinal = scoreParent.transform.localPositionTo(
                1,
                new Vector3(0, 0, scoreParent.transform.position.z)
            );
            WinningAnimationWithAdditionalTweens.insert(0, moveToCentreFinal);

            WinningAnimationWithAdditionalTweens.setOnBeginHandler(t => {
                SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
                SoundManager.sharedManager().playEffect(bonusEndSound);

            });
            var mainChain = new GoTweenChain();
            mainChain.appendDelay(DELAY_BEFORE_WIN_ANIMATION);
            mainChain.append(WinningAnimationWithAdditionalTweens);
            mainChain.appendDelay(DELAY_AFTER_WIN_ANIMATION);


            // Destroys the finished chain and hands control back so the bonus can close its
            // screen.
            mainChain.setOnCompleteHandler((tween) => {
                mainChain.destroy();
                if (onComplete != null) {
                    onComplete();
                }
            });
            mainChain.play();            // play TweenChain
        }
    }   
}
