/*
 * Shows a jackpot popup. The base class supplies winAmount, resourceRequestTag and OnScreenClose.
 * Start displays the formatted amount, plays the jackpot sound, hides the dragons, sparks and
 * collect button, and schedules four steps with Invoke using inspector delays (defaults 3, 3, 3
 * and 5 s). The dragons slide in from both sides, then bob and breathe fire in endless loops,
 * while the jackpot text pulses and a spark jumps between placeholders. Pressing collect destroys
 * the looping tweens, detaches the coin spray emitters and closes the Screen, whose callback
 * restores the spin sound and calls OnScreenClose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class PandaJackpotWinScreen : AbstractJackpotWinScreen
    {
        public TMPro.TextMeshPro _winAmountText = null;
        public tk2dUIItem _collectButton = null;

        public AfterEffectAnimation _leftDragonAnimation = null;
        public AfterEffectAnimation _rightDragonAnimation = null;
        public AfterEffectAnimation _sparkAnimation = null;
        public List<Transform> _jackpotSparkPlaceholders = null;

        public GameObject _jackpotText = null;
        public GameObject _innerCoinSprayParticles = null;
        public GameObject _outerCoinSprayParticles = null;

        public ParticleSystem _leftDragonParticles = null;
        public ParticleSystem _rightDragonParticles = null;

        public SpriteRenderer _dummyJackpotSprite = null;

        public GameObject _leftDragonParent = null;
        public GameObject _rightDragonParent = null;

        /// <summary>
        /// The collect press destroys tweens that these steps create, so the collect delay has to
        /// stay later than them. With the defaults the text tween starts at 3 s and the dragon
        /// bobbing at 3.75 s, after the 0.75 s entrance, while the button appears at 5 s.
        /// </summary>
        public float _jackpotAnimationDelayFromStart = 3;
        public float _dragonsAnimationDelayFromStart = 3;
        public float _collectButtonAnimationDelayFromStart = 5f;
        public float _jackpotSparksAnimationDelayFromStart = 3f;

        private Screen _targetScreen;
        private GoTweenChain _jackpotTextBounceTween;
        private GoTweenChain _yDragonTween;
        private GoTweenChain _yDragonTween2;

        /// <summary>
        /// This no-op completion handler is static and created on first use in
        /// RunDragonsEnterAnimation, then shared by every instance.
        /// </summary>
        private static Action<AbstractGoTween> _doNothing;

        void OnDestroy()
        {
            _targetScreen = null;
            _jackpotTextBounceTween = null;
            _yDragonTween = null;
            _yDragonTween2 = null;
            _leftDragonParent = null;
            _rightDragonParent = null;
        }

        void Start()
        {
            _targetScreen = GetComponent<Screen>();
            _winAmountText.text = Tools.getNumericFormatString(winAmount);
            _collectButton.OnClick += onCollectButtonPressed;
            SoundManager.sharedManager().stopSpinSound();
            SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("jackpot", resourceRequestTag));
            _leftDragonAnimation.gameObject.SetActive(false);
            _rightDragonAnimation.gameObject.SetActive(false);
            _sparkAnimation.gameObject.SetActive(false);
            _collectButton.gameObject.SetActive(false);

            Invoke("RunJackpotTextScaleAnimation", _jackpotAnimationDelayFromStart);
            Invoke("RunDragonsEnterAnimation", _dragonsAnimationDelayFromStart);
            Invoke("RunJackpotSparksAnimation", _jackpotSparksAnimationDelayFromStart);
            Invoke("RunCollectButtonScaleAnimation", _collectButtonAnimationDelayFromStart);

            // The dummy sprite starts fully transparent; RunDragonsEnterAnimation tweens its
            // colour afterward.
            _dummyJackpotSprite.color = new Color(1f, 1f, 1f, 0f);
        }

        private void StopParticleSystem(GameObject obj)
        {
            obj.GetComponent<ParticleSystem>().Stop();
            // Detaching the emitter keeps it from being destroyed with the screen, so its
            // particles can finish.
            obj.transform.parent = null; //do not delete "unparented" emitter, let it go
        }

        void onCollectButtonPressed()
        {
            //reset animations
            _jackpotTextBounceTween.destroy();
            // Both dragon tweens come from RunDragonsUpDownAnimations, which runs only after the
            // dragon entrance completes.
            _yDragonTween.destroy();
            _yDragonTween2.destroy();

            StopParticleSystem(_innerCoinSprayParticles);
            StopParticleSystem(_outerCoinSprayParticles);


            // Removing the handler keeps a second press from calling Close again.
            _collectButton.OnClick -= onCollectButtonPressed;
            _targetScreen.Close(() =>
            {
                SoundManager.sharedManager().playSpinSound();
                OnScreenClose();
            });
        }

        private void RunJackpotTextScaleAnimation()
        {
            _jackpotTextBounceTween = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
            // The tweens are relative (true): scale grows by 0.05 over 1 s, then shrinks by 0.05
            // over 1 s. That gives a 2 s cycle with no net drift, repeated indefinitely by
            // iterations -1.
            var t1 = _jackpotTextBounceTween.append(_jackpotText.transform.scaleTo(1, new Vector3(0.05f, 0.05f, 0), true));
            var t2 = _jackpotTextBounceTween.append(_jackpotText.transform.scaleTo(1, new Vector3(-0.05f, -0.05f, 0), true));

            _jackpotTextBounceTween.play();
        }

        private void RunDragonsEnterAnimation()
        {
            _leftDragonAnimation.gameObject.SetActive(true);
            _rightDragonAnimation.gameObject.SetActive(true);

            var enterFlow = new GoTweenFlow();

            // These relative "from" tweens start each dragon 800 units out to its side and bring
            // both to their placed positions together in 0.75 s.
            enterFlow.insert(0f, _leftDragonAnimation.transform.localPositionFrom(0.75f, new Vector3(-800f, 0f, 0f), true));
            enterFlow.insert(0f, _rightDragonAnimation.transform.localPositionFrom(0.75f, new Vector3(800f, 0f, 0f), true));
            // Bobbing and fire start only after both dragons have arrived, 0.75 s after this step.
            enterFlow.setOnCompleteHandler((t)=> 
            {
                RunDragonsUpDownAnimations();
                StartCoroutine(DragonsFireAnimationCoroutine());
            });

            enterFlow.play();

            Action<AbstractGoTween> pulseGameBg = _doNothing ?? (_doNothing = (AbstractGoTween t) =>
            {
            });

            // Over 1 s the dummy sprite's colour is tweened with a ColorTweenProperty from
            // KColors.TransparentBlack toward opaque black, with the property's third argument
            // true. The no-op handler is passed as the completion action.
            GoTweenConfig transparentColorTween = new GoTweenConfig().addTweenProperty(new ColorTweenProperty(KColors.TransparentBlack, new Color(0f, 0f, 0f, 1f), true));
            var transChan = new GoTween(_dummyJackpotSprite, 1f, transparentColorTween, pulseGameBg);
            Go.addTween(transChan);
        }

        private IEnumerator DragonsFireAnimationCoroutine()
        {
            while (true)
            {
                // Each cycle restarts both fire animations, plays the particles 0.5 s later, then
                // waits 3 s, so a cycle lasts 3.5 s.
                _leftDragonAnimation.GoToAndPlay(0);
                _rightDragonAnimation.GoToAndPlay(0);
                yield return new WaitForSeconds(0.5f);

                _leftDragonParticles.Play();
                _rightDragonParticles.Play();
                yield return new WaitForSeconds(3f);
            }
        }

        private void RunDragonsUpDownAnimations()
        {
            _yDragonTween = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));

            // Relative moves of +30 over 2.5 s, -60 over 5 s and +30 over 2.5 s give a 10 s loop
            // that swings the left dragon 30 units either side of its start and returns it there.
            var t1 = _yDragonTween.append(_leftDragonParent.transform.positionTo(2.5f, new Vector3(0, 30, 0), true));
            var t2 = _yDragonTween.append(_leftDragonParent.transform.positionTo(5f, new Vector3(0, -60, 0), true));
            var t3 = _yDragonTween.append(_leftDragonParent.transform.positionTo(2.5f, new Vector3(0, 30, 0), true));

            _yDragonTween.play();

            _yDragonTween2 = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));

            // The right dragon runs the same 10 s loop mirrored, so the two dragons move in
            // opposite directions.
            _yDragonTween2.append(_rightDragonParent.transform.positionTo(2.5f, new Vector3(0, -30, 0), true));
            _yDragonTween2.append(_rightDragonParent.transform.positionTo(5f, new Vector3(0, 60, 0), true));
            _yDragonTween2.append(_rightDragonParent.transform.positionTo(2.5f, new Vector3(0, -30, 0), true));


            _yDragonTween2.play();
        }

        private void RunJackpotSparksAnimation()
        {
            _sparkAnimation.gameObject.SetActive(true);
            StartCoroutine(JackpotSparksCoroutine());
        }

        private IEnumerator JackpotSparksCoroutine()
        {
            while (true)
            {
                // The int overload excludes the upper bound, so the index runs from 0 to Count -
                // 1; each spark then waits a random 1 to 2 s.
                var ind = UnityEngine.Random.Range(0, _jackpotSparkPlaceholders.Count);
                _sparkAnimation.gameObject.transform.position = _jackpotSparkPlaceholders[ind].position;
                _sparkAnimation.GoToAndPlay(0);
                yield return new WaitForSeconds(UnityEngine.Random.Range(1.0f, 2.0f));
            }
        }

        private void RunCollectButtonScaleAnimation()
        {
            _collectButton.gameObject.SetActive(true);
            // Unlike the big-win screen there is no guard flag here, so each call resets the scale
            // to zero and replays the 0.4 s pop to 1.1, then 0.9, then 1.
            _collectButton.transform.localScale = new Vector3(0f, 0f, 1f);

            var chain = new GoTweenChain();
            var t1 = chain.append(_collectButton.transform.scaleTo(0.1f, new Vector3(1.1f, 1.1f, 1f), false));
            var t2 = chain.append(_collectButton.transform.scaleTo(0.15f, new Vector3(0.9f, 0.9f, 1f), false));
            var t3 = chain.append(_collectButton.transform.scaleTo(0.15f, new Vector3(1f, 1f, 1f), false));

            chain.play();
        }

        void Update()
        {

        }
    }
}
