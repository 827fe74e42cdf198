/*
 * An experience supplies its odds parser and takes odds data; hooks let it alter a result set
 * before and after win calculation and after a cascade, add initial data, and hear of added free
 * spins, while it reports whether it can complete and its reward.
 */
using System.Collections.Generic;

// Logic of a side experience, run by the spin services around each spin's calculation.
namespace MelriRia
{
    public interface ISideExperience
    {
        ISideExperienceOdds getSideExperinceOddsParser();
        void SetOddsData(List<OddsData> oddsData);
        bool canCompleteExperience();
        long getReward();
        void Reset();
        void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins);
        void ModifyResultSetAfterCalculation(ResultSet resultSet, long totalBet, bool stickyWilds, long winAmount);
        void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols);
        void addSideExperienceInitialData(ResultSet resultSet);
        void OnAddedFreeSpins(int freeSpins);
    }
}
