/*
 * Builds the wild-multiplier win for a spin. It collects, from every result symbol in result
 * order, each side-experience entry of the wild-multiplier type. It returns a
 * WildMultiplierSideExperienceWin with the spin's side-experience wins and those entries, or null
 * when no symbol has one.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class WildMultiplierSideExperienceDirector : ISideExperienceDirector
    {
        public WildMultiplierSideExperienceDirector()
        {
        }

        public IWin getExperienceWin(ISpinResult spinResult)
        {
            List<ResultSymbolData> resultSymbolsList = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
            List<WildMultiplierSideExperienceSymbolData> symbolDatas = new List<WildMultiplierSideExperienceSymbolData>();
            foreach (ResultSymbolData resultSymbol in resultSymbolsList)
            {
                foreach (ISideExperienceSymbolData sideExperienceSymbol in resultSymbol.sideExperiences)
                {
                    // Entries of other side-experience types are skipped, so one symbol can add at
                    // most as many entries as it has of this type.
                    if (sideExperienceSymbol.type == SideExperienceDataType.WILD_MULTIPLIER_EXPERIENCE)
                    {
                        // The cast relies on entries of this type being
                        // WildMultiplierSideExperienceSymbolData.
                        WildMultiplierSideExperienceSymbolData symbolData = (WildMultiplierSideExperienceSymbolData)sideExperienceSymbol;
                        symbolDatas.Add(symbolData);
                    }
                }
            }

            if (symbolDatas.Count > 0)
            {
                return new WildMultiplierSideExperienceWin(spinResult.sideExperincesWins, symbolDatas);
            }
            else
            {
                return null;
            }
        }
    }
}
