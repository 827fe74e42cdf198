// Data a side experience attaches to one result symbol.
namespace MelriRia {
    public interface ISideExperienceSymbolData {
        /// <summary>
        /// The type lets readers tell which side experience's data this is before casting.
        /// </summary>
        SideExperienceDataType type { get; }
    }
}
