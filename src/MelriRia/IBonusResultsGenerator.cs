namespace MelriRia {
	//--------------------------------------------------------------------------------------------------------------------
	// Splits a bonus win into a strip of picks (see BonusResultsGeneratorFactory)
	public interface IBonusResultsGenerator {
	}
}
