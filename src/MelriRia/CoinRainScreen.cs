/*
 * Plays a timed coin shower for a list of prize values, then closes its Screen. Display stores the
 * values and starts a coroutine. The coroutine fades in background music, waits 2 s, then spawns
 * one coin per value, styled by value type and sent from a random start point to the end point at
 * the same index. Each coin's win callback is forwarded to onDisplayWin. After a 4 s pause the
 * Screen closes, the end callback runs from the close handler, and the spin sound is faded back
 * in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class CoinRainScreen : MonoBehaviour
    {
        private const float TAKE_DISPLAY_TIME = 10f;

        Action onDisplayEnd;

        private Screen screen;

        public GameObject coinPrefab;
        private List<CoinRainDisplayer.CoinRainValue> results;
        public AudioClip backgroundSound;
        public List<AudioClip> coinSoundClips;

        public List<GameObject> startPositions;
        public List<GameObject> endPositions;

        private float delayBetweenCoins;

        public Action<int> onDisplayWin;

        private Dictionary<CoinRainDisplayer.CoinRainValueType, Color> coinColors = new Dictionary<CoinRainDisplayer.CoinRainValueType, Color>()
            {
                { CoinRainDisplayer.CoinRainValueType.SMALL, new Color(0.9490196f, 0.48235294f, 0.8784314f)},
                { CoinRainDisplayer.CoinRainValueType.MIDDLE , new Color(0.88235295f, 0.9254902f, 0.30980393f)},
                { CoinRainDisplayer.CoinRainValueType.BIG, new Color(0.4509804f, 0.9647059f, 0.4117647f)}
            };

        private Dictionary<CoinRainDisplayer.CoinRainValueType, float> coinScales = new Dictionary<CoinRainDisplayer.CoinRainValueType, float>()
            {
                { CoinRainDisplayer.CoinRainValueType.SMALL, 0.6f},
                { CoinRainDisplayer.CoinRainValueType.MIDDLE , 0.8f},
                { CoinRainDisplayer.CoinRainValueType.BIG, 1f}
            };

        /// <summary>
        /// The list is used up in place: the coroutine removes each entry as it spawns that coin,
        /// so the caller's list ends empty. Start must already have run, because the coroutine's
        /// last step uses the Screen it stores.
        /// </summary>
        public void Display(List<CoinRainDisplayer.CoinRainValue> results, Action onDisplayEnd)
        {
            this.results = results;
            this.onDisplayEnd = onDisplayEnd;
            // Spreads all coins over TAKE_DISPLAY_TIME. For example, 20 values give 10 / 20 = 0.5
            // s between spawns, so the shower takes about 10 s whatever the count.
            delayBetweenCoins = TAKE_DISPLAY_TIME / results.Count;
            StartCoroutine(displayCoroutine());
        }

        private IEnumerator displayCoroutine()
        {
            SoundManager.sharedManager().crossInBackgroundMusic(backgroundSound);
            yield return new WaitForSeconds(2f);

            while(results.Count != 0)
            {
                CoinRainDisplayer.CoinRainValue value = results[0];

                GameObject newObject = GameObject.Instantiate(coinPrefab);
                CoinRainCoin coink = newObject.GetComponent<CoinRainCoin>();
                coink.onDisplayWin = OnDisplayWin;
                Color color = coinColors[value.valueType];

                // The clip list is indexed by the numeric value of the type, so it must be ordered
                // like the enum and hold an entry for each type used.
                coink.SetAudioClip(coinSoundClips[(int)value.valueType]);

                coink.SetAmount(value.value, color);
                coink.SetSpriteSize(coinScales[value.valueType]);

                int randomIndex = UnityEngine.Random.Range(0, startPositions.Count);
                GameObject startPosition = startPositions[randomIndex];
                coink.transform.position = startPosition.transform.position;

                // Reuses the start index, so start and end points are paired by position, and
                // endPositions needs at least as many entries as startPositions.
                GameObject endPosition = endPositions[randomIndex];
                coink.MoveTo(endPosition.transform.position);

                results.RemoveAt(0);
                yield return new WaitForSeconds(delayBetweenCoins);
            }

            yield return new WaitForSeconds(4f);

            screen.Close(delegate ()
            {
                onDisplayEnd.Invoke();
            });
            SoundManager.sharedManager().crossInSpinSound();
        }

        private void OnDisplayWin(int win)
        {
            onDisplayWin.Invoke(win);
        }

        // Use this for initialization
        void Start()
        {
            screen = GetComponent<Screen>();
        }

    }
}
