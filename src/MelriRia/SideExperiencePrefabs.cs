/*
 * Resource names of the side experience prefabs, one per effect, from the symbol side bar to the
 * mystery box. Some are bare prefab names and others include folders, such as Prefabs/WildExpanded
 * or MachineBundle/SideExperiences, so each is passed to the loader exactly as written.
 */
namespace MelriRia
{
public static class SideExperiencePrefabs
{
	public const string SYMBOL_SIDEBAR_SIDE_EXPERIENCE = "SymbolSideBarSideExperience";
	public const string EXPANDED_WILDS_SIDE_EXPERIENCE = "Prefabs/WildExpanded/WildExpandedAnimation";
	public const string WILD_DRAGON_SIDE_EXPERIENCE = "WildDragonAnimationController";
	public const string COIN_RAIN_SIDE_EXPERIENCE = "CoinRainScreen";
	public const string WILD_MULTIPLIER_SIDE_EXPERIENCE = "WildMultiplierAnimationController";
	public const string MATCH_ANY_SIDE_EXPERIENCE = "MachineBundle/SideExperiences/MatchAnyAnimationContainer";
	public const string FREE_SPINS_CONST_REEL_CHANGE_SIDE_EXPERIENCE = "ConstantReel/ConstantReelPrefab";
	public const string GENIE_SIDE_EXPERIENCE = "GenieGameObject";
	public const string MYSTERY_BOX_SIDE_EXPERIENCE = "MysteryBoxSideExperience";
}
}
