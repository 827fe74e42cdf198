/*
 * Collects the outcome of one spin: the wrapped result set, bet and line counts, win totals, line
 * and special wins, and flags for bonus, jackpot, level-up, scatter and mystery box. The
 * constructor zeroes the counters, creates empty win lists and sets the result type to SINGLE,
 * which only this class can change. Callers then fill the remaining properties and append wins
 * through addLineWin and addSpecialWin.
 */
using System.Collections.Generic;

public class SpinResult : ISpinResult {

    public SpinResult(MelriRia.ResultSet resultSet) {

        this.resultSet = resultSet;

        spinResultType = SPIN_RESULT_TYPE.SINGLE;
        lineWinsList = new List<LineWinData>();
        specialWins = new List<LineWinData>();
        // The constructor leaves bet, lines, isFreeSpin, hasMysteryBox, mysteryBoxWin and the
        // payout thresholds at their type defaults until a caller assigns them.
        winAmount = 0;
        lineWinAmount = 0;
        flyingSackWinAmount = 0;
        hasSpecailSymbols = false;
        hasScatter = false;
        bigWinType = BIG_WIN_TYPE.NONE;
        freeSpins = 0;
        hasLevelUp = false;
        levelUpAmount = 0;
        bonusResult = null;
        hasBonus = false;
        hasJackpot = false;
        jackpotWin = 0;
        sideExperincesWins = 0;
        score = 0;
        jackpotType = MelriRia.eJackpotType.REGULAR;
    }

    public SPIN_RESULT_TYPE spinResultType { get; private set; }

    public MelriRia.ResultSet resultSet { get; set; }

    public int bet { get; set; }

    public int lines { get; set; }

    public bool isFreeSpin { get; set; }

    public long winAmount { get; set; }

    public long lineWinAmount { get; set; }

    public long score { get; set; }

    public long flyingSackWinAmount { get; set; }

    public List<LineWinData> lineWinsList { get; set; }

    public List<LineWinData> specialWins { get; set; }

    public string odds_id { get; set; }

    public bool hasSpecailSymbols { get; set; }

    public bool hasScatter { get; set; }

    public BIG_WIN_TYPE bigWinType { get; set; }

    public int freeSpins { get; set; }

    public bool hasLevelUp { get; set; }

    public int levelUpAmount { get; set; }

    public BonusResult bonusResult { get; set; }

    public bool hasBonus { get; set; }

    public bool hasJackpot { get; set; }

    public int jackpotWin { get; set; }

    public bool hasMysteryBox { get; set; }

    public long mysteryBoxWin { get; set; }

    public SackWinType sackWinType { get; set; }

    public int lowPayoutThreshold { get; set; }

    public int highPayoutThreshold { get; set; }

    public long sideExperincesWins { get; set; }

    public MelriRia.eJackpotType jackpotType { get; set; }

    /// <summary>
    /// Returns 0 for a free spin, otherwise bet times lines; for example, bet 5 on 20 lines gives
    /// 100.
    /// </summary>
    public int getReportTotalBetAmount() {

        int betInCents = 0;

        if (isFreeSpin) {

            return 0;
        }

        betInCents = bet * lines;

        return betInCents;
    }

    #region WINNINGS

    /// <summary>
    /// Adds the line win.
    /// </summary>
    /// <param name="lineWin">Line win.</param>
    public void addLineWin(LineWinData lineWin) {

        // Appends without a duplicate check and leaves lineWinAmount and winAmount unchanged, so
        // callers must update the totals separately.
        this.lineWinsList.Add(lineWin);
    }

    /// <summary>
    /// Adds the special win.
    /// </summary>
    /// <param name="specialWin">Special win.</param>
    public void addSpecialWin(LineWinData specialWin) {

        this.specialWins.Add(specialWin);
    }
    #endregion WINNINGS
}
