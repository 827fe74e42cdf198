/*
 * hasSideExperienceToDisplay tells whether a win has something to show, and DisplaySideExperience
 * shows it, ending through onWinEnd; further hooks cover spin start and end, the initial state,
 * win gains and leaving the machine, including whether to warn about lost progress.
 */
using System;

// Shows a side experience on the machine.
namespace MelriRia
{
    public interface ISideExperienceDisplayer
    {
        void SetOnDisplayWinGain(Action<long> onWinGain);
        bool hasSideExperienceToDisplay(IWin win);
        void DisplaySideExperience(IWin win, Action<long> onWinEnd);
        void DisplaySideExperienceOnSpinStart(ISpinResult spinResult);
        void DisplaySideExperienceOnSpinEnd();
        void DisplayInitialState(ResultSet spinResult);
        bool shouldPromptProgressLossOnExit();
        void OnMachineExit();
    }
}
