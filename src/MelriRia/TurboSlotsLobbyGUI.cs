/*
 * Lobby screen that forwards button presses to the base class's handlers. It also applies the
 * state pushed in through the overridden AbstractLobbyGUI methods. Awake builds a dictionary of
 * the child machine buttons keyed by machine name, subscribes to each button's press, and restores
 * the scroll position from a TurboSlotsLobbyPersistentData object. That object is found by name or
 * created on first use. Start wires the remaining buttons and writes every scroll change back to
 * that object. Per-stage calls are routed to the matching button through the dictionary, and
 * balance and level updates go to helper components built in Awake.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MelriRia.GUI;

namespace MelriRia{
	public class TurboSlotsLobbyGUI : AbstractLobbyGUI {
		
		public tk2dUIItem openStoreButton;
		public tk2dTextMesh balanceText;
		private GUIBalanceComponent guiBalanceComponent;
		
		public tk2dTextMesh levelLabel;
		public tk2dUIProgressBar levelProgress;
		public tk2dTextMesh levelProgressLabel;
		private GUILevelComponent levelComponent;
		
		public TurboSlotsLobbyCollectButton collectButton;
		
		public tk2dUIItem settingsButton;
		
		public tk2dUIItem comingsoonButton;

		public GameObject TurboSlotsLobbyMachineButtonsHost;

		public GameObject _machineLockedPopupPrefab;

		public GameObject _downloadFailedPopupPrefab;

		private TurboSlotsLobbyPersistentData _persistentData;

		public tk2dUIScrollableArea scrollableArea;
		
		public GameObject rightArrow;
		public GameObject leftArrow;

		private TurboSlotsLobbyMachineButton[] _turboSlotsButtons;
		private Dictionary<string, TurboSlotsLobbyMachineButton> _turboMachines = new Dictionary<string, TurboSlotsLobbyMachineButton>();
		
		private void Awake() {
			guiBalanceComponent = GUIBalanceComponent.Create(balanceText, this.gameObject);
			levelComponent = new GUILevelComponent(levelProgress, levelLabel, levelProgressLabel);
			
			// Looking the holder up by name lets a later lobby instance reuse the saved scroll
			// position while that object still exists in the scene.
			GameObject host_object = GameObject.Find ("TurboSlotsLobbyPersistentData");
			if(host_object == null)
			{
				host_object = new GameObject("TurboSlotsLobbyPersistentData");
				host_object.AddComponent<TurboSlotsLobbyPersistentData>();
			}

			_persistentData = host_object.GetComponent<TurboSlotsLobbyPersistentData>();

			float scrollPosition = 0.0f;


			_turboSlotsButtons = TurboSlotsLobbyMachineButtonsHost.GetComponentsInChildren<TurboSlotsLobbyMachineButton>();
			foreach(TurboSlotsLobbyMachineButton turboSlotsButton in _turboSlotsButtons)
			{
				string key = turboSlotsButton.machineName;
				// Dictionary.Add throws ArgumentException if two child buttons share a
				// machineName.
				_turboMachines.Add(key, turboSlotsButton);
				turboSlotsButton.onMachinePress += (name) => { OnMachinePress(name); };
			}


			// On a freshly created holder, the float field is still 0, so the list starts at the
			// beginning.
			scrollPosition = _persistentData._lastScrollAreaPosition;
			scrollableArea.SetScrollPercentWithoutEvent(scrollPosition);
		}
		
		// Use this for initialization
		void Start () {

			openStoreButton.OnClick += onOpenStorePress;
			collectButton.OnCollectPress += onCollectPress;
			settingsButton.OnClick += onSettingsPress;
			comingsoonButton.OnClick += onMoreGamesPress;

			// Stores each new scroll value so it can be restored in the next Awake, then re-emits
			// the arrow hints.
			scrollableArea.OnScroll += (scroll) =>  
			{
				_persistentData._lastScrollAreaPosition = scroll.Value;

				setScrollArrows(scroll.Value);
			};

			// With 0, only the right arrow emits, because 0 is not greater than 0 but is less than
			// 1.
			setScrollArrows(0.0f);
		}

		/// <summary>
		/// Emits one particle on each side that can still scroll. At 0.5 both arrows emit, at 0
		/// only the right one, and at 1 only the left one.
		/// </summary>
		void setScrollArrows(float value)
		{
			const float noArrow=0.0f;
			const float oneArrow=1.0f;

			if (value > noArrow) 
			{
				leftArrow.GetComponent<ParticleSystem>().Emit(1);
			}

			if (value < oneArrow) 
			{
				rightArrow.GetComponent<ParticleSystem>().Emit(1);
			}
			return;
		}

		private void onCollectPress()
		{
			OnCollectPress(); 
		}
		
		private void onSettingsPress()
		{
			OnSettingsPress();
		}
		
		private void onMoreGamesPress()
		{
			OnMoreGamesPress();
		}		
		
		//XXX Called from Js
		public override void setStagesRequirements(List<StageRequirements> listOfRequirements)
		{
			foreach(TurboSlotsLobbyMachineButton button in _turboSlotsButtons)
			{
				// Find returns the first requirement whose stageName matches this button, or the
				// type's default value when none matches.
				StageRequirements stageRequirements = listOfRequirements.Find(requirements => requirements.stageName == button.machineName);
				
				string requirementsString = getLockedString(stageRequirements.requiredLevel, stageRequirements.requiredBalance);

				// The button's init keeps only the text before the last "(" in requirementsString.
				button.init(_machineLockedPopupPrefab, requirementsString, stageRequirements);
			}
		}

		//XXX Called from Js
		public override void setLevelProgress(int level, long progress)
		{
			levelComponent.setScore(progress, level);
		}
		
		//XXX Called from Js
		public override void setLevel(int level)
		{
			levelComponent.setLevel( level);
		}
		
		//XXX Called from Js
		public override void setStageLockState(string stageName, bool isLocked)
		{
			// Compares names instead of indexing the dictionary, so an unknown stageName is
			// ignored here. The indexer in setStageDownloadProgress throws KeyNotFoundException in
			// that case.
			foreach(TurboSlotsLobbyMachineButton button in _turboMachines.Values)
			{
				if(button.machineName.Equals(stageName))
				{
					button.updateLockState(isLocked);
				}
			}
		}

		public override void setCollectState(bool canCollect, string collectTimeString)
		{
			// Display picks between the collect graphic and the time text. setEnabled then gates
			// clicks and the sprite alpha.
			collectButton.Display(canCollect, collectTimeString);
			collectButton.setEnabled(canCollect);
		}

		//XXX Called from Js
		public override void setBalance(long balance)
		{
			guiBalanceComponent.setBalance(balance);
		}
		
		//XXX Called from Js
		public override void setBalanceImmediate(long balance)
		{
			guiBalanceComponent.setImmediate( balance );
		}

		//XXX Called from Js
		public override void setBalance(long balance, float duration)
		{
			guiBalanceComponent.setBalance(balance, duration);
		}
		
		//XXX Called from Js
		public override void shootCoinsAnimation()
		{
			Tools.ShootCoinsAt(collectButton.transform.position, balanceText.transform.position, 2f , 20, this);
		}
		
		public override void shootCoinsAnimationFromPosition(Vector3 shootingSourcePosition)
		{
			// Moves the start one unit lower on z and gives the target that same z, so both ends
			// of the coin path lie in one plane.
			Vector3 fromPosition = shootingSourcePosition - new Vector3(0f, 0f, 1f);
			Vector3 toPosition = new Vector3(balanceText.transform.position.x,balanceText.transform.position.y, fromPosition.z);

			Tools.ShootCoinsAt(fromPosition,  toPosition, 1f, 7, this);
		}

		//XXX Called from Js
		public override void setStageDownloadProgress(string stageName, float progress)
		{
			_turboMachines[stageName].setStageDownloadProgress(progress);
		}

		//XXX Called from Js
		public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, String resultString)
		{
			// On failure, the button is told the download completed only after the failure popup's
			// callback runs. On success it is told at once.
			if(!downloadSucceeded)
			{
				SetUIStatus(false);

				GameObject downloadFailedPopup = Instantiate(_downloadFailedPopupPrefab);
				
				downloadFailedPopup.transform.parent = this.transform;
				Vector3 downloadFailedPopupPosition = downloadFailedPopup.transform.position;
				// Moves the popup 5 units lower on z than where it was instantiated.
				downloadFailedPopupPosition.z -= 5;
				downloadFailedPopup.transform.position = downloadFailedPopupPosition; 
				
				LobbyDownloadFailedPopup popupComponent = downloadFailedPopup.GetComponent<LobbyDownloadFailedPopup>();
				popupComponent.Show(
					() =>
					{
						SetUIStatus(true);
						_turboMachines[stageName].onStageDownloadCompleted(downloadSucceeded, resultString);
					});
			}
			else
			{ 
				_turboMachines[stageName].onStageDownloadCompleted(downloadSucceeded, resultString);
			}
		}

		public override void runStageLaunchAnimationSequence(string stageName, Action onComplete)
		{
			// No animation in this lobby: the continuation runs immediately.
			onComplete();
		}

		public override void runStageLockedAnimationSequence(string stageName, Action onComplete)
		{
			//NOT IMPLEMENTED FOR THIS LOBBY
		}

		//XXX Called from Js
		public override void onStageDownloadStarted(string stageName)
		{
			_turboMachines[stageName].onStageDownloadStarted();
		}
		
		public override void SetUIStatus(bool enabled)
		{
		}

		public override void setStageDownloadStatus(String stageName, bool isDownloading)
		{
			// Guarded lookup, so a name with no button returns silently.
			if(!_turboMachines.ContainsKey(stageName))
			{
				return;
			}
			_turboMachines[stageName].setStageDownloadStatus(isDownloading);
		}

		
		private void onMachineButtonPress(string machineName)
		{
			OnMachinePress(machineName);
		}

		private void onOpenStorePress()
		{
			OnOpenStore();
		}

		// Update is called once per frame
		void Update () {
		}
	}
}
