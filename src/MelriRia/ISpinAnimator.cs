/*
 * Animates a spin result at a chosen speed, reports each stopped symbol and the animation's end
 * through settable callbacks, and stops single reels when CanStopReelAnimation allows it.
 */
using System;

namespace MelriRia
{
    public interface ISpinAnimator
    {
        Action<Symbol> onSymbolStoppedOnReel { get; set; }
        Action onAnimationEnd { get; set; }
        void animateSpin(ISpinResult spinResult, SPIN_SPEED_SETTINGS speed);
        bool CanStopReelAnimation(int reelIndex);
        bool IsAnimatingSpin();
        void StopReelAnimation(int reelIndex, int currentFirstVisibleSymbolOnReel);
        void handleInitialresultSetData(ResultSet resultSet);
    }
}
