/*
 * Holds the outcome of one cascading spin as a set of settable fields behind ISpinResult
 * properties, and is always tagged with the CASCADE result type. It can be built from a bare
 * ResultSet, which leaves every other field at its default. It can also be copied from another
 * spin result, which carries most win data across but resets the cascade flags and the jackpot
 * type. Callers then add wins through addLineWin and addSpecialWin, and getReportTotalBetAmount
 * derives the reported stake from bet, lines and the free-spin flag.
 */
using System.Collections.Generic;
using MelriRia;

public class CascadingSpinResult : ISpinResult
{
    private SPIN_RESULT_TYPE _spinResultType;
    private ResultSet _resultSet;
    private long _winAmount;
    private long _score;

    private int _bet;
    private int _lines;
    private bool _isFreeSpin;
    private long _lineWinAmount;
    private long _flyingSackWinAmount;
    private List<LineWinData> _lineWinsList;
    private List<LineWinData> _specialWins;
    private string _odds_id;
    private bool _hasSpecialSymbols;
    private bool _hasScatter;
    private BIG_WIN_TYPE _bigWinType;
    private int _freeSpins;
    private bool _hasLevelUp;
    private int _levelUpAmount;
    private BonusResult _bonusResult;
    private bool _hasBonus;
    private bool _hasCascade;
    private bool _isLastInSequence;
    private bool _hasJackpot;
    private int _jackpotWin;
    private bool _hasMysteryBox;
    private long _mysteryBoxWin;
    private SackWinType _sackWinType;
    private int _lowPayoutThreshold;
	private int _highPayoutThreshold;
    private long _sideExperincesWins;
    private eJackpotType _jackpotType;
    /// <summary>
    /// The setter is private, so only this class can change the type, and both constructors fix it
    /// at CASCADE.
    /// </summary>
    public SPIN_RESULT_TYPE spinResultType { get { return _spinResultType; } private set { _spinResultType = value; } }
    public ResultSet resultSet { get { return _resultSet; } set { _resultSet = value; } }
    public long winAmount { get { return _winAmount; } set { _winAmount = value; } }
    public long score { get { return _score; } set { _score = value; } }
    public int bet { get { return _bet; } set { _bet = value; } }
    public int lines { get { return _lines; } set { _lines = value; } }
    public bool isFreeSpin { get { return _isFreeSpin; } set { _isFreeSpin = value; } }
    public long lineWinAmount { get { return _lineWinAmount; } set { _lineWinAmount = value; } }
    public long flyingSackWinAmount { get { return _flyingSackWinAmount; } set { _flyingSackWinAmount = value; } }
    public List<LineWinData> lineWinsList { get { return _lineWinsList; } set { _lineWinsList = value; } }
    public List<LineWinData> specialWins { get { return _specialWins; } set { _specialWins = value; } }
    public string odds_id { get { return _odds_id; } set { _odds_id = value; } }
    public bool hasSpecailSymbols { get { return _hasSpecialSymbols; } set { _hasSpecialSymbols = value; } }
    public bool hasScatter { get { return _hasScatter; } set { _hasScatter = value; } }
    public BIG_WIN_TYPE bigWinType { get { return _bigWinType; } set { _bigWinType = value; } }
    public int freeSpins { get { return _freeSpins; } set { _freeSpins = value; } }
    public bool hasLevelUp { get { return _hasLevelUp; } set { _hasLevelUp = value; } }
    public int levelUpAmount { get { return _levelUpAmount; } set { _levelUpAmount = value; } }
    public BonusResult bonusResult { get { return _bonusResult; } set { _bonusResult = value; } }
    public bool hasBonus { get { return _hasBonus; } set { _hasBonus = value; } }
    public bool hasCascade { get { return _hasCascade; } set { _hasCascade = value; } }
    public bool isLastInSequence { get { return _isLastInSequence; } set { _isLastInSequence = value; } }
    public bool hasJackpot { get { return _hasJackpot; } set { _hasJackpot = value; } }
    public int jackpotWin { get { return _jackpotWin; } set { _jackpotWin = value; } }
    public bool hasMysteryBox { get { return _hasMysteryBox; } set { _hasMysteryBox = value; } }
    public long mysteryBoxWin { get { return _mysteryBoxWin; } set { _mysteryBoxWin = value; } }
    public SackWinType sackWinType { get { return _sackWinType; } set { _sackWinType = value; } }
    public int lowPayoutThreshold { get { return _lowPayoutThreshold; } set { _lowPayoutThreshold = value; } }
	public int highPayoutThreshold { get { return _highPayoutThreshold; } set { _highPayoutThreshold = value; } }
    public long sideExperincesWins { get { return _sideExperincesWins; } set { _sideExperincesWins = value; } }
    public eJackpotType jackpotType { get { return _jackpotType; } set { _jackpotType = value; } }

