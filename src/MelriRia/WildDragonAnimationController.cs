/*
 * Runs the wild-dragon effect, which sets reel symbols on fire and then turns each one into a wild
 * symbol. Callers first pass in the background and symbols containers with Init and the machine
 * settings with SetMachineSettings. They then start either the single-symbol build-up sequence or
 * the two-pass burn sequence. Both sequences share the fire-particle list and the lit-symbol list.
 * BurnSymbolsCoroutine fills those lists, and ExtinguishSymbolsFireCoroutine reads them to swap
 * every lit symbol to a wild, stop the particles and invoke the completion callback. A frame event
 * on the burn animation spawns jaw flames that face the direction stored for the current pass.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
    public class WildDragonAnimationController : MonoBehaviour
    {

        /// <summary>
        /// The single-symbol sequence rotates this animation, offsets it toward the target symbol
        /// and plays it once. When it completes it is hidden and moved back to its starting
        /// position.
        /// </summary>
        public AfterEffectAnimation _wildDragonBuildupAnimation;
        /// <summary>
        /// This object needs an AEAnimationEventNotifier component, because Start looks it up to
        /// hook the mouth-open frame.
        /// </summary>
        public AfterEffectAnimation _wildDragonBurnAnimation;
        /// <summary>
        /// One copy is instantiated for each burning symbol. The prefab's own position acts as an
        /// offset added to the symbol's position.
        /// </summary>
        public ParticleSystem _symbolFireParticlesPrefab;
        /// <summary>
        /// OnDragonMouthOpen picks between this prefab and the next one by _dragonDirection. The
        /// stored position of each acts as an offset from the jaw.
        /// </summary>
        public ParticleSystem _dragonFlameParticlesRightToLeftPrefab;
        public ParticleSystem _dragonFlameParticlesLeftToRightPrefab;
        public GameObject _dragonJaw;

        public AudioClip _symbolOnFireAudioClip;
        public AudioClip _dragonPassAudioClip;
        public AudioClip _dragonPassWithFireAudioClip;
        public AudioClip _dragonFiringAudioClip;
        public AudioClip _symbolReplaceAudioClip;

        /// <summary>
        /// Init sets this field and the next one, and ShakeMachine shakes both. If either is null,
        /// ShakeMachine only logs a warning for it.
        /// </summary>
        private GameObject _machineBackgroundSymbols;
        private GameObject _machineSymbols;
        private AEAnimationEventNotifier _wildDragonBurnAnimationEventNotifier;
        /// <summary>
        /// Both run methods clear this list, but nothing clears it between the two passes of
        /// RunSymbolsBurnAnimation, so it collects the fires from both passes.
        /// </summary>
        private List<ParticleSystem> _symbolsFireParticlesList = new List<ParticleSystem>();
        /// <summary>
        /// The index of each symbol in this list sets its stagger delay when it is swapped to a
        /// wild.
        /// </summary>
        private List<Symbol> _litSymbolsList = new List<Symbol>();
        /// <summary>
        /// Each burn pass writes this field at its start, and OnDragonMouthOpen reads it when frame
        /// 170 fires.
        /// </summary>
        private Direction _dragonDirection;
        private MachineSettings _machineSettings;

        public void Init(GameObject background, GameObject symbolsCollection)
        {
            _machineBackgroundSymbols = background;
            _machineSymbols = symbolsCollection;
        }

        private void Start()
        {
            _wildDragonBurnAnimationEventNotifier = _wildDragonBurnAnimation.GetComponent<AEAnimationEventNotifier>();
            // The jaw flames start at frame 170 of the burn animation, partway through the
            // dragon's pass, not when the pass begins.
            _wildDragonBurnAnimationEventNotifier.RegisterActionWithFrame(170, OnDragonMouthOpen);
        }

        private void Update()
        {
        }

        public void SetMachineSettings(MachineSettings machineSettings)
        {
            _machineSettings = machineSettings;
        }

        private void OnDragonMouthOpen()
        {
            ParticleSystem particleSystem = null;
            if (_dragonDirection == Direction.RightToLeft)
            {
                particleSystem = Instantiate(_dragonFlameParticlesRightToLeftPrefab);
            }
            else
            {
                particleSystem = Instantiate(_dragonFlameParticlesLeftToRightPrefab);
            }

            // Assigning the parent keeps the world position, so the next line turns the prefab's
            // stored position into an offset from the jaw. For example, a prefab at (10, 0, 0) and
            // a jaw at (200, 100, 0) put the flames at (210, 100, 0).
            particleSystem.transform.parent = _dragonJaw.transform;
            particleSystem.transform.position += _dragonJaw.transform.position;
            particleSystem.Play();
        }

        /// <summary>
        /// This entry point is used for a single symbol. Only symbolsList[0] decides where the
        /// dragon appears, but every symbol in the list is burned.
        /// </summary>
        public void RunBuildUpBurnAnimation(List<Symbol> symbolsList,
                                            System.Action onCompletion)
        {
            StartCoroutine(BuildUpBurnAnimationCoroutine(symbolsList, onCompletion));
        }

        private IEnumerator BuildUpBurnAnimationCoroutine(List<Symbol> symbolsList,
                                                          System.Action onCompletion)
        {
            // Clearing first drops the fires and symbols left over from an earlier sequence, so
            // they are not swapped or stopped again.
            _symbolsFireParticlesList.Clear();
            _litSymbolsList.Clear();

            // The shake lasts 2 seconds at amount 10 and starts 0.3 seconds in.
            ShakeMachine(2f, 10f, 0.3f);

            float randomStartingAngle = 0f;
            Vector3 dragonOffset = Vector3.zero;
            float boxHalfSideSize = 80f;
            float radiusFromMachineCenter = 80f;

            // The target's quadrant is split at x 512 and y 384 and sets the base angle and
            // offset. For example, a target at (600, 200) is RightBottom, which gives angle 45 and
            // offset (-80, 80, 0).
            Vector3 targetSymbolPosition = symbolsList[0].gameObject.transform.position;
            if (targetSymbolPosition.x >= 512f)
            {
                if (targetSymbolPosition.y >= 384f)
                {
                    // RightTop
                    randomStartingAngle = 135f;
                    dragonOffset = new Vector3(-boxHalfSideSize, -radiusFromMachineCenter, 0f);
                }
                else
                {
                    // RightBottom
                    randomStartingAngle = 45f;
                    dragonOffset = new Vector3(-boxHalfSideSize, radiusFromMachineCenter, 0f);
                }
            }
            else
            {
                if (targetSymbolPosition.y >= 384f)
                {
                    // LeftTop
                    randomStartingAngle = 225f;
                    dragonOffset = new Vector3(boxHalfSideSize, -radiusFromMachineCenter, 0f);
                }
                else
                {
                    // LeftBottom
                    randomStartingAngle = 315f;
                    dragonOffset = new Vector3(boxHalfSideSize, radiusFromMachineCenter, 0f);
                }
            }

            // The jitter is up to 10 degrees either way, so RightBottom ends up between 35 and 55
            // degrees.
            randomStartingAngle += Random.Range(-10f, 10f);

            // The start position is saved because the offset below is added with +=. Without the
            // reset in the completion handler, offsets would pile up across runs.
            Vector3 originalDragonPosition = _wildDragonBuildupAnimation.gameObject.transform.position;
            _wildDragonBuildupAnimation.gameObject.SetActive(true);
            _wildDragonBuildupAnimation.gameObject.transform.localEulerAngles = new Vector3(0f, 0f, randomStartingAngle);
            _wildDragonBuildupAnimation.gameObject.transform.position += dragonOffset;
            _wildDragonBuildupAnimation.GoToAndPlay(0);
            SoundManager.sharedManager().playEffect(_dragonPassAudioClip);
            _wildDragonBuildupAnimation.OnAnimationComplete = delegate()
            {
                _wildDragonBuildupAnimation.gameObject.SetActive(false);
                _wildDragonBuildupAnimation.gameObject.transform.position = originalDragonPosition;
            };

            // The dragon passes for 2 seconds before the fire starts. After that comes 0.5 seconds
            // of burning, 1.5 seconds of fire, then the extinguish, which takes 1.5 seconds.
            yield return new WaitForSeconds(2f);

            yield return StartCoroutine(BurnSymbolsCoroutine(symbolsList));

            AudioSource audioSource = SoundManager.sharedManager().playEffectFromClip(_symbolOnFireAudioClip);

            yield return new WaitForSeconds(1.5f);

            yield return StartCoroutine(ExtinguishSymbolsFireCoroutine(onCompletion));

            // The fire sound is stopped only after the extinguish coroutine has finished,
            // including its completion callback.
            SoundManager.sharedManager().StopEffect(audioSource);
        }

        /// <summary>
        /// The first pass runs in a random direction, the second in the opposite direction, and
        /// then the fire is put out. Each pass takes 6 seconds (2 plus 4).
        /// </summary>
        public void RunSymbolsBurnAnimation(List<Symbol> symbolsList,
                                            System.Action onCompletion)
        {
            _symbolsFireParticlesList.Clear();
            _litSymbolsList.Clear();

            // The int overload of Random.Range excludes its maximum, so this returns 0 or 1 with
            // equal odds.
            Direction randomDirection = (Random.Range(0, 2) == 0 ? Direction.RightToLeft : Direction.LeftToRight);
            Direction secondDirection = (randomDirection == Direction.RightToLeft ? Direction.LeftToRight : Direction.RightToLeft);

            // The completion callbacks chain the work: each pass starts the next step only when it
            // ends, so the passes run one after another and never overlap.
            StartCoroutine(SymbolsBurnAnimationCoroutine(symbolsList, randomDirection, () =>
                           {

                               StartCoroutine(SymbolsBurnAnimationCoroutine(symbolsList, secondDirection, () =>
                                              {
                                                  StartCoroutine(ExtinguishSymbolsFireCoroutine(onCompletion));
                                              }));
                           }));
        }

        private IEnumerator SymbolsBurnAnimationCoroutine(List<Symbol> symbolsList,
                                                          Direction direction,
                                                          System.Action onCompletion)
        {

            _dragonDirection = direction;

            ShakeMachine(5f, 10f, 0f);

            _wildDragonBurnAnimation.gameObject.SetActive(true);
            // A LeftToRight pass mirrors the animation horizontally with an x scale of -1.
            float valueX = (direction == Direction.LeftToRight ? -1f : 1f);
            _wildDragonBurnAnimation.gameObject.transform.localScale = new Vector3(valueX, 1f, 1f);
            // Playback starts at frame 60, not 0.
            _wildDragonBurnAnimation.GoToAndPlay(60);
            SoundManager.sharedManager().playEffect(_dragonPassWithFireAudioClip);

            yield return new WaitForSeconds(2f);

            // A RightToLeft pass keeps the symbols left of x 512 and a LeftToRight pass keeps the
            // rest, so across both passes each symbol burns once.
            List<Symbol> symbolsToBurnList = new List<Symbol>();
            foreach (Symbol symbol in symbolsList)
            {
                if (ShouldBurnSymbol(symbol, direction))
                {
                    symbolsToBurnList.Add(symbol);
                }
            }

            // This coroutine is not awaited. It runs alongside the 4-second wait below.
            StartCoroutine(BurnSymbolsCoroutine(symbolsToBurnList));
            AudioSource audioSource = SoundManager.sharedManager().playEffectFromClip(_symbolOnFireAudioClip);

            yield return new WaitForSeconds(4f);

            // The animation is rewound to frame 0 and hidden before the callback, so the next pass
            // starts clean.
            _wildDragonBurnAnimation.GoToAndStop(0);
            _wildDragonBurnAnimation.gameObject.SetActive(false);

            audioSource.Stop();

            if (onCompletion != null)
            {
                onCompletion();
            }
        }

        private bool ShouldBurnSymbol(Symbol symbol, Direction dragonDirection)
        {
            // && binds tighter than ||. A symbol exactly at x 512 burns only in a LeftToRight
            // pass.
            if (dragonDirection == Direction.RightToLeft &&
                symbol.gameObject.transform.position.x < 512f ||
                dragonDirection == Direction.LeftToRight &&
                symbol.gameObject.transform.position.x >= 512f)
            {
                return true;
            }
            return false;
        }

        private IEnumerator BurnSymbolsCoroutine(List<Symbol> symbolsList)
        {

            foreach (Symbol symbol in symbolsList)
            {
                GameObject symbolObject = symbol.gameObject;
                ParticleSystem particleSystem = Instantiate(_symbolFireParticlesPrefab);
                // The fire is not parented, so it stays where it was spawned even if the symbol
                // later moves.
                particleSystem.gameObject.transform.position += symbolObject.transform.position;
                _symbolsFireParticlesList.Add(particleSystem);
                _litSymbolsList.Add(symbol);
            }

            // The pause is a fixed 0.5 seconds, however many symbols were lit.
            yield return new WaitForSeconds(0.5f);
        }

        /// <summary>
        /// The symbol shrinks to zero over duration, becomes a wild while invisible, then grows
        /// back over duration. The whole swap takes startDelay plus twice duration.
        /// </summary>
        private IEnumerator SwapSymbolToWildCoroutine(Symbol symbol, float startDelay, float duration)
        {

            yield return new WaitForSeconds(startDelay);
            GoTweenChain chain = new GoTweenChain();
            chain.append(GoKitTweenExtensions.scaleTo(symbol.gameObject.transform, duration, Vector3.zero, false));
            chain.play();
            chain.setOnCompleteHandler(delegate(AbstractGoTween obj) 
            {
                // This needs SetMachineSettings to have been called, because the wild sprite names
                // and height come from the settings.
                List<string> wildSpriteNamesList = _machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD);
                symbol.setSymbol((int)OddsData.SYMBOLS.WILD, wildSpriteNamesList, _machineSettings.HEIGHT_CONFIGURATION);
                GoTweenChain tweenChain = new GoTweenChain();
                tweenChain.append(GoKitTweenExtensions.scaleTo(symbol.gameObject.transform, duration, Vector3.one, false));
                tweenChain.play();
            });
        }

        private IEnumerator ExtinguishSymbolsFireCoroutine(System.Action onCompletion)
        {

            // The swaps are staggered by 0.03 seconds per index. With 5 lit symbols, the last one
            // starts at 0.12 seconds and finishes at 0.62 seconds.
            for (int i = 0; i < _litSymbolsList.Count; i++)
            {
                Symbol symbol = _litSymbolsList[i];
                StartCoroutine(SwapSymbolToWildCoroutine(symbol, 0.03f * i, 0.25f));
            }

            SoundManager.sharedManager().playEffect(_symbolReplaceAudioClip);

            // After 0.5 seconds the first symbol has finished its 0.25 plus 0.25 second swap, and
            // then the particles are stopped.
            yield return new WaitForSeconds(0.5f);

            foreach (ParticleSystem particleSystem in _symbolsFireParticlesList)
            {
                particleSystem.Stop();
            }

            // This extra second lets the stopped particles fade before the callback.
            yield return new WaitForSeconds(1f);

            if (onCompletion != null)
            {
                onCompletion();
            }
        }

        public enum Direction
        {
            RightToLeft,
            LeftToRight
        }

        /// <summary>
        /// The background shakes at 1.5 times the amount for duration, and the symbols shake at the
        /// plain amount for duration plus 0.5 seconds. Both start after startDelay in one flow. For
        /// example, an amount of 10 shakes the background by 15.
        /// </summary>
        public void ShakeMachine(float duration, float shakeAmount, float startDelay = 0f)
        {

            float bgShakeAmount = shakeAmount * 1.5f;

            GoTweenFlow dragonFlow = new GoTweenFlow();
            dragonFlow.autoRemoveOnComplete = true;

            if (_machineBackgroundSymbols != null)
            {
                GoTweenFlow machineFlow = dragonFlow
                    .insert(startDelay, 
                        _machineBackgroundSymbols.transform.shake(duration, new Vector3(bgShakeAmount, bgShakeAmount, 0f), GoShakeType.Position, 1, false));
            }
            else
            {
                LogManager.sharedManager.LogWarnning("System was unable to find general machine background to shake.");
            }

            if (_machineSymbols != null)
            {
                GoTweenFlow symbolsFlow = dragonFlow.insert(startDelay, 
                    _machineSymbols.transform.shake(duration + 0.5f, new Vector3(shakeAmount, shakeAmount, 0f), GoShakeType.Position, 1, false));
                dragonFlow.play();
            }
            else
            {
                LogManager.sharedManager.LogWarnning("System was unable to find wild dragon container to shake.");
            }
        }
    }
}
