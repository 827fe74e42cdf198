// Data a side experience attaches to a whole result set.
namespace MelriRia {
    public interface ISideExperienceResultData {
        /// <summary>
        /// The type lets readers tell which side experience's data this is before casting.
        /// </summary>
        SideExperienceDataType type { get; }
    }
}