    /// <summary>
    /// Only the type and the result set are assigned here. Both win lists stay null, so
    /// lineWinsList and specialWins must be assigned before addLineWin or addSpecialWin is called.
    /// </summary>
    public CascadingSpinResult(ResultSet resultSet)
    {
        this.spinResultType = SPIN_RESULT_TYPE.CASCADE;
        this.resultSet = resultSet;
    }
    /// <summary>
    /// Copies field by field from any ISpinResult. The two lists are reference types, so the copy
    /// and its source hold the same list objects, and an Add through either one is seen by both.
    /// bet, lines, isFreeSpin, odds_id, levelUpAmount and sideExperincesWins are not copied and
    /// stay at their defaults. As a result, getReportTotalBetAmount returns 0 until bet and lines
    /// are set.
    /// </summary>
    public CascadingSpinResult(ISpinResult spinResult)
    {
        spinResultType = SPIN_RESULT_TYPE.CASCADE;
        this.resultSet = spinResult.resultSet;
        this.winAmount = spinResult.winAmount;
        this.lineWinAmount = spinResult.lineWinAmount;
        this.lineWinsList = spinResult.lineWinsList;
        this.specialWins = spinResult.specialWins;
        this.hasSpecailSymbols = spinResult.hasSpecailSymbols;
        this.hasScatter = spinResult.hasScatter;
        this.bigWinType = spinResult.bigWinType;
        this.freeSpins = spinResult.freeSpins;
        this.hasLevelUp = spinResult.hasLevelUp;
        this.bonusResult = spinResult.bonusResult;
        this.hasBonus = spinResult.hasBonus;
        this.hasJackpot = spinResult.hasJackpot;
        this.jackpotWin = spinResult.jackpotWin;
        this.hasMysteryBox = spinResult.hasMysteryBox;
        this.mysteryBoxWin = spinResult.mysteryBoxWin;
        this.sackWinType = spinResult.sackWinType;
        this.flyingSackWinAmount = spinResult.flyingSackWinAmount;
        // Both cascade flags start false on the copy, whatever the source held.
        this.hasCascade = false;
        this.isLastInSequence = false;
        this.lowPayoutThreshold = spinResult.lowPayoutThreshold;
        this.highPayoutThreshold = spinResult.highPayoutThreshold;
        this.score = spinResult.score;
        // jackpotType is not read from the source; it is always reset to REGULAR here.
        this.jackpotType = eJackpotType.REGULAR;
    }
    /// <summary>
    /// A free spin reports a zero stake. Otherwise the stake is bet times lines, computed in int:
    /// bet 20 on 25 lines gives 500.
    /// </summary>
    public int getReportTotalBetAmount()
    {
        if (this.isFreeSpin)
        {
            return 0;
        }
        return this.bet * this.lines;
    }
    /// <summary>
    /// Appends to the list object held in lineWinsList, which the copy constructor may have shared
    /// with another result.
    /// </summary>
    public void addLineWin(LineWinData lineWin)
    {
        lineWinsList.Add(lineWin);
    }

    /// <summary>
    /// Same as addLineWin, but for specialWins, which can also be shared after a copy.
    /// </summary>
    public void addSpecialWin(LineWinData specialWin)
    {
        specialWins.Add(specialWin);
    }
}
