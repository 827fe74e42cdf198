/*
 * Provides a spin service for cascading machines whose results can be skewed from the debug menu.
 * The setters only store flags, and getResultSet reads those flags on every spin. It builds
 * per-line odds from the odd service's current odds, raises the odd of each flagged symbol and
 * adjusts the sack odds if asked. It then generates the symbol grid and the sack win into a new
 * ResultSet. A flag changed between spins takes effect on the next call.
 */
using System.Collections.Generic;
using System.Linq;

namespace MelriRia
{
	public class DebugCascadingSpinService : CascadingSpinService, IDebugSpinService
	{
		private bool isScatterDebug = false;
		private bool isBonusDebug = false;
		private bool isWildDebug = false;
		private bool isJackpotDebug = false;
		private bool isMysteryBoxDebug = false;
		private bool isSackDebug = false;
		private bool isDragonDebug = false;
		private bool isSideBarDebug = false;
		private bool isPuzzleDebug = false;
		private bool isCoinRainDebug = false;
		private bool isGenieDebug = false;
		private bool isMatchAnyGenieDebug = false;
		private bool isMatchAnyWildDebug = false;

		public DebugCascadingSpinService (MachineSettings machineSettings, MachineData machineData) : base(machineSettings, machineData)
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

		public void setMysteryBoxDebug (bool isEnabled)
		{
			isMysteryBoxDebug = isEnabled;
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

		public void setMatchAnyWildDebug (bool isEnabled)
		{
			isMatchAnyWildDebug = isEnabled;
		}

		public override ResultSet getResultSet (int columns, int rows)
		{
			// New OddsData objects are built from each entry, so the overrides below land on them
			// and not on the list that the odd service returned.
			List<OddsData> odds = oddService.getCurrentOdds (spinCounters).Odds;
			List<OddsData> oddsForCurrentWindow = odds.Select (a => new OddsData (a)).ToList ();

			FlyingSackData sackOdds = new FlyingSackData (oddService.getSackOdds ());

			// Each enabled symbol flag sets that symbol's odd to 200 on every line. Each flag
			// touches a different symbol, so the order of these blocks does not change the
			// outcome.
			if (isScatterDebug) {
				foreach (OddsData oddsPerLine in oddsForCurrentWindow) {
					oddsPerLine.setOddForSymbol (OddsData.SYMBOLS.SCATTER, 200);
				}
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
			}
			if (isJackpotDebug) {
				foreach (OddsData oddsPerLine in oddsForCurrentWindow) {
					oddsPerLine.setOddForSymbol (OddsData.SYMBOLS.JACKPOT, 200);
				}
			}
			if (isMysteryBoxDebug) {
				foreach (OddsData oddsPerLine in oddsForCurrentWindow) {
					oddsPerLine.setOddForSymbol (OddsData.SYMBOLS.MYSTERY_BOX, 200);
				}
			}
			// The sack flag sets both the probability and the minimum interval between sacks to 0
			// on the FlyingSackData built above. The non-cascading service uses 2 for the
			// probability instead.
			if (isSackDebug) {
				sackOdds.probability = 0;
				sackOdds.minIntervalBetweenSacks = 0;
			}

			string[][] actualSymbols = symbolsGenerator.generate (columns, rows, oddsForCurrentWindow);

			ResultSet resultSet = new ResultSet (machineSettings.HEIGHT_CONFIGURATION, machineSettings.GetMachineTableDimensions ());
			// The sack win is drawn from sackOdds after the flag's changes, so the override
			// reaches this result.
			resultSet.SackWin = sackGenerator.GenerateSackWin (sackOdds, 0);
			resultSet.setActualAndVisibleSymbols (actualSymbols);

			return resultSet;
		}
	}
}
