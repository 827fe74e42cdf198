/*
 * Drives the visuals of a pick-an-item bonus. init activates every selectable item under this
 * object and gives each a randomly chosen dancer, and the start animation shows the instructions.
 * Each pick plays the item's dancer clip, then shows a floating "+score" and tweens the shared
 * score display up to the running total. The game-over animation recentres and shrinks the score
 * panel before calling back. The running total in _totalScore and the displayedScore property are
 * the state shared between picks, and the tween writes that property by name so the text updates
 * on every step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MelriRia.Bonuses;

namespace MelriRia
{
    public class PickADancerBonusAnimator : MonoBehaviour, IItemSelectionAnimationComponent
    {
        public List<tk2dSpriteCollectionData> m_SpritesAnimations;
        public GameObject m_FloatingScorePrefab;
        public GameObject m_InstructionsObject;
        public GameObject m_ScoreContainerObject;
        public GameObject[] m_DancersPrefabs;
        public float SCORE_RAISING_DURATION;
		public AudioClip m_CollectSound;

        private AbstractBonus _bonus;
        private int _totalScore;
        private ITextComponent _scoreText;

        private int _displayedScore;
        /// <summary>
        /// Tweened by name from animateAction, so renaming it breaks the score count-up. Each set
        /// reformats the text, so Awake must have found _scoreText before any write.
        /// </summary>
        public int displayedScore
        {
            set
            {
                _displayedScore = value;
                _scoreText.text = Tools.getNumericFormatString(value);
            }

            get { return _displayedScore; }
        }

        void Awake ()
        {
            _bonus = GetComponent<AbstractBonus>();
            // Takes the first text component under the score container, inactive ones included,
            // and throws if there is none.
            _scoreText = m_ScoreContainerObject.GetComponentsInChildren<ITextComponent>(true)[0];
        }
        
        void Start () {}

        public void init()
        {
            List<ItemSelectionBonusItem> items = GetComponentsInChildren<ItemSelectionBonusItem>(true).ToList();
            foreach (var item in items)
            {
                item.gameObject.SetActive(true);
                // Random.Range with int arguments excludes the upper bound, so each prefab can be
                // picked; with three prefabs the index is 0, 1 or 2.
                var anim = Instantiate(m_DancersPrefabs[UnityEngine.Random.Range(0, m_DancersPrefabs.Length)]);
                anim.transform.SetParent(item.transform, false);
            }
            displayedScore = 0;
        }

        public void PlayGameStartAnimation(Action onComplete)
        {
            m_InstructionsObject.SetActive(true);
            // Calls back at once and leaves the instructions visible.
            if (onComplete != null) onComplete();
        }

        public void animateAction (BonusResultEntry result, ItemSelectionBonusItem item, Action onComplete)
        {
            // Turning the item's button off first stops the same item from being picked again
            // while its animation runs.
            item.button.enabled = false;
            int additionalScore = (int)result.EntryValue;
            int multi = (int)Mathf.Log(additionalScore / _bonus.LOWEST_BONUS_DENOMINATOR, 2);
            _totalScore += additionalScore;
            Vector3 itemPos = item.gameObject.transform.position;
			GoTweenFlow flow = new GoTweenFlow();

            GoTweenConfig scoreTween = new GoTweenConfig().setEaseType(GoEaseType.ExpoInOut);
            // Targets the running total, not this pick's own value, so the display counts up to
            // the sum of all picks so far. After picks of 300 and 200 it shows 300, then 500.
            var scoreTweenProp = new IntTweenProperty("displayedScore", _totalScore, false);
            scoreTween.addTweenProperty(scoreTweenProp);
            // Created now but added to the tween manager only when the dancer clip ends, so the
            // score counts up after the clip.
            var bonusRaiseTween = new GoTween(this, SCORE_RAISING_DURATION, scoreTween, tween => { });
            
            var anim = item.gameObject.GetComponentInChildren<tk2dSpriteAnimator>();
            anim.Play(anim.GetClipByName("Idle2"));
            // Plain assignment, not +=, so it replaces any earlier completion handler on this
            // animator.
            anim.AnimationCompleted =
                (animator, clip) =>
                {
                    // The caller is notified as soon as the clip ends, before the floating score
                    // and the count-up start.
                    if (onComplete != null) onComplete();
                    
                    SoundManager.sharedManager().playEffect(m_CollectSound);
                    var scoreForItem =
                            (ITextComponent)GameObject.Instantiate(m_FloatingScorePrefab).GetComponent(typeof(ITextComponent));
                    scoreForItem.gameObject.transform.parent = item.gameObject.transform;
                    // A local z of -1 puts the label in front of the item. The label then rises
                    // 100 units while the total counts up, and is hidden, not destroyed, when it
                    // arrives.
                    scoreForItem.gameObject.transform.localPosition = new Vector3(0, 0, -1f);
                    scoreForItem.text = "+" + additionalScore;

                    var tween = scoreForItem.gameObject.transform.localPositionTo(SCORE_RAISING_DURATION, new Vector3(0, 100, -1), false);
                    tween.setOnCompleteHandler(score_tween =>
                        {
                            scoreForItem.gameObject.SetActive(false);
                        });
                    Go.addTween(tween);
                    Go.addTween(bonusRaiseTween);
                };
        }

        public void playGameOverAnimation(Action onComplete)
        {
            GoTweenFlow flow = new GoTweenFlow();
            // Starting 1.05 seconds into the flow, the scale-down begins just after the 1-second
            // move to the centre ends, so the panel recentres and then shrinks to 0.7 over 2
            // seconds.
            flow.insert(1.05f, m_ScoreContainerObject.transform.scaleTo(0.7f, 2f, false));
            var scoreTween = m_ScoreContainerObject.transform.localPositionTo(1f, new Vector3(0f, 0f, m_ScoreContainerObject.transform.position.z), false);
	        flow.insert(0f, scoreTween);

            // The chain waits 1 second, runs the flow for about 3.05 seconds, waits 1 more second,
            // then fades out the secondary music and calls back, about 5 seconds in all.
            var tweenChain = new GoTweenChain();
	        tweenChain.appendDelay(1f);
	        tweenChain.append(flow);
	        tweenChain.appendDelay(1f);
            tweenChain.setOnCompleteHandler(tween =>
                {
	                tweenChain.destroy();
                    SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
                    if (onComplete!=null) onComplete();
                });
	        tweenChain.play();
        }
    }
}
