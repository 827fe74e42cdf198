/*
 * Drives the slots lobby screen. It keeps one machine panel per machine name and forwards level,
 * lock, download and launch calls from the base lobby to the matching panel. It also turns its own
 * button clicks into the base class's On... calls. The user level and the open trigger are stored
 * when set and read in Start, which picks the first scroll position from the last reachable
 * machine or from a value kept on a persistent scene object. A failed download shows a popup and
 * blocks the UI until that popup closes, then passes the result on.
 */
using System;
using System.Collections.Generic;
using MelriRia.GUI;
using UnityEngine;

namespace MelriRia
{
	public class LegendSlotsLobbyGUI : AbstractLobbyGUI
	{
		public tk2dUIItem openStoreButton;
		public tk2dTextMesh balanceText;
		GUIBalanceComponent _balance;
		public tk2dTextMesh levelLabel;
		public tk2dUIProgressBar levelProgress;
		public tk2dTextMesh levelProgressLabel;
		GUILevelComponent _levelEmulator;
		public tk2dUIItem collectButton;
		public tk2dUIItem settingsButton;
		public tk2dUIItem moreGamesButton;
		public LegendSlotsLobbyCollectPanel collectPanel;
		public GameObject _machineLockedPopupPrefab;
		public GameObject _downloadFailedPopupPrefab;
		public LegendSlotsLobbyMachinePanel[] machinePanels;
		/// <summary>
		/// Keyed by MachineName, so a second panel with the same name replaces the first here and
		/// name-based calls reach only the later one.
		/// </summary>
		Dictionary<string, LegendSlotsLobbyMachinePanel> _machineNameToPanelRef = new Dictionary<string, LegendSlotsLobbyMachinePanel>();
		public tk2dUIScrollableArea scrollableArea;

		StageOpenTriggerType _stageOpenTrigger;	// Used to determine the scroll position of the scroll area on start, based on the reason the menu was opened.

		LegendSlotsLobbyPersistentData _persistentData;
		int _currentUserLevel;

		void Awake()
		{
			_balance = GUIBalanceComponent.Create(balanceText, gameObject);
			_levelEmulator = new GUILevelComponent(levelProgress, levelLabel, levelProgressLabel);

			List<LegendSlotsLobbyMachinePanel> lobbyMachinePanels = new List<LegendSlotsLobbyMachinePanel>();

			foreach (var panel in machinePanels)
			{
				_machineNameToPanelRef[panel.MachineName] = panel;
				lobbyMachinePanels.Add(panel);
				panel.OnMachineButtonPress += delegate(string name)
				{
					onMachineButtonPress(name);
				};
				getStageConfiguration(panel.MachineName);
				panel.Init(_machineLockedPopupPrefab);
			}
		}

		void Start()
		{
			openStoreButton.OnClick += onOpenStorePress;
			collectButton.OnClick += onCollectPress;
			settingsButton.OnClick += onSettingsPress;
			moreGamesButton.OnClick += onMoreGamesPress;

			// Get the highest level machine that we currently have access to so we can focus at on start
			int mostAccessibleMachine = 0;
			// Keeps the last index in array order whose RequiredLevel is at or below the user
			// level, so the array order decides the pick. With no reachable machine it stays 0.
			// _currentUserLevel is only set by setLevel, so that call must come before Start to
			// count.
			for (int i = 0; i < machinePanels.Length; ++i)
			{
				if (_currentUserLevel >= machinePanels[i].RequiredLevel)
				{
					mostAccessibleMachine = i;
				}
			}

			// Store a reference to persistent data in the scene
			var _data = GameObject.Find("LegendSlotsLobbyPersistentData");

			// Looked up by name and created only when no object with that name exists, so later
			// lobby instances read the same component.
			if (_data == null)
			{
				_data = new GameObject("LegendSlotsLobbyPersistentData");
				_data.AddComponent<LegendSlotsLobbyPersistentData>();
			}

			_persistentData = _data.GetComponent<LegendSlotsLobbyPersistentData>();

			float focusPosition = 0f;

			// Any other trigger value leaves the focus at 0.
			switch (_stageOpenTrigger)
			{
				case StageOpenTriggerType.OnApplicationLaunch:
					// When game first loaded, show highest machine available
					focusPosition = machinePanels[mostAccessibleMachine]._scrollAreaFocusPosition;
					break;
				case StageOpenTriggerType.OpenedFromAnotherStage:
					focusPosition = _persistentData._lastScrollAreaPosition;
					break;
			}

			scrollableArea.SetScrollPercentWithoutEvent(focusPosition);
		}

