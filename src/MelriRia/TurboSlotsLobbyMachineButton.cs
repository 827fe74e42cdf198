/*
 * One machine button in the lobby. It shows either its enabled or its disabled child object, and a
 * press either raises onMachinePress with machineName or, while locked, shows a popup with the
 * unlock text. Each button starts locked in Awake until updateLockState changes that. init must
 * run before a locked press, because the popup prefab and text come from it. Download calls
 * disable clicking while a download runs and drive the TurboSlotsLobbyStageDownloadProgress
 * component on the same GameObject.
 */
using UnityEngine;
using System;
using SmartLocalization;


namespace MelriRia{
	public class TurboSlotsLobbyMachineButton : MonoBehaviour {
		public tk2dUIItem button;

		public GameObject enabledState;
		public GameObject disabledState;
		
		public string machineName;
		
		public Action<String> onMachinePress;
		
		private TurboSlotsLobbyStageDownloadProgress _downloadProgressComponent;
		
		private bool _isStageUnlocked = false;
		
		private string _unlockRequirementString;
		private GameObject LockedPopupPrefab;
		
		private StageRequirements _storeRequirement;

		public GameObject buttonCenterPlaceholder;

		// Use this for initialization
		void Awake () {
			button.OnClick += onButtonPress;
			_isStageUnlocked = false;
			enabledState.SetActive(_isStageUnlocked);
			disabledState.SetActive(!_isStageUnlocked);
			_downloadProgressComponent = this.GetComponent<TurboSlotsLobbyStageDownloadProgress>();
			
		}
		
		private void onButtonPress()
		{
			// ShowMachineLockedPopup does not change _isStageUnlocked, so exactly one of these two
			// branches runs per press.
			if(!_isStageUnlocked)
			{
				ShowMachineLockedPopup();
			}
			
			if(_isStageUnlocked)
			{
				onMachinePress(machineName);
			}
		}
		
		// Update is called once per frame
		void Update () {
	
		}
		
		public void init(GameObject machineLockedPopupPrefab, string lockedString, StageRequirements requirements)
		{
			LockedPopupPrefab = machineLockedPopupPrefab;
			// Keeps the text before the last "(", so "Level 5 (locked)" becomes "Level 5 ".
			// Without any "(", LastIndexOf returns -1 and Substring throws
			// ArgumentOutOfRangeException.
			_unlockRequirementString = lockedString.Substring(0, lockedString.LastIndexOf("("));
			_storeRequirement = requirements;
		}
		
		public void updateLockState(bool isLocked)
		{
			_isStageUnlocked = !isLocked;
			enabledState.SetActive(_isStageUnlocked);
			disabledState.SetActive(!_isStageUnlocked);
		}

		private void ShowMachineLockedPopup()
		{
			// Clicks stay off until the popup reports closing through OnMachineLockedPopupClose,
			// so presses cannot stack popups.
			button.enabled = false;

			GameObject lockedPopup = Instantiate(LockedPopupPrefab);

			lockedPopup.transform.parent = this.transform;
			Vector3 popupPosition = buttonCenterPlaceholder.transform.position;
			// Places the popup 10 units lower on z than the button's center placeholder.
			popupPosition.z -= 10;
			lockedPopup.transform.position = popupPosition; 

			TurboSlotsLobbyMachineLockedPopup popupComponent = lockedPopup.GetComponent<TurboSlotsLobbyMachineLockedPopup>();
			popupComponent.SetText(_unlockRequirementString);
			popupComponent.OnPopupClosed += this.OnMachineLockedPopupClose;
			popupComponent.Show();
		}

		private void OnMachineLockedPopupClose()
		{
			button.enabled = true;
		}

		public void setStageDownloadProgress(float progress)
		{
			_downloadProgressComponent.SetProgress(progress);
		}

		public void onStageDownloadCompleted(bool downloadSucceeded, String resultString)
		{
			// Re-enables clicking, which onStageDownloadStarted turned off.
			button.enabled = true;
			
			_downloadProgressComponent.FinishDownloadSequence();
		}
		
		public void onStageDownloadStarted()
		{
			this.button.enabled = false;
			_downloadProgressComponent.StartDownloadSequence();
		}


		public void setStageDownloadStatus(bool isDownloading)
		{
			// A false value does nothing. Finishing a download goes only through
			// onStageDownloadCompleted.
			if(isDownloading)
			{
				this.onStageDownloadStarted();
			}
		}
	}
}
