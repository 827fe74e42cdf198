/*
 * Settings panel behaviour that sits on a Screen prefab. The static factories load the prefab by
 * path under a resource tag and instantiate it. They then call Construct to store the tag, device
 * id and player, and parent the object. Start connects tk2d button clicks to handlers, skipping
 * optional buttons that are unassigned. The mute handler toggles the global setting and swaps
 * button sprites. Support and paytable load further prefabs with the stored tag and report
 * analytics events. Close closes the Screen and then invokes OnClose. Tapping the version label
 * ten times opens a build info screen.
 */
namespace MelriRia {
	using UnityEngine;
	
	[RequireComponent(typeof(Screen))]
	public class SettingsScreen: MonoBehaviour, ISettingsScreen {
		public tk2dUIItem muteButton;
		public tk2dUIItem toggleMuteButton;
		
		public tk2dUIItem paytableButton;
		public tk2dUIItem supportButton;
		public tk2dUIItem closeButton;
		public tk2dUIItem moreCoinsButton;
		public tk2dTextMesh versionLabel;
		public GameObject FBButtonObject;
		public GameObject freeCoinsPromotionScreenPrefab;
		
		/// <summary>
		/// Invoked after Screen.Close has begun; OnCloseAction writes the same field.
		/// </summary>
		public System.Action OnClose;

		private Screen _screen;

		/// <summary>
		/// Kept from Construct so prefabs loaded later share the tag used to create this panel.
		/// </summary>
		private string _resourceRequestTag;
		private string _device_id;
		private IPlayer _player;
		
		#region Constructor
		public static ISettingsScreen Create(string resourceRequestTag, string device_id, GameObject parent, IPlayer player) {
			return Create("Code/MelriRia/Screens/SettingsScreen", resourceRequestTag, device_id, parent, player);
		}
		
		/// <summary>
		/// Same setup as Create, only with the lobby variant of the prefab.
		/// </summary>
		public static ISettingsScreen CreateLobbySettings(string resourceRequestTag, string device_id, GameObject parent, IPlayer player) {
			return Create("Code/MelriRia/Screens/LobbySettingsScreen", resourceRequestTag, device_id, parent, player);
		}
		
		private static ISettingsScreen Create(string prefabName, string resourceRequestTag, string device_id, GameObject parent, IPlayer player) {
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab(prefabName, resourceRequestTag);
			
			GameObject obj = GameObject.Instantiate(prefab);
			// The component is found by interface, so whichever component on the prefab root
			// implements ISettingsScreen gets constructed.
			ISettingsScreen constructedSettingsScreen = obj.GetComponent(typeof(ISettingsScreen)) as ISettingsScreen;
			// Instantiate does not run Start, so fields set here are already in place when Start
			// runs.
			constructedSettingsScreen.Construct(resourceRequestTag, device_id, player);
			obj.transform.parent = parent.transform;
			return constructedSettingsScreen;
		}
		
		public void Construct(string resourceRequestTag, string device_id, IPlayer player) {
			_device_id = device_id;
			_resourceRequestTag = resourceRequestTag;
			_player = player;
			
		}
		#endregion
		
		#region Mono Methods
		void Start() {
			// The RequireComponent attribute guarantees this lookup finds a Screen.
			_screen = GetComponent<Screen>();
			
			if (muteButton != null) {
				muteButton.OnClick += onMute;
			}
			
			if (toggleMuteButton != null) {
				// Both mute buttons share onMute, so either one toggles the same setting.
				toggleMuteButton.OnClick += onMute;
			}
			
			if(moreCoinsButton != null){
				moreCoinsButton.OnClick += onMoreCoinsClick;
			}
			
			// Support, close and the version label are used without null checks, so the prefab has
			// to assign them.
			supportButton.OnClick += OpenSupport;
			
			if (FBButtonObject != null)
			{
				tk2dUIItem fbBtnComponent = FBButtonObject.GetComponent<tk2dUIItem>();
				fbBtnComponent.OnClick += onFBButtonPress;
			}
			
			if (paytableButton != null) {
				paytableButton.OnClick += onPaytable;
			}
			
			closeButton.OnClick += onClose;
			
			setCorrectMuteImage();

			string translatedVersion = LocalizationManager.sharedManager.GetTextValue("common_version_title");
			versionLabel.text = translatedVersion + " " + GameConfig.data.APP_VERSION;

			// The label only becomes tappable when no FPSCounter exists; Commit builds the text
			// mesh first so the BoxCollider added next sizes itself to the text.
			if (UnityEngine.Object.FindObjectOfType<FPSCounter>() == null) {
				versionLabel.Commit();
				tk2dUIItem item = versionLabel.gameObject.AddComponent<tk2dUIItem>();
				versionLabel.gameObject.AddComponent<BoxCollider>();

				item.OnClick += OnVersionLabelClicked;
			}
		}
		#endregion
		
