/*
 * Runs spins for a cascading slot machine. Each spin call either starts a fresh spin, which
 * charges the bet and draws a new grid from the current odds, or continues a cascade. A cascade
 * removes the previous step's winning symbols through cascadeLogic and refills the gaps. Every
 * step's win is credited to the player at once and added to cascadedWinAmount. When cascadeLogic
 * reports no further collapse, the sequence is finalized: the sack is included, the total win, win
 * tier and score are set, and the spin is reported. Fields such as lastResult, lastlineWinsData,
 * isLastCascadeCalculation, lastResultReport and spinCounters link each call to the one before, so
 * setPlayer must come first and spins must run one after another.
 */
using System;
using System.Collections.Generic;
using MelriRia;

public class CascadingSpinService : ISpinService {
    protected SymbolsGenerator symbolsGenerator;
    protected IOddsService oddService;
    protected SpinResultsCalcualtor spinResultsCalculator;
    protected FlyingSackGenerator sackGenerator;
    protected MachineSettings machineSettings;
    protected IMachineData machineData;
    private IPlayer player;
    protected SpinCounters spinCounters;
    /// <summary>
    /// Running total of winAmount over all steps of one cascade sequence. It is reset when a fresh
    /// spin starts and is written into the final step's result.
    /// </summary>
    private long cascadedWinAmount;
	[NonSerialized]
	public ICascadeLogic cascadeLogic;
	private ResultSet lastResult;
	/// <summary>
	/// True when the previous result should collapse, so the next spin call continues that cascade
	/// instead of starting a new spin.
	/// </summary>
	private bool isLastCascadeCalculation;
	/// <summary>
	/// Line wins of the previous step, handed to collapseResultSet to pick which symbols to remove.
	/// </summary>
	private List<LineWinData> lastlineWinsData;
	/// <summary>
	/// bet * lines for a paid spin and 0 for a free spin. Cascade steps keep the value set by the
	/// fresh spin that began the sequence.
	/// </summary>
	private int amountBet;
	/// <summary>
	/// Most recent result handed out. The bonus and sack methods amend it, and isLastSpinReported
	/// inspects it.
	/// </summary>
	private CascadingSpinResult lastResultReport;
	private CascadingPayTable nonFreeSpinPayTable;
	private CascadingPayTable freeSpinPayTable;
	private bool currentIsFreeSpin;
	/// <summary>
	/// Odds are polled again on every counted spin whose NumOfSpins is a multiple of this value,
	/// for example spins 8, 16 and 24.
	/// </summary>
	private static int oddsServiceRepollTimes = 8;
	public int lineNumberScoreFactor { get; set; }
	public List<ISideExperience> sideExperiences = new List<ISideExperience> ();

	/// <summary>
	/// The calculator is built with its own non-free pay table, but each fresh spin swaps in
	/// nonFreeSpinPayTable or freeSpinPayTable before any pay is calculated.
	/// </summary>
	public CascadingSpinService (MachineSettings machineSettings, IMachineData machineData) {
		nonFreeSpinPayTable = new CascadingPayTable (machineSettings, false);
		freeSpinPayTable = new CascadingPayTable (machineSettings, true);
		lineNumberScoreFactor = 1;
		this.machineData = machineData;
		this.machineSettings = machineSettings;
		this.spinCounters = new SpinCounters ();
		this.oddService = new OddService (machineSettings);
		this.symbolsGenerator = new SymbolsGenerator (machineSettings);
		this.spinResultsCalculator = new SpinResultsCalcualtor (new CascadingPayTable (machineSettings, false), machineSettings.LOWEST_BONUS_DENOMINATION, machineSettings.BONUS_CONFIGURATION, machineSettings.GetMachineTableDimensions(), machineSettings.MACHINE_TABLE_TYPE, machineSettings.CALCULATION_TYPE);
		this.sackGenerator = new FlyingSackGenerator (machineSettings.ENABLE_FLYING_SACK, machineSettings.ENABLE_DIAMOND_SACK);
		if (machineSettings.CASCADE_TYPE == CascadeType.BURNING || machineSettings.CASCADE_TYPE == CascadeType.MATCH_ANY || machineSettings.CASCADE_TYPE == CascadeType.MATCH_ANY_MATCH_LAST) {
			cascadeLogic = new CascadingLogic ();
		} else if (machineSettings.CASCADE_TYPE == CascadeType.BURSTING) {
			cascadeLogic = new BurstingLogic ();
		}
		initSideExperinces ();
	}

