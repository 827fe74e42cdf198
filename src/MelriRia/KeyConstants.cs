/*
 * Holds constants of a dragon-themed match game: sound ids for item spawning and fireball firing,
 * the identifiers of six letter item symbols, and the error text for a symbol whose sprite has no
 * matching wild animation.
 */
namespace MelriRia
{
	public static class KeyConstants
	{
		public const string KEY_ITEM_ANIMATION_SPAWN_SOUND_ID = "DragonMatchItemAnimationSpawn";
		public const string KEY_ITEM_FIREBALL_FIRE_SOUND_ID = "DragonMatchFireballFire";

		public const string KEY_ITEM_LETTER_A_IDENTIFIER = "symbolA";
		public const string KEY_ITEM_LETTER_B_IDENTIFIER = "symbolB";
		public const string KEY_ITEM_LETTER_C_IDENTIFIER = "symbolC";
		public const string KEY_ITEM_LETTER_D_IDENTIFIER = "symbolD";
		public const string KEY_ITEM_LETTER_E_IDENTIFIER = "symbolE";
		public const string KEY_ITEM_LETTER_F_IDENTIFIER = "symbolF";

		public const string KEY_ERROR_WILD_SLOT_SYMBOL_MISMATCH = "DragonMatchSideExperienceAnimationRunner: no wild animation for this symbol's sprite";
	}
}
