// Parser of a side experience's odds, fed by the odds service with the server's entry whose experienceName matches.
namespace MelriRia
{
    public interface ISideExperienceOdds
    {
        void Parse(JSONObject jsonObject);
        /// <summary>
        /// The unique name tells this parser apart from the others the odds service holds.
        /// </summary>
        string getOddsUniqueName();
    }
}
