/*
 * Resource path of the wild multiplier animation prefab, and the names of the reel spin loop and
 * reel stop sounds.
 */
namespace MelriRia{
	public static class MachineResourcePathCustomizer{
		public const string WILD_MULTIPLIER_ANIMATION_PREFAB_PATH = "Prefabs/WildMultiplier/WildMultiplierAnimation";
		public const string RESOURCE_REELS_SPIN_SOUND_LOOP_NAME = "ReelsSpinLoop";
		public const string RESOURCE_REEL_END_SOUND_NAME = "ReelStop";
	}
}
