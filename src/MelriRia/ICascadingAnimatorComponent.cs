/*
 * Animates cascading reels: CascadeAllSymbols animates a whole spin result onto the reel system,
 * CascadeCollapsingSymbols animates the change from a previous result to the next, and both report
 * stopped symbols and completion through callbacks.
 */
using System;

namespace MelriRia
{
    public interface ICascadingAnimatorComponent
    {
        float setDelayFactor { set; }
        void setResourceRequestTag(string resourceRequestTag);
        void CascadeAllSymbols(ReelSystem reelSystem, MachineSettings machineSettings, ISpinResult spinResult, Action<Symbol> onSymbolStopped, Action OnComplete);
        void CascadeCollapsingSymbols(ReelSystem reelSystem, MachineSettings machineSettings, ISpinResult previouspSpinResult, ISpinResult nextSpinResult, Action<Symbol> onSymbolStopped, Action OnComplete);
    }
}
