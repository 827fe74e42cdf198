/*
 * Runs a lantern-picking bonus. The win amount, bet and coin target are set first, then
 * StartMoving starts looping background audio and a coroutine that spawns lanterns rising from
 * below the screen. The first lantern pressed ends the round: it plays the end animation toward
 * the coin target carrying winAmount, and every other lantern fades with a random coin amount
 * scaled by the bet. A lantern leaving the screen after that press starts endCoroutine, which
 * stops the background particles and, a second later, closes the Screen and reports winAmount to
 * the action from setOnClosedAction. Awake shows the instructions only when the preferences key
 * has not yet been written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;
using Vectrosity;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class PandaFlyingSack : MonoBehaviour, IFlyingSackScreen
    {
        private List<FlyingSackLantern> lanterns = new List<FlyingSackLantern>();

        public GameObject lanternPrefab;
        /// <summary>
        /// EmittingCoroutine spawns while Count &lt;= 7, so the list can reach 8 lanterns.
        /// </summary>
        public static readonly int maxNumOfLanterns = 7;
        public static readonly float numberOfLanternsPerSecond = 1;
        public ParticleSystem backgroundEmitter;
        public AudioClip endGameMusic;
        public AudioClip backgroundSound;
        private AudioSource bgAudioSource;

        public GameObject instructions;

        private bool isEnding = false;

        private int totalBet;

        public GameObject coinPrefab;

        private Action<long, bool> onClose;
        private long winAmount;

        private Vector3 coinTargetPos;

        private Vector3 runningPosition = new Vector3(0,0,0);

        public void setOnClosedAction(Action<long, bool> action)
        {
            onClose = action;
        }

        public void setInitialCoinAmount(long winAmount, int totalBet)
        {
            this.winAmount = winAmount;
            this.totalBet = totalBet;
        }

        public void informAboutCoinTargetPosition(Vector3 targetPosition)
        {
            // Only x and y are kept; z is forced to -1.
            coinTargetPos = new Vector3(targetPosition.x, targetPosition.y, -1f);
        }

        public const string FLYING_SACK_HAS_SEEN_INSTRUCTIONS_TAG = "seen flying sack lantern instructions";

        private void OnDestroy()
        {
            onClose = null;
            coinPrefab = null;
            instructions = null;
            endGameMusic = null;
            backgroundSound = null;
            backgroundEmitter = null;
            lanternPrefab = null;
        }

        private void Awake()
        {
            // This literal is the same string as FLYING_SACK_HAS_SEEN_INSTRUCTIONS_TAG, which the
            // else branch writes and saves so that later runs hide the instructions.
            if (PlayerPreferencesWriter.HasKey("seen flying sack lantern instructions"))
            {
                instructions.SetActive(false);
            }
            else
            {
                PlayerPreferencesWriter.SetString(FLYING_SACK_HAS_SEEN_INSTRUCTIONS_TAG, "Yes");
                PlayerPreferencesWriter.Save();
                instructions.SetActive(true);
            }
        }

        public void StartMoving()
        {
            SoundManager.sharedManager().stopSpinSound();
            bgAudioSource = SoundManager.sharedManager().PlayEffectLooped(backgroundSound);
            // _targetScreen is set only here, so OnClose needs StartMoving to have run first.
            _targetScreen = GetComponent<Screen>();

            StartCoroutine(EmittingCoroutine());
        }

        private Screen _targetScreen;

        private IEnumerator EmittingCoroutine()
        {
            while (!isEnding)
            {
                if (lanterns.Count <= maxNumOfLanterns)
                {                
                    InstantiateLantern();
                }
                // With a rate of 1 this waits 1 second per spawn attempt; a full list skips the
                // spawn but still waits.
                yield return new WaitForSeconds(1f / numberOfLanternsPerSecond);
            }
        }

        private void InstantiateLantern()
        {
            FlyingSackLantern lantern = Instantiate(lanternPrefab).GetComponent<FlyingSackLantern>();
            lantern.gameObject.transform.parent = this.transform;
            lantern.transform.localPosition = new Vector3(0, 0, 0f);

            // The int overload picks x from -375 to 374. Draws within 100 units of the previous
            // spawn's x are retried; for example, after x = 40 any value from -59 to 139 is
            // rejected. runningPosition starts at 0, so the first lantern has |x| of at least 100.
            int xRange = 375;
            Vector3 lanternStartPos = new Vector3(UnityEngine.Random.Range(-xRange, xRange), -450f, 0f);
            while (Mathf.Abs(runningPosition.x - lanternStartPos.x) < 100f)
            {
                lanternStartPos = new Vector3(UnityEngine.Random.Range(-xRange, xRange), -450f, 0f);
            }

            runningPosition = lanternStartPos;

            // The path rises 880 from y -450 to 430 and drifts sideways by -20 to 19.
            var randomX = UnityEngine.Random.Range(-20, 20);
            Vector3 lanternEndPath = new Vector3(randomX, 880f, 0f);
            lantern.setPath(lanternStartPos, lanternStartPos + lanternEndPath);
            lantern.startMovement(7.5f);

            lanterns.Add(lantern);

            lantern.onOutOfScreen += onLanternOut;
            lantern.onPressed += onLanternPressed;
        }

        public void onLanternOut(FlyingSackLantern lantern)
        {
            lanterns.Remove(lantern);
            if (isEnding)
            {
                StartCoroutine(endCoroutine());
            }
        }

        public void onLanternPressed(FlyingSackLantern pressedLantern)
        {
            // Only the first press counts. Setting isEnding also ends EmittingCoroutine at its
            // next loop check.
            if (!isEnding)
            {
                isEnding = true;
                instructions.SetActive(false);
                SoundManager.sharedManager().StopEffectLooped(bgAudioSource);
                SoundManager.sharedManager().playEffect(endGameMusic);
                foreach (var lantern in lanterns)
                {
                    if(lantern == pressedLantern)
                    {
                        lantern.startEndAnimation(2.0f, coinTargetPos, coinPrefab, winAmount);
                    }
                    else
                    {
                        // Fading lanterns show a random amount between the FlyingSackData bounds
                        // times totalBet; only the pressed lantern carries winAmount, which is the
                        // value reported on close.
                        long coinsForFadingLantern = UnityEngine.Random.Range(FlyingSackData.DEFAULT_FLYING_SACK_MIN_WIN, FlyingSackData.DEFAULT_FLYING_SACK_MAX_WIN);
                        coinsForFadingLantern *= totalBet;
                        lantern.startFadeAnimation(coinsForFadingLantern);

                    }
                }
            }
        }

        private IEnumerator endCoroutine()
        {
            // The emitter is stopped first and the screen closes 1 second later, so its particles
            // can fade out before the close.
            backgroundEmitter.Stop();
            yield return new WaitForSeconds(1f);
            OnClose();
        }

        void OnClose()
        {
            SoundManager.sharedManager().playSpinSound();
            _targetScreen.Close();
            if (onClose != null)
            {
                // The reported amount is winAmount, passed with true.
                onClose(winAmount, true);
            }
        }
    }
}
