/*
 * Builds the puzzle win for a spin by searching each result symbol for puzzle side-experience
 * data. For the first one found, it pairs that symbol's piece object, piece ID and atlas with the
 * reward from the spin's puzzle result records. The result is null when no symbol carries puzzle
 * data.
 */
using System.Collections.Generic;

namespace MelriRia {
    public class PuzzleSideExperienceDirector : ISideExperienceDirector {

        public IWin getExperienceWin(ISpinResult spinResult) {
            List<ResultSymbolData> resultData = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
            foreach (ResultSymbolData symbolData in resultData) {
                foreach (ISideExperienceSymbolData data in symbolData.sideExperiences) {
                    if (data.type == SideExperienceDataType.PUZZLE_EXPERIENCE) {
                        PuzzleSideExperienceSymbolData puzzleExperienceData = (PuzzleSideExperienceSymbolData)data;

                        UnityEngine.GameObject puzzlePiece = puzzleExperienceData.puzzlePieceObject;

                        // Stays 0 when no puzzle result record exists. With several records, the
                        // last one's reward wins, because each match overwrites the value.
                        long coinWinAmount = 0;

                        foreach (ISideExperienceResultData record in spinResult.resultSet.GetSideExperiencesResultData()) {
                            if (record.type == SideExperienceDataType.PUZZLE_EXPERIENCE) {
                                PuzzleSideExperienceResultData puzzleRecord = (PuzzleSideExperienceResultData)record;
                                coinWinAmount = puzzleRecord.reward;
                            }
                        }

                        // Returns on the first puzzle entry, so later puzzle symbols in the same
                        // spin are ignored.
                        return new PuzzleSideExperienceWin( puzzlePiece, puzzleExperienceData.puzzlePiece, puzzleExperienceData.puzzlePieceAtlas, coinWinAmount );
                    }
                }
            }

            return null;
        }
    }
}
