/*
 * Wraps an auto-spin button: a release on the tk2d button is forwarded to the onPress callback,
 * and callers can switch the sprite between its pressed and normal frames, set the label text, and
 * start or stop the particle effect. Subclasses may override Start, onPressed and SetButtonText.
 */
using UnityEngine;

public class AutoSpinButton : MonoBehaviour
{
    public LocalisedText headText;
    public ParticleSystem AutoSpinParticles;
    public tk2dUIItem UIButton;
    public System.Action onPress;

    public tk2dSprite sprite;


    protected virtual void Start()
    {
        // onPress is invoked without a null check, so it must be assigned before the first
        // release.
        UIButton.OnUp += onPressed;
    }

    protected virtual void onPressed()
    {
        onPress();
    }

    public void setButtonPressedState(bool state)
    {
        if (state)
        {
            sprite.SetSprite("Auto_Spins_pressed");
        }
        else
        {
            sprite.SetSprite("Auto_Spins");
        }
    }


    public virtual void SetButtonText(string text)
    {
        headText.SetText(text);
    }

    public void SetParticleState(bool isActive)
    {
        if (isActive)
        {
            AutoSpinParticles.Play();
        }
        else
        {
            AutoSpinParticles.Stop();
        }
    }
}
