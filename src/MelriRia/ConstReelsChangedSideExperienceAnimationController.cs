/*
 * Plays the transform-to-wild effect over changed reel symbols. RunWildAnimation starts a
 * coroutine that, for each symbol, redraws it with wild sprites, hides it, and places an animation
 * prefab just behind it. When any animation finishes, all hidden symbols are shown again and all
 * animations are destroyed. The completion callback fires after a fixed wait, whether or not the
 * animations have ended. SetMachineSettings must be called first, since the sprite lookup reads
 * those settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace MelriRia
{
    public class ConstReelsChangedSideExperienceAnimationController : MonoBehaviour
    {
        public GameObject[] animationPrefabs;
        public string[] itemNamesForAnimations;
        private List<GameObject> animationPool;
        private List<Symbol> symbolPool;
        private Dictionary<int, GameObject> animations;
        float animationPlayWaitTime = 2F;
        Dictionary<string, GameObject> animationPrefabsDict;
        public AudioClip m_transitionSound;
        AudioSource m_transitionLooper;

        private MachineSettings m_machineSettings;

        void Awake()
        {
            animationPool = new List<GameObject>();
            symbolPool = new List<Symbol>();
            animations = new Dictionary<int, GameObject>();
            animationPrefabsDict = new Dictionary<string, GameObject>();
            // Names and prefabs are paired by index, so animationPrefabs must be at least as long
            // as itemNamesForAnimations. A repeated name makes Add throw.
            for (int i = 0; i < itemNamesForAnimations.Length; i++)
            {
                animationPrefabsDict.Add(itemNamesForAnimations[i], animationPrefabs[i]);
            }
        }

        public void RunWildAnimation(List<ConstReelsChangedDuringFreeSpinsSymbolData> symbolsList, Action onCompletion)
        {
            StartCoroutine(transformTowildAnimation(symbolsList, onCompletion));
        }

        private IEnumerator transformTowildAnimation(List<ConstReelsChangedDuringFreeSpinsSymbolData> symbolsList, Action onCompletion)
        {
            foreach (ConstReelsChangedDuringFreeSpinsSymbolData symbol in symbolsList)
            {
                List<string> symbolSprites = m_machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD);
                symbol.symbol.setSymbol(SlotIdsHandler.WILD, symbolSprites, this.m_machineSettings.HEIGHT_CONFIGURATION);
                symbol.symbol.gameObject.SetActive(false);
                symbolPool.Add(symbol.symbol);

                // The prefab is chosen by the result symbol's item identifier. An identifier
                // without an entry throws KeyNotFoundException.
                GameObject animation = GameObject.Instantiate(animationPrefabsDict[symbol.resultSymbolData.itemIdentifier]);
                SoundManager.sharedManager().playEffectAndBlockForInterval(this.m_transitionSound, "TransformingtoWilds", 0.3f);

                if (animation == null)
                {
                    LogManager.sharedManager.LogError("Unable to create wild transformation animation");
                    break;
                }
                // Each animation gets its own handler, and each handler resets the shared pools,
                // so the first animation to finish restores every symbol and destroys every
                // animation.
                animation.GetComponent<tk2dSpriteAnimator>().AnimationCompleted += delegate (tk2dSpriteAnimator spriteAnimator, tk2dSpriteAnimationClip clip)
                {
                    resetAnimations();
                    destroyWildSymbols();
                };

                animation.transform.parent = symbol.symbol.transform.parent;
                // The animation shares the symbol's parent and sits 4 units further along z than
                // the symbol, which stays hidden until the reset.
                animation.transform.position = symbol.symbol.transform.position + new Vector3(0f, 0f, 4f);
                symbol.symbol.gameObject.SetActive(false);
                symbolPool.Add(symbol.symbol);

                animationPool.Add(animation);
            }
            // The wait is a fixed 2 s, so onCompletion may run before or after the animations
            // finish.
            yield return new WaitForSeconds(animationPlayWaitTime);

            if (onCompletion != null)
            {
                onCompletion.Invoke();
            }
        }

        public void SetMachineSettings(MachineSettings machineSettings)
        {
            m_machineSettings = machineSettings;
        }

        public void destroyWildSymbols()
        {
            foreach (GameObject animation in animationPool)
            {
                Destroy(animation);
            }
        }

        /// <summary>
        /// Reactivates the symbols, which now show the wild sprites set earlier, then empties the
        /// symbol pool for the next run.
        /// </summary>
        public void resetAnimations()
        {
            foreach (Symbol symbol in symbolPool)
            {
                symbol.gameObject.SetActive(true);
            }
            if (this.m_transitionLooper != null) {
                SoundManager.sharedManager().StopEffectLooped(this.m_transitionLooper);
                this.m_transitionLooper = null;
            }
            symbolPool.Clear();
        }
    }
}
