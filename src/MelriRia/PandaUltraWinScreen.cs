/*
 * Plays an ultra-win celebration and hands control back through a stored callback once the player
 * collects. Construct stores the amount and resource tag, and Show stores the close callback.
 * Start reads both stored values, wires the buttons, lays out the amount and registers three frame
 * actions on the animation event notifier. Each frame action plays a hit sound, shakes the
 * background harder and fires particles; the last also starts the looping coin sound, sparks,
 * title pulse and panda fade-in. A screen tap either collects or skips ahead, and collecting stops
 * the effects and closes the screen.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using TMPro;

namespace MelriRia
{
    public class PandaUltraWinScreen : MonoBehaviour, IBigWinScreen
    {
        public GameObject _ultraWinTitle;
        public GameObject _winAmountCoin;
        public TextMeshPro _winAmountText;
        public tk2dUIItem _collectButton;
        public tk2dUIItem _screenButton;
        public AfterEffectAnimation _pandaAnimation;
        public AfterEffectAnimation _pandaGiantWinAnimation;
        public ParticleSystem _outerCoinSprayParticles;
        public ParticleSystem _leftCoinsSprinklerParticles;
        public ParticleSystem _rightCoinsSprinklerParticles;
        public ParticleSystem _topLeftFireworksParticles;
        public ParticleSystem _topRightFireworksParticles;
        public ParticleSystem _bottomLeftFireworksParticles;
        public ParticleSystem _bottomRightFireworksParticles;
        public AfterEffectAnimation _sparkAnimation;
        /// <summary>
        /// Candidate positions for the spark animation; SparksCoroutine picks one at random on each
        /// pass, so the list needs at least one entry once the win-text frame is reached.
        /// </summary>
        public List<Transform> _sparkPlaceholders;
        public GameObject _backgroundPopup;

        public AudioClip _fireworksSound;
        public AudioClip _coinsShowerSound;
        public AudioClip _bigHitSound;

        public AEAnimationEventNotifier _aeAnimationEventNotifier;
        /// <summary>
        /// Frame numbers at which the notifier fires the three hit actions registered in Start;
        /// onCloseWinScreen also compares _pandaGiantWinAnimation.currentFrame against the panda
        /// and win values to decide whether a tap may skip ahead.
        /// </summary>
        public int _giantTextHitFrameIndex;
        public int _pandaTextHitFrameIndex;
        public int _winTextHitFrameIndex;
        public ParticleSystem _textHitCoinsParticles;
        /// <summary>
        /// Indexed 0, 1 and 2 by the giant, panda and win hit actions, so it needs at least three
        /// entries.
        /// </summary>
        public List<Transform> _textHitPlaceholders;

        private GoTweenChain ultraTitleScaleTweenChain;
        private string resourceRequestTag;
        private float winAmount;
        private Screen screen;
        /// <summary>
        /// Handle returned by PlayEffectLooped at the win-text hit; onCollectButtonPressed passes
        /// it back to StopEffectLooped.
        /// </summary>
        private AudioSource looped_coins_sfx;

        /// <summary>
        /// Set when a tap skips ahead, so RunPandaFadeInTween shows the panda at full opacity
        /// instead of fading it in; these three flags are public, but Start resets them all to
        /// false.
        /// </summary>
        public bool prematureScreenButtonPress = false;
        public bool buttonScaleAlreadyMade = false;
        /// <summary>
        /// Makes ShootFireworks one-shot, so only one fireworks coroutine is ever started per
        /// screen.
        /// </summary>
        public bool fireworksAlreadyTriggered = false;

        /// <summary>
        /// Show replaces this delegate outright, while the onClose event accessors add to or remove
        /// from it; the close lambda in onCollectButtonPressed invokes whatever it holds at that
        /// moment.
        /// </summary>
        private Action onCloseCallback;
        private event Action onClose
        {
            add
            {
                onCloseCallback += value;
            }
            remove
            {
                onCloseCallback -= value;
            }
        }

        /// <summary>
        /// Drops the close callback and the notifier reference when the screen object is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            onCloseCallback = null;
            _aeAnimationEventNotifier = null;
        }

        /// <summary>
        /// bigWinType is accepted for the shared interface but not stored; only the amount and tag
        /// are kept, for Start to use.
        /// </summary>
        public void Construct(BIG_WIN_TYPE bigWinType, float winAmount, string resourceRequestTag)
        {
            this.resourceRequestTag = resourceRequestTag;
            this.winAmount = winAmount;
        }

        /// <summary>
        /// Only stores the callback; nothing starts here, because the celebration begins in Start.
        /// </summary>
        public void Show(Action onClose)
        {
            onCloseCallback = onClose;
        }

        private void Start()
        {
            screen = GetComponent<Screen>();
            prematureScreenButtonPress = false;
            buttonScaleAlreadyMade = false;
            fireworksAlreadyTriggered = false;

            // Both buttons stay subscribed; the screen button routes to collect once the collect
            // button is visible.
            _collectButton.OnClick += onCollectButtonPressed;
            _screenButton.OnClick += onCloseWinScreen;

            SetAmountText();

            // The collect button, sparks and panda stay hidden until the win-text hit or a skip
            // reveals them; the full-screen button is active from the start so any tap can skip.
            _collectButton.gameObject.SetActive(false);
            _sparkAnimation.gameObject.SetActive(false);
            _pandaAnimation.gameObject.SetActive(false);

            _screenButton.gameObject.SetActive(true);

            //Subscribe to the animation event system
            _aeAnimationEventNotifier.RegisterActionWithFrame(_giantTextHitFrameIndex, () =>
            {
                // Giant text hit: lightest shake (25 units for 0.2 s), one diagonal pair of
                // fireworks and a coin burst at the first text placeholder.
                SoundManager.sharedManager().playEffect(_bigHitSound);
                RunBackgroundPopupShake(25f, 0.2f);

                _topLeftFireworksParticles.Play();
                _bottomRightFireworksParticles.Play();

                _textHitCoinsParticles.transform.position = _textHitPlaceholders[0].position;
                _textHitCoinsParticles.Play();
            });
            _aeAnimationEventNotifier.RegisterActionWithFrame(_pandaTextHitFrameIndex, () =>
            {
                // Panda text hit: stronger shake (50 for 0.3 s), the opposite diagonal of
                // fireworks and a coin burst at the second placeholder.
                SoundManager.sharedManager().playEffect(_bigHitSound);
                RunBackgroundPopupShake(50f, 0.3f);

                _topRightFireworksParticles.Play();
                _bottomLeftFireworksParticles.Play();

                _textHitCoinsParticles.transform.position = _textHitPlaceholders[1].position;
                _textHitCoinsParticles.Play();
            });
            _aeAnimationEventNotifier.RegisterActionWithFrame(_winTextHitFrameIndex, () =>
            {
                // Win text hit: strongest shake (75 for 0.5 s) and the full finale; this is where
                // the title tween chain is created, which onCollectButtonPressed later destroys.
                SoundManager.sharedManager().playEffect(_bigHitSound);
                RunBackgroundPopupShake(75f, 0.5f);

                _outerCoinSprayParticles.Play();
                _leftCoinsSprinklerParticles.Play();
                _rightCoinsSprinklerParticles.Play();

                // Kept so collecting can stop this looping sound.
                looped_coins_sfx = SoundManager.sharedManager().PlayEffectLooped(_coinsShowerSound);

                _topLeftFireworksParticles.Play();
                _bottomRightFireworksParticles.Play();

                _topRightFireworksParticles.Play();
                _bottomLeftFireworksParticles.Play();

                _textHitCoinsParticles.transform.position = _textHitPlaceholders[2].position;
                _textHitCoinsParticles.Play();

                RunSparksAnimation();

                RunUltraWinTitleScaleAnimation();
                RunPandaFadeInTween();
            });

            // Stops the spin sound while the screen is up; the close lambda in
            // onCollectButtonPressed restarts it.
            SoundManager.sharedManager().stopSpinSound();
            SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("PANDA_FX13", resourceRequestTag));
        }

        /// <summary>
        /// Places the coin icon to the left of the centred amount text: with a first-line length of
        /// 200, half is 100 and the coin's local x becomes -100 - 35 = -135, while y and z keep
        /// their current values.
        /// </summary>
        private void SetAmountText()
        {
            _winAmountText.text = Tools.getNumericFormatString(winAmount);

            //Set the Position of the Coin via Text
            TMP_TextInfo textInfo = _winAmountText.GetTextInfo(_winAmountText.text);
            float halfWidthPlusSpace = textInfo.lineInfo[0].lineLength / 2.0f;
            Vector3 coinPos = _winAmountCoin.transform.localPosition;
            coinPos.x = -halfWidthPlusSpace - 35.0f;
            _winAmountCoin.transform.localPosition = coinPos;
        }

        private void Update()
        {

        }

        /// <summary>
        /// Stops emission and detaches the system, so already emitted particles finish on their own
        /// while the auto-destruct component removes the object, apart from this screen's lifetime.
        /// </summary>
        private void StopParticleSystem(ParticleSystem particleSystem)
        {
            //use the shuriken destruct scripts to make the particle systems stop and delete themselves
            particleSystem.gameObject.AddComponent<CFX_AutoDestructShuriken>();
            particleSystem.Stop();
            particleSystem.gameObject.transform.parent = null; //this prevents the particle from dissapearing instantly as it tries to delete itself
        }

        private void onCollectButtonPressed()
        {
            // Stops the endless title pulse, the three coin emitters and the looped coin sound
            // before closing.
            ultraTitleScaleTweenChain.destroy();
            StopParticleSystem(_outerCoinSprayParticles);
            StopParticleSystem(_leftCoinsSprinklerParticles);
            StopParticleSystem(_rightCoinsSprinklerParticles);

            SoundManager.sharedManager().StopEffectLooped(looped_coins_sfx);

            // Unsubscribing keeps a second press from starting another close.
            _collectButton.OnClick -= onCollectButtonPressed;
            // The spin sound resumes and the stored callback runs only after the Screen finishes
            // closing; a null callback is skipped.
            screen.Close(() =>
            {
                SoundManager.sharedManager().playSpinSound();
                if (onCloseCallback != null)
                {
                    onCloseCallback();
                }
            });
        }

        /// <summary>
        /// Pulses the title without end: setIterations(-1) repeats the chain, each cycle growing to
        /// 1.1 over 1 s and easing back over 1 s to the scale captured before the chain was built,
        /// so 2 s per cycle. The chain is kept in a field because destroy() in
        /// onCollectButtonPressed is what ends it.
        /// </summary>
        private void RunUltraWinTitleScaleAnimation()
        {
            Vector3 initialScale = _ultraWinTitle.transform.localScale;

            ultraTitleScaleTweenChain = new GoTweenChain( new GoTweenCollectionConfig().setIterations( -1 ) );
            GoTween goTweenA = _ultraWinTitle.transform.scaleTo(1f, new Vector3(1.1f, 1.1f, 1.0f));
            goTweenA.easeType = GoEaseType.SineInOut;
            ultraTitleScaleTweenChain.append(goTweenA);
            GoTween goTweenB = _ultraWinTitle.transform.scaleTo(1f, initialScale);
            goTweenB.easeType = GoEaseType.SineInOut;
            ultraTitleScaleTweenChain.append(goTweenB);
            ultraTitleScaleTweenChain.play();
        }

        /// <summary>
        /// Pops the collect button in from zero scale: to 1.1 in 0.1 s, to 0.9 in 0.15 s, then to
        /// 1.0 in 0.15 s, 0.4 s in all.
        /// </summary>
        private void RunCollectButtonScaleAnimation()
        {
            //we do not allow this animation to retrigger via the collect warning screen animation
            if(buttonScaleAlreadyMade == true)
            {
                return;
            }
            buttonScaleAlreadyMade = true;

            _collectButton.gameObject.SetActive(true);
            _collectButton.transform.localScale = new Vector3(0.0f, 0.0f, 1f);

            GoTweenChain collectButtonTweenChain = new GoTweenChain();
            GoTween goTweenA = _collectButton.transform.scaleTo(0.1f, new Vector3(1.1f, 1.1f, 1.0f));
            collectButtonTweenChain.append(goTweenA);
            GoTween goTweenB = _collectButton.transform.scaleTo(0.15f, new Vector3(0.9f, 0.9f, 1.0f));
            collectButtonTweenChain.append(goTweenB);
            GoTween goTweenC = _collectButton.transform.scaleTo(0.15f, new Vector3(1.0f, 1.0f, 1.0f));
            collectButtonTweenChain.append(goTweenC);
            collectButtonTweenChain.play();
        }

        /// <summary>
        /// Public because the FloatTweenProperty in RunPandaFadeInTween refers to it by the name
        /// string "PandaOpacityProperty"; renaming the property without changing that string breaks
        /// the fade.
        /// </summary>
        public float PandaOpacityProperty
        {
            get
            {
                return _pandaAnimation.opacity;
            }
            set
            {
                _pandaAnimation.opacity = value;
            }
        }

        private void RunPandaFadeInTween()
        {
            // A normal run fades the panda from 0 to 1 over one second; after a skip it starts at
            // 1, so the same tween leaves it fully visible.
            if (prematureScreenButtonPress == false)
            {
                this.PandaOpacityProperty = 0.0f;
            }
            else
            {
                this.PandaOpacityProperty = 1.0f;
            }

            _pandaAnimation.gameObject.SetActive(true);

            //first we create a panda tween config
            FloatTweenProperty pandaOpacityProperty = new FloatTweenProperty("PandaOpacityProperty", 1.0f);
            GoTweenConfig pandaTweenConfig = new GoTweenConfig();
            pandaTweenConfig.addTweenProperty(pandaOpacityProperty);

            //create a tween to actually give us the ability to tween the self alpha
            GoTween pandaFlyInTween = new GoTween(
                this, //object on which we are tweening
                1.0f, //seconds duration
                pandaTweenConfig, //config to use
                delegate (AbstractGoTween t) //delegate when the tweesn completes
            {
                return;
            }
            );

            Go.addTween(pandaFlyInTween);
        }

        /// <summary>
        /// Shakes the background's position on x and y by shakeAmount for duration seconds; the
        /// three hit actions pass 25/0.2, 50/0.3 and 75/0.5.
        /// </summary>
        private void RunBackgroundPopupShake(float shakeAmount, float duration)
        {
            //First we create a Shake Tween Property
            ShakeTweenProperty shakeTweenProperty = new ShakeTweenProperty(new Vector3(shakeAmount, shakeAmount, 0.0f), GoShakeType.Position, 1);
            GoTweenConfig shakeTweenConfig = new GoTweenConfig();
            shakeTweenConfig.addTweenProperty(shakeTweenProperty);

            //Now we create a tween to actually use the config
            GoTween shakeTween = new GoTween(
                _backgroundPopup.transform, //object on which we are tweening
                duration, //seconds duration
                shakeTweenConfig, //config to use
                delegate (AbstractGoTween t) // (delegate) when the tweesn completes
                { }
            );
            Go.addTween(shakeTween);
        }

        private void RunSparksAnimation()
        {
            _sparkAnimation.gameObject.SetActive(true);
            StartCoroutine(SparksCoroutine());
        }

        /// <summary>
        /// Runs until the component stops: each pass moves the spark to a random placeholder
        /// (Random.Range with ints excludes Count), replays it from frame 0, then waits 1 to 1.5 s.
        /// </summary>
        private IEnumerator SparksCoroutine()
        {
            while (true)
            {
                //select random spark placeholder
                int randomSparkPlaceholder = UnityEngine.Random.Range(0, _sparkPlaceholders.Count);
                _sparkAnimation.gameObject.transform.position = _sparkPlaceholders[randomSparkPlaceholder].position;

                _sparkAnimation.GoToAndPlay(0);
                yield return new WaitForSeconds(UnityEngine.Random.Range(1, 1.5f));
            }
        }

        private void ShootFireworks()
        {
            if (fireworksAlreadyTriggered == true)
            {
                return;
            }
            fireworksAlreadyTriggered = true;

            StartCoroutine(ShootFireworksCoroutine());
        }

        /// <summary>
        /// After a first delay of 0.5 to 2 s, each loop plays the fireworks sound and one of the
        /// four corner systems chosen at random, then waits another 0.5 to 2 s, with no end
        /// condition.
        /// </summary>
        private IEnumerator ShootFireworksCoroutine()
        {
            ParticleSystem[] fireworkPossibilities = {
                _topLeftFireworksParticles,
                _topRightFireworksParticles,
                _bottomLeftFireworksParticles,
                _bottomRightFireworksParticles
            };
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 2.0f));

            while (true)
            {
                SoundManager.sharedManager().playEffect(_fireworksSound);

                int random = UnityEngine.Random.Range(0, fireworkPossibilities.Length);
                fireworkPossibilities[random].Play();
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 2.0f));
            }
        }

        /// <summary>
        /// A screen tap does one of three things: with the collect button showing it collects; past
        /// the panda-text frame it marks a premature press, jumps to the win-text frame if not
        /// there yet, and reveals the collect button and fireworks; at or before the panda-text
        /// frame it does nothing.
        /// </summary>
        private void onCloseWinScreen()
        {
            if (_collectButton.isActiveAndEnabled == true)
            {
                onCollectButtonPressed();
            }
            //jump to start of winning animation
            else if (_pandaGiantWinAnimation.currentFrame > _pandaTextHitFrameIndex)
            {
                prematureScreenButtonPress = true;

                //if we haven't hit the coins yet, jump to it then run the collect button tweens
                if (_pandaGiantWinAnimation.currentFrame < _winTextHitFrameIndex)
                {
                    _pandaGiantWinAnimation.GoToAndPlay(_winTextHitFrameIndex);
                }

                RunCollectButtonScaleAnimation();
                ShootFireworks();
            }
        }
    }
}
