/*
 * Shows the collect button in one of two states: collectable, with the graphic at full opacity,
 * the collect sprite shown and the text cleared, or counting down, with the collect sprite hidden
 * and the given time string shown. When Display moves from collectable to counting down, a
 * coroutine waits five seconds, fades the text and the graphic to transparent, and then
 * deactivates the whole GameObject. The canCollectGFX and hideGFXBusy flags let that fade start
 * only after a collectable display, and only once at a time.
 */
using UnityEngine;
using System;
using System.Collections;
using MelriRia;

public class CollectButton : MonoBehaviour
{

    public tk2dUIItem button;
	public tk2dSprite buttonGraphic;
	public GameObject collectSprite;
	public GameObject textObject;
	/// <summary>
	/// Resolved in Awake: textMesh when no textObject is assigned, otherwise the ITextComponent
	/// found on textObject.
	/// </summary>
	private ITextComponent textToHide;
	public tk2dTextMesh textMesh;
	public Action OnCollectPress;

	public bool shouldDisapear = true;

    /// <summary>
    /// Set when the button is shown as collectable and cleared when the fade finishes; the fade
    /// starts only while it is true.
    /// </summary>
    private bool canCollectGFX = false;
    /// <summary>
    /// True from the start of DisapearRoutine until onFadeComplete, so repeated countdown updates
    /// cannot start a second fade.
    /// </summary>
    private bool hideGFXBusy = false;
	
	void Awake()
	{
		if (textObject == null)
		{
			textToHide = textMesh;
		}
		else
		{
			textToHide = textObject.GetComponent(typeof (ITextComponent)) as ITextComponent;
		}
	}

    void Start()
    {
        button.OnDown += onCollect;
    }


    private void onCollect()
    {
        OnCollectPress();
    }
    
	public void Display(bool canCollect, string newTimeString)
	{
        if ( canCollect )
        {                        
            canCollectGFX = true;
            // Restores full opacity, which an earlier fade may have lowered to zero.
            buttonGraphic.color = new Color(1, 1, 1, 1);
			if (textMesh != null)
			{
				textMesh.color = new Color(1, 1, 1, 1);
			}
            gameObject.SetActive(true);			
            collectSprite.SetActive(true);
            textToHide.text = string.Empty;
			// A separate textObject is hidden entirely while collectable; when textMesh is used,
			// only its text is cleared.
			if (textMesh == null)
			{
				textToHide.gameObject.SetActive(false);
			}
        }
        else
        {
			if (textMesh == null)
			{
				textToHide.gameObject.SetActive(true);
			}
            collectSprite.SetActive(false);
            if (textToHide != null)
            {
                textToHide.text = newTimeString;
            }

            // Countdown updates arrive every second, but this starts the fade only on the first
            // one after a collectable display.
            if ( shouldDisapear && ( !hideGFXBusy && canCollectGFX ) )
            {                                
                StartCoroutine(DisapearRoutine());
            }
        }
    }
    
    IEnumerator DisapearRoutine()
    {
        hideGFXBusy = true;

        yield return new WaitForSeconds( 5 );
		// The text fade gets an empty callback; only the graphic's fade completion runs
		// onFadeComplete.
		Fade(textToHide, 1, 0, () => { } );
		Fade(buttonGraphic, 1, 0, () => { onFadeComplete(); } );        
    }

	void Fade(object target, float duration, float newAlpha, Action onCompletion)
	{
		GoTweenConfig config = new GoTweenConfig();
		config.setEaseType(GoEaseType.SineIn);
		ColorTweenProperty prop = new ColorTweenProperty("color", new Color(1, 1, 1, newAlpha), false);
		config.addTweenProperty(prop);
		// The tween always lasts one second and eases the target's color property toward white
		// with alpha newAlpha.
		var tween = new GoTween(target, 1, config, (t) => { onCompletion(); } );
		Go.addTween(tween);
	}

    void onFadeComplete()
    {
        canCollectGFX = false;
        // The button stays hidden until Display(true) reactivates it.
        gameObject.SetActive(false);
        this.hideGFXBusy = false;
    }

    public void setEnabled(bool isEnabled) 
    {
        button.enabled = isEnabled;
        if (isEnabled)
        {
            Tools.enableButton(button, "btnCollect");
            collectSprite.GetComponent<Renderer>().material.color = new Color(1,1,1,1);
        }
        else
        {
            Tools.disableButton(button, "btnCollectDisabled");
            // The disabled state draws the collect sprite at half alpha.
            collectSprite.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.5f);
        }
    }

    void Update()
    {

    }
}
