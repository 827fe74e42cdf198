/*
 * Holds a ResultSymbolData reference and a Symbol field the constructor leaves unset, as
 * side-experience symbol data typed as the scatter change reel experience.
 */
namespace MelriRia{
	public class ConstReelsChangedDuringFreeSpinsSymbolData : ISideExperienceSymbolData {
		public ResultSymbolData resultSymbolData;
		public Symbol symbol;

		public ConstReelsChangedDuringFreeSpinsSymbolData(ResultSymbolData resultSymbolData)
		{
			this.resultSymbolData = resultSymbolData;
		}

		#region ISideExperienceSymbolData implementation

		public SideExperienceDataType type {
			get {
				return MelriRia.SideExperienceDataType.SCATTER_CHANGE_REEL_EXPERIENCE;
			}
		}

		#endregion
	}
}
