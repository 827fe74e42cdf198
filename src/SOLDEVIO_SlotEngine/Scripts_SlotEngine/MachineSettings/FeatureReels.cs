using System.Collections.Generic;

namespace MelriRia 
{
	// constant reels used during the free spins won with a given number of free spins
	[System.Serializable]
	public class FeatureReels
	{
		public int freeSpins;
		public string fetuareReelsTag;
		// item identifiers the wilds turn into while these reels are used
		public List<string> symbolsToWild = new List<string>();
	}
}
