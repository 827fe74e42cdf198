/*
 * Plays a line-win amount popup that grows from 0.1 to 0.4 scale over 0.3 seconds, with the win
 * sound at the start, and pauses 0.2 seconds. It then moves to winTextPosition while shrinking to
 * 0.3 over 0.2 seconds, about 0.7 seconds in all. Unlike LineWinScaleDown it has no fade and
 * ignores delayBeforeDisplayingLineWin.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MelriRia
{
    public class LineWinScaleUp : MonoBehaviour, ILineWinScale
    {
        public void StartAnimation(float delayBeforeDisplayingLineWin, long win, System.Action OnPlayLineWinSound, Vector3 winTextPosition, List<long> winAmountTweens, System.Action<long> onWinGainEnd)
        {
            var text = (ITextComponent) this.gameObject.GetComponent(typeof (ITextComponent));
            gameObject.transform.localScale = Vector3.one * 0.1f;
            text.text = Tools.getNumericFormatString(win);
            var chain = new GoTweenChain();
            chain.appendDelay(0f);

            var secondFlow = new GoTweenFlow();
            var fadeInScaleTween2 = gameObject.transform.scaleTo(0.3f, Vector3.one * 0.4f);
            secondFlow.setOnBeginHandler(
                (tween =>
                    {
                        if (OnPlayLineWinSound != null)
                        {
                            
                            OnPlayLineWinSound();
                        }
                    }));
            // Ends one unit further along negative z than winTextPosition.
            var fadeOutScale = gameObject.transform.positionTo(0.2f, winTextPosition + new Vector3(0, 0, -1));
            var fadeOutTransform = gameObject.transform.scaleTo(0.2f, Vector3.one * 0.3f);
            // Like LineWinScaleDown, consumes the oldest queued amount rather than win, then
            // destroys this object before reporting; an empty list throws.
            chain.setOnCompleteHandler((tween =>
                {
                    var value = winAmountTweens[0];
                    winAmountTweens.RemoveAt(0);
                    Destroy(this.gameObject);
                    onWinGainEnd(value);
                }));
            secondFlow.insert(0f, fadeInScaleTween2);

            var thirdFlow = new GoTweenFlow();
            thirdFlow.insert(0f, fadeOutScale);
            thirdFlow.insert(0f, fadeOutTransform);

            chain.append(secondFlow).appendDelay(0.2f).append(thirdFlow);
            chain.play();
        }
    }
}
