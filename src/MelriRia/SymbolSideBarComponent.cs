/*
 * Drives the on-screen bar that collects symbols. Particles fly from winning symbols to the bar,
 * then the bar and reward counter grow. When the goal is met, a win screen is shown before the bar
 * drains and switches to the next symbol. prepareForWinAnimtion stores target values and launches
 * one particle per symbol. The first particle to land starts the growth, guarded by
 * isShootingOver. completeExperinceAnimation waits, shows the end screen, and on its button runs
 * playDrainingAnimation. The properties currentReward, progress and numberOfSymbolsCollected are
 * tween targets that also refresh their UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MelriRia;

namespace MelriRia
{
    public class SymbolSideBarComponent : MonoBehaviour
    {
        /// <summary>
        /// Seconds between the completion sound and the appearance of the end screen.
        /// </summary>
        public float completeExperienceDelay = 0.75f;

        public SymbolSideBarWinScreen endScreenPrefab;
        public GameObject particleToShootPrefab;
        public GameObject effectOnSymbolPrefab;
        public GameObject instructionsScreenPrefab;

        public ParticleSystem particlesOnSwitch;

        public float shootToBarDuration = 0.5f;
        public bool isVertical;

        public ProgressBar progressBar;

        public GameObject symbolExample;
        public GameObject progressInTextObj;
        private ITextComponent progressInText;

        public AudioClip symbolFlyToBarClip;
        public AudioClip barLevelRisingClip;
        public AudioClip barCompletionClip;

        public int numberOfSymbolsToCollect;
        /// <summary>
        /// Goal that replaces numberOfSymbolsToCollect once the bar has drained.
        /// </summary>
        private int nextNumberOfSymbolsToCollect;
        private int innerNumberOfSymbolsCollected;

        /// <summary>
        /// Concatenated into the rich-text format string below, so it must not contain braces or
        /// string.Format will fail.
        /// </summary>
        public string colorOfCollectCapacity = "#FFC750FF";

        public int numberOfSymbolsCollected
        {
            get
            {
                return innerNumberOfSymbolsCollected;
            }
            set
            {
                innerNumberOfSymbolsCollected = value;
                // Example: 7 collected of 20 with the default color gives
                // <color=#FFC750FF>7</color>/<size=20>20</size>, with numbers formatted by
                // Tools.getNumericFormatString. progressInText is assigned in Awake, so using this
                // setter earlier throws NullReferenceException.
                progressInText.text = string.Format("<color="+colorOfCollectCapacity+">{0}</color>/<size=20>{1}</size>", Tools.getNumericFormatString(value), Tools.getNumericFormatString(numberOfSymbolsToCollect));
            }
        }

        public GameObject currentRewardTextObj;
        private ITextComponent currentRewardText;

        /// <summary>
        /// currentProgress and innerCurrentReward hold the targets from the latest win. The fields
        /// ending in Transform hold the values currently shown, which the tweens move toward the
        /// targets.
        /// </summary>
        private float currentProgress;
        private long innerCurrentReward;
        private int nextNumberOfSymbolsCollected;
        private string nextSymbolToCollect;
        private System.Action onComplete;
        private bool isShootingOver;
        public float barGrowingAnimationDuration = 1.5f;
        private long innerCurrentRewardTransform;

        private float currentProgressInTransform;

        public long currentReward
        {
            get
            {
                // Returns the displayed value, which lags the target while a tween runs.
                return innerCurrentRewardTransform;
            }
            set
            {
                innerCurrentRewardTransform = value;
                currentRewardText.text = Tools.convetToThreeDigitWithEnding(value);
            }
        }

        public float progress
        {
            get
            {
                return currentProgressInTransform;
            }
            set
            {
                currentProgressInTransform = value;
                progressBar.progress = currentProgressInTransform;
            }
        }

        public tk2dUIItem instructionsButton;

        private tk2dSprite innerSymbolSprite;

        private bool isEnabled = true;

        public tk2dSprite symbolSprite
        {
            get
            {
                return innerSymbolSprite;
            }
            private set
            {
                innerSymbolSprite = value;
            }
        }

        /// <summary>
        /// Gates openInstructions; it is cleared while an instruction screen is open.
        /// </summary>
        public void setIsEnabled(bool isEnabled)
        {
            this.isEnabled = isEnabled;
        }

        /// <summary>
        /// sideExperienceWin.getSymbolsSideExperienceData() must be non-empty, because element 0
        /// supplies the reward shown on every symbol. OnComplete is not called here; it runs when
        /// the growth flow begins. With an empty symbolsList no particle lands, so nothing here
        /// starts that flow.
        /// </summary>
        public void prepareForWinAnimtion(List<Symbol> symbolsList, SymbolSideBarSideExperienceWin sideExperienceWin, string resourceRequestTag, System.Action OnComplete)
        {
            currentProgress = sideExperienceWin.data.progress;
            innerCurrentReward = sideExperienceWin.data.currentReward;
            onComplete = OnComplete;

            this.numberOfSymbolsToCollect = sideExperienceWin.data.numberOfSymbolsToCollect;
            nextNumberOfSymbolsCollected = sideExperienceWin.data.numberOfSymbolsCollected;
            nextNumberOfSymbolsToCollect = sideExperienceWin.data.nextNumberOfSymbolsToCollect;

            nextSymbolToCollect = sideExperienceWin.data.nextSymbolToCollect;

            isShootingOver = false;

            // Computed once, so every particle flies to the same point, just in front of
            // symbolExample.
            Vector3 target = getObjectsTarget();

            long currentWin = sideExperienceWin.getSymbolsSideExperienceData()[0].addedReward;
            foreach (Symbol symbol in symbolsList)
            {
                GameObject particleObj = GameObject.Instantiate(particleToShootPrefab);

                // The particle starts disabled and parented to the symbol; shootItem enables it
                // when its tween initialises.
                shootItem(symbol.transform, particleObj, target, shootToBarDuration);

                GameObject effectOnSymbol = GameObject.Instantiate(effectOnSymbolPrefab);
                ITextComponent currentRewardText = (ITextComponent)effectOnSymbol.GetComponentInChildren(typeof(ITextComponent));
                currentRewardText.text = string.Format("{0}", Tools.convetToThreeDigitWithEnding(currentWin));

                effectOnSymbol.transform.position = symbol.transform.position + new Vector3(0, 0, -0.5f);
                // Parenting after positioning keeps the effect on the symbol as it moves; it is
                // destroyed after one second.
                effectOnSymbol.transform.parent = symbol.transform;
                GameObject.Destroy(effectOnSymbol, 1);
            }
            if (symbolFlyToBarClip != null)
            {
                SoundManager.sharedManager().playEffectFromClip(symbolFlyToBarClip);
            }

        }

        public void tryStartingGrowingAnimtion()
        {
            // Each landing particle calls this, but only the first call after a preparation
            // proceeds.
            if (isShootingOver)
            {
                return;
            }
            isShootingOver = true;
            int spriteAnimationCount = 2;

            // The count jumps straight to its new value, while reward and progress are tweened.
            numberOfSymbolsCollected = nextNumberOfSymbolsCollected;

            GoTweenFlow gtf = new GoTweenFlow();

            // Tweens the displayed reward to innerCurrentReward over the full duration; progress
            // reaches its target in half that time.
            GoTween gravityTween = new GoTween(this, barGrowingAnimationDuration, new GoTweenConfig().addTweenProperty(new LongTweenProperty("currentReward", innerCurrentReward)));

            GoTween symbolBarPreTween = new GoTween(this, barGrowingAnimationDuration * 0.5f, new GoTweenConfig().addTweenProperty(new FloatTweenProperty("progress", currentProgress)), (tween) =>
            {
            });

            gtf.insert(0, symbolBarPreTween);

            gtf.insert(0, gravityTween);

            var movementWidth = 1.25f;
            // Pulses symbolExample twice. With duration 1.5 each step lasts 0.375 s: it grows to
            // 1.25 at 0 and 0.75, and shrinks back to 1 at 0.375 and 1.125.
            for (int i = 0; i < spriteAnimationCount; i++)
            {
                gtf.insert(barGrowingAnimationDuration * i / spriteAnimationCount, symbolExample.transform.scaleTo(barGrowingAnimationDuration * 0.5f / spriteAnimationCount, new Vector3(movementWidth, movementWidth, 1)));
                gtf.insert(barGrowingAnimationDuration * (i + 0.5f) / spriteAnimationCount, symbolExample.transform.scaleTo(barGrowingAnimationDuration * 0.5f / spriteAnimationCount, 1));
            }
            // onComplete fires when the flow begins, so the caller continues while the bar is
            // still animating.
            gtf.setOnBeginHandler((tween) =>
            {
                onComplete();
            });

            if (barLevelRisingClip != null)
            {
                SoundManager.sharedManager().playEffectFromClip(barLevelRisingClip);
            }
            gtf.play();
        }

        /// <summary>
        /// Caches the text components and sprite that the property setters and openInstructions
        /// depend on. Requires a tk2dCameraAnchor on this object and a camera tagged main.
        /// </summary>
        void Awake()
        {
            currentRewardText = (ITextComponent)currentRewardTextObj.GetComponent(typeof(ITextComponent));
            progressInText = (ITextComponent)progressInTextObj.GetComponent(typeof(ITextComponent));

            instructionsButton.OnClick += openInstructions;


            symbolSprite = symbolExample.gameObject.GetComponent<tk2dSprite>();

            tk2dCameraAnchor anchor = GetComponent<tk2dCameraAnchor>();
            anchor.AnchorCamera = Camera.main;

            if (isVertical)
            {
                progressBar.orientation = Orientation.VERTICAL;
            }
            else
            {
                progressBar.orientation = Orientation.HORIZONTAL;
            }
        }

        public void completeExperinceAnimation(Vector3 targetToShootAtOnBarComplete, string resourceRequestTag, System.Action onComplete)
        {
            // A Unity coroutine needs this GameObject to be active; starting one on an inactive
            // object fails.
            StartCoroutine(completeExperinceAnimationRoutine(targetToShootAtOnBarComplete, resourceRequestTag, onComplete));
        }

        private IEnumerator completeExperinceAnimationRoutine(Vector3 targetToShootAtOnBarComplete, string resourceRequestTag, System.Action onComplete)
        {
            if (barCompletionClip != null)
            {
                SoundManager.sharedManager().playEffectFromClip(barCompletionClip);
            }
            yield return new WaitForSeconds(completeExperienceDelay);

            SymbolSideBarWinScreen endScreen = GameObject.Instantiate(endScreenPrefab);
            // The end screen shows the target reward, not the possibly mid-tween displayed value.
            endScreen.scoreText.text = Tools.getNumericFormatString(innerCurrentReward);
            // Draining starts only when the end screen's button is pressed, and onComplete waits
            // until draining has finished.
            endScreen.button.OnClick += () =>
                {
                    endScreen.Close();

                    playDrainingAnimation(targetToShootAtOnBarComplete, resourceRequestTag, onComplete);
                };
        }

        public void playDrainingAnimation(Vector3 targetToShootAtOnBarComplete, string resourceRequestTag, System.Action onComplete)
        {
            int spriteAnimationCount = 1;

            GoTweenFlow gtf = new GoTweenFlow();
            // Each drain tween lasts a third of the growth duration; with 1.5 that is 0.5 s.
            float sectionsRatio = barGrowingAnimationDuration / 3;
            GoTween gravityTween = new GoTween(this, sectionsRatio * spriteAnimationCount, new GoTweenConfig().addTweenProperty(new LongTweenProperty("currentReward", 0)));

            GoTween symbolBarPreTween = new GoTween(this, sectionsRatio * spriteAnimationCount, new GoTweenConfig().addTweenProperty(new FloatTweenProperty("progress", 0)));

            // When the count reaches 0, the goal switches to the next value and the count is set
            // to 0 again, so the text is redrawn against the new goal.
            GoTween progressInTween = new GoTween(this, sectionsRatio * spriteAnimationCount, new GoTweenConfig().addTweenProperty(new IntTweenProperty("numberOfSymbolsCollected", 0)), (tween) =>
            {
                this.numberOfSymbolsToCollect = nextNumberOfSymbolsToCollect;
                this.numberOfSymbolsCollected = 0;
            });


            gtf.insert(0, symbolBarPreTween);

            gtf.insert(0, gravityTween);

            gtf.insert(0, progressInTween);

            // Only after all three tweens end is the sprite swapped by name to the next symbol and
            // the switch particles played.
            gtf.setOnCompleteHandler((tween) =>
            {
                symbolSprite.SetSprite(nextSymbolToCollect);
                particlesOnSwitch.Play(true);
                onComplete();
            });
            gtf.play();
        }
        public Vector3 getObjectsTarget()
        {
            // The z offset of -1 puts flying items in front of the example symbol.
            return symbolExample.transform.position + new Vector3(0, 0, -1);
        }

        /// <summary>
        /// The item stays hidden until its tween initialises. It then jumps 4 units toward negative
        /// z from its parent and is enabled. It moves to target while shrinking to scale 0.4 over
        /// the same duration.
        /// </summary>
        private void shootItem(Transform parent, GameObject itemToShoot, Vector3 target, float duration, bool isParticleSystem = true)
        {
            itemToShoot.SetActive(false);
            itemToShoot.transform.parent = parent;
            GoTween positionTween = itemToShoot.transform.positionTo(duration, target);
            positionTween.setOnInitHandler((tween) =>
            {
                Transform tweenable = (Transform)tween.target;
                tweenable.position = tweenable.parent.position + new Vector3(0, 0, -4);
                tweenable.gameObject.SetActive(true);
            });
            positionTween.setOnCompleteHandler((tween) =>
            {
                tryStartingGrowingAnimtion();
                Transform tweenable = (Transform)tween.target;
                GameObject tweenableObj = tweenable.gameObject;
                // Particle items have their child systems unparented and stopped. Stop halts
                // emission while letting live particles finish. Other items are destroyed at once.
                if (isParticleSystem)
                {
                    ParticleSystem[] particleSystems = tweenableObj.GetComponentsInChildren<ParticleSystem>();
                    foreach (ParticleSystem particleSystem in particleSystems)
                    {
                        particleSystem.transform.parent = null;
                        particleSystem.Stop();
                    }
                }
                else
                {
                    GameObject.DestroyImmediate(tweenableObj);
                }
            });
            Go.addTween(positionTween);
            Go.addTween(itemToShoot.transform.scaleTo(duration, .4f));
        }

        public void openInstructions()
        {
            // Prevents a second screen from opening while one is open; the flag is set back to
            // true when that screen closes.
            if (!isEnabled)
            {
                return;
            }
            isEnabled = false;
            GameObject instance = GameObject.Instantiate(instructionsScreenPrefab);
            // Attaching to the root keeps the screen outside this bar's hierarchy.
            instance.transform.parent = transform.root;
            SymbolSideBarInstructionScreen instructionScreen = instance.GetComponent<SymbolSideBarInstructionScreen>();
            instructionScreen.setSprite(symbolSprite.spriteId);
            instructionScreen.OnClose += () => { setIsEnabled(true); };
        }
    }
}