		void onCollectPress()
		{
			OnCollectPress();
		}

		void onSettingsPress()
		{
			OnSettingsPress();
		}

		void onMoreGamesPress()
		{
			OnMoreGamesPress();
		}

		public override void setLevelProgress(int level, long progress)
		{
			_levelEmulator.setScore(progress, level);
		}

		public override void setLevel(int level)
		{
			// Stored for Start, which compares it with each panel's RequiredLevel.
			_currentUserLevel = level;
			_levelEmulator.setLevel(level);

			// Set frame next to level indicator
			foreach (var panel in _machineNameToPanelRef.Values)
			{
				panel.UpdateLevelMarker(level);
			}
		}

		public override void setStageLockState(string stageName, bool isLocked)
		{
			foreach (var panel in _machineNameToPanelRef.Values)
			{
				// Scans all panels rather than indexing, so an unknown stage name is quietly
				// ignored.
				if (panel.MachineName.Equals(stageName))
				{
					panel.MachineLocked = isLocked;
				}
			}
		}

		public override void setCollectState(bool canCollect, string collectTimeString)
		{
			collectPanel.SetPanelStatus(canCollect, collectTimeString);
		}

		public override void setBalance(long balance)
		{
			// Animates over a default duration of one second.
			_balance.setBalance(balance, 1f);
		}

		public override void setBalanceImmediate(long balance)
		{
			_balance.setImmediate(balance);
		}

		/// <summary>
		/// Txfrs to SetBalance
		/// </summary>
		public override void setBalance(long balance, float duration)
		{
			_balance.setBalance(balance, duration);
		}

		public override void shootCoinsAnimation()
		{
			Tools.ShootCoinsAt(
				collectButton.transform.position,
				balanceText.transform.position,
				2f,
				20,
				this);
		}

		public override void shootCoinsAnimationFromPosition(Vector3 shootingSourcePosition)
		{
			// Moves the source one unit down the z axis and gives the target the same z, so the
			// coins travel in a single plane. For example, a source of (3, 4, 0) becomes (3, 4,
			// -1), and the target is the balance text's x and y at z -1.
			Vector3 sourcePosition = shootingSourcePosition - new Vector3(0f, 0f, 1f);
			Vector3 targetPosition = new Vector3(
				balanceText.transform.position.x,
				balanceText.transform.position.y,
				sourcePosition.z);
			Tools.ShootCoinsAt(
				sourcePosition,
				targetPosition,
				1f,
				7,
				this);
		}

		public override void setStageOpenTriggerType(StageOpenTriggerType openTriggerType)
		{
			_stageOpenTrigger = openTriggerType;
		}

		public override void setStageDownloadProgress(string stageName, float progress)
		{
			// The indexer throws for a stage name with no panel; only setStageDownloadStatus
			// checks the key first.
			_machineNameToPanelRef[stageName].setStageDownloadProgress(progress);
		}

