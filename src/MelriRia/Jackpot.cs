namespace MelriRia
{
    public class Jackpot : IJackpot
    {
        private long _jackpot;

        /// <summary>
        /// The amount is fixed at construction; nothing in this class changes it afterwards.
        /// </summary>
        public Jackpot (long jackpot)
        {
            _jackpot = jackpot;
        }

        // a regular jackpot pays the machine's whole jackpot, the pay table decides which part of it is won
        public long getWinAmountByNumOfMatches (int numOfMatches)
        {
            return _jackpot;
        }

        /// <summary>
        /// Always REGULAR.
        /// </summary>
        public eJackpotType JackpotType
        {
            get { return eJackpotType.REGULAR; }
        }
    }
}
