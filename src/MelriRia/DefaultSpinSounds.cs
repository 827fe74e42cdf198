/*
 * Holds the default spin sound ids: two reel stop variants, reel start and ambience.
 */
namespace MelriRia
{
public static class DefaultSpinSounds
{
	public const string CLASSIC_REEL_STOP = "ClassicReelStop";
	public const string FIVE_REEL_STOP = "FiveReelStop";
	public const string SPIN_BIG_ROOM_AMBIENCE = "SpinBigRoomAmbience";
	public const string REEL_START = "SpinStart";
}
}
