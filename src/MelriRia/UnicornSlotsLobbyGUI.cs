/*
 * Drives a slot-machine lobby screen. It groups machine buttons by machine name and turns calls
 * from the shared lobby base class into per-button updates for lock state, download progress,
 * download results and enabled state. It also forwards button and swipe input back to the base
 * class through its On... methods. It shows balance and level through helper components, plays
 * coin-flight animations, and pages horizontally through `m_Pages` by sliding the `m_AllPages`
 * container. `Awake` must build the name-to-buttons map before any of the stage-name methods run,
 * and `setStagesRequirements` must run before `setStageLockState`, because locking a button shows
 * the text and level stored by `init`.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PlayFab.Internal;
using MelriRia.GUI;


namespace MelriRia
{
	public class UnicornSlotsLobbyGUI : AbstractLobbyGUI
	{
		
		
		private const float SCROLL_OFFSET = 30f;
		public tk2dUIItem coinsStoreButton;
		public tk2dUIItem saleStoreButton;
	
		public GameObject balanceTextObject;
		ITextComponent balanceTextComponent;
		private GUIBalanceComponent _balanceComponent;

		public tk2dUIProgressBar levelProgress;
		
		public GameObject levelLabelObject;
		ITextComponent levelLabelComponent;
		
		public GameObject levelProgressLabelObject;
		ITextComponent levelProgressLabelComponent;
		private GUILevelComponent _levelComponent;
		
		public UnicornSlotsLobbyCollectButton collectButton;
		
		public tk2dUIItem settingsButton;
		public tk2dUIItem moreGamesButton;
		public tk2dSprite moreGamesSprite;
		public GameObject UnicornSlotsLobbyMachineButtonsHost;
		public GameObject _downloadFailedPopupPrefab;

		public GameObject coinToShootPrefab;
		
		public GameObject m_FeaturedMachine;

		public tk2dSpriteCollectionData themeCollection;

		public GameObject[] m_Pages;
		public GameObject m_AllPages;
		
		/// <summary>
		/// Maps each machine name to every button with that name, since one machine can appear on
		/// several buttons. All stage-name lookups go through this map, so unknown names are
		/// ignored without error.
		/// </summary>
		private Dictionary<string, List<UnicornSlotsLobbyMachineButton>> _machinesNameToButtonsMap = new Dictionary<string, List<UnicornSlotsLobbyMachineButton>>();

		
		private ILobbyInOutAnimationController _inOutAnimationController;
		private UnicornSlotsLobbyPersistentData _dataPersistenceComponenet;
		
		private UnicornSlotsLobbyMachineButton[] _machineButtons;

		public GameObject fbConnectButtonObject;

		private int _currentPage;
		private int _numPages;
		/// <summary>
		/// Set while a page slide is running. It makes a second swipe finish the running tween
		/// before it starts its own slide.
		/// </summary>
		private bool _isMoving;
		private GoTween _currentTween;
		public GoEaseType m_SwipeEypeType;
		public float SWIPE_ANIMATION_DURATION;

		private tk2dSprite _featuredMachineSprite;
		private UnicornSlotsLobbyMachineButton featuredMachine;

		void Awake()
		{
			balanceTextComponent = (ITextComponent)(balanceTextObject.GetComponent(typeof(ITextComponent)));
			levelProgressLabelComponent = (ITextComponent) levelProgressLabelObject.GetComponent(typeof(ITextComponent));
			levelLabelComponent = (ITextComponent) levelLabelObject.GetComponent(typeof(ITextComponent));
			
			_balanceComponent = GUIBalanceComponent.Create(balanceTextComponent, gameObject);
			_levelComponent = new GUILevelComponent(levelProgress, levelLabelComponent, levelProgressLabelComponent);

			// The persistent-data object is looked up by name and created only if it is absent, so
			// one instance is reused rather than duplicated.
			GameObject persistentDataGameObject = GameObject.Find("UnicornSlotsLobby_PersistentData");
			if(persistentDataGameObject == null)
			{
				persistentDataGameObject = new GameObject("UnicornSlotsLobby_PersistentData");
				persistentDataGameObject.AddComponent<UnicornSlotsLobbyPersistentData>();
			}

			_dataPersistenceComponenet = persistentDataGameObject.GetComponent<UnicornSlotsLobbyPersistentData>();
			
			_machineButtons = UnicornSlotsLobbyMachineButtonsHost.GetComponentsInChildren<UnicornSlotsLobbyMachineButton>();

			foreach(UnicornSlotsLobbyMachineButton machineButton in _machineButtons)
			{
				string currentMachineName = machineButton.machineName;
				// Buttons with an empty machine name are disabled and left out of the map. They
				// get no press callback and no stage updates.
				if(currentMachineName != string.Empty)
				{
					if(!_machinesNameToButtonsMap.ContainsKey(currentMachineName))
					{
						_machinesNameToButtonsMap.Add(currentMachineName, new List<UnicornSlotsLobbyMachineButton>());
					}
					_machinesNameToButtonsMap[currentMachineName].Add(machineButton);
				}
				else
				{
					machineButton.setButtonStatus(false);
				}
				
			}

			foreach(var machineButtonsList in _machinesNameToButtonsMap.Values)
			{
				foreach(var machineButton in machineButtonsList)
				{
					// Callbacks are wired only for mapped buttons. Each lambda captures its own
					// foreach variable, so every button reports itself and not the last button in
					// the loop.
					machineButton.onMachinePress = (string name)=>
					{
						onMachineButtonPress(machineButton);
					};
				}
			}
			_featuredMachineSprite = m_FeaturedMachine.GetComponentInChildren<tk2dSprite>();
			featuredMachine = m_FeaturedMachine.GetComponentInChildren<UnicornSlotsLobbyMachineButton>();
		}


		void Start()
		{
			SwipeDetection swipeDetection = GetComponent<SwipeDetection> ();
			_numPages = m_Pages.Length;
			loadPage (_currentPage);
			// As wired, a left swipe goes to the previous page and a right swipe goes to the next
			// page.
			swipeDetection.OnSwipeLeft+=onPrevPagePressed;
			swipeDetection.OnSwipeRight+=onNextPagePressed;
			coinsStoreButton.OnClick += onOpenStorePress;
			collectButton.OnCollectPress += onCollectPress;
			settingsButton.OnClick += onSettingsPress;
			moreGamesButton.OnClick += onMoreGamesPress;

			// We use a check for null as facebook might be disabled.
			if (fbConnectButtonObject != null)
			{
				var fbConnectButton = fbConnectButtonObject.GetComponent<tk2dUIItem>();
				fbConnectButton.OnClick += onFbConnectButtonPress;
			}
		}

		public override void SetActiveFacebookConnectIncenative (bool isActive)
		{
			if (fbConnectButtonObject != null)
			{
				fbConnectButtonObject.SetActive(isActive);
			}
		}
		
		void onFbConnectButtonPress()
		{
			OnFacebookPress ();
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

		/// <summary>
		/// Runs over every button, including those with empty names, and takes the first
		/// requirement whose `stageName` matches. A button with no matching entry keeps whatever
		/// `init` values it already had.
		/// </summary>
		public override void setStagesRequirements(List<StageRequirements> listOfRequirements)
		{
			// go over all the buttons, and for each one find the matching requirements.
			foreach(UnicornSlotsLobbyMachineButton machineButton in _machineButtons)
			{
				string stageName = machineButton.machineName;
				StageRequirements reqs = listOfRequirements.Find((StageRequirements requirements) =>
				                                                 {
					return requirements.stageName == stageName;
				});
				
				if(reqs != null)
				{
					string lockedStr = getLockedString(reqs.requiredLevel, reqs.requiredBalance);
					machineButton.init(lockedStr, reqs.requiredLevel);
				}
			}
		}
		
		public override void setStagesButtonEnabledStatus(bool isEnabled)
		{
			// go over all the buttons, and for each one update.
			foreach(UnicornSlotsLobbyMachineButton machineButton in _machineButtons)
			{
				// Locked buttons ignore this because `setButtonStatus` only applies to unlocked
				// buttons, so enabling the whole lobby never makes a locked machine clickable.
				machineButton.setButtonStatus(isEnabled);
			}
		}
		
		public override void runStageEnterAnimationSequence(Action onCompletion)
		{
			this._inOutAnimationController.RunStageEnterAnimationSequence(onCompletion);
		}
		
		public override void runStageExitAnimationSequence(Action onCompletion)
		{
			this._inOutAnimationController.RunStageExitAnimationSequence(onCompletion);
		}
		
		public override void setLevelProgress (int level, long progress)
        {
            _levelComponent.setScore(progress, level);
		}
		
		public override void setLevel(int level)
		{
            _levelComponent.setLevel(level);
		}
		
		/// <summary>
		/// `updateLockState` uses the text and level stored by `setStagesRequirements`, so
		/// requirements should be set first.
		/// </summary>
		public override void setStageLockState(string stageName, bool isLocked)
		{
			if(_machinesNameToButtonsMap.ContainsKey(stageName))
			{
				foreach(UnicornSlotsLobbyMachineButton machineButton in _machinesNameToButtonsMap[stageName])
				{
					machineButton.updateLockState(isLocked);
				}
			}
		}
		
		public override void setCollectState(bool canCollect, string collectTimeString)
		{
			collectButton.Display(canCollect, collectTimeString);
			collectButton.setEnabled(canCollect);
		}

		public override void setBalance (long balance) 
		{
            // Animates the displayed balance over a fixed one-second duration.
            _balanceComponent.setBalance(balance, 1f);
		}

		public override void setBalanceImmediate (long balance) 
		{
            _balanceComponent.setImmediate(balance);
		}

        public override void setBalance(long balance, float duration)
        {
            _balanceComponent.setBalance(balance, duration);
        }

		public override void shootCoinsAnimation()
		{
			if(coinToShootPrefab != null)
			{
				// Worked numbers: endTime = 1.35, betweenTime = 1.5 / 15 = 0.1 s per flight,
				// visualTime = 0.5 * 1.35 / 15 = 0.045 s gap. The 15 coins fly one after another,
				// so the whole chain lasts about 15 * 0.145 = 2.175 s.
				int coinsToShoot = 15;
				float totalTime = 1.5f;
				float endTime = 0.9f*totalTime;
				float betweenTime = totalTime / coinsToShoot;
				float visualTime = 0.5f * (endTime/coinsToShoot);
				
				GoTweenChain tweenChain = new GoTweenChain();
                {
					for (int i = 0; i < coinsToShoot; i++)
					{
						// All 15 coins are instantiated here, up front and inactive. Each one
						// becomes visible only when its own tween begins in the chain.
						GoTweenChain shootingCoinTweenChain = tweenChain.append(getShootingCoinTween(collectButton.transform.position, balanceTextComponent.transform.position, betweenTime,
                                                                                                    coinToShootPrefab));
						tweenChain.appendDelay(visualTime);
					}
				}
				tweenChain.play();
			}
		}
		
		public override void shootCoinsAnimationFromPosition(Vector3 shootingSourcePosition)
		{
			// The source is moved one unit lower on z. The destination takes the balance text's x
			// and y but the source's z, so the coins travel in a single z plane.
			Vector3 shootingSource = shootingSourcePosition - new Vector3(0f, 0f, 1f);
			Vector3 shootingDestination = new Vector3(balanceTextComponent.transform.position.x, balanceTextComponent.transform.position.y, shootingSource.z);
			Tools.ShootCoinsAt(shootingSource,
			                   shootingDestination,
			                   1f, 7, this);
		}
		
		
		private GoTween getShootingCoinTween(Vector3 fromPosition, Vector3 toPosition, float duration, GameObject prefab)
		{
			// The coin starts inactive at the source. It is shown when its tween begins, and on
			// arrival it plays the landing sound and is destroyed, so no coin outlives its flight.
			GameObject coin = GameObject.Instantiate(prefab);
			coin.SetActive(false);
			coin.transform.position = fromPosition;
			
			GoTween tween = coin.transform.positionTo(duration, toPosition);
			tween.setOnBeginHandler((t) =>
			                        {
				coin.SetActive(true);
			});
			
			tween.setOnCompleteHandler((t) =>
			                           {
				SoundManager.sharedManager().playEffect("CoinDropletLanding");
				GameObject.DestroyImmediate(coin.gameObject);
			});
			return tween;
		}

		public override void setStageDownloadProgress (string stageName, float progress)
		{
	        if ( _machinesNameToButtonsMap.ContainsKey( stageName ))
	        {
	            foreach( UnicornSlotsLobbyMachineButton machineButton in _machinesNameToButtonsMap[ stageName ] )
	            {
					machineButton.setStageDownloadProgress( progress );
	            }
	        }
		}

		public override void onStageDownloadCompleted ( string stageName, bool downloadSucceeded, string resultString )
		{
		    // On failure, the buttons are told about the result only after the player closes the
		    // failure popup. On success they are told at once.
		    if ( !downloadSucceeded )
		    {
		        ShowDownloadFailedPopup(() =>
		        {
		            {
		                if ( _machinesNameToButtonsMap.ContainsKey( stageName ) )
		                {
		                    foreach ( UnicornSlotsLobbyMachineButton machineButton in _machinesNameToButtonsMap[stageName] )
		                    {
		                        machineButton.onStageDownloadCompleted( downloadSucceeded, resultString );
		                    }
		                }
		            }
		        } );
		    }
		    else if ( _machinesNameToButtonsMap.ContainsKey( stageName ) )
		    {
		        foreach ( UnicornSlotsLobbyMachineButton machineButton in _machinesNameToButtonsMap[stageName] )
		        {
		            machineButton.onStageDownloadCompleted( downloadSucceeded, resultString );
		        }
		    }
		}

		/// <summary>
		/// Only failure is handled: the lobby UI is re-enabled and the failure popup is shown with
		/// no close action. A successful download does nothing here.
		/// </summary>
		public void HandleChapterDownloadCompletion(string stageName, bool downloadSucceeded, string resultString)
		{
			if (!downloadSucceeded)
			{
                SetUIStatus(enabled: true);
                ShowDownloadFailedPopup(null);
			}
		}

        private void ShowDownloadFailedPopup(Action onClose)
        {
            GameObject failedPopup = GameObject.Instantiate(_downloadFailedPopupPrefab);
            failedPopup.transform.parent = transform;
            Vector3 popupPosition = failedPopup.transform.position;
            // The popup is parented to the lobby and moved 10 units lower on z than where it was
            // instantiated.
            popupPosition.z -= 10f;
            failedPopup.transform.position = popupPosition;
            IDownloadFailedPopup popup = (IDownloadFailedPopup)failedPopup.GetComponent(typeof(IDownloadFailedPopup));
            popup.Show(() =>
            {                
                // `onClose` may be null, as passed by `HandleChapterDownloadCompletion`.
                if (onClose != null)
                {
                    onClose();
                }
            });
        }

        public override void runStageLaunchAnimationSequence(string stageName, System.Action onComplete)
		{
            // No launch animation is played; the completion callback runs at once.
            onComplete.Invoke();
		}
		
		public override void runStageLockedAnimationSequence(string stageName, System.Action onComplete)
		{
		}
		
		public override void onStageDownloadStarted(string stageName)
		{
	        if ( _machinesNameToButtonsMap.ContainsKey( stageName ))
	        {
	            foreach( UnicornSlotsLobbyMachineButton machineButton in _machinesNameToButtonsMap[ stageName ] )
	            {
					machineButton.onStageDownloadStarted();
	            }
	        }
		}
		
		public override void SetUIStatus(bool enabled)
		{
            Debug.Log("Currently there is no implementation for UnicornSlots SetUIStatus");
			
			// Toggles the store, collect, settings and more-games controls plus every mapped
			// machine button. Locked machine buttons keep their disabled state.
			coinsStoreButton.enabled = enabled;
			collectButton.setEnabled(enabled);
			settingsButton.enabled = enabled;
			moreGamesButton.enabled = enabled;

			foreach(var machineButtonsList in _machinesNameToButtonsMap.Values)
			{
				foreach(var machineButton in machineButtonsList)
				{
					machineButton.setButtonStatus( enabled );
				}
			}
			
		}

		
		
		public override void setStageDownloadStatus (string stageName, bool isDownloading)
		{
	        if ( _machinesNameToButtonsMap.ContainsKey( stageName ))
	        {
	            foreach( UnicornSlotsLobbyMachineButton machineButton in _machinesNameToButtonsMap[ stageName ] )
	            {
					machineButton.setStageDownloadStatus( isDownloading );
	            }
	        }
		}

		/// <summary>
		/// Returns true when any button, mapped or not, carries this stage name.
		/// </summary>
		public override bool ShouldEnterStageAfterDownload(string stageName)
		{
			foreach (UnicornSlotsLobbyMachineButton machineButton in _machineButtons)
			{
				if (machineButton.machineName == stageName)
				{
					return true;
				}
			}
			return false;
		}
		
		
		
		void onMachineButtonPress(UnicornSlotsLobbyMachineButton machineButton)
		{
            OnMachinePress(machineButton.machineName);
		}
		
		void onOpenStorePress()
		{
            OnOpenStore();
		}

		/// <summary>
		/// Example with 3 pages: from page 2 the target wraps to 0. The target page is activated
		/// and placed 1200 units to the right of the current page, then the container slides left
		/// by 1200 so it comes into view.
		/// </summary>
		void onNextPagePressed()
		{
			if(!_isMoving)
			{
				int targetIndex;
				if(_currentPage < _numPages-1)
				{
					targetIndex = _currentPage+1; 
				}
				else
				{
					targetIndex = 0;
				}
				_isMoving = true;
				m_Pages[targetIndex].SetActive(true);
				m_Pages[targetIndex].transform.localPosition = new Vector3 (m_Pages[_currentPage].transform.localPosition.x +1200, 0, m_AllPages.transform.localPosition.z);
				moveAnimation(SwipeDirection.Left, OnMoveOutCompleted);
			}else
			{
				// A swipe during a running slide forces that tween to its end state, clears the
				// flag, and retries, so the new slide starts from a finished position.
				_currentTween.complete();
				_isMoving = false;
				onNextPagePressed();
			}
		}
		
		void onPrevPagePressed()
		{
			if(!_isMoving)
			{
				int targetIndex;
				if(_currentPage > 0)
				{
					targetIndex = _currentPage-1; 
				}
				else
				{
					targetIndex = _numPages - 1;
				} 
				_isMoving = true;
				m_Pages[targetIndex].SetActive(true);
				// Mirror of `onNextPagePressed`: the target is placed 1200 units to the left (page
				// 0 wraps to the last page), and the container slides right.
				m_Pages[targetIndex].transform.localPosition = new Vector3 (m_Pages[_currentPage].transform.localPosition.x -1200, 0, m_AllPages.transform.localPosition.z);
				moveAnimation(SwipeDirection.Right, OnMoveInCompleted);
			}else
			{
				_currentTween.complete();
				_isMoving = false;
				onPrevPagePressed();
			}
		}
		
		private void moveAnimation(SwipeDirection swipeDirection, Action onCompleteOut)
		{
			int sign;
			if(swipeDirection == SwipeDirection.Right)
    		{
    			sign = 1;
    		}
    		else
    		{
    			sign = -1;
    		}
			// Right moves the container by +1200 and left by -1200, matching the 1200-unit offset
			// used when the target page is placed.
			Vector3 newPosition = new Vector3(m_AllPages.transform.localPosition.x + sign*1200, m_AllPages.transform.localPosition.y, m_AllPages.transform.localPosition.z);
			GoTween tween = m_AllPages.transform.localPositionTo(SWIPE_ANIMATION_DURATION, newPosition);
			tween.easeType = m_SwipeEypeType;
			// The tween is kept so a swipe that arrives mid-slide can complete it.
			_currentTween = tween;
			tween.play();
			tween.setOnCompleteHandler((t)=>{onCompleteOut();});
		}

		private void loadPage(int pageNumber)
		{
			_currentPage=pageNumber;
		}
		
		protected override string getLockedString(int requiredLevel, long requiredBalance)
		{
			string levelString = string.Empty;
			string balanceString = string.Empty;
			string optional = string.Empty;
			
			if(requiredLevel > 0)
			{
				// The localized "locked_level" template is formatted with an empty argument.
				// Example: level 5 and balance 1000 give "Locked:" + that text + " or 1000".
				levelString = string.Format(LocalizationManager.sharedManager.GetTextValue("locked_level"),(string.Empty));
			}
			
			if(requiredBalance > 0)
			{
				balanceString = requiredBalance.ToString();
			}
			
			if(requiredLevel > 0 && requiredBalance > 0)
			{
				optional = " or ";
			}
			
			return string.Format("Locked:{0}{1}{2}", levelString, optional, balanceString);
		}

		void Update()
		{
		}
		
		
		
		void OnDestroy()
		{
			// Removes the handlers added in `Start`, so destroyed lobby objects are no longer
			// called from the buttons.
			coinsStoreButton.OnClick -= onOpenStorePress;
            collectButton.OnCollectPress -= onCollectPress;
            settingsButton.OnClick -= onSettingsPress;
		    moreGamesButton.OnClick -= onMoreGamesPress;

            // We use a check for null as facebook might be disabled.
            if (fbConnectButtonObject != null)
            {
                var fbConnectButton = fbConnectButtonObject.GetComponent<tk2dUIItem>();
                fbConnectButton.OnClick -= onFbConnectButtonPress;
            }
		}

		void OnMoveOutCompleted()
		{
			// Hides the page that slid out, then advances `_currentPage` with the same wraparound
			// used to pick the target, so index and visible page stay in step.
			m_Pages[_currentPage].SetActive(false);
			if(_currentPage<_numPages-1)
			{
				_currentPage++;
			}else
			{
				_currentPage = 0;
			}
			_isMoving = false;
		}

		void OnMoveInCompleted()
		{
			// Hides the page that slid out and steps `_currentPage` back, wrapping from 0 to the
			// last page.
			m_Pages[_currentPage].SetActive(false);
			if(_currentPage>0)
			{
				_currentPage--;
			}else
			{
				_currentPage = _numPages - 1;
			}
			_isMoving = false;
		}
	}
}
