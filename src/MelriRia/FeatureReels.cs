using System.Collections.Generic;

namespace MelriRia 
{
	/// <summary>
	/// freeSpins is what the scatter selection screen awards for the matching option.
	/// </summary>
	[System.Serializable]
	public class FeatureReels
	{
		public int freeSpins;
		public string fetuareReelsTag;
		// item identifiers the wilds turn into while these reels are used
		public List<string> symbolsToWild = new List<string>();
	}
}
