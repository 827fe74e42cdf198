namespace RENRATRO
{
	/// <summary>
	/// Analytics names shared across the game.
	/// </summary>
	public static class CommonText
	{
		// shared analytics parameter holding the id of the odds in use
		public const string ODDS_ID_KEY = "OddSet";
		// the spin report (coins spent on a spin)
		public const string SPEND_EVENT = SLPlayerStatsReportName.kJPSPlayerStatsReportNameSpin;
	}
}
