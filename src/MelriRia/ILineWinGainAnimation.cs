/*
 * Shows a line win gain, with a sound hook, an end callback and a reset.
 */
using System;

namespace MelriRia
{
    public interface ILineWinGainAnimation
    {
        Action OnPlayLineWinSound { get; set; }
        void ShowLineWinGain(long win, Action<long> onWinGainEnd);
        void Reset();
    }
}
