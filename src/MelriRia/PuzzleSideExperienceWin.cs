/*
 * Immutable result of a puzzle side experience: the piece's game object, its item id, its atlas
 * name and the win amount, all given at construction. Its win type is always SIDE_EXPERIENCE and
 * its side type is always PUZZLE_EXPERIENCE, so a displayer can pick it out by type and read the
 * piece data through the getters.
 */
using UnityEngine;

namespace MelriRia {
    public class PuzzleSideExperienceWin : ISideExperienceWin {
        private GameObject puzzlePieceObject;
        private string itemID;
        private string atlasName;
        private long winAmount;

        public PuzzleSideExperienceWin( GameObject puzzlePieceObject, string itemID, string atlasName, long winAmount ) {
            this.puzzlePieceObject = puzzlePieceObject;
            this.itemID = itemID;
            this.atlasName = atlasName;
            this.winAmount = winAmount;
        }

        public WIN_TYPE getWinType() {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }

        public SIDE_WIN_TYPE getSideWinType() {
            return SIDE_WIN_TYPE.PUZZLE_EXPERIENCE;
        }

        // the puzzle prize, when this piece completed the puzzle; otherwise 0
        public long getWinAmount() {
            return winAmount;
        }

        /// <summary>
        /// Returns the object passed in, so the caller shares that same object rather than a copy.
        /// </summary>
        public GameObject getPuzzlePieceObject() {
            return puzzlePieceObject;
        }

        public string getItemID() {
            return itemID;
        }

        public string getAtlasName() {
            return atlasName;
        }
    }
}
