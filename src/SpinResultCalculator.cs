/*
 * Works out what a finished reel grid pays and fills a SpinResult with the amounts. calculate
 * first scores the special symbols by how many of each appear anywhere on the grid. It then scores
 * regular symbols in one of three modes: pay lines read left to right, runs of matching symbols
 * across rows and columns (MATCH_ANY), or ways counted column by column (WAYS). Last, it records
 * any flying-sack amount and sets the big-win tier. Bonus scores and caught sacks arrive later
 * through AddBonusScoreToWinResult and AddFlyingSackToSpinResult, which add to the same result and
 * set the tier again. The paytable can be swapped between spins, and every lookup reads whichever
 * one was set last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MelriRia;

public class SpinResultsCalcualtor
{
	IPayTable paytable;
	BonusScoreGenerator fixedBonusClassGenerator;
	FixedOptionBonusScoreGenerator fixedOptionBonusGenerator;
	LineDefinitions linesDefinition;
	/// <summary>
	/// Symbols scored by count anywhere on the grid rather than by position; line and ways scoring
	/// refuse to start a win with them or to carry a line through them.
	/// </summary>
	List<int> specialSymbols;
	MachineTableDimensions machineDimensions;
	BonusConfiguration bonusConfig;
	CalculationType calcultionType;

	public SpinResultsCalcualtor( IPayTable paytable,int lowestBonusDenomination,BonusConfiguration bonusConfig,MachineTableDimensions machineDimensions,MachineTableType machineTableType,CalculationType calculationType = CalculationType.LINES)
	{
		this.paytable = paytable;
		this.bonusConfig = bonusConfig;
		this.calcultionType = calculationType;

		linesDefinition = new LineDefinitions(machineTableType);
		specialSymbols = new List<int>();
		specialSymbols.Add((int)OddsData.SYMBOLS.MYSTERY_BOX);
		specialSymbols.Add((int)OddsData.SYMBOLS.SCATTER);
		specialSymbols.Add((int)OddsData.SYMBOLS.JACKPOT);
		specialSymbols.Add((int)OddsData.SYMBOLS.BONUS);
		
		// Rolls bonus scores between the configured minimum and maximum, stepping from the lowest
		// bonus denomination.
		fixedBonusClassGenerator = new BonusScoreGenerator(lowestBonusDenomination,bonusConfig.minBonusValue,bonusConfig.maxBonusValue);
		// Created only when fixedOptionBonus is set, and calculate reads it only under that same
		// flag.
		if(bonusConfig.fixedOptionBonus)
			fixedOptionBonusGenerator = new FixedOptionBonusScoreGenerator(bonusConfig.fixedOptionBonusType);
		
		this.machineDimensions = machineDimensions;
	}

	/// <summary>
	/// Called before each spin so that free spins and paid spins can price symbols from different
	/// tables.
	/// </summary>
	public void setPayTable(IPayTable newPayTable)
	{
		this.paytable = newPayTable;
	}
	
	public SpinResult calculate(ResultSet resultSet, int bet,int numberOfLines,IJackpot jackpot,FlyingSackGenerator.SackWin sackWin)
	{
		return calculate(resultSet,bet,numberOfLines,jackpot,sackWin,true);
	}

	/// <summary>
	/// Builds the result in a fixed order: special symbols, then regular wins in the configured
	/// mode, then the sack, thresholds and big-win tier. The tier comes last so that it sees every
	/// amount added above. Passing useSpecialWins as false skips the count-based scoring of mystery
	/// box, scatter, jackpot and bonus symbols.
	/// </summary>
	public SpinResult calculate(ResultSet resultSet, int bet,int numberOfLines,IJackpot jackpot,FlyingSackGenerator.SackWin sackWin,bool useSpecialWins)
	{
		SpinResult spinResult = new SpinResult (resultSet);

		spinResult.bet = bet;
		spinResult.lines = numberOfLines;

		//spedial evaluations
		if(useSpecialWins)
		{
			foreach (OddsData.SYMBOLS symbol in specialSymbols)
			{
				int numOfSymbol =0;
				List<Vector2> winninSymbols = new List<Vector2>();
				// Scans every column up to that column's own reel length, so columns of different
				// heights are all covered.
				for(int i=0;i<resultSet.actualSymbols.Length;i++)
				{
					for(int j=0;j<machineDimensions.reelLengths[i];j++)
					{
						if(resultSet.actualSymbols[i][j].symbolIdentifier == (int)symbol)
						{
							numOfSymbol++;
							winninSymbols.Add (new Vector2(i,j));
						}
					}
				}

				// The count is capped at the column count because the paytable row holds one value
				// per count. For example, 7 scatters on a 5-column grid score as 5, at index 4.
				if(machineDimensions.numOfColumns < numOfSymbol)
					numOfSymbol = machineDimensions.numOfColumns;

				

				if(0 < numOfSymbol)
				{
					//numOfSymbol from 1 to n, list index n -1.
					int index = numOfSymbol - 1;
					// A symbol can have several paytable entries, and each one is applied
					// separately, so one symbol may pay coins and also trigger a feature.
					foreach(PayTableValue val in paytable.tableData[symbol])
					{
						
						long winVal = val.values[index];
						if(val.type == PayTableValue.PayTableValueType.BET_MULTIPLIER)
						{
							// Bet-multiplier payouts count toward both the total and the line-win
							// total.
							spinResult.winAmount += winVal*bet;
							spinResult.lineWinAmount += winVal*bet;
						}
						else if(0 < winVal && val.type == PayTableValue.PayTableValueType.MIN_MATCH)
						{
							LineWinData lineWin = new LineWinData(0,winninSymbols,winVal,symbol);

							spinResult.addSpecialWin(lineWin);
							spinResult.hasSpecailSymbols = true;
							if (symbol == OddsData.SYMBOLS.SCATTER)
							{
								spinResult.hasScatter = true;
								// Assigned, not added; ProcessSpin is where this is added to the
								// player's free-spin counter.
								spinResult.freeSpins = (int)winVal;
							}
							else if(symbol == OddsData.SYMBOLS.BONUS)
							{
								BonusResult bonusResult = new BonusResult();
								if(!bonusConfig.fixedOptionBonus)
								{
									// Only the score and multiplier are stored here; the bonus
									// pays nothing until AddBonusScoreToWinResult is given the
									// final score.
									bonusResult.bonusScore = fixedBonusClassGenerator.GenerateBonusScore();
								}
								else
								{
									bonusResult.bonusScore = fixedOptionBonusGenerator.GenerateBonusScore();
								}
								
								bonusResult.bonusMultiplier = (int)winVal;
								
								spinResult.hasBonus = true;
								spinResult.bonusResult = bonusResult;
							}else if (symbol == OddsData.SYMBOLS.JACKPOT)
							{
								// The jackpot is looked up by the zero-based match index, not by
								// the raw count.
								long jackpotWin = jackpot.getWinAmountByNumOfMatches(index);
								if(0 < jackpotWin)
								{
									spinResult.jackpotType = jackpot.JackpotType;
									spinResult.hasJackpot = true;
									// Scales the jackpot by half the paytable value, truncated to
									// int: a jackpot of 1000 with a value of 4 gives 1000 × 2 =
									// 2000.
									int jackpotMultiplier = (int)(jackpotWin * (winVal / 2f));

									spinResult.jackpotWin = jackpotMultiplier;
									spinResult.winAmount += jackpotMultiplier;
								}
							}else if (symbol ==  OddsData.SYMBOLS.MYSTERY_BOX)
							{
								// The mystery box is sized from the total stake (bet times lines)
								// together with the paytable value.
								MysteryBoxResult mysteryBoxResult = new MysteryBoxResult(bet*numberOfLines,(int)winVal);
								spinResult.mysteryBoxWin = mysteryBoxResult.Result;
								spinResult.hasMysteryBox = true;
								spinResult.winAmount += mysteryBoxResult.Result;
							}

						}
					}
				}
			}
		}

		// Scans every row and every column for runs. Each run records its cells with an amount of
		// zero, and the loop below turns those cells into coins.
		if(calcultionType == CalculationType.MATCH_ANY)
		{
			CalculateMatchSequenceFromMid(resultSet,ref spinResult,true);
			CalculateMatchSequenceFromMid(resultSet,ref spinResult,false);


			List<Vector2> calculatedSymbols = new List<Vector2>();
			List<LineWinData> wins = spinResult.lineWinsList;
			long lineWinAmount = 0;
			// A cell that belongs to several runs, such as a row win and a column win that cross,
			// is paid once. Its pay is the symbol's first bet-multiplier value times the bet.
			foreach(LineWinData lineWin in wins)
			{
				foreach(Vector2 winningPosition in lineWin.winningSymbols)
				{
					int xIndex = (int)winningPosition.x;
					int yIndex = (int)winningPosition.y;
					if(!calculatedSymbols.Contains(winningPosition))
					{
						calculatedSymbols.Add(winningPosition);
						OddsData.SYMBOLS symbol = (OddsData.SYMBOLS)spinResult.resultSet.actualSymbols[xIndex][yIndex].symbolIdentifier;
						long betVal = paytable.getPayTableValue(symbol,PayTableValue.PayTableValueType.BET_MULTIPLIER,0);
						long winAmount = bet*betVal;
						
						lineWinAmount += winAmount; 
					}
				}
			}
			
			spinResult.lineWinAmount += lineWinAmount;
			spinResult.winAmount += lineWinAmount;

		}
		else if(calcultionType != CalculationType.WAYS)
		{
			//line calculation from left to right
			for(int i=0;i<numberOfLines;i++)
			{
				// numberOfLines must not exceed the number of lines defined for the table type,
				// because lines are taken by index from the start.
				Vector2[] positions = linesDefinition.lines[i];
				int firstSymbol = resultSet.actualSymbols[(int)positions[0].x][(int)(positions[0].y)].symbolIdentifier;
				
				//is first symbol wild
				bool isWildStartWin = firstSymbol == (int)(OddsData.SYMBOLS.WILD);
				
				// Counts matches after the first cell, so i_k is also the paytable index; 0 means
				// the line holds only its first symbol.
				int i_k=0;
				for(int k=1;k<machineDimensions.numOfColumns;k++)
				{
					int symbol = resultSet.actualSymbols[(int)positions[k].x][(int)(positions[k].y)].symbolIdentifier;
					
					bool symbolMatch = symbol == firstSymbol;
					bool isWild = symbol == (int)(OddsData.SYMBOLS.WILD);
					bool isSpecial = specialSymbols.Contains(symbol);
					
					
					// A wild that opens the line takes on the first non-wild symbol after it. For
					// example, W,7,7,A gives firstSymbol 7 and i_k 2, which pays the
					// three-of-a-kind value. A line of only wilds keeps WILD and pays the wild's
					// own value.
					if((isWild || symbolMatch || isWildStartWin) && !isSpecial)
					{
						i_k++;
						if(isWildStartWin && !isWild)
						{
							firstSymbol = symbol;
							isWildStartWin = false;
						}
					}
					else
						break;
				}
				
				// Lines that open on a special symbol pay nothing here; that symbol's count-based
				// scoring above covers it.
				if(!specialSymbols.Contains(firstSymbol))
				{
					long val = paytable.getPayTableValue((OddsData.SYMBOLS)firstSymbol,PayTableValue.PayTableValueType.BET_MULTIPLIER,i_k);
					long winAmount = val*bet;
					
					
					if(winAmount != 0)
					{
						List<Vector2> winninSymbols = new List<Vector2>();
						// The bound is inclusive because i_k counts cells after the first, so
						// i_k+1 cells are recorded.
						for(int j=0;j<=i_k;j++)
						{
							winninSymbols.Add (new Vector2(positions[j].x,positions[j].y));
						}
						
						
						LineWinData lineWin = new LineWinData(i,winninSymbols,winAmount,(OddsData.SYMBOLS)firstSymbol );
						
						spinResult.addLineWin(lineWin);
						spinResult.winAmount += winAmount;
						spinResult.lineWinAmount += winAmount;
						
						
					}
				}
			}
			}
		else
		{
			calculateWays(resultSet,spinResult,bet);
		}

		// Only the sack amount and type are stored here; nothing goes into winAmount until
		// AddFlyingSackToSpinResult is called.
		if(sackWin != null && 0 < sackWin.winAmount)
		{
			// The sack value is scaled by the total stake, lines times bet.
			spinResult.flyingSackWinAmount = sackWin.winAmount * (long)numberOfLines*bet;
			spinResult.sackWinType = sackWin.sackType;
		}
		else
		{
			spinResult.flyingSackWinAmount = 0;
			spinResult.sackWinType = SackWinType.NONE;
		}

		spinResult.lowPayoutThreshold = paytable.lowPayoutThreshold;
		spinResult.highPayoutThreshold = paytable.highPayoutThreshold;

		spinResult = (SpinResult)calculateBigWinType(bet,numberOfLines,spinResult);
		
		return spinResult;
	}
	
	/// <summary>
	/// Sorts the result into a tier by its win-to-stake ratio. For example, bet 10 × 20 lines =
	/// 200, and a win of 1600 gives 8, which is BIG_WIN. Below 8 the field is left as it was.
	/// </summary>
	private ISpinResult calculateBigWinType(int bet, int numOfLines,ISpinResult spinResult)
	{
		float totalBet = bet*numOfLines;
		float multiplier = spinResult.winAmount/totalBet;
		
		if(24f <= multiplier)
		{
			spinResult.bigWinType = BIG_WIN_TYPE.ULTRA_WIN;
		}
		else if (16f <= multiplier)
		{
			spinResult.bigWinType = BIG_WIN_TYPE.MEGA_WIN;
		}
		else if (8f <= multiplier)
		{
			spinResult.bigWinType = BIG_WIN_TYPE.BIG_WIN;
		}
		
		return spinResult;
	}
	
	/// <summary>
	/// bonusWin = score × multiplier × bet; score 5, multiplier 3 and bet 10 give 150. The result
	/// must already hold a bonusResult from calculate.
	/// </summary>
	public ISpinResult AddBonusScoreToWinResult(int bonusScore, ISpinResult spinResult)
	{
		BonusResult bonusResult = spinResult.bonusResult;
		bonusResult.bonusScore = bonusScore; 
		bonusResult.bonusWin = bonusResult.bonusScore *bonusResult.bonusMultiplier*spinResult.bet;
		
		spinResult.winAmount += bonusResult.bonusWin;
		spinResult = calculateBigWinType(spinResult.bet,spinResult.lines,spinResult);
		return spinResult;
	}

	/// <summary>
	/// Replaces the stored sack amount with the caught value, adds it to the total, and then sets
	/// the tier again.
	/// </summary>
	public ISpinResult AddFlyingSackToSpinResult(long flyingSackWin, ISpinResult spinResult)
	{
		spinResult.flyingSackWinAmount = flyingSackWin;
		spinResult.winAmount += spinResult.flyingSackWinAmount;
		spinResult = calculateBigWinType(spinResult.bet,spinResult.lines,spinResult);
		return spinResult;
	}

	/// <summary>
	/// processedSymbols covers every column, so each symbol identifier is scored once per call,
	/// starting from its first cell in column-then-row order. winAmount is added only to the total
	/// here; the helper adds to lineWinAmount itself.
	/// </summary>
	private void calculateWays(ResultSet results, SpinResult spinResult,int bet,int column = 0)
	{
		long winAmount = 0;
		List<int> processedSymbols = new List<int>();
		for(int i=column; i<machineDimensions.numOfColumns;i++)
		{
			for(int j=0; j<machineDimensions.numOfRows;j++)
			{
				List<Vector2> winninSymbols = new List<Vector2>();

				int firstSymbolIdentifier = results.actualSymbols[i][j].symbolIdentifier;
				//special symbols can't be the first symbol
				if(specialSymbols.Contains(firstSymbolIdentifier) && firstSymbolIdentifier != (int)OddsData.SYMBOLS.WILD)
				{
					continue;
				}
				else if (processedSymbols.Contains(firstSymbolIdentifier))
					continue;// already evaluated
				
				// The seed cells are all matches and wilds in the column where the symbol was
				// first seen.
				processedSymbols.Add(firstSymbolIdentifier);
				//include all the wilds in the winning symbol vector list 
				for(int k=0; k<machineDimensions.numOfRows;k++)
				{
					int symbolIdentifier = results.actualSymbols[i][k].symbolIdentifier;
					if(symbolIdentifier == firstSymbolIdentifier || symbolIdentifier == (int)OddsData.SYMBOLS.WILD)
					{
						winninSymbols.Add (new Vector2(i,k));
					}
				}
				//start calculation the payout for that symbol
				winAmount += StartCalculateWaysFromCurrentRow(firstSymbolIdentifier,i,results,spinResult,bet,winninSymbols);

			}
		}
		spinResult.winAmount += winAmount;
	}

	/// <summary>
	/// Multiplies the matches per column (the symbol or wild) to count the ways. For example, 2, 1
	/// and 3 matches in the first three columns, then none, give 6 ways, and the three-column value
	/// pays val × bet × 6. A column before the start column with no match makes the product 0, so
	/// nothing is paid.
	/// </summary>
	long StartCalculateWaysFromCurrentRow(int symbol, int currentColumn, ResultSet results, SpinResult spinResult, int bet, List<Vector2> winninSymbols)
	{
		long winAmount = 0;
		int matchingRows = 1;
		int matchCounter = 0;
		//check previous columns if symbols match
		if(currentColumn > 0)
		{
			for(int i = 0;i<currentColumn;i++)
			{
				int matchSymbolsInRow = 0; //reset every row
				//go over all rows in each column
				for(int j=0; j<machineDimensions.numOfRows;j++)
				{
					int sym = results.actualSymbols[i][j].symbolIdentifier;
					if(sym == symbol || sym == (int)OddsData.SYMBOLS.WILD)
					{
						winninSymbols.Add (new Vector2(i,j)); 
						matchSymbolsInRow++;
					}
				}
				matchCounter++;
				matchingRows *= matchSymbolsInRow; //we need to multiply that by previous symbols
			}
		}

		if(matchCounter != currentColumn)
		{
			//stop calculation
			return 0;
		}

		//check the current reel and the ones after it
		for(int i=currentColumn;i<machineDimensions.numOfColumns;i++)
		{
			// Adds the cells it finds to winninSymbols, skipping cells already seeded by
			// calculateWays.
			int ansCnt = AnalyzeColumnForWays(symbol,results,i,winninSymbols);

			if(0 < ansCnt)
			{
				matchCounter ++;
				matchingRows *= ansCnt;
				
				// If every column matches, the win is paid here. The loop then ends with no zero
				// column, so the else branch never runs for it.
				if(matchCounter == machineDimensions.numOfColumns)
				{
					if(0 < matchingRows)
					{
						// A ways win made only of wilds is priced as BLANK in the paytable.
						if(symbol == (int)OddsData.SYMBOLS.WILD)
							symbol = (int)OddsData.SYMBOLS.BLANK;
						
						long val = paytable.getPayTableValue((OddsData.SYMBOLS)symbol,PayTableValue.PayTableValueType.BET_MULTIPLIER,matchCounter-1);
						
						long thisWinAmount = val*bet*matchingRows;
						
						LineWinData lineWin = new LineWinData(0,winninSymbols,thisWinAmount,(OddsData.SYMBOLS)symbol);
						spinResult.addLineWin(lineWin);
						spinResult.lineWinAmount += thisWinAmount;
						winAmount += thisWinAmount;
						
					}
				}
			}
			else
			{
				if(0 < matchingRows)
				{
					if(symbol == (int)OddsData.SYMBOLS.WILD)
						symbol = (int)OddsData.SYMBOLS.BLANK;
					
					// The run stopped early, so it pays at the index for the columns matched so
					// far, and only if that value is positive.
					long val = paytable.getPayTableValue((OddsData.SYMBOLS)symbol,PayTableValue.PayTableValueType.BET_MULTIPLIER,matchCounter-1);
					if(val > 0)
					{
						long thisWinAmount = val*bet*matchingRows;
						
						LineWinData lineWin = new LineWinData(0,winninSymbols,thisWinAmount,(OddsData.SYMBOLS)symbol);
						spinResult.addLineWin(lineWin);
						spinResult.lineWinAmount += thisWinAmount;
						winAmount += thisWinAmount;
					}
				}
				break;
			}
		}

		return winAmount;
	}

	/// <summary>
	/// Returns how many cells in the column are the symbol or wild. The row count comes from column
	/// 0, so every column is taken to be that tall.
	/// </summary>
	int AnalyzeColumnForWays(int symbol,ResultSet results,int column,List<Vector2> winninSymbols)
	{
		int sameSymbolsInRow = 0;
		for(int i=0;i<results.actualSymbols[0].Length;i++)
		{
			int sym = results.actualSymbols[column][i].symbolIdentifier;
			if(sym == symbol || sym == (int)OddsData.SYMBOLS.WILD)
			{
				sameSymbolsInRow++;
				if(!winninSymbols.Contains(new Vector2(column,i)))
					winninSymbols.Add (new Vector2(column,i));
			}
		}
		return sameSymbolsInRow;
	}

	
	
	/// <summary>
	/// Finds runs of one regular symbol along each line, with wilds counting toward the runs on
	/// both sides of them. isRegular true walks each inner array of actualSymbols; false walks
	/// across the outer arrays at a fixed inner index. A run wins when its length reaches the
	/// symbol's MIN_MATCH value.
	/// </summary>
	private void CalculateMatchSequenceFromMid(ResultSet results,ref SpinResult result, bool isRegular)
	{

		int noSymbolIdentifier = -1;
		for(int i=0;i<(isRegular ? results.actualSymbols.Length : results.actualSymbols[0].Length);i++)
		{
			// The loop below runs to j equal to lineLength, one step past the end. That extra step
			// reads as the -1 sentinel and closes the last run.
			int lineLength = isRegular ? results.actualSymbols[i].Length : results.actualSymbols.Length;
			int symbolStartIndex = noSymbolIdentifier;
			int seriesStartIndex = -1;
			// leftWild0Index marks the earliest wild that leads into the current run;
			// middleWild0Index marks where the latest unbroken stretch of wilds began.
			int leftWild0Index = -1;
			int middleWild0Index = -1;

			for(int j=0;j<=lineLength;j++)
			{
				int currSymbol = noSymbolIdentifier;
				if(j != lineLength)
				{
					if(isRegular)
						currSymbol = results.actualSymbols[i][j].symbolIdentifier;
					else
						currSymbol = results.actualSymbols[j][i].symbolIdentifier;
				}
				
				// Only the first wild of a stretch is kept, so the run can reach back to it.
				if(currSymbol == (int)OddsData.SYMBOLS.WILD)
				{
					if(leftWild0Index ==-1)
						leftWild0Index = j;
					if(middleWild0Index ==-1)
						middleWild0Index = j;
				}

				//a new sequence starts when none is running or when the running one holds only wilds
				if(!specialSymbols.Contains(currSymbol)
				   && (seriesStartIndex == -1 || (symbolStartIndex == (int)OddsData.SYMBOLS.WILD && currSymbol != noSymbolIdentifier)))
				{
					// While only wilds have been seen, each step restarts the run; the first
					// regular symbol then takes it over. For example, W,W,A,A,A becomes an A run
					// with seriesStart 2 and leftWild0Index 0.
					symbolStartIndex = currSymbol;
					seriesStartIndex = j;
				}
				else if(symbolStartIndex != currSymbol && currSymbol != (int)OddsData.SYMBOLS.WILD)
				{
					// The run is stretched back over its leading wilds: in W,W,A,A,A,end,
					// actualStart is min(2,0) = 0, which gives 5 symbols.
					int actualStart = seriesStartIndex;
					if(leftWild0Index !=-1)
					{
						actualStart = Mathf.Min(seriesStartIndex,leftWild0Index);
					}
					
					int numOfSymbols = j - actualStart;

					if(!specialSymbols.Contains(symbolStartIndex) && symbolStartIndex != noSymbolIdentifier)
					{
						long val = paytable.getPayTableValue((OddsData.SYMBOLS)symbolStartIndex,PayTableValue.PayTableValueType.MIN_MATCH,0);
						
						// MIN_MATCH holds the shortest run that wins; a value of 0 means the
						// symbol never wins here.
						if(0 < val && val <= numOfSymbols)// we won!
						{
							
							List<Vector2> winninSymbols = new List<Vector2>();
							for(int k=0;k<numOfSymbols;k++)
							{
								int index = k + actualStart;
								if(isRegular)
								{
									winninSymbols.Add (new Vector2(i,index));
								}
								else
								{
									winninSymbols.Add (new Vector2(index,i));
								}
							}
							
							// Recorded with zero pay; calculate prices each cell later and pays
							// each cell once.
							LineWinData lineWin = new LineWinData(0,winninSymbols,0,(OddsData.SYMBOLS)symbolStartIndex);
							result.addLineWin(lineWin);
						}
					}

					//wilds right before the current symbol also belong to the next sequence
					if(middleWild0Index != -1)
						leftWild0Index = middleWild0Index;
					else
						leftWild0Index = -1;
					
					// The sentinel or a special symbol ends the line's state completely. Any other
					// symbol starts the next run at j, keeping the wilds just before it, so
					// A,A,W,B counts the W in both runs.
					if(symbolStartIndex == noSymbolIdentifier || specialSymbols.Contains(currSymbol))
					{
						leftWild0Index = -1;
						middleWild0Index = -1;
						seriesStartIndex = -1;
						symbolStartIndex = noSymbolIdentifier;
					}
					else
					{
						seriesStartIndex = j;
						symbolStartIndex = currSymbol;	
					}
				}

				// A regular symbol ends a stretch of wilds, so later wilds start a new one.
				if(currSymbol != (int)OddsData.SYMBOLS.WILD)
					middleWild0Index = -1;
			}
		}
	}
}
