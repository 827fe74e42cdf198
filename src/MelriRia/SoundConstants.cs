/*
 * Name of a single sound resource.
 */
namespace MelriRia
{
	public static class SoundConstants
	{
		public const string SATIS_SOUND = "Satis";
	}
}