	/// <summary>
	/// Side experiences are added in a fixed order, and that order is the order in which they later
	/// modify each result set. The wild multiplier experience registers no odds parser.
	/// </summary>
	private void initSideExperinces(){

		if (machineSettings.data.sideExperiencesConfiguration.hasPuzzleSideExperience) {
			PuzzleSideExperience sideExperince = new PuzzleSideExperience ();
			sideExperiences.Add (sideExperince);
			oddService.addSideExperienceParser(sideExperince.getSideExperinceOddsParser());
		}
		if (machineSettings.data.sideExperiencesConfiguration.hasWildDragonSideExperience) {
			WildDragonSideExperience sideExperince = new WildDragonSideExperience ();
			sideExperiences.Add (sideExperince);
			oddService.addSideExperienceParser(sideExperince.getSideExperinceOddsParser());
		}
		if (machineSettings.data.sideExperiencesConfiguration.hasSymbolSideBarSideExperience) {
			SymbolSideBarSideExperience sideExperince = new SymbolSideBarSideExperience (machineSettings.MACHINE_TAG,machineSettings.data.sideExperiencesConfiguration.sideBarSymbolToCollect) ;
			sideExperiences.Add (sideExperince);
			oddService.addSideExperienceParser(sideExperince.getSideExperinceOddsParser());
		}
		if (machineSettings.data.sideExperiencesConfiguration.hasCoinRain) {
			CoinRainSideExperience sideExperince = new CoinRainSideExperience ();
			sideExperiences.Add (sideExperince);
			oddService.addSideExperienceParser(sideExperince.getSideExperinceOddsParser());
		}
		if (machineSettings.data.sideExperiencesConfiguration.hasWildMultiplierSideExperience) {
			WildMultiplierSideExperience sideExperince = new WildMultiplierSideExperience ();
			sideExperiences.Add (sideExperince);
		}
		if (machineSettings.data.sideExperiencesConfiguration.hasMatchAnySideExperience) {
			MatchAnySideExperience sideExperince = new MatchAnySideExperience (spinResultsCalculator ,machineSettings.HEIGHT_CONFIGURATION.regularSymbols, machineSettings) ;
			sideExperiences.Add (sideExperince);
			oddService.addSideExperienceParser(sideExperince.getSideExperinceOddsParser());
		}
	}

    public void setOddsService(IOddsService oddsService)
    {
        this.oddService = oddsService;
    }

    public void setPlayer(IPlayer player)
    {
        this.player = player;
        // Odds are polled here for the machine's full NUMBER_OF_LINES. Later repolls use the lines
        // value passed to spin.
        this.oddService.pollOdds(player, this.machineSettings.NUMBER_OF_LINES);
    }
    /// <summary>
    /// Draws a fresh grid from odds chosen with the spin counters. The sack win is decided from the
    /// sack odds and the number of spins since the last sack.
    /// </summary>
    public virtual ResultSet getResultSet(int columns, int rows)
    {
		
        List<OddsData> odds = this.oddService.getCurrentOdds (spinCounters).Odds;

		ResultSet result = new ResultSet(machineSettings.HEIGHT_CONFIGURATION, machineSettings.GetMachineTableDimensions());
        result.setActualAndVisibleSymbols(this.symbolsGenerator.generate(columns, rows, odds));
        result.SackWin = this.sackGenerator.GenerateSackWin(oddService.getSackOdds(), this.spinCounters.NumOfSpinsBetweenFlyingSack);
        return result;
    }

    public ISpinResult spin(int bet, int lines)
    {
        CascadingSpinResult spinResult = getSpinResult(bet, lines);
        return spinResult;
    }

	#region Cascading Methods 

    /// <summary>
    /// Indicate whether there is follow up spin
    /// </summary>
	public bool hasFollowUpSpin() {
		// A follow-up spin is owed while free spins remain or while a cascade step is pending.
		if (0 < spinCounters.CurrentFreeSpins || isLastCascadeCalculation) {
			return true;
		}
		return false;
    }

    /// <summary>
    /// Determine if followup spin is scatter result
    /// </summary>
    public bool isFollowUpSpinScatter()
    {
        // A pending cascade step takes priority, so it is not treated as a scatter spin even when
        // free spins remain.
        if (isLastCascadeCalculation){
            return false;
        }

        if (0 < spinCounters.CurrentFreeSpins){
            return true;
        }
        return false;
    }

