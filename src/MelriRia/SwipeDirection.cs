/*
 * Names a horizontal swipe direction, or None.
 */
namespace MelriRia
{
    public enum SwipeDirection
    {
        None,
        Left,
        Right
    }
}
