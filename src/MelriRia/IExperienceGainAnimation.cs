/*
 * Plays an experience gain animation for a percent, then calls onEnd.
 */
namespace MelriRia
{
    public interface IExperienceGainAnimation
    {
        void ShowExperienceGainAnimation(float percent, System.Action onEnd);
    }
}
