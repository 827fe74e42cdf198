// A side experience's hook on a reel: sets up result symbols as they load and hears when the reel stops.
namespace MelriRia
{
    public interface ISideExperienceOnReel
    {
        void Reset();
        /// <summary>
        /// Called for each result symbol together with its result data.
        /// </summary>
        void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData);
        void OnReelMovementStop(int reelIndex);
    }
}
