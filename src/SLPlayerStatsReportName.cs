/// <summary>
/// Player stats report names; CommonText.SPEND_EVENT takes the spin report's name from here.
/// </summary>
public static class SLPlayerStatsReportName
{
	public const string kJPSPlayerStatsReportNameSpin = "Spin";
}
