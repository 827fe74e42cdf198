/*
 * Base of a revealable card. Subclasses handle clicks, display a treasure with a sprite and run a
 * callback when its animation ends, reset the display, and switch input on and off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
  public abstract class AbstractCard : MonoBehaviour
  {
    private EventHandler onCardTouchInternal;
    /// <summary>
    /// Only subclasses can set this; other code reads it through the wasRevealed property.
    /// </summary>
    private bool wasRevealedInternal;

    /// <summary>
    /// The sprites the card runs through while it reveals.
    /// </summary>
    public List<Sprite> sprites = new List<Sprite>();

    public EventHandler onCardTouch
    {
      get { return this.onCardTouchInternal; }
      set { this.onCardTouchInternal = value; }
    }

    public bool wasRevealed
    {
      get { return this.wasRevealedInternal; }
      protected set { this.wasRevealedInternal = value; }
    }

    public abstract void OnCardClick();

    public abstract void Display(TreasureData treasureData, Sprite sprite, Action onAnimationEnd);

    public abstract void displayReset(Action onAnimationEnd);

    public abstract void Disable();

    public abstract void Enable();

    public abstract void Reset();
  }
}
