/// <summary>
/// Static holder of the scatter name string, reached as SCATTER.kSCAT.
/// </summary>
public static class SCATTER
{
	public const string kSCAT = "SCATTER";
}
