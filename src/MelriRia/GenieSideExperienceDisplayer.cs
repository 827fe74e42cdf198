/*
 * Shows a genie win on screen by handing its symbols to a GenieAnimationController, then reports
 * the win amount when the animation ends. Create attaches the component and stores the machine
 * settings. Unity's Start then loads and instantiates the machine's GenieGameObject prefab and
 * sets up its controller, so a win can be shown only after Start has run. The spin, initial-state,
 * win-gain and exit hooks are empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class GenieSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
    {
        private MachineSettings mMachineSettings;

        private GenieAnimationController mGenieAnimationController;

        /// <summary>
        /// Construct runs before Start, which reads the machine settings that Construct stores.
        /// </summary>
        public static ISideExperienceDisplayer Create(GameObject parent, MachineSettings machineSettings)
        {
            GenieSideExperienceDisplayer genieSideExperienceDisplayer = parent.AddComponent<GenieSideExperienceDisplayer>();
            genieSideExperienceDisplayer.Construct(machineSettings);
            return genieSideExperienceDisplayer;
        }

        private void Construct(MachineSettings machineSettings)
        {
            mMachineSettings = machineSettings;
        }

        public void SetOnDisplayWinGain(Action<long> onWinGain)
        {
        }

        public void DisplaySideExperience(IWin win, Action<long> onWinEnd)
        {
            // Runs synchronously; all the timing lives in the controller's coroutines.
            DisplaySideExperienceCoroutine(win, onWinEnd);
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
            // These are the same two checks that DisplaySideExperienceCoroutine applies before it
            // starts the animation.
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;
                if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.GENIE_WIN)
                {
                    return true;
                }
            }

            return false;
        }

        public bool shouldPromptProgressLossOnExit()
        {
            return false;
        }

        public void OnMachineExit()
        {
        }

        private void DisplaySideExperienceCoroutine(IWin win, Action<long> onWinEnd)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;
                // A side-experience win of another type matches neither this check nor the else
                // below, so nothing plays and onWinEnd is never called.
                if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.GENIE_WIN)
                {
                    GenieSideExperienceWin genieSideExperienceWin = (GenieSideExperienceWin)win;

                    List<GenieSideExperienceSymbolData> symbolsToChange = genieSideExperienceWin.getSymbolsSideExperienceData();
                    // The controller works on Symbol objects, so each genie data entry is mapped
                    // to its Symbol. The flagged ones become flight targets, and all of them get
                    // their depth lifted.
                    List<Symbol> symbolsListToChange = new List<Symbol>();
                    List<Symbol> allSymbolsList = new List<Symbol>();
                    foreach (GenieSideExperienceSymbolData symbolData in symbolsToChange)
                    {
                        symbolsListToChange.Add(symbolData.Symbol);
                    }

                    foreach (GenieSideExperienceSymbolData symbolData in genieSideExperienceWin.getAllSymbolsSideExperienceData())
                    {
                        allSymbolsList.Add(symbolData.Symbol);
                    }

                    // onWinEnd gets the win amount only after the whole sequence, including the
                    // controller's final 2 s wait.
                    Action onGenieAnimationEnd = () =>
                    {
                        onWinEnd(genieSideExperienceWin.getWinAmount());
                    };

                    mGenieAnimationController.RunGenieAnimation(symbolsListToChange, allSymbolsList, onGenieAnimationEnd);
                }
            }
            else
            {
                LogManager.sharedManager.LogError("Cannot display this win type so no displaying for GenieSideExperienceDisplayer");
            }
        }

        private void Start()
        {
            // The prefab lookup is keyed by the machine tag, and the instance is created at the
            // scene root, not under the parent.
            var genieGameObject = ResourceManager.sharedManager.LoadPrefab("GenieGameObject", mMachineSettings.MACHINE_TAG);
            var genieGo = Instantiate(genieGameObject);
            mGenieAnimationController = genieGo.GetComponent<GenieAnimationController>();
            mGenieAnimationController.SetupGenie(mMachineSettings);
        }
    }
}
