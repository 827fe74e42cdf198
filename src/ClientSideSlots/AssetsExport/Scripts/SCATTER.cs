// item identifier of the SCATTER symbol in the odds
public static class SCATTER
{
	public const string kSCAT = "SCATTER";
}
