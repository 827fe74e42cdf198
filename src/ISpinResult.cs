/*
 * Contract for one spin's outcome. It holds the symbol result set, the bet and line count, and the
 * win totals split by source: lines, flying sack, mystery box, jackpot and side experiences. It
 * also carries flags for scatter, bonus, jackpot and level-up, along with the free spins and the
 * big-win tier the result earned.
 */
using System.Collections.Generic;

public interface ISpinResult {
    MelriRia.ResultSet resultSet { get; set; }
    int bet { get; set; }
    int lines { get; set; }
    bool isFreeSpin { get; set; }
    long winAmount { get; set; }
    long lineWinAmount { get; set; }
    long score { get; set; }
    long flyingSackWinAmount { get; set; }
    List<LineWinData> lineWinsList { get; set; }
    List<LineWinData> specialWins { get; set; }
    string odds_id { get; set; }
    bool hasSpecailSymbols { get; set; }
    bool hasScatter { get; set; }
    BIG_WIN_TYPE bigWinType { get; set; }
    int freeSpins { get; set; }
    bool hasLevelUp { get; set; }
    int levelUpAmount { get; set; }
    BonusResult bonusResult { get; set; }
    bool hasBonus { get; set; }
    bool hasJackpot { get; set; }
    int jackpotWin { get; set; }
    bool hasMysteryBox { get; set; }
    long mysteryBoxWin { get; set; }
    SackWinType sackWinType { get; set; }
    int lowPayoutThreshold { get; set; }
    int highPayoutThreshold { get; set; }
    long sideExperincesWins { get; set; }
    MelriRia.eJackpotType jackpotType { get; set; }
}
