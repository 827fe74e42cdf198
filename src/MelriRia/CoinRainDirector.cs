/*
 * Turns the first coin-rain result of a spin into a CoinRainWin holding its win amount; later
 * coin-rain entries are ignored, and a spin with none returns null.
 */
using UnityEngine;

namespace MelriRia
{
public class CoinRainDirector : ISideExperienceDirector
{
	#region ISideExperienceDirector implementation

	public IWin getExperienceWin (ISpinResult spinResult)
	{
        foreach (var result in spinResult.resultSet.GetSideExperiencesResultData()) {
            if (result.type == SideExperienceDataType.COIN_RAIN) {
                CoinRainSideExperienceResultData coinResult = (CoinRainSideExperienceResultData) result;
                return new CoinRainWin(coinResult.winAmount);
            }
        }

        return null;
	}

	#endregion
}

}
