// names of the player stats reports sent to analytics
public static class SLPlayerStatsReportName
{
	public const string kJPSPlayerStatsReportNameSpin = "Spin";
}
