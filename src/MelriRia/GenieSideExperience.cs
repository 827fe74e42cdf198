/*
 * Decides, before a spin's result is calculated, whether to turn a random handful of its visible
 * symbols into wilds, and records what each changed symbol was. ModifyResultSetBeforeCalculation
 * counts spins since the last transformation and asks shouldModifyResultSet. If that passes, it
 * attaches genie data to every symbol and rewrites the chosen ones. The odds and cooldown come
 * from a GenieSideExperienceOdds owned by this instance and exposed through
 * getSideExperinceOddsParser.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// This class represents the Genie side experience which is some random amount of symbols in the result set 
	/// to be changed into WILD.
	/// </summary>
	public class GenieSideExperience : ISideExperience
	{
		/// <summary>
		/// Owned here. SetOddsData ignores its argument, so values reach this object only through
		/// the parser returned by getSideExperinceOddsParser.
		/// </summary>
		private GenieSideExperienceOdds oddsData = new GenieSideExperienceOdds ();

		private SpinResultsCalcualtor resultCalculator;

		private List<int> prohibitedSymbols = new List<int> () { 4, 5 };

		private int mNumOfLines;

		/// <summary>
		/// Calls to ModifyResultSetBeforeCalculation since the last transformation; it starts at 0
		/// and is reset when symbols are changed.
		/// </summary>
		private int mSpinCoolDown;

		public GenieSideExperience (SpinResultsCalcualtor resultCalculator, int numOfLines)
		{
			mNumOfLines = numOfLines;
			this.resultCalculator = resultCalculator;
		}

		// ISideExperience Interface Implementation ------------------------------
		public bool canCompleteExperience ()
		{
			return true;
		}

		public bool canCompleteExperienceInCascade ()
		{
			return false;
		}

		/// <summary>
		/// Returns no reward of its own.
		/// </summary>
		public long getReward ()
		{
			return 0;
		}

		public void SetOddsData (List<OddsData> oddsData)
		{
		}

		public void Reset ()
		{
			
		}

		public void ModifyResultSetBeforeCalculation (ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins)
		{
			// Incremented before the check, so with the default cooldown of 65 the 65th call after
			// a transformation is the first that can pass.
			mSpinCoolDown++;

			if (shouldModifyResultSet (stickyWilds, resultSet)) {
				List<ResultSymbolData> symbolsList = new List<ResultSymbolData> ();
				ResultSymbolData[][] matrix = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions ();

				// Integer Random.Range excludes its maximum, so with the defaults 4 and 6 this
				// gives 4 or 5.
				int numberToAppear = UnityEngine.Random.Range (oddsData.minNumOfWildsToChange, oddsData.maxNumOfWildsToChange);
				int symbolsChosen = numberToAppear;

				foreach (ResultSymbolData[] firstMatrixCollumn in matrix) {
					foreach (ResultSymbolData matrixElement in firstMatrixCollumn) {
						symbolsList.Add (matrixElement);
						// Every visible symbol gets genie data, changed or not, so the director
						// can gather all of them for the animation.
						matrixElement.AddSideExperienceData (new GenieSideExperienceSymbolData ());
					}
				}

				while (symbolsChosen > 0 && symbolsList.Count > 0) {
					ResultSymbolData symbol = symbolsList [Random.Range (0, symbolsList.Count)];
					symbolsList.Remove (symbol);

					if (canSymbolBeModified (symbol)) {
						// The original identifiers are saved into the genie data before the
						// overwrite, so they stay available after the symbol becomes WILD.
						string originalItemIdentifierData = symbol.itemIdentifier;
						int originalSymbolIdentifierData = symbol.symbolIdentifier;

						// shouldModifyResultSet looks for this marker and refuses any set that was
						// already transformed.
						symbol.itemIdentifier = "GenieSideExperience";
						symbol.symbolIdentifier = (int)OddsData.SYMBOLS.WILD;

						GenieSideExperienceSymbolData symbolData = symbol.sideExperiences.Find (sse => sse.type == SideExperienceDataType.GENIE_SIDE_EXPERIENCE) as GenieSideExperienceSymbolData;
						symbolData.initSymbolData (originalItemIdentifierData, originalSymbolIdentifierData);

						symbolsChosen--;
					}
				}

				mSpinCoolDown = 0;
				// Reports the number requested, not the number actually changed.
				Dictionary<string, string> properties = new Dictionary<string, string> () { { "numOfSymbols", numberToAppear.ToString () } };
				AnalyticsManager.instance.reportEventWithStandardParameters ("GenieTransform", properties);
			}
		}

		public void ModifyResultSetAfterCalculation (ResultSet resultSet, long totalBet, bool stickyWilds, long winAmount)
		{
		}

		public void ModifyResultSetAfterCascade (ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
		{
		}

		public void addSideExperienceInitialData (ResultSet resultSet)
		{
		}

		public void OnAddedFreeSpins (int freeSpins)
		{
		}

		public ISideExperienceOdds getSideExperinceOddsParser ()
		{
			return oddsData;
		}

		// Helper Methods ------------------------------------
		private bool canSymbolBeModified (ResultSymbolData symbol)
		{
			return true;
		}

		private bool shouldModifyResultSet (bool stickyWilds, ResultSet resultSet)
		{
			// Float Random.Range includes both ends. With the default odds of 0.00769, about 0.77%
			// of calls pass this roll, which is made before the other checks.
			if (UnityEngine.Random.Range (0f, 1f) > oddsData.ExperienceDisplayOdds) {
				return false;
			}

			if (stickyWilds) {
				return false;
			}

			if (mSpinCoolDown < oddsData.spinsCoolDown) {
				return false;
			}

			// Runs a trial calculation on the untouched set with a bet of 1. Any bonus, jackpot,
			// scatter, line win or side-experience win rules the genie out, so it acts only on
			// spins that would otherwise pay nothing.
			SpinResult spinResult = resultCalculator.calculate (resultSet, 1, mNumOfLines, new Jackpot (1), resultSet.SackWin);
			if (spinResult.hasBonus || spinResult.hasJackpot || spinResult.hasScatter || spinResult.winAmount > 0) {
				return false;
			}

			if (spinResult.sideExperincesWins > 0) {
				return false;
			}

			ResultSymbolData[][] matrix = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions ();
			for (int currentReelIndex = 0; currentReelIndex < matrix.Length; currentReelIndex++) {
				for (int currentReelIndexVerticalSymbolIndex = 0; currentReelIndexVerticalSymbolIndex < matrix [currentReelIndex].Length; currentReelIndexVerticalSymbolIndex++) {
					if (matrix [currentReelIndex] [currentReelIndexVerticalSymbolIndex].itemIdentifier == "GenieSideExperience") {
						return false;
					}
				}
			}

			return true;
		}
	}
}
