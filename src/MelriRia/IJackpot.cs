/*
 * A jackpot that gives its win for a match count, and its type.
 */
namespace MelriRia
{
    public interface IJackpot
    {
        long getWinAmountByNumOfMatches (int numOfMatches);

        eJackpotType JackpotType { get; }
    }
}
