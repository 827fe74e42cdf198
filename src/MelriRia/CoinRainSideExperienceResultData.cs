/*
 * Coin-rain side-experience result carrying the amount won, tagged with the coin rain data type.
 */
namespace MelriRia
{
	public class CoinRainSideExperienceResultData : ISideExperienceResultData {
		public long winAmount;

		public CoinRainSideExperienceResultData(long winAmount)
		{
			this.winAmount = winAmount;
		}

		public SideExperienceDataType type {
			get {
				return SideExperienceDataType.COIN_RAIN;
			}
		}
	}
}
