/*
 * Plays a line-win amount popup that starts invisible at four times size and waits the given
 * delay. It then fades in while shrinking to normal size, with the win sound at the start, pauses
 * 0.2 seconds, and moves to winTextPosition while shrinking to 0.3. On completion it removes the
 * oldest value from winAmountTweens, destroys its own object and reports that value through
 * onWinGainEnd.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MelriRia
{
    public class LineWinScaleDown : MonoBehaviour, ILineWinScale
    {
        public void StartAnimation(float delayBeforeDisplayingLineWin, long win, System.Action OnPlayLineWinSound, Vector3 winTextPosition, List<long> winAmountTweens, System.Action<long> onWinGainEnd)
        {
            var text = (ITextComponent) this.gameObject.GetComponent(typeof(ITextComponent));
            var textMesh = this.gameObject.GetComponent<TextMeshPro>();
            textMesh.color = new Color(1, 1, 1, 0f);
            gameObject.transform.localScale = Vector3.one * 4;
            text.text = Tools.getNumericFormatString(win);
            var chain = new GoTweenChain();
            chain.appendDelay(delayBeforeDisplayingLineWin);
            var firstFlow = new GoTweenFlow();
            var fadeInTween = textMesh.Fade(0.3f, 1);
            var fadeInScaleTween = gameObject.transform.scaleTo(0.3f, Vector3.one);
            firstFlow.setOnBeginHandler(
                (tween =>
                    {
                        if (OnPlayLineWinSound != null)
                        {
                            OnPlayLineWinSound();
                        }
                    }));

            var fadeOutScale = gameObject.gameObject.transform.positionTo(0.4f, winTextPosition + new Vector3(0, 0, -1));
            var fadeOutTransform = gameObject.transform.scaleTo(0.5f, Vector3.one* 0.3f);
            // Takes the first list entry, not win, so popups must finish in the order their values
            // were queued; an empty list throws ArgumentOutOfRangeException.
            chain.setOnCompleteHandler((tween =>
                {
                    var value = winAmountTweens[0];
                    winAmountTweens.RemoveAt(0);
                    Destroy(this.gameObject);
                    onWinGainEnd(value);
                }));

            var finalFlow = new GoTweenFlow();

            firstFlow.insert(0f, fadeInTween);
            firstFlow.insert(0f, fadeInScaleTween);
            finalFlow.insert(0f, fadeOutScale);
            finalFlow.insert(0f, fadeOutTransform);

            // The total length is the delay plus 0.3 + 0.2 + 0.5 seconds; in the last step the
            // move takes 0.4 and the scale 0.5.
            chain.append(firstFlow).appendDelay(0.2f).append(finalFlow);
            chain.play();
        }
    }
}
