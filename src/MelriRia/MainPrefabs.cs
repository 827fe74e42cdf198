/*
 * Names of the main prefabs loaded by name, from the lobby and its shop to reel containers,
 * buttons, labels, particles and notification screens.
 */
namespace MelriRia
{
public static class MainPrefabs
{
	public const string LOBBY = "Lobby";
	public const string STAGE_UNLOCKED_NOTIFICATION = "StageUnlockedNotification";
	public const string BUTTON_COLLECT_PINIT_SEQUENCE = "ButtonCollectPinitSequence";
	public const string VERTICAL_LABEL = "VerticalLabel";
	public const string VERTICAL_LABEL_X2 = "VerticalLabelX2";
	public const string REEL_CONTAINER = "ReelContainer";
	public const string SPIN_BUTTON = "SpinButton";
	public const string BUTTON_COLLECT_LEAVE_LOBBY = "ButtonCollectLeaveLobby";
	public const string BUTTON_COLLECT_PINIT = "ButtonCollectPinit";
	public const string BUTTON_PRESS = "ButtonPress";
	public const string REEL_TURBO_PARTICLE = "ReelTurboParticle";
	public const string FREE_SPINS_BUTTON = "FreeSpinsButton";
	public const string EXPERIENCE_NOTIFICATION = "ExperienceNotification";
	public const string LOBBY_SHOP = "LobbyShop";
	public const string EXPERIENCE_BOOST_PARTICLES = "ExperienceBoostParticles";
	/// <summary>
	/// The constant's name and its value differ; the prefab is loaded under the value
	/// ClassicMachines.
	/// </summary>
	public const string MACHINE_MENU_SCREEN = "ClassicMachines";
	public const string SCATTER_RETRIGGER = "RetriggerAnimationScreen";
	/// <summary>
	/// Unlike the plain names above, this one includes a folder part.
	/// </summary>
	public const string MYSTERY_BOX_PRFAB = "MBWin/MysteryBoxScreen";
}
}
