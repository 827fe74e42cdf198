using System.Collections.Generic;

namespace MelriRia {
	//--------------------------------------------------------------------------------------------------------------------
	// Splits a bonus win into a strip of picks (see BonusResultsGeneratorFactory)
	public interface IBonusResultsGenerator {
		List<BonusResultEntry> GenerateBonusResults (int bonusWin, int maxStripLength, int lowestDenominator);
	}
}
