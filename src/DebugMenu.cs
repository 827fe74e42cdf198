/*
 * Builds an in-game debug panel from a prefab, with toggles that feed the spin service's debug
 * setters and buttons that change the player's balance, level and score. Create loads and
 * instantiates the prefab, then Construct hands over the spin service, player and bonus-skip
 * callback and hides the skip button. Unity calls Start later, and Start subscribes the handlers,
 * so the handlers run only after Construct has filled the fields they use. Each toggle handler
 * passes the button's current IsOn value straight to one setter.
 */
using System;
using UnityEngine;
using DebugState = MelriRia.DebugMachineState;
public class DebugMenu : MonoBehaviour
{
	//Spin Service Configuration
	IDebugSpinService spinService;
	MelriRia.Player player;
	/// <summary>
	/// Called after a bonus skip. It may be null, and then a skip only closes bonusScreen.
	/// </summary>
	Action OnBonusSkip;

	//General purpose
	public bool enabled = true;

	//Feature toggling
	public tk2dUIToggleButton scatterToggle;
	public tk2dUIToggleButton bonusToggle;
	public tk2dUIToggleButton wildToggle;
	public tk2dUIToggleButton mysteryBoxToggle;
	public tk2dUIToggleButton jackpotToggle;
	public tk2dUIToggleButton sackToggle;
	public tk2dUIToggleButton dragonToggle;
	public tk2dUIToggleButton puzzleToggle;
	public tk2dUIToggleButton sideBarToggle;
	public tk2dUIToggleButton coinRainToggle;
	public tk2dUIToggleButton genieToggle;
	public tk2dUIToggleButton matchAnyGenieToggle;
	public tk2dUIToggleButton matchAnyWildToggle;

	//Temporary Action keys:
	public tk2dUIItem moreCoinsBtn;
	public tk2dUIItem levelUpBtn;
	public tk2dUIItem loseCoinsBtn;
	public tk2dUIItem skipBonus;
	public tk2dUIItem maxLevelBtn;

	public MelriRia.Screen bonusScreen;
	
	GameObject debugBg;

	void Start ()
	{
		scatterToggle.OnToggle += onScatterToggle;
		bonusToggle.OnToggle += onBonusToggle;
		wildToggle.OnToggle += onWildtoggle;
		jackpotToggle.OnToggle += onJackpotToggle;
		mysteryBoxToggle.OnToggle += onMysteryBoxToggle;
		
		levelUpBtn.OnDown += onLevelUpPress;
		moreCoinsBtn.OnDown += onMoreCoinsPress;
		loseCoinsBtn.OnDown += onLoseCoinsPress;
		skipBonus.OnUp += onSkipBonusPressed;
		
		dragonToggle.OnToggle += onDragonToggle;
		puzzleToggle.OnToggle += onPuzzleToggle;
		sideBarToggle.OnToggle += onSideBarToggle;
		coinRainToggle.OnToggle += onCoinRainToggle;
		genieToggle.OnToggle += onGenieToggle;
		matchAnyGenieToggle.OnToggle += onMatchAnyGenieToggle;
		matchAnyWildToggle.OnToggle += onMatchAnyWildToggle;

		// The max level button and the sack toggle are optional and are subscribed only when they
		// are assigned.
		if (maxLevelBtn!=null)
			maxLevelBtn.OnUp += onMaxLevel;

		if (sackToggle != null)
			sackToggle.OnToggle += onSackToggle;

		debugBg = transform.Find("debugMenuBg").gameObject;
	}

	void Update ()
	{
	}

	private void onSkipBonusPressed(){
		// The reference is cleared after Close, so a second press skips the close and only runs
		// the callback.
		if (bonusScreen != null) {
			bonusScreen.Close();
			bonusScreen = null;
		}
		if (OnBonusSkip != null) {
			OnBonusSkip();
		}
	}

	public void SkipBonusButtonState(bool isActive) {
		skipBonus.gameObject.SetActive (isActive);
	}

	/// <summary>
	/// Adds ten levels on each press; it does not set a fixed maximum.
	/// </summary>
	private void onMaxLevel() {
		player.addLevel (10);
	}

