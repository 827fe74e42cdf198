/*
 * Hooks the reel-change wild animation into the side-experience display flow. Create adds this
 * component to a parent, loads the machine's constant-reel prefab under it, and hands the machine
 * settings to the animation controller on that prefab. DisplaySideExperience accepts only
 * SCATTER_CHANGE_REEL_WIN side wins, runs the wild animation for their symbols, and reports the
 * win amount to onWinEnd when the animation callback fires. hasSideExperienceToDisplay applies the
 * same two checks, so callers can filter wins first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia

{
    class FreeSpinsConstReelChangeDisplayer : MonoBehaviour, ISideExperienceDisplayer
    {
        private ConstReelsChangedSideExperienceAnimationController sideExperienceAnimationController;
        private MachineSettings machineSettings;

        public FreeSpinsConstReelChangeDisplayer(string machineTag)
        {
        }

        /// <summary>
        /// Use this rather than the constructor, since Unity components come from AddComponent.
        /// Construct must run before any display call because it sets up the animation controller.
        /// </summary>
        public static ISideExperienceDisplayer Create(GameObject parent, MachineSettings machineSettings)
        {
            FreeSpinsConstReelChangeDisplayer constReelDisplayer = parent.AddComponent<FreeSpinsConstReelChangeDisplayer>();
            constReelDisplayer.Construct(machineSettings);
            return constReelDisplayer;
        }

        private void Construct(MachineSettings machineSettings)
        {
            this.machineSettings = machineSettings;
            setup();
        }

        private void setup()
        {
            GameObject prefab = ResourceManager.sharedManager.LoadPrefab("ConstantReel/ConstantReelPrefab", machineSettings.MACHINE_TAG);
            GameObject instance = GameObject.Instantiate(prefab);
            instance.transform.parent = this.gameObject.transform;

            // The loaded prefab must carry this controller; otherwise GetComponent returns null
            // and the next line throws NullReferenceException.
            sideExperienceAnimationController = instance.GetComponent<ConstReelsChangedSideExperienceAnimationController>();
            sideExperienceAnimationController.SetMachineSettings(machineSettings);
        }

        public void SetOnDisplayWinGain(Action<long> onWinGain)
        {
            // this shouldn't do anything because the coins displayer will be called separetly
        }

        public void DisplaySideExperience(IWin win, System.Action<long> onWinEnd)
        {
            // Side wins of other types pass through with no log and no call to onWinEnd. Only wins
            // that are not side experiences are logged.
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;
                if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.SCATTER_CHANGE_REEL_WIN)
                {
                    // we need convert the changed reel info to the changes. It's easier directly in the dll, but to keep
                    // to existing code, we shall do it here
                    ConstReelsChangedDuringFreeSpinsSideExperienceWin constReelsChangedDuringFreeSpinsSideExperienceWin = (ConstReelsChangedDuringFreeSpinsSideExperienceWin)win;
                    List<ConstReelsChangedDuringFreeSpinsSymbolData> symbols = constReelsChangedDuringFreeSpinsSideExperienceWin.getSymbolsSideExperienceData();
                    // onWinEnd receives the win's amount only after the controller's fixed wait,
                    // not when the animations end.
                    Action onAnimationEnd = delegate ()
                    {
                        onWinEnd(constReelsChangedDuringFreeSpinsSideExperienceWin.getWinAmount());
                    };
                    sideExperienceAnimationController.RunWildAnimation(symbols, onAnimationEnd);
                }
            }
            else
            {
                LogManager.sharedManager.LogError("display side experince received with a non side expreince win");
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

        public bool hasSideExperienceToDisplay(IWin win)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;
                if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.SCATTER_CHANGE_REEL_WIN)
                {
                    return true;
                }
            }
            return false;
        }

        /// <returns>will always return false since we don't save progress as of SM-78835 </returns>
        public bool shouldPromptProgressLossOnExit()
        {
            return false;
        }

        public void OnMachineExit()
        {
            
        }
    }
}
