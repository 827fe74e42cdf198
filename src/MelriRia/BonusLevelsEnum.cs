/*
 * Special bonus items; level-up is the only one defined.
 */
namespace MelriRia
{
	public enum BonusLevelsEnum
	{
		LEVEL_UP
	}
}
