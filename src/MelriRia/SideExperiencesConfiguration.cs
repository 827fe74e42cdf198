/*
 * Serializable switches for the optional side experiences a machine offers, with feature reels,
 * puzzle atlases, side-bar symbols to collect and Match Any settings. Only field defaults live
 * here; the values are read elsewhere.
 */
using System.Collections.Generic;

namespace MelriRia 
{
	[System.Serializable]
	public class SideExperiencesConfiguration
	{
		public bool hasPuzzleSideExperience;
		public bool hasWildDragonSideExperience;
		public bool hasSymbolSideBarSideExperience;
		public bool hasCoinRain;
		public bool hasExpandedWilds;
		public bool hasMatchAnySideExperience;
		public bool hasWildMultiplierSideExperience;
		public bool hasGenieSideExperience;
		public bool hasFreeSpinsConstReelChangeSideExprerience;
		public bool hasAllWaysWildSideExperience;

		public FeatureReels[] featureReels;

		// atlasses to be used for the puzzle
		public List<string> puzzleAtlases = new List<string>();
		// item identifiers for collecting the symbols
		public List<string> sideBarSymbolToCollect = new List<string>();

		#region Match Any Specific Fields
		public float matchAnyLoseOdds = .29f;
		public float matchAnyWildOdds = .1f;

		public float matchAnyGenieOdds = 0.00769f;

		public int matchAnyGenieCooldown = 65;
		public bool matchAnyIsWildActive = true;

		/// <summary>
		/// Six weights that sum to 100, with the first entry the most likely.
		/// </summary>
		public int[] matchAnyWildsWeights = new int [6] {40, 25, 15, 10, 7, 3} ; // WILDS ODDS
		#endregion
	}
}
