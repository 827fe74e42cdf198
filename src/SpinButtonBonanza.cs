/*
 * A spin button that keeps click, hold-for-auto-spin and quick-toggle behaviour but makes no text
 * or position changes. Showing or stopping auto-spin only flips the flag that blocks the hold
 * timer, and both text methods do nothing.
 */
using UnityEngine;
using System.Collections;
using MelriRia;

public class SpinButtonBonanza : SpinButton
{
    protected override void Start()
    {
        // Skips the base Start, so the head and auto-spin text references are not resolved for
        // this type.
        RegisterButtonEvents();
        e_spinSpeed = SPIN_SPEED_SETTINGS.DEFAULT;
    }

    protected override void RegisterButtonEvents()
    {
        base.RegisterButtonEvents();
        // btn_quick must be assigned here, as it is subscribed without a null check.
        btn_quick.OnToggle += onQuickToggle;
    }

    protected override System.Collections.IEnumerator AutoSpinCoroutine()
    {
        yield return new WaitForSeconds(HoldDownDurationForAutoSpin);
        UIButton.Exit(); // force the button's UI state to idle with OnOverOut event
        onAutoSpin();
    }

    protected override void spinPressed()
    {
        base.spinPressed();
    }

    public override void ShowAutoSpin()
    {
        isAutoSpinShown = true;
    }

    public override void StopAutoSpin()
    {
        isAutoSpinShown = false;
    }

    public override SPIN_SPEED_SETTINGS getChosenSpinSpeed()
    {
        return e_spinSpeed;
    }

    public override void updateTextualPositions()
    {
    }
    public override void SetButtonText(string text)
    {
    }
}
