/*
 * Builds the symbol side-bar win for a spin. It gathers every SYMBOL_SIDE_BAR_EXPERIENCE entry
 * from the spin's result symbols. When at least one exists, it pairs them with the first matching
 * side-experience result data in the result set. It returns null when no symbol carries such an
 * entry or no matching result data exists.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
    public class SymbolSideBarSideExperienceDirector : ISideExperienceDirector
    {
        public IWin getExperienceWin(ISpinResult spinResult)
        {
            List<SymbolSideBarSideExperienceData> sideDatasList = new List<SymbolSideBarSideExperienceData>();

            SymbolsArray actualSymbolsArray = spinResult.resultSet.actualSymbolsArray;

            List<ResultSymbolData> resultSymbolsList = actualSymbolsArray.getResultSymbolsList();
            foreach (ResultSymbolData symbolData in resultSymbolsList)
            {
                foreach (ISideExperienceSymbolData iSideExperienceData in symbolData.sideExperiences)
                {
                    if (iSideExperienceData.type == SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE)
                    {
                        // A symbol with two such entries contributes both, in the order they
                        // appear.
                        sideDatasList.Add((SymbolSideBarSideExperienceData)iSideExperienceData);
                    }
                }
            }

            // Result data is consulted only when some symbol is tagged, so a tagged result alone
            // yields no win.
            if (sideDatasList.Count > 0)
            {
                List<ISideExperienceResultData> resultList = spinResult.resultSet.GetSideExperiencesResultData();

                foreach (ISideExperienceResultData result in resultList)
                {
                    if (result.type == SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE)
                    {
                        SymbolSideBarSideExperienceResultData compResult = (SymbolSideBarSideExperienceResultData)result;

                        // Only the first matching result is used, and any later matches are
                        // ignored.
                        return new SymbolSideBarSideExperienceWin(compResult.data, sideDatasList);
                    }
                }
            }
            return null;
        }
    }
}
