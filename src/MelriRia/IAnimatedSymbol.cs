/*
 * Describes an animated symbol that holds underlying reel symbols, yields a coroutine animation
 * for each symbol event on a given reel, and can report when it splits.
 */
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
    public interface IAnimatedSymbol
    {
        System.Action<IAnimatedSymbol> onAnimatedSymbolSplit { get; set; }
        List<Symbol> underlyingSymbols { get; }
        void setResourceRequestString(string resourceString);
        void addUnderlyingSymbol(Symbol symbol);
        IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, int reelNumber, bool soundShouldPlay = true);
    }
}
