/*
 * Rewrites a spin's symbols before payouts are calculated, turning randomly chosen cells into
 * wilds. On each spin ModifyResultSetBeforeCalculation rolls, in order, a forced-lose chance, a
 * regular-wild chance and a genie chance against the live values in MatchAnySideExperienceOdds. It
 * then passes a wild count to transformWilds, which records each replaced symbol's original
 * identity as MatchAnySideExperienceSymbolData for the director and reel classes to read back. The
 * genie cooldown is the only state carried from spin to spin. The other interface members only
 * return fixed values or the odds object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class MatchAnySideExperience : ISideExperience
    {
        /// <summary>
        /// 25 × 1 × 1 = 25 is passed as the line count when the unchanged spin is scored to see
        /// whether it would lose.
        /// </summary>
        private const int NUM_LINES = 25;
        private const int NUM_ROWS = 1;
        private const int NUM_SLOTS = 1;

        /// <summary>
        /// Counts the spins before the genie can fire again. It starts at 0 and drops on every
        /// spin, so the first spin already reads -1 and is eligible.
        /// </summary>
        private int genieCooldown;
        private ResultSymbolData[][] lastSpinResultSymbols;
        private SpinResultsCalcualtor resultCalculator;
        private MatchAnyForceLoseGenerator matchAnyForceLoseGenerator;
        private MatchAnySideExperienceOdds odds;
        private int[] possibleWildTransforms = new int[] { 1, 2, 3, 4, 5, 6 };

        /// <summary>
        /// Copies the machine's match-any configuration into the odds object's default fields,
        /// which become the live values whenever the odds fall back to defaults. It also builds the
        /// forced-lose generator from the symbol identifiers of the given dimensions, converted to
        /// strings in the same order.
        /// </summary>
        public MatchAnySideExperience(SpinResultsCalcualtor resultCalculator, SymbolDimensions[] symbolDimensions, MachineSettings machineSettings)
        {
            this.odds = new MatchAnySideExperienceOdds();
            SideExperiencesConfiguration sideExperiencesConfiguration = machineSettings.data.sideExperiencesConfiguration;

            this.odds.defaultForceLoseOdds = sideExperiencesConfiguration.matchAnyLoseOdds;
            this.odds.defaultGenieExperienceOdds = sideExperiencesConfiguration.matchAnyGenieOdds;
            this.odds.defaultGenieExperienceSpinCooldown = sideExperiencesConfiguration.matchAnyGenieCooldown;
            this.odds.defaultRegularWildTranformationWeights = sideExperiencesConfiguration.matchAnyWildsWeights;
            this.odds.defaultShouldWildExperienceBeActive = sideExperiencesConfiguration.matchAnyIsWildActive;
            this.odds.defaultWildExperienceOdds = sideExperiencesConfiguration.matchAnyWildOdds;

            this.resultCalculator = resultCalculator;

            string[] symbolViewNames = new string[symbolDimensions.Length];
            for(int i = 0; i < symbolDimensions.Length; ++i)
            {
                symbolViewNames[i] = symbolDimensions[i].symbolIdentifier.ToString();
            }

            this.matchAnyForceLoseGenerator = new MatchAnyForceLoseGenerator(symbolViewNames);
        }

        public void SetOddsData(List<OddsData> oddsData)
        {
        }

        public void  addSideExperienceInitialData(ResultSet resultSet)
        {
            return;
        }

        // SideExperience is the MatchAny experience here.
        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long totalBet, bool stickyWilds, long winAmount)
        {
            return;
        }

        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
        {
            return;
        }

        public long getReward()
        {
            return 0;
        }

        public void Reset()
        {
            return;
        }

        public bool canCompleteExperience()
        {
            return true;
        }

        public bool canCompleteExperienceInCascade()
        {
            return true;
        }

        public void OnAddedFreeSpins(int freeSpins)
        {
            return;
        }

        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return this.odds;
        }

        /// <summary>
        /// The order of the rolls matters. A forced lose replaces the whole pattern, so only the
        /// other branch scores the untouched spin (bet 1, 25 lines), and a zero win makes it a
        /// genie candidate. The regular-wild roll is skipped after a forced lose. The genie roll
        /// runs only when no regular wilds were chosen and the spin is either forced or losing, so
        /// at most one kind of wild is placed. Example: no forced lose, win 0, wild roll fails,
        /// genie roll passes with cooldown at 0 or below, so 6, 9 or 12 special wilds are placed.
        /// </summary>
        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins)
        {
            bool symbolsChanged = false;
            
            bool wildsChanged = false;

            bool doForceLose = false;
            bool doGenieExperience = false;

            // The counter drops every spin, whatever the rolls do. If the genie fires and sets a
            // cooldown of 5, the counter is back to 0 five spins later and the genie can fire
            // again.
            this.genieCooldown--;

            // Force a losing pattern
            doForceLose = this.forcedLoseOdds();
            if(doForceLose)
            {
                this.forceLose(resultSet);
            }
            else
            {
                // See if losing pattern would normally occur
                doGenieExperience = resultCalculator.calculate(resultSet, 1,
                            NUM_LINES * NUM_ROWS * NUM_SLOTS, new Jackpot(1), resultSet.SackWin).winAmount == 0;
            }

            // See if wilds should be placed
            if(!doForceLose)
            {
                wildsChanged = this.wildExperience();
            }

            if(!wildsChanged)
            {
                if(doForceLose || doGenieExperience)
                {
                    symbolsChanged = this.normalExperience();
                }
            }

            // Place wilds in the result set
            if(symbolsChanged)
            {
                this.placeSpecialWilds(resultSet);
            }
            else if (wildsChanged)
            {
                this.placeRegularWilds(resultSet);
            }

        }

        /// <summary>
        /// A uniform float below genieExperienceOdds passes the roll, but it counts only once the
        /// cooldown has run out, and then the cooldown restarts from genieExperienceSpinCooldown. A
        /// failed chance roll leaves the cooldown untouched.
        /// </summary>
        private bool normalExperience()
        {
            if(Random.Range(0.0f, 1.0f) < this.odds.genieExperienceOdds)
            {
                if(this.genieCooldown <= 0)
                {
                    this.genieCooldown = this.odds.genieExperienceSpinCooldown;
                    return true;
                }
            }            

            return false;
        }

        /// <summary>
        /// Succeeds only when the chance roll passes and shouldWildExperienceBeActive is set. With
        /// the flag off it always returns false.
        /// </summary>
        private bool wildExperience()
        {
            if(Random.Range(0.0f, 1.0f) < this.odds.wildExperienceOdds)
            {
                if(this.odds.shouldWildExperienceBeActive)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true with probability about forceLoseOdds. Values of 0 or below never force a
        /// lose, because the roll is never negative.
        /// </summary>
        private bool forcedLoseOdds()
        {
            if(Random.Range(0.0f, 1.0f) < this.odds.forceLoseOdds)
            {
                return true;
            }

            return false;
        }

        // Forces a losing pattern by passing the symbols to be use to the matchAnyForceLoseGenerator
        // matchAnyForceLoseGenerator perfomrs the generation
        private void forceLose(ResultSet resultSet)
        {
            // The generator supplies a whole symbol pattern, which replaces the result set's
            // actual symbols before anything is scored.
            resultSet.setActualSymbols(this.matchAnyForceLoseGenerator.getResultPattern());
        }

        private void placeSpecialWilds(ResultSet resultSet)
        {
            this.transformWilds(resultSet, this.getSpecialWildCount(), MatchAnySideExperienceSymbolData.matchExperienceType.SPECIAL_WILD);
        }

        private void placeRegularWilds(ResultSet resultSet)
        {
            this.transformWilds(resultSet, this.getRegularWildCount(), MatchAnySideExperienceSymbolData.matchExperienceType.REGULAR_WILD);
        }

        /// <summary>
        /// A cell qualifies only if three things hold: it carries no match-any data yet, it shows
        /// no bonus, scatter, wild or jackpot symbol, and no cell directly left, right, above or
        /// below it is marked in checkedRowColMatrix. As a result, wilds placed in one call never
        /// touch edge to edge, though they may touch diagonally.
        /// </summary>
        private bool wildCheck(ResultSet resultSet, bool[][] checkedRowColMatrix, int row, int col)
        {
            bool result = true;
            bool isPlainSymbol = true;
            bool hasNoAdjacentWild = true;

            // If there is another MatchAnySideExperience at current coord, do not place more
            foreach (ISideExperienceSymbolData sideExperienceSymbolData in lastSpinResultSymbols[row][col].sideExperiences)
            {
                if (sideExperienceSymbolData.type.Equals(SideExperienceDataType.MATCH_ANY_EXPERIENCE))
                {
                    result = false;
                    break;
                }
            }

            // Is no bonus symbol
            if (resultSet.actualSymbols[row][col].itemIdentifier.Equals(OddsData.SYMBOLS.BONUS.ToString()) ||
                resultSet.actualSymbols[row][col].itemIdentifier.Equals(OddsData.SYMBOLS.SCATTER.ToString()) ||
                resultSet.actualSymbols[row][col].itemIdentifier.Equals(OddsData.SYMBOLS.WILD.ToString()) ||
                resultSet.actualSymbols[row][col].itemIdentifier.Equals(OddsData.SYMBOLS.JACKPOT.ToString()))
            {
                isPlainSymbol = false;
            }

            // Each neighbour is read only when it exists. The right and lower neighbours are
            // skipped in the last column or row, and the left and upper ones need col or row above
            // 0.
            if (checkedRowColMatrix[row].Length != col + 1 && checkedRowColMatrix[row][col + 1])
            {
                hasNoAdjacentWild = false;
            }
            if (col > 0 && checkedRowColMatrix[row][col - 1])
            {
                hasNoAdjacentWild = false;
            }
            if (checkedRowColMatrix.Length != row + 1 && checkedRowColMatrix[row + 1][col])
            {
                hasNoAdjacentWild = false;
            }
            if (row > 0 && checkedRowColMatrix[row - 1][col])
            {
                hasNoAdjacentWild = false;
            }

            return result && isPlainSymbol && hasNoAdjacentWild;
        }

        /// <summary>
        /// Weighted pick. The weights are summed, and a number from 1 to that sum is drawn; the + 1
        /// is there because Random.Range excludes its int maximum. Weights are then subtracted
        /// until the number reaches 0 or below, and slot j yields possibleWildTransforms[j], which
        /// is j + 1 wilds. Example: weights {5, 3, 2, 0, 0, 0} sum to 10, and a draw of 7 goes to 2
        /// and then to -1, so slot 1 wins and 2 wilds are placed. If no slot brings the number to
        /// 0, 1 is returned.
        /// </summary>
        private int getRegularWildCount()
        {
            int upperBound = 0;
            for (int i = 0; i < this.odds.regularWildTransformationWeights.Length; i++)
            {
                upperBound += this.odds.regularWildTransformationWeights[i];
            }

            int num = Random.Range(1, upperBound + 1);
            for (int j = 0; j < this.odds.regularWildTransformationWeights.Length; j++)
            {
                num -= this.odds.regularWildTransformationWeights[j];
                if (num <= 0)
                {
                    return this.possibleWildTransforms[j];
                }
            }
            return 1;
        }

        /// <summary>
        /// Random.Range(0, 3) gives 0, 1 or 2 with equal chance, mapping to 6, 9 or 12 special
        /// wilds. The default case is never reached.
        /// </summary>
        private int getSpecialWildCount()
        {
            int num = Random.Range(0, 3);
            switch (num)
            {
                case 0:
                    return 6;

                case 1:
                    return 9;

                case 2:
                    return 12;

                default:
                    return 12;
            }
        }

        /// <summary>
        /// Tries to place sackSize wilds. Each placement draws random cells up to 200 times and
        /// takes the first one that wildCheck accepts. A placement that finds no cell within 200
        /// tries is dropped and the next one begins, so fewer than sackSize wilds can end up
        /// placed, but the loop always ends.
        /// </summary>
        private void transformWilds(ResultSet resultSet, int sackSize, MatchAnySideExperienceSymbolData.matchExperienceType type)
        {
            this.lastSpinResultSymbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();

            // The matrix matches the actual symbol grid. Cells marked true during placement block
            // their neighbours in wildCheck.
            bool[][] rowColChecks = new bool[resultSet.actualSymbols.Length][];
            for (int slotsRow = 0; slotsRow < resultSet.actualSymbols.Length; ++slotsRow)
            {
                rowColChecks[slotsRow] = new bool[resultSet.actualSymbols[slotsRow].Length];

                for (int slotsCol = 0; slotsCol < rowColChecks[slotsRow].Length; ++slotsCol)
                {
                    // Do not place wild on wild
                    if (resultSet.actualSymbols[slotsRow][slotsCol].itemIdentifier.Equals(OddsData.SYMBOLS.WILD.ToString()))
                    {
                        rowColChecks[slotsRow][slotsCol] = true;
                    }
                    rowColChecks[slotsRow][slotsCol] = false;
                }
            }


            int setCounter = 0;
            while (setCounter < sackSize)
            {
                bool loopStop = false;
                int _loopCounter = 200;
                while (!loopStop)
                {
                    --_loopCounter;
                    bool check = true;
                    // The row and column ranges come from the symbol data grid, but the same
                    // indexes are used on resultSet.actualSymbols and the matrix, so the grids are
                    // expected to share one shape.
                    int row = Random.Range(0, this.lastSpinResultSymbols.Length);
                    int col = Random.Range(0, this.lastSpinResultSymbols[0].Length);

                    check = this.wildCheck(resultSet, rowColChecks, row, col);


                    if (check)
                    {
                        // The original item and symbol identifiers are saved before the cell is
                        // overwritten with WILD. The reel class later reads the saved symbol
                        // identifier to redraw that symbol.
                        this.lastSpinResultSymbols[row][col].AddSideExperienceData(new MatchAnySideExperienceSymbolData(this.lastSpinResultSymbols[row][col].itemIdentifier,
                            this.lastSpinResultSymbols[row][col].symbolIdentifier, type));
                        resultSet.actualSymbols[row][col].itemIdentifier = OddsData.SYMBOLS.WILD.ToString();
                        resultSet.actualSymbols[row][col].symbolIdentifier = (int)OddsData.SYMBOLS.WILD;

                        rowColChecks[row][col] = true;
                        loopStop = true;
                    }

                    if (_loopCounter == 0)
                    {
                        break;
                    }
                }

                ++setCounter;
            }
        }
    }
}
