/*
 * Plays a prefab-based sprite animation over one or more cell symbols when a winning line is
 * drawn. The prefab is loaded lazily on the first animation request, so underlying symbols and the
 * resource tag must already be set. The animation object is placed just in front of this object,
 * and it hides the cell sprites while it plays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
    public class AnimatedSymbolWithSpriteAnimation : MonoBehaviour, IAnimatedSymbol
    {
        string resourceRequestTag;

        List<Symbol> underlyingSymbols_ = new List<Symbol>();
        public List<Symbol> underlyingSymbols
        {
            get
            {
                return underlyingSymbols_;
            }
        }
        GameObject animationObject;
        /// <summary>
        /// Set before the load is attempted, so a missing prefab is not retried and every later
        /// request returns null.
        /// </summary>
        bool instantiatedSpriteAnimation;

        public System.Action<IAnimatedSymbol> onAnimatedSymbolSplit
        {
            get;
            set;
        }

        void Start()
        {
        }

        void Instantiate()
        {
            // don't instantiate twice, as when the symbol is instantiated for the first time, it is needed to setSymbol
            if (instantiatedSpriteAnimation)
                return;

            instantiatedSpriteAnimation = true;
            // Requires at least one registered underlying symbol; the prefab name is built from
            // the first symbol's current sprite name plus a fixed suffix.
            string spriteName = underlyingSymbols_[0].GetGraphicsNodeSpriteName();
            string prefabName = spriteName + StringGenerator.sd_653();
          
            GameObject loadedObject = ResourceManager.sharedManager.LoadPrefab(prefabName, resourceRequestTag);

            if (loadedObject != null)
            {
                // This one-argument call resolves to Unity's Object.Instantiate, not to this
                // parameterless method.
                animationObject = Instantiate(loadedObject);
                animationObject.transform.parent = gameObject.transform;
                // A Z of -0.1 puts the animation slightly in front of the symbol so it draws on
                // top.
                animationObject.transform.localPosition = new Vector3(0f, 0f, -0.1f);

                tk2dSpriteAnimator spriteAnimator = animationObject.GetComponent<tk2dSpriteAnimator>();
                // Autoplay is turned off so the animation waits for a winning-line request instead
                // of starting on spawn.
                spriteAnimator.playAutomatically = false;
            }
        }

        void Update()
        {
        }

        public void addUnderlyingSymbol(Symbol symbol)
        {
            underlyingSymbols_.Add(symbol);
        }

        public void setResourceRequestString(string resourceString)
        {
            resourceRequestTag = resourceString;
        }

        public IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, bool soundShouldPlay = true)
        {
            // Forwards reel 0, so calls without a reel number are allowed to play the sound.
            return getAnimationForEvent(animationEvent, 0, soundShouldPlay);
        }

        public IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, int reelNumber, bool soundShouldPlay = true)
        {
            Instantiate();
            if (animationObject == null)
                return null;

            IEnumerator animationCoroutine = null;

            // only one event mapped to sprite Animation!!! ON_WINNIG_LINE_DRAWING
            if (animationEvent == SymbolAnimationEvents.ON_WINNING_LINE_DRAWING)
            {
                // Other events yield null, so only winning-line drawing triggers this animation.
                animationCoroutine = spriteAnimationCoroutine(reelNumber, soundShouldPlay);
            }

            return animationCoroutine;
        }

        IEnumerator spriteAnimationCoroutine(int reelNumber, bool soundShouldPlay)
        {
            foreach (Symbol symbol in underlyingSymbols_)
            {
                // The cell sprites are hidden here and shown again by Symbol.Reset when the symbol
                // is reused.
                symbol.sprite.gameObject.SetActive(false);
            }

            tk2dSpriteAnimator animationAnimator = animationObject.GetComponent<tk2dSpriteAnimator>();
            animationAnimator.Play();

            // Sound plays only for reel 0, so symbols on other reels stay silent.
            if (reelNumber == 0)
            {
                SoundHolder soundHolder = animationObject.GetComponent<SoundHolder>();
                // Some spritesAnimations for symbos don't have a sound
                if (soundHolder != null)
                {
                    if (soundHolder.sound != null && soundShouldPlay)
                    {
                        SoundManager.sharedManager().playEffect(soundHolder.sound); ;
                    }
                }
            }
            // Set after Play so the current clip is the one that gets the setting; it then runs
            // once instead of looping. The coroutine ends on its first step and does not wait for
            // the clip.
            animationAnimator.CurrentClip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Once;
            yield break;
        }
    }
}
