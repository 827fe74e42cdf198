/*
 * Collects every all-ways-wild side experience attached to any of the spin's result symbols and
 * wraps them, together with the spin's side experience wins, in one win object; a spin without any
 * yields null.
 */
using System.Collections.Generic;

namespace MelriRia
{

public class AllwaysWildSideExperienceDirector : ISideExperienceDirector
{

	#region ISideExperienceDirector implementation

	public IWin getExperienceWin (ISpinResult spinResult)
	{
		List<ResultSymbolData> spinItems = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
		List<AllWaysWildSideExperienceSymbolData> allwaysWildSymbols = new List<AllWaysWildSideExperienceSymbolData>();
		foreach(ResultSymbolData item in spinItems)
		{
			foreach(ISideExperienceSymbolData sideExperience in item.sideExperiences)
			{
				if(sideExperience.type == SideExperienceDataType.ALL_WAYS_WILD_EXPERIENCE)
				{
					// The cast relies on the ALL_WAYS_WILD_EXPERIENCE type tag always belonging to
					// this concrete class.
					AllWaysWildSideExperienceSymbolData allwaysWildSymbol = (AllWaysWildSideExperienceSymbolData) sideExperience;
					allwaysWildSymbols.Add(allwaysWildSymbol);
				}
			}
		}
		if(allwaysWildSymbols.Count > 0)
			return new AllwaysWildSideExperienceWin(spinResult.sideExperincesWins,allwaysWildSymbols);
		return null;
	}

	#endregion
	
}

}
