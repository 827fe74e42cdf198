/*
 * Adds every bet to a pool and, after each spin is scored, may attach one of ten puzzle pieces to
 * a regular symbol. Once no pieces remain, the spin carries a result whose reward is the pool
 * times totalBetModifier. The pool, the list of remaining pieces and the selected puzzle type
 * persist across spins. They last until Reset reports completion analytics, clears the pool,
 * refills the pieces and switches to a different type. The piece chance and reward factor come
 * from PuzzleSideExperienceOdds.
 */
using System.Collections.Generic;
using UnityEngine;

// Puzzle adds one or more puzzle pieces to symbols. When all puzzle pieces are collected a bigger prize is awarded to the user.
namespace MelriRia
{
    public class PuzzleSideExperience : ISideExperience
    {
        //Current money bet by the player being accumulated for the puzzle prize
        long currentPuzzlePrize;

        private PuzzleSideExperienceOdds odds = new PuzzleSideExperienceOdds();
        private System.Collections.Generic.List<string> puzzleTypes = new List<string>() { "DIAMOND", "GEM", "GOLD" };
        private string selectedPuzzleType = string.Empty;
        private System.Collections.Generic.List<string> currentPuzzlePieces;
        /// <summary>
        /// Only symbols with one of these eight item identifiers can receive a puzzle piece.
        /// </summary>
        private System.Collections.Generic.List<string> allowedPuzzleSymbols = new List<string>()
        {
            "SYMBOL_1", "SYMBOL_2", "SYMBOL_3", "SYMBOL_4",
            "SYMBOL_5", "SYMBOL_6", "SYMBOL_7", "SYMBOL_8"
        };
        
        public PuzzleSideExperience()
        {
            // The type starts empty, so the first pick can be any of the three, and all ten pieces
            // are available.
            selectedPuzzleType = SetSpecificPuzzleType();
            SetPuzzlePieces();
        }

        public void SetOddsData(List<OddsData> oddsData)
        {
            
        }

        

        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return odds;
        }

        /// <summary>
        /// Copies the three types, removes the current one if it is present, and draws from the
        /// rest, so a new puzzle never repeats the previous type. An empty current type matches
        /// nothing and leaves all three possible.
        /// </summary>
        private string SetSpecificPuzzleType()
        {
            System.Collections.Generic.List<string> availableTypes =
                new System.Collections.Generic.List<string>(puzzleTypes);
            int index = availableTypes.IndexOf(selectedPuzzleType);
            if (index != -1)
            {
                availableTypes.RemoveAt(index);
            }
            
            int i = UnityEngine.Random.Range(0, availableTypes.Count);

            return availableTypes[i];
        }
        
        private void SetPuzzlePieces()
        {
            currentPuzzlePieces = new List<string>()
            {
                "R6C1",
                "R7C1",
                "R8C1",
                "R9C1",
                "R10C1",
                "R6C2",
                "R7C2",
                "R8C2",
                "R9C2",
                "R10C2"
            };
        }

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins)
        {
            
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long totalBet, bool stickyWilds, long winAmount)
        {
			SymbolsArray resultSymbolsArray = resultSet.actualSymbolsArray;

            // Add the spin cost  to the current puzzle prize
            currentPuzzlePrize += totalBet;

            // Add a puzzle piece if the player gets lucky
            bool getLucky = UnityEngine.Random.Range(0, odds.chanceToGetPiece) == 0;


            // Add puzzle piece to a random symbol within dimension
            if (getLucky)
            {
                System.Collections.Generic.List<ResultSymbolData> resultSymbols =
                    resultSymbolsArray.getResultSymbolsListWithinDimensions();
                // Only symbols within the reel dimensions that have an allowed identifier can
                // receive a piece. If none is showing, the lucky roll awards nothing this spin.
                List<ResultSymbolData> validSymbols =
                    resultSymbols.FindAll(symbol => allowedPuzzleSymbols.Contains(symbol.itemIdentifier));
                if (0 < validSymbols.Count)
                {
                    int random = Random.Range(0, validSymbols.Count);
                    ResultSymbolData resultSymbol = validSymbols[random];
                    int randomIndex = Random.Range(0, currentPuzzlePieces.Count);
                    string puzzlePiece = currentPuzzlePieces[randomIndex];
                    // Removing the piece from the remaining list is what advances progress. The
                    // analytics event then reports how many pieces are left.
                    currentPuzzlePieces.RemoveAt(randomIndex);
                    resultSymbol.AddSideExperienceData(new PuzzleSideExperienceSymbolData(puzzlePiece,
                        selectedPuzzleType));

                    AnalyticsManager.instance.reportEventWithStandardParameters(Constants.SIDE_EXPERIENCE_ANALYTICS, new Dictionary<string, string>
                    {
                        {Constants.SIDE_EXPERIENCE_ANALYTICS_ACTION,Constants.PIECE_ACQUIRED},
                        {Constants.PIECES_LEFT, currentPuzzlePieces.Count.ToString()},
                        { Constants.WIN , Constants.BASE_GAME }
                    });
                }

                //Enough puzzle pieces were collected. Awarding the puzzle prize
                if (canCompleteExperience())
                {
                    // Completion is checked only on lucky spins, so it is noticed on the spin that
                    // takes the last piece. The reward uses the pool as it stands, including this
                    // spin's bet.
                    resultSet.AddSideExperienceResultData(new PuzzleSideExperienceResultData(getReward()));
                }
            }
        }

        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
        {
            
        }

        /// <summary>
        /// True exactly when all ten pieces have been taken.
        /// </summary>
        public bool canCompleteExperience()
        {
            if (currentPuzzlePieces.Count == 0)
            {
                return true;
            }

            return false;
        }

        public bool canCompleteExperienceInCascade()
        {
            // Puzzle completion is never reported during cascades.
            return false;
        }

        // Just adding the widget value modifier as a bonus
        public long getReward()
        {
            // The cast to long truncates the result, so a pool of 1,255 with a modifier of 0.1
            // gives 125.
            return (long)(currentPuzzlePrize * odds.totalBetModifier);
        }

        // Resets accumulated progress
        public void Reset()
        {
            // The completion event is sent before the pool is cleared, so its win value is the
            // reward just earned.
            AnalyticsManager.instance.reportEventWithStandardParameters(Constants.SIDE_EXPERIENCE_ANALYTICS, new Dictionary<string, string>
            {
                {Constants.SIDE_EXPERIENCE_ANALYTICS_ACTION,Constants.COMPLETED},
                {Constants.PIECES_LEFT, currentPuzzlePieces.Count.ToString()},
                { Constants.WIN, getReward().ToString() }
            });
            currentPuzzlePrize = 0;
            SetPuzzlePieces();
            selectedPuzzleType = SetSpecificPuzzleType();
        }

        public void addSideExperienceInitialData(ResultSet resultSet)
        {
			
        }

        public void OnAddedFreeSpins(int freeSpins)
        {
			
        }
    }
}
