/*
 * An animation object that tells whether it can be skipped.
 */
namespace MelriRia
{
    public interface ISwipeableAnimationObject
    {
        bool canBeSkipped();
    }
}