    /// <summary>
    /// Retrieve number of current free spins
    /// </summary>
    public int getCurrentFreeSpins()
    {
        return spinCounters.CurrentFreeSpins;
    }
    
    /// <summary>
    ///  Retrieve the spin result
    /// </summary>
    private CascadingSpinResult getSpinResult(int bet, int lines, bool resetSpinCounters = true)
    {
        // This check only logs. The spin still proceeds when the previous result has an unresolved
        // bonus or sack.
        if (!isLastSpinReported()) 
            LogManager.sharedManager.LogError("AutoSpin on & Spin results are Nil!");
		
		List<ResultSymbolData> newActualSymbols = new List<ResultSymbolData>();
        CascadingSpinResult spinResult;
		ResultSet nextSpinResultSet;
		bool firstTimeCalculating;

		if (this.isLastCascadeCalculation == false) {
			//InitSpin

			firstTimeCalculating = true;
			this.cascadedWinAmount = 0;

			this.cascadeLogic.reset ();

			// With resetSpinCounters false, the spin is not counted and cannot trigger a repoll.
			// Example: NumOfSpins going from 15 to 16 triggers pollOdds.
			if (resetSpinCounters) {
				spinCounters.NumOfSpins += 1;
				spinCounters.NumOfSpinsBetweenFlyingSack += 1;
				if (spinCounters.NumOfSpins % oddsServiceRepollTimes == 0) {
					this.oddService.pollOdds (this.player, lines);

				}
			}

			AnalyticsManager.sharedManager ().setSharedParameter("OddSet", this.oddService.getOddsId());
			this.amountBet = bet * lines;
			// A free spin costs nothing, uses up one counter and pays from the free-spin table.
			if (0 < spinCounters.CurrentFreeSpins) {
				this.amountBet = 0;
				spinCounters.CurrentFreeSpins -= 1;
				this.currentIsFreeSpin = true;
                // now set the CascadingPayTable with the FreeSpin pays
                spinResultsCalculator.setPayTable (this.freeSpinPayTable);

			} else {
				// A paid spin deducts bet * lines before its result is calculated. For example,
				// bet 10 on 20 lines deducts 200.
				this.currentIsFreeSpin = false;
                // now set the CascadingPayTable with the no free spin pays
				this.player.addBalance (-bet * lines); 
                spinResultsCalculator.setPayTable (this.nonFreeSpinPayTable);

			}

			MachineTableDimensions tableDiemsnions = machineSettings.GetMachineTableDimensions();
			nextSpinResultSet = this.getResultSet(tableDiemsnions.numOfColumns, tableDiemsnions.numOfRows);
			// Side experiences may alter the new grid before any pay is calculated.
			foreach (ISideExperience sideExp in this.sideExperiences) {
				sideExp.ModifyResultSetBeforeCalculation (nextSpinResultSet ,this.spinCounters.NumOfSpins, false ,this.currentIsFreeSpin);
			}
		} else {
			// Cascade step: winning symbols are removed from the previous actual symbols, and the
			// gaps are refilled from odds fetched without spin counters.
			firstTimeCalculating = false;
			ResultSymbolData[][] newActualSymols = this.cascadeLogic.collapseResultSet (this.lastResult.actualSymbols, lastlineWinsData);
			List<OddsData> odds = this.oddService.getCurrentOdds(null).Odds;

			// When this setting is on, scatter, bonus and jackpot weights are moved onto normal
			// symbols, so those symbols cannot land in refills.
			if (machineSettings.data.disabelSpecialSymbolsOnCascade == true) {
				odds = FilterOddsForSpecialSymbolsNotLand (odds);
			}


			CascadeGenerateResultContainer cascade = this.symbolsGenerator.generate (newActualSymols, odds);
			newActualSymbols = cascade.cascadedSymbols;
			nextSpinResultSet = new ResultSet (this.machineSettings.HEIGHT_CONFIGURATION,machineSettings.GetMachineTableDimensions());
			nextSpinResultSet.setResultSymbols (cascade.resultSymbols);

			// make sure everything empty
			nextSpinResultSet.CleanSideExperienceResultData();

		}

		this.cascadeLogic.addDataToResultSet (nextSpinResultSet);

		IJackpot jackpot = null;
		if (machineSettings.data.jackpotConfiguration.hasProgressiveJackpots)
        {
			jackpot = new ProgressiveJackpot(GameConfig.data.PROGRESSIVE_JACKPOT_CONFIGURATION, this.player, bet);
		} 
		else
		{
			jackpot = new Jackpot (machineData.Jackpot);
		}
		// This first calculation passes no sack win. It is used only to ask cascadeLogic whether
		// the grid collapses.
		ISpinResult result = this.spinResultsCalculator.calculate (nextSpinResultSet, bet, lines, jackpot, null, false);
        spinResult = new CascadingSpinResult(result);
		spinResult.bet = bet;
		spinResult.lines = lines;
		spinResult.isFreeSpin = this.currentIsFreeSpin;
        spinResult.odds_id = this.oddService.getOddsId();

		this.lastResultReport = spinResult;
		// No collapse ends the sequence. The grid is calculated again, this time including the
		// sack win, and that result replaces the report.
		if (!this.cascadeLogic.shouldCollapse(spinResult)) {

			this.isLastCascadeCalculation = false;


			result = this.spinResultsCalculator.calculate (nextSpinResultSet, bet, lines, jackpot , nextSpinResultSet.SackWin);
		
			spinResult = new CascadingSpinResult(result);
			spinResult.lines = lines;
			spinResult.bet = bet;
			spinResult.isFreeSpin = this.currentIsFreeSpin;
            spinResult.odds_id = this.oddService.getOddsId();
			this.lastResultReport = spinResult;
		} else {
			// The win tier is cleared on intermediate steps because it is decided once, from the
			// accumulated total, at the end.
			this.isLastCascadeCalculation = true;
			spinResult.hasCascade = true;
			spinResult.bigWinType = BIG_WIN_TYPE.NONE;
		}


		// On the first step, side experiences see the bet and the step's win. On cascade steps
		// they see the refill symbols. A completed experience adds its reward to winAmount before
		// that amount is credited below.
		foreach (ISideExperience sideExp in this.sideExperiences) {
			if(firstTimeCalculating == true)
			{
				sideExp.ModifyResultSetAfterCalculation (spinResult.resultSet ,this.amountBet, false,spinResult.winAmount);
				if(sideExp.canCompleteExperience())
                {
					completeSideXperince (sideExp ,spinResult);
				}

			}
			else
			{
				sideExp.ModifyResultSetAfterCascade(spinResult.resultSet,newActualSymbols);
				if(sideExp.canCompleteExperience())
                {
					completeSideXperince (sideExp ,spinResult);
				}
			}
		}

		// Every step's win goes to the balance immediately. The final result then shows the total.
		// Example: steps winning 50, 30 and 0 credit those amounts, and the last result reports
		// 80.
		this.cascadedWinAmount += spinResult.winAmount;
		this.player.addBalance (spinResult.winAmount);
		if (!this.isLastCascadeCalculation) {
			spinResult.winAmount = (int)this.cascadedWinAmount;
			calculateWinType (bet, lines, spinResult);
			if(isLastSpinReported()){
				reportSpin();

			}
			// Score uses bet * lines rather than amountBet, so free spins also add score.
			this.player.addScore (bet * lines);
			spinResult.score = bet * lines;
            if(LevelComponent.shouldLevelUp(this.player))
            {
                spinResult.hasLevelUp = true;
                spinResult.levelUpAmount = LevelComponent.getLevelUpBonus(this.player.getLevel());
            }
            this.oddService.IncrementSpin ();
		}

		// Kept for the next collapse. Free spins from a scatter are added on any step that shows
		// one.
		this.lastlineWinsData = spinResult.lineWinsList;
		if (spinResult.hasScatter) {
			spinCounters.CurrentFreeSpins += spinResult.freeSpins;
		}
		// Winning a sack restarts the count of spins between sacks.
		if (spinResult.sackWinType != SackWinType.NONE) {
			spinCounters.NumOfSpinsBetweenFlyingSack = 0;
		}


		if (this.hasFollowUpSpin () == false){
			spinResult.isLastInSequence = true;
		}else
			spinResult.isLastInSequence = false;

		this.lastResult = spinResult.resultSet;
		return spinResult;
    }

