/*
 * Plays the wild-multiplier side experience in timed steps. RunMultiplierWildAnimation plays one
 * sound and replaces each symbol that has the fixed origItemIdentifier with a double or triple
 * multiplier animation added to its reel object, hiding the symbol. After
 * multiplierAnimationDuration it waits animationStartDelay plus animationDuration more, then
 * invokes onCompletion. The spawned animations and hidden symbols are kept so destroyWildSymbols
 * can remove the animations and resetAnimations can show the symbols again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class WildMultiplierAnimationController
        : MonoBehaviour
    {
        /* PUBLIC MEMBERS */
        public AudioClip m_SmallWildAnimationAudioClip;
        public GameObject m_DoubleMultiplierAnimation;
        public GameObject m_TripleMultiplierAnimation;
        public float animationDuration = 1f;
        public float animationStartDelay = 0.03f;
        public float multiplierAnimationDuration = 0.5f;

        /* PRIVATE MEMBERS */
        List<GameObject> m_WildMultiplierAnimationsList;
        /// <summary>
        /// Holds symbols hidden by multiplier animations; resetAnimations reactivates each of them.
        /// </summary>
        List<Symbol> wildSymbols;
        Dictionary<int, GameObject> TallWildAnimationList;
        AudioSource TallAnimationSoundSource;
        MachineSettings MachineSettings;

        /* CONSTRUCTORS */
        void Awake()
        {
            m_WildMultiplierAnimationsList = new List<GameObject>();
            wildSymbols = new List<Symbol>();
            TallWildAnimationList = new Dictionary<int, GameObject>();
        }
        #region PUBLIC METHODS

        public void SetMachineSettings(MachineSettings machineSettings)
        {
            MachineSettings = machineSettings;
        }
        public void RunMultiplierWildAnimation(List<WildMultiplierSideExperienceSymbolData> symbolsList, Action onCompletion)
        {

            // The second step starts only from the first step's callback. With the defaults,
            // onCompletion runs after 0.5 + 0.03 + 1 = 1.53 seconds.
            StartCoroutine(PlayWildAnimationCoroutine(symbolsList, () => { StartCoroutine(expandAllWildSymbols(onCompletion)); }));
        }

        IEnumerator PlayWildAnimationCoroutine(List<WildMultiplierSideExperienceSymbolData> symbolsList, Action onCompletion)
        {
            // The sound plays once per run, before the loop, even when no symbol matches.
            SoundManager.sharedManager().playEffect(m_SmallWildAnimationAudioClip);

            foreach (WildMultiplierSideExperienceSymbolData symbolData in symbolsList)
            {
                if (symbolData.origItemIdentifier == "symbolJ")
                {
                    GameObject multiplierWildAnimation = null;
                    // Any matching symbol that is not a double multiplier gets the triple
                    // animation.
                    if (symbolData.isDoubleMultiplier)
                    {
                        multiplierWildAnimation = UnityEngine.Object.Instantiate(m_DoubleMultiplierAnimation);
                    }
                    else
                    {
                        multiplierWildAnimation = UnityEngine.Object.Instantiate(m_TripleMultiplierAnimation);
                    }
                    // The animation sits at the symbol's position with a z offset of 4 before it
                    // is handed to the reel object.
                    multiplierWildAnimation.transform.position = symbolData.symbol.transform.position + new Vector3(0, 0, 4);
                    symbolData.reelObject.addReelObject(multiplierWildAnimation);
                    // The symbol is hidden rather than destroyed, so resetAnimations can show it
                    // again.
                    symbolData.symbol.gameObject.SetActive(false);
                    wildSymbols.Add(symbolData.symbol);
                    m_WildMultiplierAnimationsList.Add(multiplierWildAnimation);
                }
            }


            yield return new WaitForSeconds(multiplierAnimationDuration);
            if (onCompletion != null)
            {
                onCompletion();
            }
        }

        #endregion

        #region PRIVATE METHODS
        

        /// <summary>
        /// Only waits; the two delays run one after the other, and no animation is started here.
        /// </summary>
        IEnumerator expandAllWildSymbols(Action onCompletion)
        {
            yield return new WaitForSeconds(animationStartDelay);
            yield return new WaitForSeconds(animationDuration);

            if (onCompletion != null)
            {
                onCompletion();
            }
        }
        
        /// <summary>
        /// Destroys every spawned multiplier animation but keeps the references in the list.
        /// </summary>
        public void destroyWildSymbols()
        {
            foreach (GameObject wildAnimation in m_WildMultiplierAnimationsList)
            {
                Destroy(wildAnimation);
            }
        }
        
        /// <summary>
        /// Reactivates every symbol recorded in wildSymbols, then stops the looped sound if one is
        /// held.
        /// </summary>
        public void resetAnimations()
        {
            foreach (Symbol wildSymbolToReset in wildSymbols)
            {
                wildSymbolToReset.gameObject.SetActive(true);
            }
            if (TallAnimationSoundSource != null)
            {
                SoundManager.sharedManager().StopEffectLooped(TallAnimationSoundSource);
                TallAnimationSoundSource = null;
            }
        }

        #endregion
    }
}
