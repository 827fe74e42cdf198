/*
 * Plays the expanded-wild side experience in two timed phases. RunExpandedWildsAnimation first
 * puts a small animation over each symbol that has the fixed origItemIdentifier and hides that
 * symbol, while recording every symbol of the run. After smallWildAnimationDuration,
 * expandAllWildSymbols starts one transition coroutine per recorded symbol and reports completion
 * after animationDuration. Each transition destroys the small animations and turns its symbol into
 * a wild. For middle symbols it also chains a transition animation into a tall wild animation,
 * which is kept per column until destroyExpandedWildSymbols removes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class WildExpandedAnimationController
        : MonoBehaviour
    {

        /* PUBLIC MEMBERS */
        public AudioClip m_TallWildAnimationAudioClip;
        public AudioClip m_WildAnimationTransitionAudioClip;
        public AudioClip m_SecondaryWildAnimationTransitionAudioClip;
        public AudioClip m_SmallWildAnimationAudioClip;
        public AudioClip m_BigWildAnimationAudioClip;
        public GameObject m_WildAnimation;
        public GameObject m_WildAnimationTransition;
        public GameObject m_SmallWildAnimation;
        public float animationDuration = 1.5f;
        public float animationStartDelay = 0.03f;
        public float smallWildSoundDelay;
        public float bigWildSoundDelay;
        public float smallWildAnimationDuration = 0.5f;

        /* PRIVATE MEMBERS */
        List<WildExpandedSideExperienceSymbolData> symbolDataList = new List<WildExpandedSideExperienceSymbolData>();
        /// <summary>
        /// Holds the small animation instances spawned in the first phase. destroyWildSymbols
        /// destroys each entry but leaves the references in the list.
        /// </summary>
        List<GameObject> m_WildAnimationsList;

        /// <summary>
        /// Holds the tall wild animation for each reel column, keyed by symbolData.column, so at
        /// most one object per column is tracked.
        /// </summary>
        Dictionary<int, GameObject> TallWildAnimationList;

        /// <summary>
        /// Holds the looped tall-animation sound. While it is non-null, further tall animations do
        /// not start the loop again; resetAnimations stops it and clears it.
        /// </summary>
        AudioSource TallAnimationSoundSource;

        MachineSettings MachineSettings;

        /* CONSTRUCTORS */
        void Awake()
        {
            // The collections are created in Awake so they exist before any public method runs.
            m_WildAnimationsList = new List<GameObject>();

            TallWildAnimationList = new Dictionary<int, GameObject>();
        }
        #region PUBLIC METHODS

        public void SetMachineSettings(MachineSettings machineSettings)
        {
            MachineSettings = machineSettings;
        }
        public void RunExpandedWildsAnimation(List<WildExpandedSideExperienceSymbolData> symbolsList, Action onCompletion)
        {
            symbolDataList.Clear();
            // The nested lambda chains the phases, so the expansion coroutine starts only when the
            // first phase calls back after its wait.
            Coroutine animationCoroutine = StartCoroutine(PlayWildAnimationCoroutine(symbolsList, () => {
                StartCoroutine(expandAllWildSymbols(onCompletion));
            }));
        }

        IEnumerator PlayWildAnimationCoroutine(List<WildExpandedSideExperienceSymbolData> symbolsList, Action onCompletion)
        {
            foreach (WildExpandedSideExperienceSymbolData symbolData in symbolsList)
            {
                // Only symbols with this identifier get the small animation and are hidden. Every
                // symbol, matching or not, is still added to symbolDataList and expanded later.
                if (symbolData.origItemIdentifier == "50190")
                {

                    GameObject smallWildAnimation = UnityEngine.Object.Instantiate(m_SmallWildAnimation);
                    smallWildAnimation.transform.position = symbolData.symbol.transform.position;
                    // Invoke schedules by method name, so each matching symbol queues its own
                    // sound after smallWildSoundDelay. Renaming playSmallSound would stop the
                    // sound without any compile error.
                    Invoke("playSmallSound", smallWildSoundDelay);
                    symbolData.symbol.gameObject.SetActive(false);
                    m_WildAnimationsList.Add(smallWildAnimation);
                }
                symbolDataList.Add(symbolData);
            }
            // The callback fires after this wait even when the list is empty or no symbol matched.
            yield return new WaitForSeconds(smallWildAnimationDuration);
            if (onCompletion != null)
            {
                onCompletion();
            }
        }

        void playSmallSound()
        {
            SoundManager.sharedManager().playEffect(m_SmallWildAnimationAudioClip);
        }
        void playBigSound()
        {
            SoundManager.sharedManager().playEffect(m_BigWildAnimationAudioClip);
        }
        IEnumerator startTransitionWildAnimaitionCoroutine(WildExpandedSideExperienceSymbolData symbolData, float startDelay)
        {
            GameObject wildAnimationToBeDeleted = null;

            yield return new WaitForSeconds(startDelay);

            // Every transition destroys the whole small-animation list, so the first transition to
            // finish its delay removes all small animations at once.
            destroyWildSymbols();
            wildAnimationToBeDeleted = null;

            // Both middle and non-middle symbols are shown again and switched to the wild symbol
            // id, using sprite names and height taken from MachineSettings.
            symbolData.symbol.gameObject.SetActive(true);

            List<string> middleSymbolSprites = MachineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD);

            symbolData.symbol.setSymbol((int)OddsData.SYMBOLS.WILD, middleSymbolSprites, MachineSettings.HEIGHT_CONFIGURATION);

            // Only middle symbols get the transition and tall animations; any other symbol ends
            // here as a plain wild.
            if (symbolData.isInTheMiddle)
            {
                wildAnimationToBeDeleted = UnityEngine.Object.Instantiate(m_WildAnimationTransition);
                // The transition and the tall animation use the same z offset of 4 from the
                // symbol's position.
                wildAnimationToBeDeleted.transform.position = symbolData.symbol.transform.position + new Vector3(0, 0, 4);
                SoundManager.sharedManager().playEffect(m_WildAnimationTransitionAudioClip);
                if (m_SecondaryWildAnimationTransitionAudioClip != null) {
                    SoundManager.sharedManager().playEffect(m_SecondaryWildAnimationTransitionAudioClip);
                }

                // Setting transform.parent keeps the world position that was just assigned.
                wildAnimationToBeDeleted.transform.parent = symbolData.symbol.transform.parent;

                tk2dSpriteAnimator wildAnimator = wildAnimationToBeDeleted.GetComponent<tk2dSpriteAnimator>();

                // When the transition clip completes, this handler replaces it with the tall
                // animation at the same spot and records it under the symbol's column.
                wildAnimator.AnimationCompleted += delegate (tk2dSpriteAnimator spriteAnimator, tk2dSpriteAnimationClip clip)
                {
                    Destroy(wildAnimationToBeDeleted);
                    GameObject wildAnimation = UnityEngine.Object.Instantiate(m_WildAnimation);
                    wildAnimation.transform.parent = symbolData.symbol.transform.parent;
                    wildAnimation.transform.position = symbolData.symbol.gameObject.transform.position + new Vector3(0, 0, 4);
                    if (TallAnimationSoundSource == null)
                    {
                        TallAnimationSoundSource = SoundManager.sharedManager().PlayEffectLooped(m_TallWildAnimationAudioClip);
                    }
                    TallWildAnimationList[symbolData.column] = wildAnimation;
                    // Each middle symbol schedules its own big sound after bigWildSoundDelay.
                    Invoke("playBigSound", bigWildSoundDelay);
                };
            }
        }




        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// Starts every transition at once and does not wait for them. Completion is reported after
        /// animationDuration, whenever the transition clips actually finish.
        /// </summary>
        IEnumerator expandAllWildSymbols(Action onCompletion)
        {
            for (int i = 0; i < symbolDataList.Count; i++)
            {
                WildExpandedSideExperienceSymbolData symbolData = symbolDataList[i];
                StartCoroutine(startTransitionWildAnimaitionCoroutine(symbolData, animationStartDelay));
            }

            yield return new WaitForSeconds(animationDuration);
            if (onCompletion != null)
            {
                onCompletion();
            }
        }
        void destroyWildSymbols()
        {
            foreach (GameObject wildAnimation in m_WildAnimationsList)
            {
                Destroy(wildAnimation);
            }
        }

        /// <summary>
        /// reelIndex is one higher than the column key; for example, reelIndex 3 destroys and
        /// removes the entry for column 2. An index with no entry does nothing.
        /// </summary>
        public void destroyExpandedWildSymbols(int reelIndex)
        {
            if (TallWildAnimationList.ContainsKey(reelIndex - 1))
            {
                Destroy(TallWildAnimationList[reelIndex - 1]);
                TallWildAnimationList.Remove(reelIndex - 1);
            }
        }
        /// <summary>
        /// Stops only the looped sound; tall animations stay until destroyExpandedWildSymbols
        /// removes them.
        /// </summary>
        public void resetAnimations()
        {
            if (TallAnimationSoundSource != null)
            {
                SoundManager.sharedManager().StopEffectLooped(TallAnimationSoundSource);
                TallAnimationSoundSource = null;
            }
        }

        /// <summary>
        /// Stopping the loop here keeps the looped sound from outliving the controller.
        /// </summary>
        public void OnDestroy()
        {
            resetAnimations();
        }

        #endregion
    }
}
