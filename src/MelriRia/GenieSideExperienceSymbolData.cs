namespace MelriRia
{
	// Added by the genie to every symbol of the result; the ones it turns wild keep their original identifiers
	// so the reel shows the original symbol until the genie's animation turns it wild.
	public class GenieSideExperienceSymbolData : ISideExperienceSymbolData
	{
		public string OrigItemIdentifier { get; private set; }

		public int OrigSymbolIdentifier { get; private set; }

		/// <summary>
		/// True only after initSymbolData. Symbols that were tagged but not changed stay false,
		/// with null original identifiers.
		/// </summary>
		public bool IsNeedsToBeChanged { get; private set; }

		public Symbol Symbol { get; set; }

		public void initSymbolData (string origItemIdentifier, int origSymbolIdentifier)
		{
			OrigItemIdentifier = origItemIdentifier;
			OrigSymbolIdentifier = origSymbolIdentifier;
			IsNeedsToBeChanged = true;
		}

		public SideExperienceDataType type {
			get { return SideExperienceDataType.GENIE_SIDE_EXPERIENCE; }
		}
	}
}
