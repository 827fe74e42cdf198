/*
 * Works out the jackpot paid for a number of matches. With progressive tiers configured, it picks
 * the highest tier whose minimum bet and match count are met and returns that tier's stored amount
 * from the player; otherwise it returns the player's plain jackpot. JackpotType holds the tier
 * picked by the last calculation.
 */
namespace MelriRia
{
	public class ProgressiveJackpot : IJackpot
	{
		private IPlayer _player;
		private ProgressiveJackpotConfiguration _jackpotConfiguration;
		private eJackpotType _jackpotType;
		private int bet;

		public ProgressiveJackpot (ProgressiveJackpotConfiguration jackpotConfiguration, IPlayer player, int bet)
		{
			this.bet = bet;
			_player = player;
			_jackpotConfiguration = jackpotConfiguration;
		}

		public long getWinAmountByNumOfMatches (int numOfMatches)
		{
			// Adds one to the count before the tier checks, so 4 matches are tested against tiers
			// as 5.
			return calculateWinAmount (numOfMatches + 1);
		}

		public eJackpotType JackpotType
		{
			get { return _jackpotType; }
		}

		private long calculateWinAmount (int numOfMatches)
		{
			if (_jackpotConfiguration != null) {
				if (_jackpotConfiguration.hasProgressiveJackpot) {
					long winAmount = 0;
					_jackpotType = eJackpotType.REGULAR;
					foreach (var param in _jackpotConfiguration.progressiveJackpots) {
						if (this.bet >= param.minimumBet && numOfMatches >= param.numOfMatches) {
							switch (param.jackpotType) {
								case eJackpotType.BRONZE :
									// Tiers rank by enum value, so their order in the
									// configuration does not matter and a qualifying GOLD entry
									// wins over BRONZE; if none qualify, the result is 0 with type
									// REGULAR.
									if ((int) _jackpotType < (int) eJackpotType.BRONZE) {
										winAmount = _player.BronzeJackpot;
										_jackpotType = eJackpotType.BRONZE;
									}
									break;
								case eJackpotType.SILVER :
									if ((int) _jackpotType < (int) eJackpotType.SILVER) {
										winAmount = _player.SilverJackpot;
										_jackpotType = eJackpotType.SILVER;
									}
									break;
								case eJackpotType.GOLD :
									if ((int) _jackpotType < (int) eJackpotType.GOLD) {
										winAmount = _player.GoldJackpot;
										_jackpotType = eJackpotType.GOLD;
									}
									break;
							}
						}
					}
					return winAmount;
				}
			}
			return _player.Jackpot;
		}
	}
}
