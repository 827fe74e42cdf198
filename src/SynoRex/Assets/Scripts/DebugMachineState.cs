namespace MelriRia
{
	// The features the debug menu can force on a machine's spins
	public enum DebugMachineState
	{
		SCATTER,
		BONUS,
		WILD,
		JACKPOT,
		MYSTERY_BOX,
		SACK,
		DRAGON,
		PUZZLE,
		SIDE_BAR,
		COIN_RAIN,
		GENIE,
		MATCH_ANY_GENIE,
		MATCH_ANY_WILD
	}
}
