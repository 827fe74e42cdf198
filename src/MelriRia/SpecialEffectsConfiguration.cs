namespace MelriRia 
{
	[System.Serializable]
	public class SpecialEffectsConfiguration
	{
		// should the symbols be animated when the player wins
		public bool animateSymbolsOnWin;
		// should the symbol animation be sprite sheet based
		public bool symbolsSpriteAnimationOnWin;
		// is there an animation when the player gains experience?
		public bool hasExperienceGainAnimation;
		// should the amount of a line win be shown?
		public bool showLineWinAmount;
		// should the symbols animate prior to procesing the win lines
		public bool animateSymbolsBeforeLines;
		// should each winning line animate twice?
		public bool animateWinLinesTwice;
		// should each winning line only play for 1-2 frames telling the player that they won?
		public bool quickAutoSpinLineShow;
		/// <summary>
		/// The only flag here that defaults to true; the others start false.
		/// </summary>
		public bool scatterTorches = true;
	}
}
