// Marks side experience odds whose values can be changed from the debug tools.
namespace MelriRia
{
    /// <summary>
    /// Declares no members; implementing it is the whole marking.
    /// </summary>
    public interface ISideExperienceOddsDebug
    {
    }
}
