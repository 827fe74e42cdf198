namespace MelriRia
{
    public static class AppConstants
    {
        /// <summary>
        /// Constant folder names; changing a value changes every lookup that uses it.
        /// </summary>
        public static class Folders
        {
            // the bursting machine's explosion prefab (preloaded with the machine stage) and its explosion sound
            public const string WildParticleFolder = "BurstParticle1";
            public const string WildSoundsFolder = "Cascade-Hit-SFX";
        }
    }
}
