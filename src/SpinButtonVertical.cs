/*
 * A spin button that sends one spin on release at the chosen speed, with no hold-for-auto-spin.
 * Auto-spin display does nothing and text goes straight to headText.
 */
using UnityEngine;

public class SpinButtonVertical : SpinButton 
{
    protected override void Start()
    {
        base.Start();
    }

    protected override void RegisterButtonEvents()
    {
        UIButton.OnUp += spinPressed;
    }

    protected override void spinPressed()
    {
        onSpin(getChosenSpinSpeed());
    }

    public override void SetButtonText(string text)
    {
        headText.SetText(text);
    }

    public override void ShowAutoSpin()
    {
    }

    public override void StopAutoSpin()
    {
    }
}
