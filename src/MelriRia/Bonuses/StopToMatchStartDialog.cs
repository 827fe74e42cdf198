/*
 * Shows the start popup. Pressing Go shrinks the popup and fades the background, then deactivates
 * the dialog and raises OnClose, which StopToMatchBonus uses to begin its first round. The Go
 * button is disabled on the first press, so the close sequence runs only once.
 */
using System;
using UnityEngine;

namespace MelriRia.Bonuses
{
public class StopToMatchStartDialog : MonoBehaviour
{
    public tk2dUIItem _goButtonItem;
    public SpriteRenderer _backgroundSprite;
    public GameObject _popup;

    public Action OnClose;

    // Use this for initialization
    void Start()
    {
        _goButtonItem.OnClick += HandleGoButtonPress;
    }
	
    // Update is called once per frame
    void Update()
    {
	
    }

    void HandleGoButtonPress()
    {
        _goButtonItem.enabled = false;
        AddDialogScaleDownTween(0.3f);
        // The background fade ends last at 0.3s, after the popup has shrunk, so deactivating here
        // hides nothing still animating.
        AddBackgroundFadeOutTween(0.3f, () => {
            gameObject.SetActive(false);
            if (OnClose != null)
                OnClose();
        });
    }

    void AddBackgroundFadeOutTween(float duration, System.Action onComplete)
    {
        ColorTweenProperty fadeColor = new ColorTweenProperty("color", new Color(1f, 1f, 1f, 0f), false);
        var config = new GoTweenConfig()
            .addTweenProperty(fadeColor);
        GoTween textColorTween = new GoTween(_backgroundSprite, duration, config, t => { 
            if (onComplete != null)
                onComplete();
        });
        Go.addTween(textColorTween);
    }

    void AddDialogScaleDownTween(float duration)
    {
        GoTweenFlow scaleAct = new GoTweenFlow();
        // Overshoots to 1.05 in the first 0.1s, then shrinks to zero between 0.1s and 0.2s; the
        // duration argument doesn't change these timings.
        scaleAct.insert(0, _popup.transform.scaleTo(0.1f, new Vector3(1.05f, 1.05f, 1f)));
        scaleAct.insert(0.1f, _popup.transform.scaleTo(0.1f, new Vector3(0, 0, 0)));

        scaleAct.play();
    }
}

}
