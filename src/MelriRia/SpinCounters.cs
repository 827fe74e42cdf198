/*
 * Mutable spin tallies: total spins, spins between flying sacks and current free spins, all
 * starting at zero.
 */
namespace MelriRia
{
	public class SpinCounters
	{
		public int NumOfSpins { get; set; }

		public int NumOfSpinsBetweenFlyingSack { get; set; }

		public int CurrentFreeSpins { get; set; }

		public SpinCounters()
		{
			NumOfSpins = 0;
			NumOfSpinsBetweenFlyingSack = 0;
			CurrentFreeSpins = 0;
		}
	}
}
