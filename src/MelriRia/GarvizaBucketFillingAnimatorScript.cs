/*
 * Animates a bucket-filling pick bonus. init shows every item but leaves it disabled, and
 * PlayGameStartAnimation shows instructions until their button is clicked, then scales them away
 * and enables the items. animateAction turns a picked result into rings that pulse, fly to a
 * bucket and bump it; a result equal to the bucket count sends one ring to every bucket.
 * playGameOverAnimation scales in the score title, tweens the score, pulses the winning bucket in
 * a loop and calls onComplete. Sound flags kept on the instance limit some wild sounds to one play
 * across calls.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using MelriRia.Bonuses;

namespace MelriRia
{
    public class GarvizaBucketFillingAnimatorScript : MonoBehaviour, IItemSelectionAnimationComponent
    {
        /// <summary>
        /// A result's EntryValue indexes this list; a value equal to Count means wild.
        /// </summary>
        public List<ItemSelectionBucket> buckets;
        /// <summary>
        /// Indexed by the same bucket number, so it needs an entry per bucket; each name is used
        /// directly and also behind the prefix "topItemBackground".
        /// </summary>
        public List<string> spriteNames;

        public GameObject instructions;

        private ITextComponent scoreText;

        public GameObject scoreTextObject;

        public GameObject ringInaBox;

        /// <summary>
        /// The setter also writes the formatted number to scoreText, so init must have run before
        /// it is set.
        /// </summary>
        public int displayedScoreProp
        {
            get
            {
                return _displayedScore;
            }
            set
            {
                _displayedScore = value;
                scoreText.text = Tools.getNumericFormatString(value);
            }
        }

        private int _displayedScore;

        /// <summary>
        /// Durations here and below are in seconds, fed to GoKit tweens and delays.
        /// </summary>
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
        public AudioClip soundsPerItem;
        public AudioClip soundWild;
        public AudioClip bonusScoreEndSound;

        #region BonusAnimationComponent

        /// <summary>
        /// Non-wild rings always play their sound and set these flags; a wild ring plays its sound
        /// only while the matching flag is still false.
        /// </summary>
        private bool wildOnePlayed = false;
        private bool itemShootingPlayed = false;
        private bool wildTwoPlayed = false;

        public void init ()
        {
            scoreText = scoreTextObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
            // Passing true includes inactive children; items are shown but disabled until the
            // start animation finishes.
            var parts = GetComponentsInChildren<ItemSelectionBonusItem>(true).ToList();
            foreach (var x in parts)
            {
                x.gameObject.SetActive(true);
                x.enabled = false;
            }
        }

        public void PlayGameStartAnimation (System.Action onComplete)
        {
            instructions.SetActive(true);
            // The first tk2dUIItem under the instructions acts as their close button; an empty
            // array throws.
            var btn = instructions.GetComponentsInChildren<tk2dUIItem>()[0];
            btn.OnClick += delegate {
                // Only x and y shrink to zero; z stays at 1.
                var tweenOut = GoKitTweenExtensions.scaleTo(instructions.transform, INSTRUCTIONS_SCALE_DURATION, new Vector3(0, 0, 1f));
                tweenOut.setOnCompleteHandler(delegate (AbstractGoTween tween) {
                    instructions.SetActive(false);
                    // Items become clickable only after the instructions have fully scaled out.
                    var parts = GetComponentsInChildren<ItemSelectionBonusItem>(true).ToList();
                    foreach (var x in parts)
                    {
                        x.enabled = true;
                    }

                    if (onComplete != null)
                    {
                        onComplete();
                    }
                });
                Go.addTween(tweenOut);
            };
        }

        public void animateAction (BonusResultEntry result, ItemSelectionBonusItem item, System.Action onComplete)
        {
            var itemTriggerComponent = item.button;
            // Disabling the trigger stops the same item from being picked again.
            itemTriggerComponent.enabled = false;

            item.sprite.SetSprite("FlowerItemDark");

            // E.g. with three buckets, 0 to 2 target one bucket and 3 is wild; any other value
            // throws when buckets is indexed.
            var _bucketNumber = (int)result.EntryValue;

            var itemPosition = item.gameObject.transform.position;


            var isWild = false;
            if (_bucketNumber == buckets.Count)
            {
                isWild = true;
            }
            else
            {
                var bucketPosition = buckets[_bucketNumber].gameObject.transform.position;
                animationActionForBucket(result, item, onComplete, _bucketNumber, bucketPosition, itemPosition, isWild);
            }

            if (isWild)
            {
                for (var j = 0; j < buckets.Count; j++)
                {
                    var bucketNumber = j;
                    var bucketPosition = buckets[bucketNumber].gameObject.transform.position;
                    itemPosition = item.gameObject.transform.position;
                    // The same onComplete goes to every bucket, so a wild pick invokes it once per
                    // bucket.
                    animationActionForBucket(result, item, onComplete, bucketNumber, bucketPosition, itemPosition, true);
                }
            }
        }

        private void animationActionForBucket (BonusResultEntry result, ItemSelectionBonusItem item, System.Action onComplete, int bucketNumber, Vector3 BucketPosition, Vector3 itemPosition, bool isWild)
        {
            if (!isWild || !itemShootingPlayed)
            {
                itemShootingPlayed = true;
                SoundManager.sharedManager().playEffect(itemClickSound);
            }

            // The ring starts at the item and is parented to it, so it moves with the item until
            // its own tweens run.
            GameObject ring = Instantiate(ringInaBox, itemPosition, Quaternion.identity);
            var ringScript = ring.GetComponent<ItemSelectionBonusItem>();
            ringScript.transform.parent = item.transform;

            if (!isWild)
            {
                // A background sprite is shown while the ring grows, then swapped for the plain
                // bucket sprite when growth ends.
                var ringChanged = ringScript.sprite.SetSprite("topItemBackground" + spriteNames[bucketNumber]);
            }
            else
            {
                ringScript.sprite.SetSprite("FlowerItemLight");
            }

            GoTweenChain chain = new GoTweenChain();

            // Chain order: grow to 0.5, return to 1, fly to the bucket, then bump the bucket.
            var tweenGrow = ringScript.gameObject.transform.scaleTo(ITEM_SCALE_TWEEN_DURATION, new Vector3(0.5f, 0.5f, 1f));
            tweenGrow.setOnCompleteHandler(delegate (AbstractGoTween tween) {
                if (!isWild)
                {
                    var ringChanged = ringScript.sprite.SetSprite(spriteNames[bucketNumber]);
                }
                else
                {
                    ringScript.sprite.SetSprite("FlowerItemLight");
                }
            });
            tweenGrow.easeType = GoEaseType.BackIn;
            chain.append(tweenGrow);

            var tweenDeflate = ringScript.gameObject.transform.scaleTo(ITEM_SCALE_TWEEN_DURATION, new Vector3(1f, 1f, 1f));
            tweenDeflate.easeType = GoEaseType.BackOut;

            chain.append(tweenDeflate);

            // shooting
            var flow = new GoTweenFlow();
            // onComplete fires when the flight begins, not when the ring lands.
            flow.setOnBeginHandler(delegate(AbstractGoTween tween) {
                if (!isWild || !wildOnePlayed)
                {
                    wildOnePlayed = true;
                    SoundManager.sharedManager().playEffect(shootingSound);
                }
                if (onComplete!= null)
                {
                    onComplete();
                }
            });
            // The target is the bucket's position moved 0.5 along negative z.
            var moveRing = ringScript.gameObject.transform.positionTo(ITEM_SHOOTING_DURATION, buckets[bucketNumber].gameObject.transform.position + new Vector3(0f, 0f, -0.5f));
            moveRing.easeType = GoEaseType.ExpoIn;
            flow.insert(0f, moveRing);
            // Both tweens sit at time 0 in the flow, so the ring shrinks to 0.5 while it flies.
            var sizeOfRing = ringScript.gameObject.transform.scaleTo(ITEM_SHOOTING_DURATION, 0.5f);
            sizeOfRing.easeType = GoEaseType.ExpoInOut;
            flow.insert(0f, sizeOfRing);
            // On landing the ring is deactivated, not destroyed, and the bucket records one more
            // item.
            flow.setOnCompleteHandler(delegate (AbstractGoTween tween) {
                ringScript.gameObject.SetActive(false);
                buckets[bucketNumber].addItemToBucket();
                if (isWild)
                {
                    if (!wildTwoPlayed)
                    {
                        wildTwoPlayed = true;
                        SoundManager.sharedManager().playEffect(soundWild);
                    }
                }
                else
                {
                    SoundManager.sharedManager().playEffect(soundsPerItem);
                }
            });

            var overshootPosition = BucketPosition + (BucketPosition - itemPosition) / 10f;
            // The bucket bump takes 0.3 seconds down to 0.4 scale and 0.3 seconds back to 1.
            var bucketGrow = buckets[bucketNumber].gameObject.transform.scaleTo(0.3f, 0.4f);
            bucketGrow.easeType = GoEaseType.BackIn;
            var bucketDeflate = buckets[bucketNumber].gameObject.transform.scaleTo(0.3f, 1f);
            bucketDeflate.easeType = GoEaseType.BackOut;

            chain.append(flow);

            chain.setOnCompleteHandler(delegate (AbstractGoTween tween) {
            });

            chain.append(bucketGrow);
            chain.append(bucketDeflate);

            chain.play();
        }

        public void playGameOverAnimation (System.Action onComplete)
        {
            // The score text's parent is the title, forced to zero scale before being shown.
            var titleTweenObject = scoreTextObject.transform.parent.gameObject;
            titleTweenObject.transform.localScale = new Vector3(0f, 0f, 1f);
            titleTweenObject.SetActive(true);
            var bonus = GetComponent<MelriRia.Bonuses.ItemSelectionBonus>();
            // The last result's EntryValue is taken as the winning bucket index.
            var winningBucket = (int)bonus.resultsAsList[bonus.resultsAsList.Count - 1].EntryValue;
            // An iteration count of -1 repeats the pulse until the chain is destroyed at the end.
            GoTweenChain scaleForever = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));

            var resultBonus = GetComponent<MelriRia.Bonuses.ItemSelectionBonus>();
            var scoreToAdd = resultBonus.resultScore;

            var flowScaling = new GoTweenFlow();
            flowScaling.setOnBeginHandler(delegate (AbstractGoTween tween) {
                SoundManager.sharedManager().playEffect(bonusEndSound);
                SoundManager.sharedManager().playEffect(bonusScoreEndSound);

                // Appended inside the begin handler, so the pulse starts with the title: 1.25,
                // then 0.75, then 1, taking 1.6 seconds per loop.
                scaleForever.append(buckets[winningBucket].transform.scaleTo(0.4f, 1.25f));
                scaleForever.append(buckets[winningBucket].transform.scaleTo(0.8f, 0.75f));
                scaleForever.append(buckets[winningBucket].transform.scaleTo(0.4f, 1f));
                scaleForever.play();
            });

            var TitleScaling = GoKitTweenExtensions.scaleTo(titleTweenObject.transform, 0.7f, MAX_SCALE_FOR_WIN_UI);
            flowScaling.insert(0f, TitleScaling);

            var goConfig = new GoTweenConfig();
            goConfig.setEaseType(GoEaseType.ExpoOut);
            // Tweens an int property on this object, named by the SCORE key, toward resultScore
            // with ExpoOut easing, alongside the title scaling.
            var goproperty2 = new IntTweenProperty(Tools.LocalizedTextKeysStrings.SCORE, scoreToAdd);
            goConfig.addTweenProperty(goproperty2);
            var scoreRaising = new GoTween(
                                   this,
                                   SCORE_RAISING_DURATION,
                                   goConfig,
                                   delegate (AbstractGoTween tween) {
                
                });
            flowScaling.insert(0f, scoreRaising);

            var finalChain = new GoTweenChain();

            // Timeline: the first delay, then the title and score tweens, then the second delay,
            // then cleanup.
            finalChain.appendDelay(DELAY_BEFORE_WIN_ANIMATION);
            finalChain.append(flowScaling);
            finalChain.appendDelay(DELAY_AFTER_WIN_ANIMATION);

            finalChain.setOnCompleteHandler(delegate (AbstractGoTween tween) {

                // Destroying scaleForever stops the endless pulse before onComplete is called.
                finalChain.destroy();
                scaleForever.destroy();

                if (onComplete!=null)
                {
                    onComplete();
                }
            });

            finalChain.play();
        }
        #endregion
    }
}
