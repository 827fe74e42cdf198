/*
 * Sets up a big win screen with Construct; Show runs it and calls onClose.
 */
using System;

namespace MelriRia
{
    public interface IBigWinScreen
    {
        void Construct(BIG_WIN_TYPE bigWinType, float winAmount, string resourceRequestTag);
        void Show(Action onClose);
    }
}
