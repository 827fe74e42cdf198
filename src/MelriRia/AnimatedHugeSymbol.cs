/*
 * Plays a one-time reveal for a symbol that spans several reel cells by shrinking its own sprite
 * to nothing and then bouncing the covered cell symbols in from zero scale. Symbols are registered
 * through addUnderlyingSymbol, and the resource tag must be set before the animation runs because
 * the sound is loaded with it. Start must run first, since it caches the sprite that gets shrunk.
 * When the tween flow completes, onAnimatedSymbolSplit is raised so the owner can treat the cells
 * as separate symbols again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
	[RequireComponent(typeof(tk2dSprite))]
	public class AnimatedHugeSymbol : MonoBehaviour , IAnimatedSymbol
	{
        /// <summary>
        /// One-shot guard: once the ON_SPINS_STOP animation has been handed out, every later
        /// request returns null, and nothing in this class clears it.
        /// </summary>
        bool symbolAnimationPlayed = false;
        tk2dSprite spriteNode;
        string resourceRequestTag;

        public System.Action<IAnimatedSymbol> onAnimatedSymbolSplit
        {
            get;
            set;
        }

        List<Symbol> underlyingSymbols_ = new List<Symbol>();
        public List<Symbol> underlyingSymbols
        {
            get
            {
                return underlyingSymbols_;
            }
        }

        public void setResourceRequestString(string resourceString)
        {
            resourceRequestTag = resourceString;
        }

        public void addUnderlyingSymbol(Symbol symbol)
        {
            underlyingSymbols_.Add(symbol);
        }

       	// Use this for initialization
		void Start ()
        {
            spriteNode = GetComponent<tk2dSprite>();
		}

        public IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, int reelNumber, bool soundsShouldPlay = true)
        {
            return getAnimationForEvent(animationEvent, true);
        }


        public IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, bool soundsShouldPlay = true)
        {
            if (symbolAnimationPlayed)
            {
                
                // A null result means the caller has nothing to run for this event.
                return null;
            }

            if (animationEvent == SymbolAnimationEvents.ON_SPINS_STOP)
            {
                symbolAnimationPlayed = true;
                // Only ON_SPINS_STOP produces a coroutine; other events return null and leave the
                // guard unset, so they do not use up the animation.
                return hugeSymbolAnimation();
            }
            return null;
        }

        IEnumerator hugeSymbolAnimation()
        {
            SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound(StringGenerator.sd_345(), resourceRequestTag));
            GoTweenFlow tweenFlow = new GoTweenFlow();
            // Timeline: the large sprite shrinks over 0 to 0.5 seconds, and the underlying symbols
            // grow from 0.5 to 1.0 seconds, so the split starts once the large sprite has
            // vanished.
            tweenFlow.insert(0f, tweenSymbolScale(spriteNode.gameObject, 0f, 0.5f, GoEaseType.BackOut));

            foreach (Symbol symbol in underlyingSymbols_)
            {
                tweenFlow.insert(0.5f, tweenSymbolScale(symbol.sprite.gameObject, 1f, 0.5f, GoEaseType.BounceOut));
                // Zeroing the scale before activation stops the cell symbols from flashing at full
                // size before their tween starts.
                symbol.sprite.gameObject.transform.localScale = new Vector3(0f, 0f);
                symbol.sprite.gameObject.SetActive(true);
            }

            tweenFlow.play();
            tweenFlow.setOnCompleteHandler(tween =>
            {
                if (onAnimatedSymbolSplit != null)
                {
                    onAnimatedSymbolSplit(this);
                }
            });
            tweenFlow.autoRemoveOnComplete = true;
            // The one-second wait matches the 0.5 s + 0.5 s flow, so a caller that yields on this
            // coroutine resumes about when the split finishes.
            yield return new WaitForSeconds(1.0f);
        }

        GoTween tweenSymbolScale(GameObject gameObject, float scaleFactor, float tweenTime, GoEaseType easeType)
        {
            GoTweenConfig scaleConfig = new GoTweenConfig();
            // The Z scale stays at 1 and only X and Y are animated, so a factor of 0 flattens the
            // sprite in the plane without collapsing depth.
            scaleConfig.addTweenProperty(new ScaleTweenProperty(new Vector3(scaleFactor, scaleFactor, 1f)));
            scaleConfig.setEaseType(easeType);
            GoTween tween = new GoTween(gameObject.transform, tweenTime, scaleConfig, at =>
                {

                });
            return tween;
        }
    }
}
