/*
 * Polls odds for a player and line count, feeds registered side experience parsers, counts spins,
 * and serves the current odds and the flying sack odds.
 */
namespace MelriRia
{
    public interface IOddsService
    {
        void addSideExperienceParser(ISideExperienceOdds sideExperienceOddsToAdd);

        void pollOdds(IPlayer player, int lines);

        string getOddsId();

        void IncrementSpin();

        OddsTypeData getCurrentOdds(SpinCounters spinCounters);

        FlyingSackData getSackOdds();
    }
}