	/// <summary>
	/// The reward is added both to winAmount and to sideExperincesWins. The experience is then
	/// reset so its next completion starts from zero.
	/// </summary>
	private void completeSideXperince(ISideExperience sideExperience ,CascadingSpinResult cascadingSpinResult){
		
		long win = sideExperience.getReward ();
		cascadingSpinResult.winAmount += win;
		cascadingSpinResult.sideExperincesWins += win;
		sideExperience.Reset ();
	}

    /// <summary>
    /// Divides the accumulated win by the total bet, using float division because sum is a float.
    /// Example: bet 10 on 20 lines is 200, and a win of 3400 gives 17, which is MEGA_WIN. Below 8
    /// the tier is left unchanged.
    /// </summary>
    private void calculateWinType(int bet, int lines, CascadingSpinResult spinResult)
    {

        float sum = bet * lines;
        float betBonus = spinResult.winAmount / sum;
        if (24 <= betBonus)
        {
            spinResult.bigWinType = BIG_WIN_TYPE.ULTRA_WIN;
        }
        else if (16 <= betBonus)
        {
            spinResult.bigWinType = BIG_WIN_TYPE.MEGA_WIN;
        }
        else if (8 <= betBonus)
        {
            spinResult.bigWinType = BIG_WIN_TYPE.BIG_WIN;
        }
    }

