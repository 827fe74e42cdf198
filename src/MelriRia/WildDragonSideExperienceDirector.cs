/*
 * Gathers the wild-dragon side-experience data from every result symbol of a spin and wraps it in
 * a single win object.
 */
using System.Collections.Generic;

namespace MelriRia
{
    
    public class WildDragonSideExperienceDirector : ISideExperienceDirector
    {
        public IWin getExperienceWin(ISpinResult spinResult)
        {
            List<ResultSymbolData> resultSymbols = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
            List<WildDragonSideExperienceSymbolData> displayParameters = new List<WildDragonSideExperienceSymbolData>();
            foreach (ResultSymbolData resultSymbolData in resultSymbols)
            {
                foreach (ISideExperienceSymbolData symbolData in resultSymbolData.sideExperiences)
                {
                    if (symbolData.type == SideExperienceDataType.WILD_DRAGON_EXPERIENCE)
                    {
                        // The cast depends on the type tag: any entry tagged
                        // WILD_DRAGON_EXPERIENCE must be WildDragonSideExperienceSymbolData.
                        WildDragonSideExperienceSymbolData wildDragonExperienceSymbolData = (WildDragonSideExperienceSymbolData)symbolData;
                        displayParameters.Add(wildDragonExperienceSymbolData);
                    }
                }
            }
            if (displayParameters.Count > 0)
            {
                return new WildDragonSideExperienceWin(spinResult.sideExperincesWins, displayParameters);
            }
            // A null result means the spin has no wild-dragon win.
            return null;
        }
    }
}
