/*
 * Shows the symbol side bar side experience on a machine. Create loads the SymbolSideBar prefab
 * for the machine's resource tag, parents an instance under the given object and adds this
 * displayer, which Construct links to the instance's SymbolSideBarComponent. On Start the bar's
 * instructions open the first time a machine tag is seen, with seen tags kept in player
 * preferences. Spin start and end disable and enable the bar, DisplayInitialState copies stored
 * progress into it, and DisplaySideExperience animates the collected symbols into the bar, then
 * reports the bar's reward after a completion routine, or zero.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
    public class SymbolSideBarSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
    {
        // machine tags (comma separated) whose players have seen the side bar's instructions
        public static readonly string DID_SEE_SIDE_BAR_INSTRUCTIONS = "did_see_side_bar_instructions";
        public static readonly string SYMBOL_SIDE_BAR_PREFAB_NAME = "SymbolSideBar";

        /// <summary>
        /// Set by Construct straight after AddComponent in Create, before Unity calls Start, so
        /// Start and the display methods find it assigned.
        /// </summary>
        private SymbolSideBarComponent sideBar;
        private string resourceRequestTag;
        private Vector3 winTextPosition;

        public static ISideExperienceDisplayer Create(GameObject parent, string resourceRequestTag, Vector3 winTextPosition)
        {
            GameObject sideBarPrefab = ResourceManager.sharedManager.LoadPrefab(SYMBOL_SIDE_BAR_PREFAB_NAME, resourceRequestTag);
            GameObject sideBarGO = Instantiate(sideBarPrefab);
            sideBarGO.transform.parent = parent.transform;
            SymbolSideBarSideExperienceDisplayer displayer = sideBarGO.AddComponent<SymbolSideBarSideExperienceDisplayer>();
            displayer.Construct(sideBarGO.GetComponent<SymbolSideBarComponent>(), resourceRequestTag, winTextPosition);
            return displayer;
        }

        private void Construct(SymbolSideBarComponent sideBar, string resourceRequestTag, Vector3 winTextPosition)
        {
            this.sideBar = sideBar;
            this.resourceRequestTag = resourceRequestTag;
            this.winTextPosition = winTextPosition;
        }

        void Start()
        {
            List<string> machinesSeen = new List<string>();
            // The stored value is a comma-separated list of machine tags: stored "a,b" with tag
            // "c" opens the instructions and stores "a,b,c", while tag "b" changes nothing;
            // RemoveEmptyEntries drops blanks left by stray commas.
            if (PlayerPreferencesWriter.HasKey(DID_SEE_SIDE_BAR_INSTRUCTIONS))
            {
                machinesSeen.AddRange(PlayerPreferencesWriter.GetString(DID_SEE_SIDE_BAR_INSTRUCTIONS).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            }
            if (!machinesSeen.Contains(resourceRequestTag))
            {
                sideBar.openInstructions();
                machinesSeen.Add(resourceRequestTag);
                PlayerPreferencesWriter.SetString(DID_SEE_SIDE_BAR_INSTRUCTIONS, string.Join(",", machinesSeen.ToArray()));
            }
        }

        public void SetOnDisplayWinGain(Action<long> onWinGain)
        {
            // the bar's reward is given at once through onWinEnd
        }

        /// <summary>
        /// The general win type is checked before the cast to ISideExperienceWin, so a win of any
        /// other type returns false instead of failing the cast.
        /// </summary>
        public bool hasSideExperienceToDisplay(IWin win)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;
                return sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.SYMBOL_SIDE_BAR_WIN;
            }
            return false;
        }

        public void DisplaySideExperience(IWin win, Action<long> onWinEnd)
        {
            if (!hasSideExperienceToDisplay(win))
            {
                LogManager.sharedManager.LogError("SymbolSideBarSideExperienceDisplayer can only display a symbol side bar win");
                return;
            }
            // Any win with side type SYMBOL_SIDE_BAR_WIN is cast to SymbolSideBarSideExperienceWin
            // here, because the data and reward are read from that class.
            SymbolSideBarSideExperienceWin sideBarWin = (SymbolSideBarSideExperienceWin)win;
            List<Symbol> symbols = new List<Symbol>();
            // Entries without a symbol are skipped, so only real symbols are handed to the bar to
            // animate.
            foreach (SymbolSideBarSideExperienceData symbolData in sideBarWin.getSymbolsSideExperienceData())
            {
                if (symbolData.symbol != null)
                {
                    symbols.Add(symbolData.symbol);
                }
            }
            // The payout is chosen when the bar invokes this callback: a filled bar (progress at
            // least 1) runs CompleteBarRoutine and then reports getWinAmount, which is
            // currentReward in that case; otherwise onWinEnd gets 0.
            sideBar.prepareForWinAnimtion(symbols, sideBarWin, resourceRequestTag, () =>
            {
                if (sideBarWin.data.isComplete)
                {
                    StartCoroutine(CompleteBarRoutine(() => onWinEnd(sideBarWin.getWinAmount())));
                }
                else
                {
                    onWinEnd(0);
                }
            });
            if (symbols.Count == 0)
            {
                // nothing to fly into the bar: grow it at once
                sideBar.tryStartingGrowingAnimtion();
            }
        }

        /// <summary>
        /// Runs as a coroutine on this component, so StopAllCoroutines in OnMachineExit cancels it,
        /// and onComplete, and with it onWinEnd, is then never called.
        /// </summary>
        private IEnumerator CompleteBarRoutine(Action onComplete)
        {
            // let the bar finish growing before the win screen
            yield return new WaitForSeconds(sideBar.barGrowingAnimationDuration);
            sideBar.completeExperinceAnimation(winTextPosition, resourceRequestTag, onComplete);
        }

        public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
        {
            sideBar.setIsEnabled(false);
        }

        public void DisplaySideExperienceOnSpinEnd()
        {
            sideBar.setIsEnabled(true);
        }

        /// <summary>
        /// Copies every SYMBOL_SIDE_BAR_EXPERIENCE entry into the bar; with several such entries
        /// the last one is what remains, and with none the bar keeps its current state.
        /// </summary>
        public void DisplayInitialState(ResultSet spinResult)
        {
            foreach (ISideExperienceResultData resultData in spinResult.GetSideExperiencesResultData())
            {
                if (resultData.type == SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE)
                {
                    SymbolSideExperienceData data = ((SymbolSideBarSideExperienceResultData)resultData).data;
                    sideBar.numberOfSymbolsToCollect = data.numberOfSymbolsToCollect;
                    sideBar.numberOfSymbolsCollected = data.numberOfSymbolsCollected;
                    sideBar.currentReward = data.currentReward;
                    sideBar.progress = data.progress;
                    sideBar.symbolSprite.SetSprite(data.symbolToCollect);
                }
            }
        }

        // the bar's progress is kept per machine, so leaving loses nothing
        public bool shouldPromptProgressLossOnExit()
        {
            return false;
        }

        public void OnMachineExit()
        {
            StopAllCoroutines();
        }
    }
}
