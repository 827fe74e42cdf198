/*
 * Runs the lobby stage enter and exit animation sequences over the machine buttons given to Init,
 * calling back on completion.
 */
using System;
using System.Collections.Generic;

namespace MelriRia
{
    public interface ILobbyInOutAnimationController
    {
        void RunStageEnterAnimationSequence(Action onCompletion);
        void RunStageExitAnimationSequence(Action onCompletion);
        void Init(List<PandaSlotsLobbyMachineButton> machineButtons);
    }
}
