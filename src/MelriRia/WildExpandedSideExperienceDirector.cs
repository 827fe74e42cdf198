/*
 * Builds the expanded-wild win for a spin. It collects, from every result symbol in result order,
 * each side-experience entry of the expanded-wild type. It returns a WildExpandedSideExperienceWin
 * carrying the spin's side-experience wins and those entries. When no symbol has such an entry it
 * returns null, so callers must read null as no expanded-wild experience.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class WildExpandedSideExperienceDirector : ISideExperienceDirector
	{
        public WildExpandedSideExperienceDirector()
        {
        }
        
        public IWin getExperienceWin(ISpinResult spinResult)
        {
            List<ResultSymbolData> resultSymbolsList = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
            List<WildExpandedSideExperienceSymbolData> symbolDatas = new List<WildExpandedSideExperienceSymbolData>();
            foreach (ResultSymbolData resultSymbol in resultSymbolsList)
            {
                foreach (ISideExperienceSymbolData sideExperienceSymbol in resultSymbol.sideExperiences)
                {
                    if (sideExperienceSymbol.type == SideExperienceDataType.EXPANDED_WILD_EXPERIENCE)
                    {
                        // The cast relies on entries of this type being
                        // WildExpandedSideExperienceSymbolData.
                        WildExpandedSideExperienceSymbolData symbolData = (WildExpandedSideExperienceSymbolData)sideExperienceSymbol;
                        symbolDatas.Add(symbolData);
                    }
                }
            }

            if (symbolDatas.Count > 0)
            {
                return new WildExpandedSideExperienceWin(spinResult.sideExperincesWins, symbolDatas);
            }
            else
            {
                return null;
            }
        }
    }
}
