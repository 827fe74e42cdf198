/*
 * Gathers string keys shared across machines: a machine tag, the lobby value for a spot with no
 * machine yet, the reel stop sound blocking id, entry names read from the side experience odds
 * answer, and the names used in side experience analytics.
 */
namespace MelriRia
{
    public static class Constants
    {
        // machine tags
        public const string GHOST = "Ghost";

        // lobby machine spot without a machine yet
        public const string BLANK_SPOT_COMING_SOON = "comming";

        // sound blocking id of the reel stop sound
        public const string REELSTOP = "ReelStop";

        // side experience odds entries (odds server answer)
        public const string CHANCE_TO_GET_PIECE = "chanceToGetPiece";
        /// <summary>
        /// These values have to match the entry names in the server's odds answer; the constant
        /// names themselves can change freely.
        /// </summary>
        public const string TOTALBET_MODIFIER_ENTRY = "totalBetModifier";
        public const string GOAL = "goal";
        public const string FORCE_LOSE_ODDS_ENTRY = "forceLoseOdds";
        public const string WILD_EXPERIENCE_ODDS_ENTRY = "wildExperienceOdds";
        public const string SHOULD_WILD_EXPERIENCE_BE_ACTIVE_ENTRY = "shouldWildExperienceBeActive";
        public const string REGULAR_WILD_TRANSFORMATION_WEIGHTS_ENTRY = "regularWildTransformationWeights";
        public const string GENIE_EXPERIENCE_ODDS_ENTRY = "genieExperienceOdds";
        public const string GENIE_EXPERIENCE_SPIN_COOLDOWN_ENTRY = "genieExperienceSpinCooldown";

        // side experience analytics
        public const string SIDE_EXPERIENCE_ANALYTICS = "SideExperience";
        public const string SIDE_EXPERIENCE_ANALYTICS_ACTION = "action";
        public const string PIECE_ACQUIRED = "PieceAcquired";
        public const string COMPLETED = "Completed";
        public const string PIECES_LEFT = "piecesLeft";
        public const string WIN = "win";
        public const string BASE_GAME = "baseGame";
    }
}
