/*
 * Provides the standard spin service with debug overrides that follow the debug menu's toggles.
 * The setters only store flags, and getResultSet reads them on each spin. It raises per-line odds
 * for flagged symbols and loosens the sack odds. On constant-reel machines it also rewrites the
 * const-reel generator's reel weights. After generating the grid, it carries wild positions over
 * from the previous result when sticky wilds are active. It then keeps a clone of the result in
 * lastResult for the next spin to read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelriRia
{
	public class DebugSpinService : SpinService, IDebugSpinService
	{
		private bool isScatterDebug = false;
		private bool isBonusDebug = false;
		private bool isWildDebug = false;
		private bool isJackpotDebug = false;
		private bool isSackDebug = false;
		private bool isDragonDebug = false;
		private bool isSideBarDebug = false;
		private bool isPuzzleDebug = false;
		private bool isCoinRainDebug = false;
		private bool isGenieDebug = false;
		private bool isMatchAnyGenieDebug = false;
		private bool isMysteryBoxDebug = false;
		private bool isMatchAnyWildDebug = false;
		
		public DebugSpinService (MachineSettings machineSettings, MachineData machineData) : base(machineSettings, machineData)
		{
		}

		public void setScatterDebug (bool isEnabled)
		{
			isScatterDebug = isEnabled;
		}

		public void setBonusDebug (bool isEnabled)
		{
			isBonusDebug = isEnabled;
		}

		public void setWildDebug (bool isEnabled)
		{
			isWildDebug = isEnabled;
		}

		public void setJackpotDebug (bool isEnabled)
		{
			isJackpotDebug = isEnabled;
		}

		public void setSackDebug (bool isEnabled)
		{
			isSackDebug = isEnabled;
		}

		public void setDragonDebug (bool isEnabled)
		{
			isDragonDebug = isEnabled;
		}

		public void setSideBarDebug (bool isEnabled)
		{
			isSideBarDebug = isEnabled;
		}

		public void setPuzzleDebug (bool isEnabled)
		{
			isPuzzleDebug = isEnabled;
		}

		public void setCoinRainDebug (bool isEnabled)
		{
			isCoinRainDebug = isEnabled;
		}

		public void setGenieDebug (bool isEnabled)
		{
			isGenieDebug = isEnabled;
		}

		public void setMatchAnyGenieDebug (bool isEnabled)
		{
			isMatchAnyGenieDebug = isEnabled;
		}

		public void setMysteryBoxDebug (bool isEnabled)
		{
			isMysteryBoxDebug = isEnabled;
		}

		public void setMatchAnyWildDebug (bool isEnabled)
		{
			isMatchAnyWildDebug = isEnabled;
		}

		public override ResultSet getResultSet (int columns, int rows)
		{
			// Weights are reset to uniform at the start of every spin, so scatter or wild
			// weighting from an earlier spin does not stay after its toggle is turned off.
			if (machineSettings.data.useConstantReel)
				resetConstantReelWeigts ();

			List<OddsData> odds = oddService.getCurrentOdds (spinCounters).Odds;
			List<OddsData> oddsForCurrentWindow = odds.Select (a => new OddsData (a)).ToList ();
			
			FlyingSackData sackOdds = new FlyingSackData (oddService.getSackOdds ());
			
			if (isScatterDebug) {
				foreach (OddsData oddsPerLine in oddsForCurrentWindow) {
					oddsPerLine.setOddForSymbol (OddsData.SYMBOLS.SCATTER, 200);
				}
				// On constant-reel machines the reel weights are rewritten as well. If both
				// scatter and wild are on, setWILDReelWeights runs later and replaces every reel's
				// weights, so only the wild stops stay weighted.
				if (machineSettings.data.useConstantReel)
					setSCATTERReelWeights ();
			}
			if (isBonusDebug) {
				foreach (OddsData oddsPerLine in oddsForCurrentWindow) {
					oddsPerLine.setOddForSymbol (OddsData.SYMBOLS.BONUS, 200);
				}
			}
			if (isWildDebug) {
				foreach (OddsData oddsPerLine in oddsForCurrentWindow) {
					oddsPerLine.setOddForSymbol (OddsData.SYMBOLS.WILD, 200);
				}
				if (machineSettings.data.useConstantReel)
					setWILDReelWeights ();
			}
			if (isJackpotDebug) {
				foreach (OddsData oddsPerLine in oddsForCurrentWindow) {
					// The jackpot odd is set to 20000 here, not the 200 used for the other
					// symbols.
					oddsPerLine.setOddForSymbol (OddsData.SYMBOLS.JACKPOT, 20000);
				}
			}
			if (isMysteryBoxDebug) {
				foreach (OddsData oddsPerLine in oddsForCurrentWindow) {
					oddsPerLine.setOddForSymbol (OddsData.SYMBOLS.MYSTERY_BOX, 200);
				}
			}
			if (isSackDebug) {
				// Sets both the regular and the diamond sack probability to 2, and both minimum
				// intervals to 0.
				sackOdds.probability = 2;
				sackOdds.minIntervalBetweenSacks = 0;
				sackOdds.diamond_minIntervalBetweenSacks = 0;
				sackOdds.diamond_probability = 2;
			}
			
			string[][] actualSymbols = symbolsGenerator.generate (columns, rows, oddsForCurrentWindow);
			
			ResultSet resultSet = new ResultSet (machineSettings.HEIGHT_CONFIGURATION, machineSettings.GetMachineTableDimensions ());
			resultSet.SackWin = sackGenerator.GenerateSackWin (sackOdds, 0);
			resultSet.setActualAndVisibleSymbols (actualSymbols);

			if (machineSettings.ENABLE_STICKY_WILDS) {
				// Sticky wilds need the machine setting, the stickWilds flag and a previous
				// result. Every WILD cell in lastResult overwrites the same cell of the new grid
				// and keeps its item identifier. The loops walk lastResult's dimensions, so the
				// new grid must be at least that size.
				if (stickWilds && lastResult != null) {
					for (int col=0;col<lastResult.actualSymbols.Length;col++){
						for (int row=0;row<lastResult.actualSymbols[col].Length;row++){
							if (lastResult.actualSymbols[col][row].symbolIdentifier == (int)OddsData.SYMBOLS.WILD) {
								resultSet.actualSymbols[col][row].symbolIdentifier = (int)OddsData.SYMBOLS.WILD;
								resultSet.actualSymbols[col][row].itemIdentifier = lastResult.actualSymbols[col][row].itemIdentifier;
							}
						}
					}
				}
			}
			// Stored after the sticky pass, so wilds carried over on this spin are carried again
			// on the next one.
			lastResult = resultSet.Clone ();
			return resultSet;
		}

		private void setSCATTERReelWeights() {
			// Called only when useConstantReel is set. It requires symbolsGenerator to be a
			// SymbolsGeneratorConstReel with at least five reels, and only the first five reels
			// get new weights.
			SymbolsGeneratorConstReel symbolsGens = symbolsGenerator as SymbolsGeneratorConstReel;
			int[] reel1Weight = new int[symbolsGens.reelArray[0].Length];
			int[] reel2Weight = new int[symbolsGens.reelArray[1].Length];
			int[] reel3Weight = new int[symbolsGens.reelArray[2].Length];
			int[] reel4Weight = new int[symbolsGens.reelArray[3].Length];
			int[] reel5Weight = new int[symbolsGens.reelArray[4].Length];

			int[][] newConstReelWeights = {reel1Weight, reel2Weight, reel3Weight, reel4Weight, reel5Weight};
			for (int i = 0; i < 5; i++) {
				for (int j = 0; j < newConstReelWeights[i].Length; j++) {
					if (symbolsGens.reelArray [i] [j].Equals ("SCATTER")) {
						// Each SCATTER stop gets weight 32 and every other stop gets 1. For
						// example, on a 20-stop reel with two SCATTER stops, those stops hold 64
						// of the 82 weight units.
						newConstReelWeights[i][j] = 32;		//weight should 32x more than the rest for scatter to appear a lot more
					} else {
						newConstReelWeights [i] [j] = 1;
					}
				}
			}

			for (int i = 0; i < 5; i++) {
				// The new arrays replace the generator's weight arrays for reels 0 to 4 until
				// resetConstantReelWeigts runs on the next spin.
				symbolsGens.reelWeights [i] = newConstReelWeights [i];
			}
		}

		/// <summary>
		/// Works like the scatter weighting but for WILD stops, with the same five-reel
		/// requirement.
		/// </summary>
		private void setWILDReelWeights() {
			SymbolsGeneratorConstReel symbolsGens = symbolsGenerator as SymbolsGeneratorConstReel;
			int[] reel1Weight = new int[symbolsGens.reelArray[0].Length];
			int[] reel2Weight = new int[symbolsGens.reelArray[1].Length];
			int[] reel3Weight = new int[symbolsGens.reelArray[2].Length];
			int[] reel4Weight = new int[symbolsGens.reelArray[3].Length];
			int[] reel5Weight = new int[symbolsGens.reelArray[4].Length];
			
			int[][] newConstReelWeights = {reel1Weight, reel2Weight, reel3Weight, reel4Weight, reel5Weight};
			for (int i = 0; i < 5; i++) {
				for (int j = 0; j < newConstReelWeights[i].Length; j++) {
					if (symbolsGens.reelArray [i] [j].Equals ("WILD")) {
						newConstReelWeights[i][j] = 32;		//weight should 32x more than the rest for wild to appear a lot more
					} else {
						newConstReelWeights [i] [j] = 1;
					}
				}
			}
			
			for (int i = 0; i < 5; i++) {
				symbolsGens.reelWeights [i] = newConstReelWeights [i];
			}
		}

		private void resetConstantReelWeigts() {
			SymbolsGeneratorConstReel symbolsGens = symbolsGenerator as SymbolsGeneratorConstReel;
			symbolsGens.setWeightArrayUniform();
		}

	}
}
