/*
 * Three selectable weapons: rock, paper and scissors.
 */
namespace MelriRia
{
	public enum WeaponTypes
	{
		ROCK,
		PAPER,
		SCISSORS
	}
}
