/*
 * Serializable settings of one progressive jackpot: type, minimum bet, match count, starting
 * amount and rise per tick.
 */
namespace MelriRia
{
    [System.Serializable]
    public class ProgressiveJackpotParams
    {
        public eJackpotType jackpotType;
        public int minimumBet;
        public int numOfMatches;
        public long initialJackpot;
        public long jackpotRisePerTick;
    }
}
