/// <summary>
/// Size of a sack win: none, small or big, numbered 0 to 2.
/// </summary>
public enum SackWinType
{
	NONE,
	SMALL,
	BIG
}
