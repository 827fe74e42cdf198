/*
 * A bonus game configured through setters, then started with a score, reporting an int through
 * onBonusEnd.
 */
using System;

namespace MelriRia
{
    public interface IBonus
    {
        bool ShouldShowInstructions { get; set; }
        void SetResourceRequestTag(string tag);
        void SetBonusDenominator(int denominator);
        void StartBonus(int scoreAmount, Action<int> onBonusEnd);
    }
}
