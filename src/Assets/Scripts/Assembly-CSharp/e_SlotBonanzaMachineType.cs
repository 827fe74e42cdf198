// Machine family of a Slot Bonanza machine; names the lobby's placeholder banner ("defaultBackground1x3_" + type)
public enum e_SlotBonanzaMachineType
{
	REGULAR,
	ALWAYS_WILD,
	EXPANDING_WILD,
	COMBO,
	BURSTING,
	CASCADING,
	EXTREME_WILD,
	SUPERSONIC,
	BONUS_WILD,
	LUCKY_SHUFFLE
}