		public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string resultString)
		{
			if (downloadSucceeded == false)
			{
				// Machine buttons and scrolling stay disabled until the popup's close callback
				// runs.
				SetUIStatus(false);
				// The prefab must carry a LobbyDownloadFailedPopup component, since its Show
				// drives the close.
				var popupObject = Instantiate(_downloadFailedPopupPrefab);
				// Assigning parent keeps the world position, and the offset of -10 is then applied
				// to the world z.
				popupObject.transform.parent = this.transform;
				var position = popupObject.transform.position;
				position.z -= 10f;
				popupObject.transform.position = position;
				LobbyDownloadFailedPopup downloadFailedPopup = popupObject.GetComponent<LobbyDownloadFailedPopup>();
				downloadFailedPopup.Show(delegate()
				{
					SetUIStatus(true);
					// The panel learns of the failure only after the popup has closed.
					_machineNameToPanelRef[stageName].onStageDownloadCompleted(downloadSucceeded, resultString);
				});
			}
			else
			{
				_machineNameToPanelRef[stageName].onStageDownloadCompleted(downloadSucceeded, resultString);
			}
		}

		public override void runStageLaunchAnimationSequence(string stageName, System.Action onComplete)
		{
			// onComplete is invoked with no null check, so callers must pass one.
			_machineNameToPanelRef[stageName].runStageLaunchAnimationSequence(delegate()
			{
				onComplete();
			});
		}

		public override void runStageLockedAnimationSequence(string stageName, System.Action onComplete)
		{
			_machineNameToPanelRef[stageName].runStageLockedAnimationSequence(delegate()
			{
				onComplete();
			});
		}

		public override void onStageDownloadStarted(string stageName)
		{
			_machineNameToPanelRef[stageName].onStageDownloadStarted();
		}

		public override void SetUIStatus(bool enabled)
		{
			scrollableArea.enabled = enabled;
			SetAllMachinesButtonStates(enabled);
		}

		public override void setStageDownloadStatus(string stageName, bool isDownloading)
		{
			// Unknown stage names are ignored here.
			if (_machineNameToPanelRef.ContainsKey(stageName) == false)
			{
				return;
			}

			_machineNameToPanelRef[stageName].setStageDownloadStatus(isDownloading);
		}

		public override void setStagesRequirements(List<StageRequirements> listOfRequirements)
		{
			List<LegendSlotsLobbyMachinePanel> lobbyMachinePanels = new List<LegendSlotsLobbyMachinePanel>();

			foreach (var requirement in listOfRequirements)
			{
				// Requirements for stages with no panel are skipped.
				if (_machineNameToPanelRef.ContainsKey(requirement.stageName))
				{
					string lockedText = getLockedString(requirement.requiredLevel, requirement.requiredBalance);
					_machineNameToPanelRef[requirement.stageName].init(lockedText, requirement);
					lobbyMachinePanels.Add(_machineNameToPanelRef[requirement.stageName]);
				}
			}

			// Sort the machine panels by their required level, so we can adjust the level indicator from a lower level to a higher
			// level as it moves down the lobby
			lobbyMachinePanels.Sort(delegate(LegendSlotsLobbyMachinePanel x, LegendSlotsLobbyMachinePanel y)
			{
				return x.RequiredLevel - y.RequiredLevel;
			});

			// Each panel except the highest gets a marker range from its own required level to the
			// next panel's. With levels 1, 5 and 10 the ranges are 1 to 5 and 5 to 10, and the
			// level-10 panel gets none. The sort must run first for the ranges to ascend.
			for (int i = 0; i < lobbyMachinePanels.Count - 1; i++)
			{
				lobbyMachinePanels[i].SetLevelMarkerRange(lobbyMachinePanels[i].RequiredLevel, lobbyMachinePanels[i + 1].RequiredLevel);
			}
		}

		void onMachineButtonPress(string machineName)
		{
			// Save scroll position in scene, so when the lobby comes back to view it will be in the right scroll position.
			_persistentData._lastScrollAreaPosition = scrollableArea.Value;
			OnMachinePress(machineName);
		}

		void onOpenStorePress()
		{
			OnOpenStore();
		}

		// Update is called once per frame
		void Update()
		{

		}

		void SetAllMachinesButtonStates(bool enabled)
		{
			foreach (var panel in _machineNameToPanelRef.Values)
			{
				panel.SetButtonState(enabled);
			}
		}
	}
}
