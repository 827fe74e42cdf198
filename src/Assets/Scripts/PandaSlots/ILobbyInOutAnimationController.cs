using System;

namespace MelriRia
{
    // Plays a lobby's enter/exit animation sequence, then calls onCompletion
    public interface ILobbyInOutAnimationController
    {
        void RunStageEnterAnimationSequence(Action onCompletion);
        void RunStageExitAnimationSequence(Action onCompletion);
    }
}
