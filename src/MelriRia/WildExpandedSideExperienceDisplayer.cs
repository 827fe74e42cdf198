/*
 * Links expanded-wild wins to their animation as a side-experience displayer component. Create
 * adds the component to a parent object and stores the machine settings. Start then loads the
 * machine's animation prefab, instantiates it under this object and passes it the settings.
 * DisplaySideExperience hands an expanded-wild win's symbols to the animation controller and calls
 * onWinEnd with the win amount once the animation completes. The remaining interface hooks do
 * nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class WildExpandedSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
    {
        MachineSettings machineSettings;
        WildExpandedAnimationController WildExpandedAnimationController;
        GameObject wildExpandedPrefab;
        GameObject wildExpandedInstance;

        public void SetOnDisplayWinGain(Action<long> onWinGain)
        {

        }

        public void OnMachineExit()
        {

        }

        /// <summary>
        /// Returning false means leaving the machine never prompts about lost progress for this
        /// experience.
        /// </summary>
        public bool shouldPromptProgressLossOnExit()
        {
            return false;
        }

        /// <summary>
        /// Construct runs right after AddComponent, before Start, so machineSettings is already set
        /// when SetupExpandedWild reads MACHINE_TAG.
        /// </summary>
        public static ISideExperienceDisplayer Create(GameObject parent, MachineSettings machineSettings)
        {
            WildExpandedSideExperienceDisplayer wildExpandedSideExperienceDisplayer = parent.AddComponent<WildExpandedSideExperienceDisplayer>();
            wildExpandedSideExperienceDisplayer.Construct(machineSettings);
            return wildExpandedSideExperienceDisplayer;
        }

        void Construct(MachineSettings machineSettings)
        {
            this.machineSettings = machineSettings;
        }

        void Start()
        {
            SetupExpandedWild();

        }

        void SetupExpandedWild()
        {
            // The prefab is looked up by this path and the machine tag, and its root is expected
            // to carry a WildExpandedAnimationController.
            GameObject WildExpandedAnimationObject = ResourceManager.sharedManager.LoadPrefab(("Prefabs/WildExpanded/WildExpandedAnimation"), machineSettings.MACHINE_TAG);
            GameObject WildExpandedAnimationControllerGO = Instantiate(WildExpandedAnimationObject);
            WildExpandedAnimationControllerGO.transform.parent = gameObject.transform;
            WildExpandedAnimationController = WildExpandedAnimationControllerGO.GetComponent<WildExpandedAnimationController>();
            WildExpandedAnimationController.SetMachineSettings(machineSettings);
        }


        public bool hasSideExperienceToDisplay(IWin win)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;
                if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.EXPANDED_WILDS_WIN)
                {
                    return true;
                }
            }
            return false;
        }

        public void DisplaySideExperience(IWin win, Action<long> onWinEnd) {
            
            // Only wins of another win type are logged. A side-experience win of another side type
            // falls through silently, without calling onWinEnd.
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;
                if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.EXPANDED_WILDS_WIN)
                {
                    // The cast to the concrete win type relies on the side win type check above.
                    WildExpandedSideExperienceWin wildExpandedSideExperienceWin = (WildExpandedSideExperienceWin)win;
                    List<WildExpandedSideExperienceSymbolData> symbolsList = wildExpandedSideExperienceWin.getSymbolsSideExperienceData();
                    Action onCompletion = delegate ()
                    {
                        // The win amount is read when the animation finishes, not when the display
                        // starts.
                        onWinEnd(wildExpandedSideExperienceWin.getWinAmount());
                    };
                    WildExpandedAnimationController.RunExpandedWildsAnimation(symbolsList, onCompletion);
                }
            }
            else
            {
                LogManager.sharedManager.LogError("console_log_side_experience_wrong_use");
            } 
        }

        public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
        {

        }

        public void DisplaySideExperienceOnSpinEnd()
        { 
 
        }

        public void DisplayInitialState(ResultSet spinResult)
        {

        }

    }
}
