/*
 * A spin button that sends a spin on click and switches to auto-spin when held. Pressing starts a
 * coroutine; after HoldDownDurationForAutoSpin seconds it resets the button's UI state and calls
 * onAutoSpin. Releasing stops that coroutine, so a short press gives only the click's onSpin. Text
 * fields accept either of two localised text types, and head-text positions are captured on the
 * first spin or auto-spin display. A quick toggle switches the speed passed to onSpin and reports
 * it through spinSpeedChanged.
 */
using UnityEngine;
using System.Collections;
using System;
using MelriRia;
using System.Collections.Generic;

public class SpinButton : MonoBehaviour
{
    public LocalisedText headText;
    public LocalisedText autoSpinText;
    public LocalisedITextComponent headITextComponent;
    public LocalisedITextComponent autoSpinITextComponent;
	public tk2dUIItem UIButton;
    public ParticleSystem AutoSpinParticles;
    public Action onAutoSpin;
    public Action stopAutoSpin;
    public Action<SPIN_SPEED_SETTINGS> onSpin;
    public Action<SPIN_SPEED_SETTINGS> spinSpeedChanged;
    /// <summary>
    /// Seconds the button must stay down before auto-spin fires.
    /// </summary>
    protected float HoldDownDurationForAutoSpin = 1;
    protected IEnumerator autoSpinCoroutine;
    protected bool isAutoSpinShown = false;
    public SPIN_SPEED_SETTINGS e_spinSpeed;
    public tk2dUIToggleButton btn_quick;
    private ILocalisedText headTextComponent;
    private ILocalisedText autoSpinTextComponent;

    protected virtual void Start()
    {
        // Uses whichever of the two text fields is assigned; LocalisedText wins when both are set.
        headTextComponent = headText != null ? headText : headITextComponent;
        autoSpinTextComponent = autoSpinText != null ? autoSpinText : autoSpinITextComponent;
        e_spinSpeed = SPIN_SPEED_SETTINGS.DEFAULT;
        RegisterButtonEvents();
    }

    public virtual void onSpinPressedOutsideThisButton()
    {
        
    }

    protected virtual void RegisterButtonEvents()
    {
        // big spinUI button press function
        UIButton.OnDown += onSpinDown;
        // OnDown starts the hold timer and OnUp cancels it, so a short press only produces the
        // click.
        UIButton.OnClick += spinPressed;

        UIButton.OnUp += onSpinUp;

        if (btn_quick != null)
            btn_quick.OnToggle += onQuickToggle;
    }

    void Update()
    {
    }

    protected virtual void spinPressed()
    {
        // Positions are captured before any text change, so the stored default matches the
        // untouched layout.
        if (!isTextPositionsSet)
        {
            updateTextualPositions();
        }

        // onSpin must have a subscriber before the first click, because it is invoked without a
        // null check.
        onSpin(e_spinSpeed);
    }

    public virtual void ShowAutoSpin()
    {
        if (!isTextPositionsSet)
        {
            updateTextualPositions();
        }

        // Setting this flag stops later presses from starting the hold timer. The head text moves
        // to the button's vertical centre and reads AUTOSPIN, and the secondary text is blanked.
        isAutoSpinShown = true;
        headTextComponent.gameObject.transform.position = defaultHeadTextPosition;
        autoSpinTextComponent.SetText(string.Empty);
        headTextComponent.transform.position = autoSpintButtonHeadTextPosition;
        headTextComponent.SetText("AUTOSPIN");
        AutoSpinParticles.Play();
    }

    public virtual void StopAutoSpin()
    {
        isAutoSpinShown = false;
        AutoSpinParticles.Stop();
        headTextComponent.gameObject.transform.position = defaultHeadTextPosition;
        autoSpinTextComponent.SetText("Spin");
        headTextComponent.SetText("SPIN");
    }

    protected virtual IEnumerator AutoSpinCoroutine()
    {
        // onSpinUp cuts this wait short, so reaching onAutoSpin means the button stayed down for
        // the whole delay.
        yield return new WaitForSeconds(HoldDownDurationForAutoSpin);
        UIButton.Exit(); // force the button's UI state to idle with OnOverOut event
        onAutoSpin();
    }
    
    protected virtual void onSpinUp()
    {
        StopCoroutine(autoSpinCoroutine);
    }

    /// <summary>
    /// No timer starts while auto-spin is shown, so holding the button then does nothing extra.
    /// </summary>
    void onSpinDown()
    {
        if (isAutoSpinShown == false)
        {
            autoSpinCoroutine = AutoSpinCoroutine();
            base.StartCoroutine(autoSpinCoroutine);
        }
    }

    bool isTextPositionsSet = false;
    /// <summary>
    /// Captures positions once; later calls do nothing.
    /// </summary>
    public virtual void updateTextualPositions()
    {
        if (isTextPositionsSet == false)
        {
            setDefaultTextPositions();
            isTextPositionsSet = true;
        }
    }
    
    /// <summary>
    /// Only AUTOSPIN and SPIN also move the head text and change the secondary label; any other
    /// string changes only the head text.
    /// </summary>
    public virtual void SetButtonText(string text)
    {
        headTextComponent.SetText(text);
        switch (text)
        {
            case "AUTOSPIN":
                if (!isAutoSpinShown)
                {
                    autoSpinTextComponent.SetText(string.Empty);
                }
                else
                {
                    autoSpinTextComponent.SetText(string.Empty);
                }
                headTextComponent.transform.position = autoSpintButtonHeadTextPosition;
                break;
            case "SPIN":
                autoSpinTextComponent.SetText("Spin");
                headTextComponent.gameObject.transform.position = defaultHeadTextPosition;
                break;
        }
    }

    Vector3 defaultHeadTextPosition;
    Vector3 autoSpintButtonHeadTextPosition;

    void setDefaultTextPositions()
    {
        defaultHeadTextPosition = headTextComponent.gameObject.transform.position;
        // The auto-spin position keeps the head text's x and z but takes the button's y. For
        // example, text at (0, 40, 0) on a button at y 10 gives (0, 10, 0).
        autoSpintButtonHeadTextPosition = new Vector3(defaultHeadTextPosition.x, UIButton.gameObject.transform.position.y, defaultHeadTextPosition.z);
    }
    public virtual SPIN_SPEED_SETTINGS getChosenSpinSpeed()
    {
        return e_spinSpeed;
    }

    /// <summary>
    /// Quick on selects QUICK and off selects DEFAULT; spinSpeedChanged, when set, receives the new
    /// speed.
    /// </summary>
    protected void onQuickToggle(tk2dUIToggleButton btn)
    {
        if (btn_quick.IsOn)
        {
            e_spinSpeed = SPIN_SPEED_SETTINGS.QUICK;
        }
        else
        {
            e_spinSpeed = SPIN_SPEED_SETTINGS.DEFAULT;
        }
        if (spinSpeedChanged != null)
            spinSpeedChanged(e_spinSpeed);
    }
}
