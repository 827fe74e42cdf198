/*
 * Turns a BonusResultsGeneratorType value into a new instance of the matching
 * IBonusResultsGenerator. Each call builds a fresh object, so generators keep no state between
 * callers of the factory. A value with no matching case, such as an int cast outside 0 to 5,
 * yields null. Callers must therefore check the result before use.
 */
using UnityEngine;

namespace MelriRia {
	public static class BonusResultsGeneratorFactory {

		//--------------------------------------------------------------------------------------------------------------------
		public enum BonusResultsGeneratorType
		{
			/// <summary>
			/// The explicit numbers keep each name tied to the same integer, so casts from int pick
			/// the same generator even if members are reordered.
			/// </summary>
			FixedLength				    = 0,		// FixedLengthBonusResultGenerator
			LimitedLength               = 1,		// LimitedLengthBonusResultsGenerator
			LimitedLengthWithLevels     = 2,		// LimitedLengthWithLevelsBonusResultsGenerator
			LimitedLengthWithCompletionReward= 3,	// LimitedLengthBonusResultsGeneratorWithCompletionReward
			LimitedLengthWithBucketFilling	= 4,	// LimitedLengthBucketFillingBonusResultsGenerator
			UnlimitedLengthWithInventory= 5,		// UnlimitedLengthWithInventoryBonusResultsGenerator
		};

		//--------------------------------------------------------------------------------------------------------------------
		public static IBonusResultsGenerator GetResultsGenerator(BonusResultsGeneratorType generatorType)
		{
			// Stays null when no case below matches, and that null is what the caller receives.
			IBonusResultsGenerator resultsGenerator = null;

			switch (generatorType)
			{
				case BonusResultsGeneratorType.LimitedLength:
					resultsGenerator = new LimitedLengthBonusResultsGenerator();
					break;
				case BonusResultsGeneratorType.LimitedLengthWithLevels:
					resultsGenerator = new LimitedLengthWithLevelsBonusResultsGenerator();
					break;
				case BonusResultsGeneratorType.LimitedLengthWithCompletionReward:
					resultsGenerator = new LimitedLengthBonusResultsGeneratorWithCompletionReward();
					break;
				case BonusResultsGeneratorType.UnlimitedLengthWithInventory:
					resultsGenerator = new UnlimitedLengthWithInventoryBonusResultsGenerator();
				break;
				case BonusResultsGeneratorType.LimitedLengthWithBucketFilling:
					resultsGenerator = new LimitedLengthBucketFillingBonusResultsGenerator();
					break;
				// The three-argument GenerateBonusResults of this generator only logs an error and
				// returns null, so callers need one of its other overloads.
				case BonusResultsGeneratorType .FixedLength:
					resultsGenerator = new FixedLengthBonusResultGenerator();
					break;	
			}

			return resultsGenerator;
		}
	}

} // namespace MelriRia
