/*
 * Shows the popup for unlocking a stage and passes the stage download flow on to a lobby machine
 * button. Construct must supply the stage name, player and close callback before Start runs,
 * because Start picks the theme sprite from the stage name. Pressing play disables that button and
 * calls OnMachinePress. The download start, progress and completion callbacks are then forwarded
 * to pandaSlotsLobbyMachineButton, and Reset restores the buttons afterwards.
 */
using UnityEngine;

namespace MelriRia
{
	[RequireComponent (typeof(Screen))]
	public class PandaStageUnlockScreen : AbstarctStageUnlockScreen {
		
		public GameObject popup;
		public GameObject closeButton;
		public GameObject playNowButton;
		
		public Sprite playButtonDisabled;
		public Sprite playButtonEnabled;

		public tk2dSprite themeSprite;
		public tk2dSpriteCollectionData themeCollection;

		/// <summary>
		/// Reported through CanChangeStage; it turns false once the close button is pressed and
		/// true again in Reset.
		/// </summary>
		private bool canClose = true;
		private Player player;
		private string stageName;
		private bool isOpen;
		private GoTween flipTween;
		private tk2dUIItem close;
		private tk2dUIItem playnow;
		private SpriteRenderer closeRenderer;
		private SpriteRenderer playnowRenderer;

		public GameObject downloadFailedPopupPrefab;
		
		public PandaSlotsLobbyMachineButton pandaSlotsLobbyMachineButton;

		void Start()
		{
			close = closeButton.GetComponent<tk2dUIItem>();
			closeRenderer = closeButton.GetComponent<SpriteRenderer>();
			playnow = playNowButton.GetComponent<tk2dUIItem>();
			playnowRenderer = playNowButton.GetComponent<SpriteRenderer>();
			
			playnowRenderer.sprite = playButtonEnabled;
			playnow.OnClick += onMachinePressed;
			themeSprite.Collection = themeCollection;
			// Sprite name is the stage name followed by "Unlockpop" in themeCollection.
			int id = themeSprite.GetSpriteIdByName(this.stageName + "Unlockpop");
			themeSprite.SetSprite(id);
			
			screen = GetComponent<Screen> ();
			close.OnClick += onCloseScreenPressed;
		}

		public override bool CanChangeStage {
			get {
				return canClose;
			}
		}

		public void onCloseScreenPressed()
		{
			canClose = false;
			CloseScreen();
		}
		
		public override void CloseScreen()
		{
			// onCloseCallback runs only after the screen's close transition finishes.
			screen.Close(() => { onCloseCallback(); });
		}

		public override void Construct(string stageName, Player player, System.Action onCloseCallback)
		{
			this.pandaSlotsLobbyMachineButton.machineName = stageName;
			this.stageName = stageName;
			this.player = player;
			this.onCloseCallback = onCloseCallback;
		}
		
		
		/// <summary>
		/// Disables play and shows its disabled sprite so a second press cannot start another
		/// request before Reset.
		/// </summary>
		private void onMachinePressed()
		{
			playnow.enabled = false;
			playnowRenderer.sprite = playButtonDisabled;

			OnMachinePress(stageName, player);
		}

		/// <summary>
		/// On failure, the result reaches the lobby button only after the failure popup is closed;
		/// on success it is forwarded at once. Reset runs immediately in both cases.
		/// </summary>
		public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string downloadResultString)
		{
			if ( !downloadSucceeded) {
				
				ShowDownloadFailedPopup(() => 
				                        {
					pandaSlotsLobbyMachineButton.onStageDownloadCompleted( downloadSucceeded, downloadResultString);
				});
			}
			else {
				close.enabled = false;
				pandaSlotsLobbyMachineButton.onStageDownloadCompleted( downloadSucceeded, downloadResultString);
			}
			Reset();
		}
		
		public override void onStageDownloadStarted(string machineName)
		{
			pandaSlotsLobbyMachineButton.onStageDownloadStarted();
		}
		
		public override void setStageDownloadProgress(string stageName, float progress)
		{
			pandaSlotsLobbyMachineButton.setStageDownloadProgress(progress);
		}

		public override void Reset() {
			canClose = true;

			playnowRenderer.sprite = playButtonEnabled;
			playnow.enabled = true;
			close.enabled = true;
		}
		
		/// <summary>
		/// The popup is parented under this screen and set to a local z of -10, with the given
		/// action run when the popup closes.
		/// </summary>
		void ShowDownloadFailedPopup(System.Action onClose)
		{
			GameObject popup = Instantiate(this.downloadFailedPopupPrefab);
			popup.transform.parent = transform;
			Vector3 pos = popup.transform.localPosition;
			pos.z = -10f;
			popup.transform.localPosition = pos;
			
			IDownloadFailedPopup popupComponent = popup.GetComponent(typeof(IDownloadFailedPopup)) as IDownloadFailedPopup;
			popupComponent.Show (() => onClose());
		}
	}
}
