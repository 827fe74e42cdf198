/*
 * Animates one coin of a coin rain. MoveTo flies the coin to a target over 1.5 seconds, optionally
 * spinning it, then reports its amount through onDisplayWin, swaps the sprite for a "+amount"
 * label that rises and fades, stops the particles, plays the stored clip and destroys the coin.
 * The amount and the clip are read only when the flight completes, so SetAmount and SetAudioClip
 * must run before then.
 */
using System;
using UnityEngine;

namespace MelriRia
{

public class CoinRainCoin : MonoBehaviour
{
    public ParticleSystem particles;
    public TMPro.TextMeshPro textObject;
    public GameObject sprite;
    public bool shouldFallingCoinRotate = true;
    public Action<int> onDisplayWin;

    private int amount = 0;
    private AudioClip clip;

    /// <summary>
    /// The label stays hidden until the coin lands; only the sprite shows while it falls.
    /// </summary>
    private void Start() {
        textObject.gameObject.SetActive(false);
        sprite.SetActive(true);
    }

    public void SetAudioClip(AudioClip clip) {
        this.clip = clip;
    }

    public void SetSpriteSize(float Size)
    {
        sprite.transform.localScale = Vector3.one * Size;
    }

    public void SetAmount(int amount, Color color) {
        this.amount = amount;
        textObject.text = "+" + Tools.getNumericFormatString(amount);
        textObject.color = color;
    }

    public void MoveTo(Vector3 position) {
        GoTweenFlow coinFlow = new GoTweenFlow();

        if (shouldFallingCoinRotate) {
            // The end angle 180 - 360 * Random.value lies between -180 and 180 degrees, and the
            // true flag makes it relative to the current rotation.
            coinFlow.insert(0, sprite.transform.localRotationTo(1.5f, new Vector3(0, 0, 180 - 360 * UnityEngine.Random.value), true));
        }

        GoTweenFlow insert = coinFlow.insert(0, base.transform.positionTo(1.5f, position));

        coinFlow.setOnCompleteHandler((tween) => {
            if (onDisplayWin != null) {
                onDisplayWin(this.amount);
            }

            GoTweenFlow textFlow = new GoTweenFlow();
            // The label rises 50 units from where it is over one second while fading; the coin
            // object is destroyed one second after that rise ends.
            GoTween positionTween = textObject.transform.positionTo(1, new Vector3(0, 50), true);
            positionTween.setOnCompleteHandler(
                (AbstractGoTween textTween) => {
                    Destroy(base.gameObject, 1);
                }
            );
            textFlow.insert(0, positionTween);
            textFlow.insert(0, textObject.Fade(1, 0));
            textFlow.play();

            particles.Stop();
            textObject.gameObject.SetActive(true);
            sprite.SetActive(false);

            SoundManager.sharedManager().playEffect(clip);
        });

        coinFlow.play();
    }
}

}
