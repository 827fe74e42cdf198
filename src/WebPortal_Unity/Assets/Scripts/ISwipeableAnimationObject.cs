namespace MelriRia
{
    // A page of SwipeAnimationComponent: tells whether it may be swiped away now
    public interface ISwipeableAnimationObject
    {
        bool canBeSkipped();
    }
}
