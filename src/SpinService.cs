/*
 * Runs the spin cycle for one machine: taking the bet, drawing reels, scoring the result and
 * paying the player. The constructor builds the symbol generator, the regular and free-spin
 * paytables, the calculator, the sack generator and the side experiences that the settings enable.
 * spin charges the bet or uses up a free spin, draws a grid, lets side experiences change it
 * before and after scoring, and credits the win. A result with a pending bonus or sack blocks the
 * next spin until addBonusToSpinResult and addFlyingSackToSpinResult complete it, and the spin is
 * reported only then. setPlayer must be called before spinning, because every spin changes the
 * player's balance.
 */
using System.Collections.Generic;
using MelriRia;
using UnityEngine;

public class SpinService :ISpinService
{
	protected ISymbolsGenerator symbolsGenerator;
	
	protected IOddsService oddService;

	protected SpinResultsCalcualtor spinResultsCalculator;
	/// <summary>
	/// Each enabled side experience changes every result set and can add its own reward.
	/// </summary>
	public List <ISideExperience> sideExperiences = new List<ISideExperience>();
	protected FlyingSackGenerator sackGenerator;

	private IPlayer player;
	
	protected bool processingScatter;
	
	/// <summary>
	/// Set by ProcessSpin, true only during free spins; getResultSet reads it to keep wilds from
	/// the previous grid.
	/// </summary>
	public bool stickWilds = false;
	
	/// <summary>
	/// The previous generated grid, which sticky wilds are copied from.
	/// </summary>
	protected ResultSet lastResult;
	
	protected MachineSettings machineSettings;

	protected IMachineData machineData;
	
	protected SpinCounters spinCounters;
	/// <summary>
	/// Odds are polled again on every eighth spin.
	/// </summary>
	private static int ODD_POLL_RATE_IN_SPINS = 8;
	/// <summary>
	/// The latest result, which stays open until its bonus and sack are settled.
	/// </summary>
	protected SpinResult lastSpinResult;
	//The paytable that is used when the player is not in free spins.
	private PayTable originalPaytable;
	//paytable used in free spins.
	private PayTable paytableForFreeSpins;

	private int currentLineNumScoreFactor;

	
	public SpinService(MachineSettings machineSettings,IMachineData machineData)
	{
		lineNumberScoreFactor = 1;
		
		this.machineSettings = machineSettings;
		this.machineData = machineData;
		spinCounters = new SpinCounters();
		
		oddService = new OddService (machineSettings);
		// A constant-reel machine reads fixed reel strips; the other generator draws from the odds
		// passed to it.
		if(machineSettings.data.useConstantReel)
		{
			symbolsGenerator = new SymbolsGeneratorConstReel(machineSettings.MACHINE_TAG);
			
		}
		else{

			symbolsGenerator = new SymbolsGenerator(machineSettings);
		}
		
		
		// The flag passed as the second argument picks the free-spin version of the paytable;
		// ProcessSpin switches the calculator between the two.
		originalPaytable = new PayTable(machineSettings,false);
		paytableForFreeSpins = new PayTable(machineSettings,true);
		
		spinResultsCalculator = new SpinResultsCalcualtor(originalPaytable,
		 												machineSettings.LOWEST_BONUS_DENOMINATION,  
		 												machineSettings.BONUS_CONFIGURATION,machineSettings.GetMachineTableDimensions(),machineSettings.MACHINE_TABLE_TYPE,machineSettings.CALCULATION_TYPE);

		sackGenerator = new FlyingSackGenerator(machineSettings.ENABLE_FLYING_SACK,machineSettings.ENABLE_DIAMOND_SACK);
		
		// Runs last because some side experiences need the calculator and symbol generator built
		// above.
		InitSideExperiences();
	}

	public int lineNumberScoreFactor
	{
		get {return  currentLineNumScoreFactor;}
		set { currentLineNumScoreFactor = value;}
	}

