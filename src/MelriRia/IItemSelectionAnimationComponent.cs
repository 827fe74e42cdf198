/*
 * Animates an item selection bonus: setup, a start animation, one animation per picked result, and
 * game over, each ending through a callback.
 */
using System;

namespace MelriRia {
    public interface IItemSelectionAnimationComponent {
        void init();
        void PlayGameStartAnimation(Action onComplete);
        void animateAction(BonusResultEntry result, ItemSelectionBonusItem item, Action onComplete);
        void playGameOverAnimation(Action onComplete);
    }
}