	private void onMoreCoinsPress ()
	{
		// Adds a quarter of the balance plus one, so even an empty balance grows: 1000 becomes
		// 1251, and 0 becomes 1.
		player.addBalance ((long)(player.getBalance () * 0.25f) + 1); 
	}

	private void onLoseCoinsPress ()
	{
		long balance = player.getBalance ();
		// Subtracts a tenth, truncated toward zero: 1000 drops to 900, and any balance under 10
		// loses nothing.
		player.addBalance((long)(-0.1f * balance)); 
	}

	private void onLevelUpPress ()
	{
		// Adds exactly the gap between the current score and the score needed at the current
		// level. For example, needing 5000 with 3200 already scored adds 1800. A score at or past
		// the target adds zero or a negative amount.
		double needed = (MelriRia.LevelComponent.getLevelUpNeededScore (player.getLevel ()));
		long score = (int)needed - player.getScore ();
		player.addScore (score);
	}

	private void onJackpotToggle (tk2dUIToggleButton obj)
	{
		spinService.setJackpotDebug (obj.IsOn);
	}

	private void onMysteryBoxToggle (tk2dUIToggleButton obj)
	{
		spinService.setMysteryBoxDebug (obj.IsOn);
	}

	private void onWildtoggle (tk2dUIToggleButton obj)
	{
		spinService.setWildDebug (obj.IsOn);
	}

	private void onBonusToggle (tk2dUIToggleButton obj)
	{
		spinService.setBonusDebug (obj.IsOn);
	}

	private void onScatterToggle (tk2dUIToggleButton obj)
	{
		spinService.setScatterDebug (obj.IsOn);
	}

	private void onSackToggle (tk2dUIToggleButton obj)
	{
		spinService.setSackDebug (obj.IsOn);
	}

	private void onDragonToggle(tk2dUIToggleButton obj) {
		spinService.setDragonDebug (obj.IsOn);
	}

	private void onPuzzleToggle(tk2dUIToggleButton obj) {
		spinService.setPuzzleDebug (obj.IsOn);
	}

	private void onSideBarToggle(tk2dUIToggleButton obj) {
		spinService.setSideBarDebug (obj.IsOn);
	}

	private void onCoinRainToggle(tk2dUIToggleButton obj) {
		spinService.setCoinRainDebug (obj.IsOn);
	}

	private void onGenieToggle(tk2dUIToggleButton obj) {
		spinService.setGenieDebug (obj.IsOn);
	}

	private void onMatchAnyGenieToggle(tk2dUIToggleButton obj) {
		spinService.setMatchAnyGenieDebug (obj.IsOn);
	}

	private void onMatchAnyWildToggle(tk2dUIToggleButton obj) {
		spinService.setMatchAnyWildDebug (obj.IsOn);
	}

	public DebugMenu Construct (IDebugSpinService spinService, MelriRia.Player player, Action BonusSkip)
	{
		// Keeps the skip button's x and y but sets its z to the main camera's z plus the near clip
		// distance plus one. For example, a camera at -10 with a near plane of 0.3 gives -8.7.
		skipBonus.gameObject.transform.position = new Vector3 (skipBonus.gameObject.transform.position.x, skipBonus.gameObject.transform.position.y, Camera.main.transform.position.z + Camera.main.nearClipPlane + 1);
		this.spinService = spinService;
		this.player = player;
		this.OnBonusSkip = BonusSkip;
		// The skip button starts hidden; SkipBonusButtonState shows it again.
		this.SkipBonusButtonState (false);

		return this;
	}

	public static DebugMenu Create (IDebugSpinService spinService, MelriRia.Player player, Action BonusSkip, String resourceRequestTag)
	{
		// The tag is passed through to the resource manager along with the prefab path. The
		// prefab's root must carry a DebugMenu component.
		var prefab = ResourceManager.sharedManager.LoadPrefab ("Prefabs/DebugMenu", resourceRequestTag);
		var go = Instantiate (prefab);
		var debugMenu = go.GetComponent<DebugMenu> ();
		return debugMenu.Construct (spinService, player, BonusSkip);
	}
}