	/// <summary>
	/// Side experiences that have odds parsers register them with the odds service. The
	/// expanded-wild, wild-multiplier and reel-change ones are added without one.
	/// </summary>
	private void InitSideExperiences()
	{
		if (machineSettings.data.sideExperiencesConfiguration.hasPuzzleSideExperience)
		{
			PuzzleSideExperience puzzleSE = new PuzzleSideExperience();
			sideExperiences.Add(puzzleSE);
			oddService.addSideExperienceParser(puzzleSE.getSideExperinceOddsParser());
		}
		if(machineSettings.data.sideExperiencesConfiguration.hasWildDragonSideExperience)
		{
			WildDragonSideExperience wildDragonSE = new WildDragonSideExperience();
			sideExperiences.Add(wildDragonSE);
			oddService.addSideExperienceParser(wildDragonSE.getSideExperinceOddsParser());
		}
		
		if(machineSettings.data.sideExperiencesConfiguration.hasGenieSideExperience)
		{
			GenieSideExperience genieSE = new GenieSideExperience(spinResultsCalculator, machineSettings.NUMBER_OF_LINES);
			sideExperiences.Add(genieSE);
			oddService.addSideExperienceParser(genieSE.getSideExperinceOddsParser());
		}
		if(machineSettings.data.sideExperiencesConfiguration.hasSymbolSideBarSideExperience)
		{
			SymbolSideBarSideExperience symbolBarSE = new SymbolSideBarSideExperience(machineSettings.MACHINE_TAG,machineSettings.data.sideExperiencesConfiguration.sideBarSymbolToCollect);
			sideExperiences.Add(symbolBarSE);
			oddService.addSideExperienceParser(symbolBarSE.getSideExperinceOddsParser());
		}
		if(machineSettings.data.sideExperiencesConfiguration.hasCoinRain)
		{
			CoinRainSideExperience coinRain = new CoinRainSideExperience();
			sideExperiences.Add(coinRain);
			oddService.addSideExperienceParser(coinRain.getSideExperinceOddsParser());
		}
		if(machineSettings.data.sideExperiencesConfiguration.hasExpandedWilds)
		{
			ExpandedWildSideExperience expWild = new ExpandedWildSideExperience(symbolsGenerator);
			sideExperiences.Add(expWild);
		}
		if(machineSettings.data.sideExperiencesConfiguration.hasWildMultiplierSideExperience)
		{
			WildMultiplierSideExperience wildMult = new WildMultiplierSideExperience();
			sideExperiences.Add(wildMult);
		}
		if(machineSettings.data.sideExperiencesConfiguration.hasFreeSpinsConstReelChangeSideExprerience)
		{
			ConstReelsChangedDuringFreeSpinsSideExperience reelsChange = new  ConstReelsChangedDuringFreeSpinsSideExperience(symbolsGenerator,machineSettings.data.sideExperiencesConfiguration.featureReels);
			sideExperiences.Add(reelsChange);
		}
		if(machineSettings.data.sideExperiencesConfiguration.hasMatchAnySideExperience)
		{
			MatchAnySideExperience matchAny = new MatchAnySideExperience(spinResultsCalculator,machineSettings.HEIGHT_CONFIGURATION.regularSymbols,machineSettings);
			sideExperiences.Add(matchAny);
			oddService.addSideExperienceParser(matchAny.getSideExperinceOddsParser());
		}
		if(machineSettings.data.sideExperiencesConfiguration.hasAllWaysWildSideExperience)
		{
			AllWaysWildSideExperience allWaysWild = new AllWaysWildSideExperience();	
			sideExperiences.Add(allWaysWild);	
			oddService.addSideExperienceParser(allWaysWild.getSideExperinceOddsParser());
		}
	}
	
	/// <summary>
	/// The parsers of side experiences already built are registered again on the new service,
	/// skipping any that have none.
	/// </summary>
	public void setOddsService(IOddsService oddsService)
	{
		this.oddService = oddsService;
		foreach (ISideExperience item in sideExperiences) 
		{
			if(item.getSideExperinceOddsParser() != null)
			{
				oddsService.addSideExperienceParser( item.getSideExperinceOddsParser());
			}
		}
	}
	
	/// <summary>
	/// Polls odds right away so that the first spin has odds to draw from.
	/// </summary>
	public void setPlayer(IPlayer player)
	{
		this.player = player;
		oddService.pollOdds(player, machineSettings.NUMBER_OF_LINES);
	}
	
	public ResultSet getLastResultSet()
	{
		return lastResult;
	}
	/// <summary>
	/// Draws a grid from the current odds, rolls a possible flying sack, and during free spins
	/// keeps every wild from the last grid in the same cell.
	/// </summary>
	public virtual ResultSet getResultSet(int columns, int rows)
	{
		List<OddsData> odds = oddService.getCurrentOdds(spinCounters).Odds;


		ResultSet result = new ResultSet(machineSettings.HEIGHT_CONFIGURATION, machineSettings.GetMachineTableDimensions());

		result.setActualAndVisibleSymbols(symbolsGenerator.generate(columns,rows,odds));

		result.SackWin = sackGenerator.GenerateSackWin(oddService.getSackOdds(),spinCounters.NumOfSpinsBetweenFlyingSack);

		if(machineSettings.ENABLE_STICKY_WILDS && stickWilds && lastResult != null)
		{
			for(int i=0; i<lastResult.actualSymbols.Length;i++)
			{
				for(int j=0;j<lastResult.actualSymbols[i].Length;j++)
				{
					if(lastResult.actualSymbols[i][j].symbolIdentifier == (int)OddsData.SYMBOLS.WILD)
					{
						result.actualSymbols[i][j].symbolIdentifier = (int)OddsData.SYMBOLS.WILD;
						result.actualSymbols[i][j].itemIdentifier = lastResult.actualSymbols[i][j].itemIdentifier;
					}
				}
			}
		}
		
		// Taken here, before ProcessSpin lets side experiences change the set, so the sticky wilds
		// come from the generated grid.
		lastResult = result.Clone();
		return result;
	}

