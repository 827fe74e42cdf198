namespace MelriRia
{
	// Special items of LimitedLengthWithLevelsBonusResultsGenerator strips (BonusEntryType.EnumValue)
	public enum BonusLevelsEnum
	{
		LEVEL_UP
	}
}
