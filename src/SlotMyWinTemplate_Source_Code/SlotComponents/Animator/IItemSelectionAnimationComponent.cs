using System;

namespace MelriRia {
    // A component of an item-selection bonus that shows the game: start, each pick's result, game over
    public interface IItemSelectionAnimationComponent {
        void init();
        void PlayGameStartAnimation(Action onComplete);
        void animateAction(BonusResultEntry result, ItemSelectionBonusItem item, Action onComplete);
        void playGameOverAnimation(Action onComplete);
    }
}
