namespace MelriRia
{
        /// <summary>
        /// Shared string identifiers used across the game.
        /// </summary>
        public static class CommonDefines
        {
                // Sound effect played when a shot coin lands on the balance
                public const string GLOBALS_AUDIO_COIN_BOUNCE = "CoinDropletLanding";
        }
}
