// item identifier of the SINGLE_SCATTER symbol in the odds
public static class SINGLE_SCATTER
{
	public const string kSSCAT = "SINGLE_SCATTER";
}
