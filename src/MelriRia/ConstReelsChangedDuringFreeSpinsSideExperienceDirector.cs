/*
 * Turns the reel-change data attached to result symbols into a win for display. It scans every
 * symbol's side experiences, keeps those tagged SCATTER_CHANGE_REEL_EXPERIENCE, and wraps them
 * with the spin's side-experience wins. A spin with none yields null.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class ConstReelsChangedDuringFreeSpinsSideExperienceDirector : ISideExperienceDirector
    {
        public IWin getExperienceWin(ISpinResult spinResult)
        {
            List<ResultSymbolData> symbols = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
            List<ConstReelsChangedDuringFreeSpinsSymbolData> changedItems = new List<ConstReelsChangedDuringFreeSpinsSymbolData>();
            foreach (ResultSymbolData symbol in symbols)
            {
                foreach (ISideExperienceSymbolData sideExperience in symbol.sideExperiences)
                {
                    if (sideExperience.type == SideExperienceDataType.SCATTER_CHANGE_REEL_EXPERIENCE)
                    {
                        // The cast assumes that every entry with this tag is a
                        // ConstReelsChangedDuringFreeSpinsSymbolData; any other type throws.
                        ConstReelsChangedDuringFreeSpinsSymbolData data = (ConstReelsChangedDuringFreeSpinsSymbolData)sideExperience;
                        changedItems.Add(data);
                    }
                }
            }
            if (changedItems.Count > 0)
            {
                return new ConstReelsChangedDuringFreeSpinsSideExperienceWin(spinResult.sideExperincesWins, changedItems);
            }
            return null;
        }
    }
}