	#endregion

	#region Initial Side Experince Methods
	public void addInitialSideExperienceData (ResultSet results) {
		foreach (ISideExperience sideExp in this.sideExperiences) {
			sideExp.addSideExperienceInitialData (results);
		}
	}
	#endregion

	#region Reporting
	private void reportSpin(){
		AnalyticsManager.sharedManager ().reportEvent (SLPlayerStatsReportName.kJPSPlayerStatsReportNameSpin, Reporter.makeSpinReport(this.player ,this.lastResultReport ,this.lastResultReport.lines,this.lastResultReport.getReportTotalBetAmount() ,this.lastResultReport.odds_id ));
	}

	/// <summary>
	/// True when there is no previous result, or when the previous result has neither a sack nor a
	/// bonus pending. Reporting is held back until both are resolved.
	/// </summary>
	private bool isLastSpinReported() {

		if (this.lastResultReport != null) {
			bool isSackNotWon = (this.lastResultReport.sackWinType == SackWinType.NONE);
			bool isBonusNotWon = (this.lastResultReport.hasBonus == false);
			if (isSackNotWon && isBonusNotWon) {
				return true;
			}
			return false;
		}
		return true;
	}
	#endregion

	#region SpecialSymbolOdds

	/// <summary>
	/// Works on copies, so the caller's list is unchanged. For each odds set, scatter weights move
	/// to NORMAL_8, bonus weights to NORMAL_7 and jackpot weights to NORMAL_6, which keeps the
	/// total weight. Example: scatter 5, single scatter 2 and NORMAL_8 40 become 0, 0 and 47.
	/// Missing double or single variants count as 0.
	/// </summary>
	List<OddsData> FilterOddsForSpecialSymbolsNotLand(List<OddsData> odds){

		List<OddsData> newOdds = new List<OddsData> ();
		for (int i =0 ;i< odds.Count;i++){
			OddsData data = odds[i];
			OddsData newData = new OddsData(data);
			newOdds.Add(newData);
			int originalScatValue = newData.getOddForSymbol (SCATTER.kSCAT).probability;
			int originalsingleScatValue = newData.getOddForSymbol (SINGLE_SCATTER.kSSCAT)?.probability ?? 0;
			newData.setOddForSymbol (OddsData.SYMBOLS.SCATTER, 0);
			var singleScatOdd = newData.getOddForSymbol (SINGLE_SCATTER.kSSCAT);
			if (singleScatOdd != null) singleScatOdd.probability = 0;
			newData.setOddForSymbol (OddsData.SYMBOLS.NORMAL_8, (newData.getOddForSymbol (OddsData.SYMBOLS.NORMAL_8.ToString ())?.probability ?? 0) + originalScatValue + originalsingleScatValue);


			int orginalBonusValue = newData.getOddForSymbol (BONUS.kBONU).probability;
			int originalDoubleBonusValue = newData.getOddForSymbol (BONUS_2.kBON2)?.probability ?? 0;
			newData.setOddForSymbol (OddsData.SYMBOLS.BONUS, 0);
			var doubleBonusOdd = newData.getOddForSymbol (BONUS_2.kBON2);
			if (doubleBonusOdd != null) doubleBonusOdd.probability = 0;
			newData.setOddForSymbol (OddsData.SYMBOLS.NORMAL_7, (newData.getOddForSymbol (OddsData.SYMBOLS.NORMAL_7.ToString ())?.probability ?? 0) + orginalBonusValue + originalDoubleBonusValue);


			int originalJacpotValue = newData.getOddForSymbol (JACKPOT.kJACK).probability;
			int originalDoubleJacpotValue = newData.getOddForSymbol (JACKPOT_2.kJAC2)?.probability ?? 0;
			newData.setOddForSymbol (OddsData.SYMBOLS.JACKPOT, 0);
			var doubleJackpotOdd = newData.getOddForSymbol (JACKPOT_2.kJAC2);
			if (doubleJackpotOdd != null) doubleJackpotOdd.probability = 0;
			newData.setOddForSymbol (OddsData.SYMBOLS.NORMAL_6, (newData.getOddForSymbol (OddsData.SYMBOLS.NORMAL_6.ToString ())?.probability ?? 0) + originalJacpotValue + originalDoubleJacpotValue);


		}

		return newOdds;
	}