	public void addInitialSideExperienceData(ResultSet result)
	{
		foreach(ISideExperience se in sideExperiences)
		{
			se.addSideExperienceInitialData(result);
		}
	}
	
	public int getCurrentFreeSpins()
	{
		return spinCounters.CurrentFreeSpins;
	}

	public ISpinResult spin(int bet,int lines)
	{
		ISpinResult result = ProcessSpin(bet,lines,true);
		
		return result;
	}

	/// <summary>
	/// Any free spins left mean the next spin is free.
	/// </summary>
	public bool hasFollowUpSpin()
	{
		return 0 < spinCounters.CurrentFreeSpins;
	}

	
	/// <summary>
	/// spinNow false skips the spin counters and the odds poll.
	/// </summary>
	private ISpinResult ProcessSpin(int bet,int lines, bool spinNow)
	{
		// Returns the old result unchanged until its bonus and sack are settled.
		if(!resultHasBeenRewarded())
		{
			LogManager.sharedManager.LogError("MachineService: You can't spin because last result was not rewarded");
			return lastSpinResult;
		}
		
		int totalBetAmount = bet*lines;
		bool isFreeSpin = false;
		if(spinNow)
		{
			spinCounters.NumOfSpins++;
			spinCounters.NumOfSpinsBetweenFlyingSack++;
			
			
			// Counts from the spin just added, so polls happen on spins 8, 16 and so on.
			if( spinCounters.NumOfSpins % ODD_POLL_RATE_IN_SPINS == 0)
			{
				oddService.pollOdds(this.player,lines);
			}
			
		}

		AnalyticsManager.sharedManager().setSharedParameter(RENRATRO.CommonText.ODDS_ID_KEY,oddService.getOddsId());
		
		// A free spin charges nothing and reports a stake of 0 to side experiences. It uses the
		// free-spin paytable, and its wilds stick into the next spin.
		if(0 < spinCounters.CurrentFreeSpins)
		{
			totalBetAmount = 0;

			spinCounters.CurrentFreeSpins--;
			isFreeSpin = true;
			//in some games the wilds kept around during the free spins
			stickWilds = true;
			spinResultsCalculator.setPayTable(paytableForFreeSpins);
		}
		else
		{
			// The full stake, bet times lines, leaves the balance before the grid is drawn.
			player.addBalance(-bet*lines);
			stickWilds = false;
			spinResultsCalculator.setPayTable(originalPaytable);
		}
		MachineTableDimensions tableDimensions = machineSettings.GetMachineTableDimensions();
		ResultSet results = getResultSet(tableDimensions.numOfColumns, tableDimensions.numOfRows);


		//side experiences reaction + modify results (free spin overlays)
		foreach (ISideExperience item in sideExperiences) 
		{

			// Side experiences get the current odds and can change the grid before it is scored.
			item.SetOddsData(oddService.getCurrentOdds(spinCounters).Odds);
			item.ModifyResultSetBeforeCalculation(results,spinCounters.NumOfSpins,stickWilds,isFreeSpin);
		}
		
		// Progressive machines build a jackpot from the shared configuration and the current bet;
		// other machines use the machine's fixed jackpot data.
		IJackpot jackpot = null;
		if(machineSettings.data.jackpotConfiguration.hasProgressiveJackpots)
		{
			jackpot = new ProgressiveJackpot(GameConfig.data.PROGRESSIVE_JACKPOT_CONFIGURATION,player,bet);
		}
		else
			jackpot = new Jackpot(machineData.Jackpot);
		
		SpinResult spinResult;
		
		spinResult = spinResultsCalculator.calculate(results,bet,lines, jackpot, results.SackWin);

		

		
		spinResult.isFreeSpin = isFreeSpin;

		spinResult.odds_id = oddService.getOddsId();
		
		// Scatter free spins are added to any that remain, not put in their place.
		if(spinResult.hasScatter)
		{
			spinCounters.CurrentFreeSpins += spinResult.freeSpins;
		}
		
		// Rolling any sack restarts the count of spins since the last sack.
		if(spinResult.sackWinType != SackWinType.NONE)
		{
			spinCounters.NumOfSpinsBetweenFlyingSack = 0;
		}

		// After scoring, each side experience sees the grid, the stake and the win; any that
		// finish add their reward to the win and are reset.
		foreach(ISideExperience sideExperience in sideExperiences)
		{
			
			sideExperience.ModifyResultSetAfterCalculation(spinResult.resultSet,totalBetAmount,stickWilds,spinResult.winAmount);
			if(sideExperience.canCompleteExperience())
			{
				long reward = sideExperience.getReward();
				spinResult.winAmount = spinResult.winAmount + reward;
				spinResult.sideExperincesWins = spinResult.sideExperincesWins + reward;
				sideExperience.Reset();
			}
		}
		
		
		// This credit covers only what calculate and the side experiences added; bonus and sack
		// wins are credited when they are settled.
		player.addBalance(spinResult.winAmount);
		// Score is the stake times lineNumberScoreFactor, and it is added on free spins as well.
		player.addScore(bet*lines*lineNumberScoreFactor);
		spinResult.score = bet*lines*lineNumberScoreFactor;

		if(LevelComponent.shouldLevelUp(player))
		{
			spinResult.hasLevelUp = true;
			
			spinResult.levelUpAmount = LevelComponent.getLevelUpBonus(player.getLevel());
		}
		
		
		lastSpinResult = spinResult;
		
		// Reported now only if nothing is pending; otherwise the call that settles the last
		// pending part reports it.
		if(resultHasBeenRewarded())
		{
			reportSpin();
		}
		
		return spinResult;
	}

