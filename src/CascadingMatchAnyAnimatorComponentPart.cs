using UnityEngine;
using System.Collections.Generic;
using MelriRia;

public partial class CascadingMatchAnyAnimatorComponent
{
    // The reel symbols themselves are dropped back in: show them in their resting state before they are moved above the reels
    void prepareReelSymbols(ReelSystem reelSystem)
    {
        foreach (Reel reel in reelSystem.reelsList)
        {
            foreach (Symbol symbol in reel.symbolList)
            {
                prepareSymbol(symbol);
            }
        }
    }

    // The won symbols are reused as the new symbols falling in from above: clear what their win left on them
    void prepareMaskedSymbols(List<Symbol> maskedSymbols)
    {
        foreach (Symbol symbol in maskedSymbols)
        {
            prepareSymbol(symbol);
        }
    }

    /// <summary>
    /// Kills tweens on both the symbol and its sprite, then restores scale, state and visibility.
    /// Without this, a leftover tween would overwrite the positions set by the animator.
    /// </summary>
    void prepareSymbol(Symbol symbol)
    {
        Go.killAllTweensWithTarget(symbol.transform);
        Go.killAllTweensWithTarget(symbol.sprite.transform);
        symbol.sprite.transform.localScale = Vector3.one;
        symbol.Reset();
        symbol.gameObject.SetActive(true);
    }
}
