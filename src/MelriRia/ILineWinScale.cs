/*
 * Runs a delayed line win animation at a text position, with given tween amounts, a sound hook and
 * an end callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public interface ILineWinScale
    {
        void StartAnimation(float delayBeforeDisplayingLineWin, long win, Action OnPlayLineWinSound, Vector3 winTextPosition, List<long> winAmountTweens, Action<long> onWinGainEnd);
    }
}
