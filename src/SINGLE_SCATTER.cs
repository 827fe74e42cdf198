/// <summary>
/// Static holder of the single scatter name, reached as SINGLE_SCATTER.kSSCAT.
/// </summary>
public static class SINGLE_SCATTER
{
	public const string kSSCAT = "SINGLE_SCATTER";
}