	#endregion
	#region Bonus


	/// <summary>
	/// Add the bonus win to the spin result and updates the player accordingly
	/// </summary>
	/// <returns>The updated spin result</returns>
	/// <param name="bonusScore">The current user's balance</param>
	public ISpinResult addBonusToSpinResult(int bonusScore)
	{
		// The bonus is applied only when the last result still holds one. Clearing hasBonus
		// afterwards lets isLastSpinReported pass, so the spin can be reported here.
		if (!lastResultReport.hasBonus)
		{
			LogManager.sharedManager.LogError("Trying to collect bonus when there is no bonus in the last spin");
			return lastResultReport;
		}
		lastResultReport = (CascadingSpinResult)this.spinResultsCalculator.AddBonusScoreToWinResult(bonusScore, lastResultReport);
		lastResultReport.hasBonus = false;
		this.player.addBalance (lastResultReport.bonusResult.bonusWin);
		if(isLastSpinReported()){
			reportSpin();

		}
		return lastResultReport;
	}
	#endregion

	#region FlyingSack
    /// <summary>
    /// Add the sack win to the spin result and updates the player accordingly
    /// </summary>
    /// <returns>The updated spin result</returns>
    /// <param name="didCatchSack">Boolean value indicating if user caught the sack</param>
    /// <param name="win">The current amount</param>
    public ISpinResult addFlyingSackToSpinResult(bool didCatchSack, long win)
    {
        // The win is credited only if the sack was caught. The sack is cleared either way, which
        // unblocks reporting.
        if (lastResultReport.sackWinType == SackWinType.NONE)
        {
            LogManager.sharedManager.LogError("Trying to collect flying sack when there is no sack in the last spin");
            return lastResultReport;
        }
        if (didCatchSack) {
			lastResultReport = (CascadingSpinResult)this.spinResultsCalculator.AddFlyingSackToSpinResult(win, lastResultReport);
            this.player.addBalance(win);
        }
		lastResultReport.sackWinType = SackWinType.NONE;
		if(isLastSpinReported()){
			reportSpin();

		}
		return lastResultReport;
    }
	#endregion

	#region FreeSpins


	/// <summary>
	/// Adds the free spins win to the spin result, called once the freespins win has finished
	/// </summary>
	/// <param name="freeSpins">Free spins.</param>
	public void addFreeSpinsToSpinResult(int freeSpins)
	{
		// Zero or negative amounts are ignored. Otherwise each side experience is told how many
		// free spins were added.
		if (freeSpins > 0)
		{
			spinCounters.CurrentFreeSpins += freeSpins;
			foreach (var side in sideExperiences)
			{
				side.OnAddedFreeSpins(freeSpins);
			}
		}
	}

	/// <summary>
	/// Subtracts directly from the counter. hasFollowUpSpin treats any value of zero or below as no
	/// free spins left.
	/// </summary>
	public void decreaseFreeSpinsFromSpinResult (int freeSpins){
		spinCounters.CurrentFreeSpins -= freeSpins;
	}
	#endregion

	#region MachineRulesProperties
	/// <summary>
	/// Always exposes the non-free-spin table, whatever kind of spin is currently running.
	/// </summary>
	public IPayTable getPayTable
	{
		get {return this.nonFreeSpinPayTable;}
	}
    #endregion
}
