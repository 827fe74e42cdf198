/*
 * Shows a big-win popup for an amount and sound tag that Construct stores and Start reads, so
 * Construct has to be called before Start runs. Start formats the amount, wires both buttons and
 * schedules three animations with Invoke. A tap on the full-screen button before the collect
 * button shows runs all three at once, and each guard flag keeps the later Invoke from repeating
 * its animation. Once the collect button is active, a tap on either button stops the effects and
 * closes the Screen component. The close callback then restores the spin sound and calls the
 * action given to Show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

namespace MelriRia
{
    public class PandaBigWinScreen : MonoBehaviour, IBigWinScreen
    {
        public GameObject _winAmountCoin = null;
        public TMPro.TextMeshPro _winAmountText = null;
        public tk2dUIItem _screenButton = null;
        public tk2dUIItem _collectButton = null;

        public GameObject _bigWinTitle = null;
        public GameObject _coinSprayParticles = null;
        public AfterEffectAnimation _sparkAnimation = null;
        public List<Transform> _sparkPlaceholders = null;

        private GoTweenChain _titleBackAndForthTween;
        /// <summary>
        /// Show assigns this rather than adding to it, so a second Show replaces the earlier
        /// callback; it is read only when the close finishes.
        /// </summary>
        private event Action _onClose;

        private string _resourceRequestTag;
        private float _winAmount;
        private Screen _targetScreen;

        /// <summary>
        /// These flags are reset in Start and set by the matching Run method, so each animation
        /// runs once even when both its Invoke and a tap call it.
        /// </summary>
        public bool buttonScaleAlreadyMade = false;
        public bool winScaleAnimationAlreadyMade = false;
        public bool runSparksAnimationAlreadyMade = false;

        void OnDestroy()
        {
            _winAmountCoin = null;
            _winAmountText = null;
            _collectButton = null;
            _screenButton = null;
            _onClose = null;
            _coinSprayParticles = null;
            _sparkAnimation = null;
            _sparkPlaceholders = null;
            _titleBackAndForthTween = null;
            _targetScreen = null;

        }

        /// <summary>
        /// bigWinType is ignored; only the amount and tag are kept.
        /// </summary>
        public void Construct(BIG_WIN_TYPE bigWinType, float winAmount, string resourceRequestTag)
        {
            _resourceRequestTag = resourceRequestTag;
            _winAmount = winAmount;
        }

        public void Show(Action onClose)
        {
            _onClose = onClose;
        }

        void Start()
        {
            _targetScreen = GetComponent<Screen>();

            buttonScaleAlreadyMade = false;
            winScaleAnimationAlreadyMade = false;
            runSparksAnimationAlreadyMade = false;

            // Only the collect handler is removed again, in onCollectButtonPressed; the screen
            // handler stays subscribed.
            _collectButton.OnClick += onCollectButtonPressed;
            _screenButton.OnClick += onCloseWinScreen;

            SetAmountText();


            // At first only the full-screen button is active, so an early tap goes to
            // onCloseWinScreen and skips the intro delays instead of closing.
            _screenButton.gameObject.SetActive(true);
            _collectButton.gameObject.SetActive(false);
            _sparkAnimation.gameObject.SetActive(false);

            // The title starts pulsing at 1.5 s; the collect button and sparks appear at 3 s.
            Invoke("RunCollectButtonScaleAnimation", 3f);
            Invoke("RunBigWinScaleAnimation", 1.5f);
            Invoke("RunSparksAnimation", 3f);
            SoundManager.sharedManager().stopSpinSound();
            SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("Big_Wins_Sound", _resourceRequestTag));
        }

        private void SetAmountText()
        {
            _winAmountText.text = Tools.getNumericFormatString(_winAmount);

            //adjust win amount coin position, fixing its offset every time the win amount number is changed
            TMPro.TMP_TextInfo ti = _winAmountText.GetTextInfo(_winAmountText.text);
            // Example: a line length of 200 gives halfLen 100, so the coin sits at x = -135, 35
            // units left of where a 200-long line centred on x = 0 would begin.
            float halfLen = ti.lineInfo[0].lineLength / 2;
            Vector3 coinPos = _winAmountCoin.transform.localPosition;
            coinPos.x = -halfLen - 35;
            _winAmountCoin.transform.localPosition = coinPos;
        }

        void Update()
        {

        }

        /// <summary>
        /// The collect button becomes active only when or after the title animation has run, by
        /// Invoke at 1.5 s or by the tap that runs all three, so the title tween exists here.
        /// </summary>
        private void onCollectButtonPressed()
        {
            //reset animations
            _titleBackAndForthTween.destroy();

            if (_coinSprayParticles != null)
            {
                _coinSprayParticles.GetComponent<ParticleSystem>().Stop();
                // Detaching the emitter keeps it from being destroyed with the screen, so sprayed
                // particles can finish.
                _coinSprayParticles.transform.parent = null; //do not delete "unparented" emitter, let it go
            }

            // Removing the handler keeps a second collect press from calling Close again.
            _collectButton.OnClick -= onCollectButtonPressed;
            _targetScreen.Close(() =>
            {
                SoundManager.sharedManager().playSpinSound();
                if (_onClose != null)
                {
                    _onClose();
                }
            });
        }

        private void RunSparksAnimation()
        {
            if (runSparksAnimationAlreadyMade)
            {
                return;
            }
            runSparksAnimationAlreadyMade = true;

            _sparkAnimation.gameObject.SetActive(true);
            StartCoroutine(SparksCoroutine());
        }

        private IEnumerator SparksCoroutine()
        {
            while (true)
            {
                // The int overload of Random.Range excludes its upper bound, so the index runs
                // from 0 to Count - 1.
                var ind = UnityEngine.Random.Range(0, _sparkPlaceholders.Count);
                _sparkAnimation.gameObject.transform.position = _sparkPlaceholders[ind].position;
                _sparkAnimation.GoToAndPlay(0);
                // The float overload waits between 1 and 2 seconds; the loop stops only when Unity
                // stops the coroutine, for example when this object is destroyed.
                yield return new WaitForSeconds(UnityEngine.Random.Range(1.0f, 2.0f));
            }
        }

        private void RunBigWinScaleAnimation()
        {
            if (winScaleAnimationAlreadyMade)
            {
                return;
            }
            winScaleAnimationAlreadyMade = true;

            var origScale = _bigWinTitle.transform.localScale;

            // With iterations set to -1 the chain repeats indefinitely: 1.2 s up to a scale of
            // 1.05, then 1.2 s back to the scale saved above, a 2.4 s cycle. The false argument
            // makes both targets absolute.
            _titleBackAndForthTween = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
            var scaleUp = _bigWinTitle.transform.scaleTo(1.2f, new Vector3(1.05f, 1.05f, 1), false);
            scaleUp.easeType = GoEaseType.SineInOut;
            var t1 = _titleBackAndForthTween.append(scaleUp);
            var scaleBack = _bigWinTitle.transform.scaleTo(1.2f, origScale, false);
            scaleBack.easeType = GoEaseType.SineInOut;
            var t2 = _titleBackAndForthTween.append(scaleBack);

            _titleBackAndForthTween.play();
        }

        private void RunCollectButtonScaleAnimation()
        {
            if (buttonScaleAlreadyMade)
            {
                return;
            }
            buttonScaleAlreadyMade = true;

            _collectButton.gameObject.SetActive(true);
            // The button pops from zero to 1.1, then to 0.9, and settles at 1 over 0.1 + 0.15 +
            // 0.15 = 0.4 s.
            _collectButton.transform.localScale = new Vector3(0f, 0f, 1f);

            var chain = new GoTweenChain();
            var t1 = chain.append(_collectButton.transform.scaleTo(0.1f, new Vector3(1.1f, 1.1f, 1f), false));
            var t2 = chain.append(_collectButton.transform.scaleTo(0.15f, new Vector3(0.9f, 0.9f, 1f), false));
            chain.append(_collectButton.transform.scaleTo(0.15f, new Vector3(1f, 1f, 1f), false));

            chain.play();
        }

        private void onCloseWinScreen()
        {
            // Once the collect button is showing, a tap anywhere counts as collect; before that it
            // only starts the animations.
            if (_collectButton.isActiveAndEnabled)
            {
                onCollectButtonPressed();
                return;
            }
            RunCollectButtonScaleAnimation();
            RunBigWinScaleAnimation();
            RunSparksAnimation();

        }
    }
}