		void onFBButtonPress()
		{
			// Facebook LOGOUT
			FacebookManager.instance.logout();
		}
		
		void onMute() {
			GameSettingsManager.sharedManager().toggleMute();

			// The click sound plays only when the toggle has just turned sound back on, using the
			// clip from the toggle button's tk2dUISoundItem.
			if (GameSettingsManager.sharedManager().getMuteSetting() == false && toggleMuteButton != null) {
				tk2dUIAudioManager.Instance.Play(toggleMuteButton.GetComponent<tk2dUISoundItem>().clickButtonSound);
			}
			setCorrectMuteImage();
		}
		
		void setCorrectMuteImage() {
			
			// Sprites are searched in child objects; an unassigned button yields null and is
			// skipped below.
			tk2dSprite muteButtonSprite = muteButton != null ? muteButton.GetComponentInChildren<tk2dSprite>() : null;
			tk2dSprite toggleMuteButtonSprite = toggleMuteButton != null ? toggleMuteButton.GetComponentInChildren<tk2dSprite>() : null;
			
			// Each button uses its own pair of sprite names for the muted and unmuted states.
			if(GameSettingsManager.sharedManager().getMuteSetting()) {
				if (muteButtonSprite != null)
				{
					muteButtonSprite.spriteId = muteButtonSprite.GetSpriteIdByName("Mute_On_Button");
				}
				if(toggleMuteButtonSprite != null)
				{
					toggleMuteButtonSprite.spriteId = toggleMuteButtonSprite.GetSpriteIdByName("MuteSoundControl On");
				}
			} else {
				if (muteButtonSprite != null)
				{
					muteButtonSprite.spriteId = muteButtonSprite.GetSpriteIdByName("Mute_Off_Button");
				}
				if(toggleMuteButtonSprite != null)
				{
					toggleMuteButtonSprite.spriteId = toggleMuteButtonSprite.GetSpriteIdByName("MuteSoundControl Off");
				}
			}
		}
		
		void OpenSupport() {
			GameObject container = ResourceManager.sharedManager.LoadPrefab("Code/MelriRia/SupportForm/support_form", _resourceRequestTag);
			GameObject supportScreenObject = GameObject.Instantiate(container);
			ContactUsScreen newContactUsScreen = supportScreenObject.GetComponent<ContactUsScreen>();
			newContactUsScreen.resourceTag = _resourceRequestTag;
			// The form receives the resource tag and the player so it can load its assets and fill
			// in player data.
			newContactUsScreen.setSupportFormData(_player);
			
			AnalyticsManager.sharedManager().reportEvent("View: Contact Us", null);
		}
		
		void onPaytable() {
			GameObject container = ResourceManager.sharedManager.LoadPrefab("Code/MelriRia/Screens/PaytableContainerScreen", _resourceRequestTag);
			GameObject.Instantiate(container);
			
			AnalyticsManager.sharedManager().reportEvent("View: Paytable", null);
		}
		
		public void onClose() {
			// The Screen closes first, so OnClose runs after isClosing is already true.
			_screen.Close();
			
			if (OnClose != null) {
				OnClose();
			}
		}

		public delegate void MoreCoinsPressed();
		public event MoreCoinsPressed onMoreCoins;

		void onMoreCoinsClick() {
			onMoreCoins();
		}

		void OnDestroy()
		{
			moreCoinsButton = null;
			muteButton = null;
			toggleMuteButton = null;
			paytableButton = null;
			supportButton = null;
			closeButton = null;
			versionLabel = null;
			FBButtonObject = null;
			OnClose = null;
			closeButton = null;
		}

		#region FIDGET_SPINNER
		/// <summary>
		/// Write-only access to OnClose for callers that hold only the interface.
		/// </summary>
		public System.Action OnCloseAction { set { OnClose = value; } }
		#endregion

		private void Update() {
		}

		private int _versionTaps;
		private void OnVersionLabelClicked() {
			_versionTaps = _versionTaps + 1;
			// Because the check is for exactly 10 and the count never resets here, build info
			// opens once per panel instance.
			if (_versionTaps == 10) {
				// Unlike the other loads, this one passes no resource tag.
				GameObject buildInfoPrefab = ResourceManager.sharedManager.LoadPrefab("Code/MelriRia/Screens/BuildInfoScreen");
				GameObject.Instantiate(buildInfoPrefab);
			}
		}
	}
}
