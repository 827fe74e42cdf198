/*
 * Analytics event, key, category and label names for puzzle button presses, together with the
 * resource names of the puzzle sounds.
 */
namespace MelriRia {
    public static class PuzzleAnalytic {
        public const string BUTTON_PRESS_EVENT = "ButtonPress";
        public const string EVENT_CATEGORY_KEY = "category";
        public const string ACTION_KEY = "action";
        public const string PUZZLE_BUTTON_CATEGORY = "Puzzle";
        public const string PUZZLE_COUNT_LABEL = "PiecesLeftOnExit";

        /// <summary>
        /// These are sound paths under the Puzzle folder, not analytics values.
        /// </summary>
        public const string GLOW_TRANSFER_SOUND = "Puzzle/GlowTransfer";
        public const string FOUND_PIECE_SOUND = "Puzzle/FoundPiece";
        public const string FINAL_PIECE_FLURRY = "Puzzle/FinalPieceFlurry";
    }
}
