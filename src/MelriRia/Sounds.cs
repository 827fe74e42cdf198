/*
 * Sound names used across the lobby and machines: lobby music and start cues, button press and
 * close, collect sounds, machine unlock, free spins, and the experience bar's tick, fill and
 * boost. Several constants differ from their values; e.g. BUTTON_PRESS_CANCEL plays ButtonClose.
 */
namespace MelriRia
{
public static class Sounds
{
	public const string LOBBY = "LobbyBackground";
	public const string LOBBY_START = "LobbyStart";
	public const string LOBBY_START_BUTTON = "LobbyStartButton";
	public const string X2_COLLECTED = "X2Collected";
	public const string COLLECT_ROTATION = "CollectRotation";
	public const string BUTTON_PRESS = "ButtonPress";
	public const string BUTTON_PRESS_CANCEL = "ButtonClose";
	public const string MACHINE_UNLOCKED = "MachineUnlocked";
	public const string BUTTON_COLLECT_PINIT_UP = "ButtonCollectPinitUp";
	public const string BUTTON_COLLECT_PINIT_START = "ButtonCollectPinitStart";
	public const string FREE_SPINS = "FreespinSound";
	public const string EXPERIENCE_BAR_TICK = "ExperienceBarTick";
	public const string EXPERIENCE_BAR_FILL = "ExperienceBarFill";
	public const string EXPERIENCE_ANIM_BOOST_POINTS = "ExperienceAnimBoostPoints";
}
}
