/*
 * Spins for a bet over a number of lines, tracks follow-up and free spins, and adds bonus, flying
 * sack and free spin changes to the result; it also serves the pay table and an initial result set
 * with its side experience data.
 */
namespace MelriRia
{
	public interface ISpinService
	{
		int lineNumberScoreFactor { get; set; }

		IPayTable getPayTable { get; }

		void setPlayer(IPlayer player);

		ResultSet getResultSet(int columns, int rows);

		void addInitialSideExperienceData(ResultSet results);

		ISpinResult spin(int bet, int lines);

		bool hasFollowUpSpin();

		bool isFollowUpSpinScatter();

		int getCurrentFreeSpins();

		ISpinResult addBonusToSpinResult(int bonusScore);

		ISpinResult addFlyingSackToSpinResult(bool didCatchSack, long win);

		void addFreeSpinsToSpinResult(int freeSpins);

		void decreaseFreeSpinsFromSpinResult(int freeSpins);
	}
}
