using System;
using System.Collections.Generic;

namespace MelriRia
{
    // Plays a lobby's enter/exit animation sequence, then calls onCompletion
    public interface ILobbyInOutAnimationController
    {
        void RunStageEnterAnimationSequence(Action onCompletion);
        void RunStageExitAnimationSequence(Action onCompletion);
        void Init(List<PandaSlotsLobbyMachineButton> machineButtons);
    }
}
