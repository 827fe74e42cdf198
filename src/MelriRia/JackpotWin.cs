/*
 * Reports a jackpot payout as a JACKPOT win carrying the amount and the type of jackpot that paid
 * it; both values are set at construction, and nothing in the class changes them afterwards.
 */
namespace MelriRia
{
    public class JackpotWin : IWin
    {
        private long winAmount;
        private eJackpotType jackpotType;

        public JackpotWin(long winAmount, eJackpotType jackpotType)
        {
            this.winAmount = winAmount;
            this.jackpotType = jackpotType;
        }

        public eJackpotType JackpotType
        {
            get { return jackpotType; }
        }

        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.JACKPOT;
        }

        public long getWinAmount()
        {
            return winAmount;
        }
    }
}
