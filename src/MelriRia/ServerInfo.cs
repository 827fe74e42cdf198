namespace MelriRia {
    /// <summary>
    /// readonly rather than const, so the value is read at run time.
    /// </summary>
    public static class ServerInfo {
        // route of the game server script that stores and restores the player's preferences
        public static readonly string PLAYER_PREFS_SYNCER_SCRIPT = "player_prefs_syncer.php";
    }
}