	private void reportSpin()
	{
		AnalyticsManager.sharedManager().reportEvent(RENRATRO.CommonText.SPEND_EVENT,Reporter.makeSpinReport(player,lastSpinResult,lastSpinResult.lines,lastSpinResult.getReportTotalBetAmount(),lastSpinResult.odds_id));
	}
	
	
	/// <summary>
	/// A missed sack still sets the type to NONE, which settles the sack without paying anything.
	/// </summary>
	public ISpinResult addFlyingSackToSpinResult(bool didCatchSack, long win)
	{
		if( lastSpinResult.sackWinType == SackWinType.NONE)
		{
			LogManager.sharedManager.LogError("MachineService: You can't reward flying sack if you already done it");
			return lastSpinResult;
		}
		
		if(didCatchSack)
		{
			lastSpinResult = (SpinResult)spinResultsCalculator.AddFlyingSackToSpinResult(win, lastSpinResult);
			player.addBalance(win);
		}
		
		lastSpinResult.sackWinType = SackWinType.NONE;
		if(resultHasBeenRewarded())
		{
			reportSpin();
		}
		
		return lastSpinResult;
	}
	
	
	/// <summary>
	/// Pays the bonus from the score the player earned, then clears hasBonus so that the next spin
	/// is no longer blocked.
	/// </summary>
	public ISpinResult addBonusToSpinResult(int bonusScore)
	{
		if(!lastSpinResult.hasBonus)
		{
			LogManager.sharedManager.LogError("MachineService: You can't reward bonus if you already done it");
			return lastSpinResult;
		}
		lastSpinResult = (SpinResult)spinResultsCalculator.AddBonusScoreToWinResult(bonusScore,lastSpinResult);
		
		lastSpinResult.hasBonus = false;
		// Only bonusWin is credited here, because the rest of winAmount was paid when the spin was
		// processed.
		player.addBalance(lastSpinResult.bonusResult.bonusWin);
		
		if(resultHasBeenRewarded())
		{
			reportSpin();
		}
		
		return lastSpinResult;
	}
	
	/// <summary>
	/// Free spins from outside the calculator. Zero or negative counts are ignored, and side
	/// experiences are told of each grant.
	/// </summary>
	public void addFreeSpinsToSpinResult(int freeSpins)
	{
		if(0 < freeSpins)
		{
			spinCounters.CurrentFreeSpins += freeSpins;
			foreach (ISideExperience item in sideExperiences) 
			{
				item.OnAddedFreeSpins(freeSpins);
				
			}
			
			
		}
		
	}
	/// <summary>
	/// Subtracts the value as given; hasFollowUpSpin treats any count at or below zero as no free
	/// spins.
	/// </summary>
	public void decreaseFreeSpinsFromSpinResult(int freeSpins)
	{
		spinCounters.CurrentFreeSpins -= freeSpins;
	}
	
	
	
	/// <summary>
	/// True when there is no previous result, or when its sack type is NONE and it has no bonus
	/// waiting.
	/// </summary>
	private bool resultHasBeenRewarded()
	{
		if(lastSpinResult == null)
			return true;
		
		bool sackFinished = lastSpinResult.sackWinType == SackWinType.NONE;
		
		bool hasFinishedBonus = !lastSpinResult.hasBonus;
		return sackFinished  && hasFinishedBonus;
	}


	public bool isFollowUpSpinScatter ()
	{
		return true;
	}


	/// <summary>
	/// Always returns the regular paytable, even during free spins.
	/// </summary>
	public IPayTable getPayTable
	{
		get {return originalPaytable;}
	}

}
