/*
 * Runs the slot lobby screen. It builds one page of machine buttons at a time from the lobby
 * constants, slides that page in with Go tweens, and slides the old page out and destroys it. It
 * keeps a name-keyed cache of the visible page's buttons. The balance and level setters update the
 * text components and push each new value to every cached button, so lock states follow the
 * player. Download callbacks record stage names in a list that outlives page changes, so LoadPage
 * can restore download displays on buttons that reappear. The page index is mirrored to a separate
 * persistent object so the lobby reopens on the same page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace MelriRia
{
	public class SlotBonanzaLobbyGUI : AbstractLobbyGUI
	{
		public tk2dUIItem				openStoreButton;
		/// <summary>
		/// Initialised in Awake with the last page index; LoadPage moves it to each newly shown
		/// page.
		/// </summary>
		public PageIndicator			pageIndicator;

		//balance
		public GameObject balanceTextObject;
		private ITextComponent _balanceText;

		/// <summary>
		/// World positions of layout slots, indexed by slot number. A page needs as many entries as
		/// the slots it uses, because two-block machines take two slots. A shorter list makes
		/// getMenuItemPositionAtIndex throw ArgumentOutOfRangeException.
		/// </summary>
		public List<Vector3> menuItemsPositions;

		private MelriRia.GUI.GUIBalanceComponent _balanceComponent;

		//level
		public GameObject levelLabelObject;
		private ITextComponent _levelLabel;
		public tk2dUIProgressBar levelProgress;
		public GameObject levelProgressLabelObject;
		private ITextComponent _levelProgressLabel;
		private MelriRia.GUI.GUILevelComponent _levelComponent;

		public SlotBonanzaLobbyCollectButton collectButton;

		public tk2dUIItem settingsButton;

		/// <summary>
		/// GeneratePage overwrites this with the machine count of the page it builds, so the
		/// inspector value matters only until the first page is built.
		/// </summary>
		public int machinesPerPage = 6;
		/// <summary>
		/// The page object now on screen. It must already be assigned when Awake calls LoadPage,
		/// because that first call tweens it out and destroys it.
		/// </summary>
		public GameObject currentPage;
		public GameObject _machineLockedPopupPrefab;
		public GameObject _downloadFailedPopupPrefab;

		private SlotBonanzaLobbyPersistentData persistentData;

		public GameObject rightArrow;
		public GameObject leftArrow;

		// use custom prefabs for machine buttons
		public GameObject themeButtonPrefab;

		/// <summary>
		/// Fixed world y given to two-block machines in place of their slot's y.
		/// </summary>
		private float adjustedBalannceTextHeight_OneByThree = 412f;

		/// <summary>
		/// Buttons of the visible page, keyed by machine name, rebuilt on every LoadPage. Stage
		/// calls for machines not on this page find no entry and are dropped.
		/// </summary>
		private Dictionary<String, SlotBonanzaLobbyMachineButton> _stageButtons = new Dictionary<string, SlotBonanzaLobbyMachineButton>();

		private Vector3 screenPointerToWorldPointerBottomCornerCache;
		/// <summary>
		/// World point of the top-right screen corner. Its x is the distance a page slides during a
		/// transition.
		/// </summary>
		private Vector3 screenPointerToWorldPointerTopCornerCache;
		/// <summary>
		/// Added to both ends of the collect-button coin animation, shifting them by -10 on z.
		/// </summary>
		private Vector3 balanceTextCoinsOffset = new Vector3(0, 0, -10);

		private int _currentPage;
		/// <summary>
		/// Level and balance start at 0 until a setter runs, so buttons built before then are
		/// locked against those zero values.
		/// </summary>
		private int _currentLevel;
		private long _currentBalance;

		/// <summary>
		/// Names of stages with a download in progress. Unlike _stageButtons, this list survives
		/// page changes.
		/// </summary>
		private List<string> _stagesDownloading = new List<string>();		

		private void Awake()
		{
			// GetComponent(Type) yields null when the object lacks an ITextComponent, and the null
			// then reaches the balance and level components.
			_balanceText    = (ITextComponent)balanceTextObject.GetComponent (typeof(ITextComponent));
			_levelLabel     = (ITextComponent)levelLabelObject.GetComponent (typeof(ITextComponent));
            _levelProgressLabel = (ITextComponent)levelProgressLabelObject.GetComponent(typeof(ITextComponent));

			_balanceComponent = MelriRia.GUI.GUIBalanceComponent.Create (_balanceText, this.gameObject);
			_levelComponent = new MelriRia.GUI.GUILevelComponent (levelProgress, _levelLabel, _levelProgressLabel);

			// need this, or 'SlotBonanzaLobbyPersistentData' is a component of 'SlotBonanzaGUI' object,
			// causing missing pages reloaded when returning from spin screen.
			GameObject persistentGameObj = GameObject.Find("SlotBonanzaLobbyPersistentData_nguyen");
			// The persistent object is found by name and reused if it still exists, so the stored
			// page index carries over when the lobby wakes again. A new one is created only when
			// the lookup fails.
			if (persistentGameObj == null) {
				persistentGameObj = new GameObject("SlotBonanzaLobbyPersistentData_nguyen");
				// direct call this will call to the class constructor, and end up with 'Constructed before Awake !'.
				persistentGameObj.AddComponent<SlotBonanzaLobbyPersistentData>();
			}
			pageIndicator.init(SlotBonanzaLobbyConstants.GetLastPage());
			
			persistentData = persistentGameObj.GetComponent<SlotBonanzaLobbyPersistentData>();
			// When this equals the stored index, LoadPage sees no direction, so the first page
			// appears at the origin without sliding.
			_currentPage = persistentData.m_currentPage;

			// Has to run before LoadPage, which reads the cached corner for slide offsets.
			InitPositioningVariables();
			LoadPage(_currentPage);
		}
		// Use this for initialization
		void Start ()
		{	
			openStoreButton.OnClick 	+= onOpenStorePress;
			collectButton.OnCollectPress+= onCollectPress;
			settingsButton.OnClick      += onSettingsPress;

			// The arrows step pages by one; wraparound at either end is handled inside LoadPage.
			rightArrow.GetComponent<tk2dUIItem>().OnClick += OnRight;
			leftArrow.GetComponent<tk2dUIItem>().OnClick += OnLeft;
			
			BlinkArrows();
		}

		#region Daily Bonus
		public override void OnShowDailyBonus(string resourceRequestTag, Player player)
		{
			// Loads the prefab by name under the request tag, instantiates it and hands it the
			// player and this lobby.
			GameObject go = ResourceManager.sharedManager.LoadPrefab("DailyBonusV2", resourceRequestTag);
			GameObject prefab = Instantiate(go);
			BonanzaDailyBonus dailyBonus = prefab.GetComponent<BonanzaDailyBonus>();
			dailyBonus.Construct(player, this);
		}
		#endregion

		private void OnRight()
		{
			LoadPage(_currentPage + 1);
		}

		private void OnLeft()
		{
			LoadPage(_currentPage - 1);
		}

		private void InitPositioningVariables()
		{
			// We use whithdawUI to get half device withd & half of device height
			screenPointerToWorldPointerBottomCornerCache = Camera.main.ScreenToWorldPoint(new Vector3(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2, 0));	
			screenPointerToWorldPointerTopCornerCache = Camera.main.ScreenToWorldPoint(new Vector3(UnityEngine.Screen.width, UnityEngine.Screen.height, 0));	
		}

		private void LoadPage(int index)
		{
			// Add transition effect
			SwipeDirection slide = SwipeDirection.None;

			// The direction comes from the raw requested index before wrapping. With pages 0 to 3
			// on page 3, OnRight asks for 4, which gives Right; the index then wraps to 0 and the
			// page still slides in from the right.
			if (index < _currentPage)
			{
				slide = SwipeDirection.Left;
			}
			else if (index > _currentPage)
			{
				slide = SwipeDirection.Right;
			}
			
			if (index < SlotBonanzaLobbyConstants.GetFirstPage())
			{
				index = SlotBonanzaLobbyConstants.GetLastPage();
			}
			else if (index > SlotBonanzaLobbyConstants.GetLastPage())
			{
				index = SlotBonanzaLobbyConstants.GetFirstPage();
			}

			// persist current page
			persistentData.m_currentPage = index;

			GameObject newPage = GeneratePage(index);
			// Assigning parent keeps the world position, so the new page stays at the origin
			// unless a slide sets it below.
			newPage.transform.parent = this.transform;
			Vector3 movementLength = Vector3.zero;
			// For Right, the new page starts one offset to the right and the old page heads to
			// minus that offset. Left mirrors this. For None, both target the origin.
			if (slide == SwipeDirection.Right)
			{
				movementLength = new Vector3(-screenPointerToWorldPointerTopCornerCache.x, 0, 0);
				newPage.transform.position = new Vector3(screenPointerToWorldPointerTopCornerCache.x, 0, 0);
			}
			else if (slide == SwipeDirection.Left)
			{
				movementLength = new Vector3(screenPointerToWorldPointerTopCornerCache.x, 0, 0);
				newPage.transform.position = new Vector3(-screenPointerToWorldPointerTopCornerCache.x, 0, 0);
			}
			
			// Stops any tween still moving the outgoing page, for example when it was itself
			// sliding in after a quick earlier press, so only the exit tween drives it.
			Go.killAllTweensWithTarget(currentPage.transform);
			// positionTo is given an absolute target here. A settled page sits at the origin, so
			// reaching movementLength amounts to sliding by that amount.
			GoTween goTween = currentPage.transform.positionTo(.25f, movementLength);
			goTween.setOnCompleteHandler((t) =>
			                             {
				var complTween = (GoTween)t;
				// The page is found through the tween target because currentPage is reassigned
				// before the tween finishes.
				var destroyPage = (Transform)complTween.target;
				DestroyImmediate(destroyPage.gameObject);
			});
			goTween.play();
			
			GoTween newPageGoTween = newPage.transform.positionTo(.25f, Vector3.zero);
			newPageGoTween.play();
			
			this.currentPage = newPage;

			_stageButtons.Clear ();
			//cache all buttons
			SlotBonanzaLobbyMachineButton[] machines = currentPage.GetComponentsInChildren<SlotBonanzaLobbyMachineButton>();
			foreach (var machine in machines)
			{
				string machineName = machine.machineName;
				// Blank slots are not cached, get no press handlers and receive no requirements.
				if (machineName == Constants.BLANK_SPOT_COMING_SOON)
				{
					// Disable sound since it was not working with sound directly in prefab, 
					// and couldn't figure out why on the first try. Placing here allowed a clean fix.
					machine.GetComponent<tk2dUISoundItem>().enabled = false;
					continue;
				}
				
				// Dictionary.Add throws ArgumentException if two machines on one page share a
				// name.
				_stageButtons.Add (machineName, machine);
				// Handlers go onto freshly instantiated buttons each time, so they never stack
				// across page loads.
				machine.onMachinePress += (name) =>
				{
					OnMachinePress(name);
				};
				machine.onMachineLockedNotify = MachineLockedDisplayPopup;

				StageRequirements stageReq = GameConfig.data.getStageRequirements(machineName);
				machine.init(stageReq);
			}

			// Lock states are applied after every button has its requirements, using the last
			// known level and balance.
			foreach (SlotBonanzaLobbyMachineButton machine in _stageButtons.Values)
			{
				machine.updateLockState (_currentLevel, _currentBalance);
			}

			//set download progress for all stages that are currently downloading
			foreach (var req in GameConfig.data.STAGES_REQUIREMENTS) 
			{
				string stageName = req.stageName;
				bool isDownloading = _stagesDownloading.Contains(stageName);
				setStageDownloadStatus( stageName, isDownloading);

				if (isDownloading) {
					if (_stageButtons.ContainsKey (stageName)) {
						// Shows the download group on a reappearing button. The progress value is
						// not stored, so it updates only on the next setStageDownloadProgress.
						_stageButtons [stageName].GetComponent<SlotBonanzaLobbyStageDownloadProgress> ()._stageDownloadGroup.SetActive (true);
					}
				}
			}

			// Stored last because the direction check at the top needs the previous page.
			_currentPage = index;
			pageIndicator.moveToPage (_currentPage);
		}

		private void MachineLockedDisplayPopup(StageRequirements stageRequirment)
		{
			// Instantiated without a parent; the popup configures itself from the requirements.
			GameObject popupGo			= Instantiate(_machineLockedPopupPrefab);
			LockedMachinePopup popup	= popupGo.GetComponent<LockedMachinePopup>();

			popup.configure(stageRequirment);
		}

		private GameObject GeneratePage(int index)
		{
			GameObject page = new GameObject("lobbyPage");
			// Entries are SlotBonanzaMachineData held in an untyped ArrayList and cast back below.
			ArrayList currentPageData = SlotBonanzaLobbyConstants.GetMachinesForPage(index);

			machinesPerPage = currentPageData.Count;

			// Counts layout slots, not machines: one-block takes one slot and two-block takes two.
			// A page of one, two, one places them at slots 0, 1 and 3, so four positions are
			// needed.
			int itemIndex = 0;

			for (int i = 0; i < machinesPerPage; i++)
			{
				SlotBonanzaMachineData theme = (SlotBonanzaMachineData)currentPageData[i];
				
				GameObject go = Instantiate(themeButtonPrefab);
				go.transform.parent = page.transform;
				go.GetComponent<SlotBonanzaLobbyMachineButton>().SetMachineData(theme);

				if (theme.GetBlockSize() == SlotBonanzaMachineBlockSize.BlockSizeOne)
				{
					go.transform.position = getMenuItemPositionAtIndex(itemIndex); 
					itemIndex++;
				}
				else if (theme.GetBlockSize() == SlotBonanzaMachineBlockSize.BlockSizeTwo)
				{
					go.transform.position				   = getMenuItemPositionAtIndex(itemIndex); 
					// Keeps the slot's x and z but replaces y with the fixed two-block height.
					go.transform.position				   = new Vector3(go.transform.position.x, adjustedBalannceTextHeight_OneByThree ,go.transform.position.z);
					// Collider height becomes twice the sprite's half-extent, which is the full
					// sprite height, so the whole tall banner takes clicks.
					go.GetComponent<BoxCollider>().size    = new Vector3(go.GetComponent<BoxCollider>().size.x, go.GetComponentInChildren<tk2dSprite>().GetBounds().extents.y*2, go.GetComponent<BoxCollider>().size.z);
					positionAfterDownloadButton(go, itemIndex);

					itemIndex += 2;
				}
			}

			return page;
		}

		private void positionAfterDownloadButton(GameObject machineButton, int nextItemIndex)
		{
			Vector3 stageDownloadPosition			   = machineButton.transform.Find(SlotBonanzaLobbyConstants.STAGE_DOWNLOAD_GROUP_NAME).transform.position;
			// Lowers the group by its distance to the slot's y. With the group at y 100 and the
			// slot at 40 it ends at 40. With the group at 20 and the slot at 40 it drops to 0.
			stageDownloadPosition.y 				  -= Math.Abs(stageDownloadPosition.y - getMenuItemPositionAtIndex(nextItemIndex).y);
			machineButton.transform.Find(SlotBonanzaLobbyConstants.STAGE_DOWNLOAD_GROUP_NAME).transform.position = stageDownloadPosition;
		}

		public Vector3 getMenuItemPositionAtIndex(int index)
		{
			// List indexing throws ArgumentOutOfRangeException past the end of menuItemsPositions.
			return menuItemsPositions[index];
		}

		#region Properties Setters
		/// <summary>
		/// Has no effect in this lobby; buttons get requirements from GameConfig in LoadPage and
		/// lock state through the level and balance setters.
		/// </summary>
		public override void setStagesRequirements(List<StageRequirements> listOfRequirements)
		{
		}
		
		public override void setStageLockState(string stageName, bool isLocked)
		{
		}
		
		GoTween TweenSpriteColor(tk2dSprite sprite, Color from, Color to, float duration)
		{
			// The from colour is applied immediately when the tween is built, not when its turn in
			// a chain arrives. The tween is returned unstarted so it can be appended.
			sprite.color			  = from;
			ColorTweenProperty colorProperty = new ColorTweenProperty("color", to, false);

			var config = new GoTweenConfig();
			config.addTweenProperty(colorProperty);
			
			var tween = new GoTween(sprite, duration, config, (t) => {});
			return tween;
		}

		private void BlinkArrows()
		{
			GoTweenChain rightGoTweenChain = new GoTweenChain();
			GoTweenChain leftGoTweenChain  = new GoTweenChain();

			// Six pulses of two 0.7 s scale tweens run for 8.4 s per arrow.
			int loopCount = 6;
			for(int i = 0; i < loopCount; i++)
			{
				rightGoTweenChain.append(rightArrow.transform.scaleTo(0.7f, (float)1.3 * Vector2.one));
				rightGoTweenChain.append(rightArrow.transform.scaleTo(0.7f,                 Vector2.one));
				
				leftGoTweenChain.append (leftArrow.transform.scaleTo (0.7f, (float)1.3 * Vector2.one));
				leftGoTweenChain.append (leftArrow.transform.scaleTo (0.7f,                 Vector2.one));
			}

			leftGoTweenChain.play();
			rightGoTweenChain.play();

			GoTweenChain rightGoTweenChain2 = new GoTweenChain();
			GoTweenChain leftGoTweenChain2  = new GoTweenChain();

			// Three rounds of two 0.7 s colour tweens run for 4.2 s, alongside the scale chains.
			int tween2loops = 3;
	        for(int i = 0; i < tween2loops; i++)
	        {
	            tk2dSprite rightSprite   = rightArrow.GetComponentInChildren<tk2dSprite>();
				tk2dSprite leftSprite    = leftArrow.GetComponentInChildren<tk2dSprite>();
	            
	            // The transparent colour comes from the right arrow's sprite and is reused for the
	            // left one. Each round fades white to transparent, then back.
	            Color fromColor         = rightSprite.color;
				fromColor.a				= 0;
	            Color toColor           = Color.white;
	            
	            rightGoTweenChain2.append  (this.TweenSpriteColor(rightSprite, toColor, fromColor, .7f));
	            rightGoTweenChain2.append (this.TweenSpriteColor(rightSprite, fromColor, toColor, .7f));
	            
	            leftGoTweenChain2.append   (this.TweenSpriteColor(leftSprite, toColor, fromColor, .7f));
	            leftGoTweenChain2.append   (this.TweenSpriteColor(leftSprite, fromColor, toColor, .7f));
	        }
	        
	        rightGoTweenChain2.play();
	        leftGoTweenChain2.play();
		}

		#endregion

		#region input events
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
		
		public override void setLevelProgress(int level,long progress)
		{
			// Forwards the arguments in the component's order: progress first, then level.
			_levelComponent.setScore (progress, level);
		}
		#endregion

		public override void setLevel(int level)
		{
			// Buttons are updated with the incoming level directly, since _currentLevel is stored
			// only afterwards.
			_levelComponent.setLevel (level);

			foreach (SlotBonanzaLobbyMachineButton stageButton in _stageButtons.Values)
			{
				stageButton.updateLockState (level, _currentBalance);
			}

			_currentLevel = level;
		}

		#region Colect mechanic
		public override void setCollectState(bool canCollect, string collectTimeString)
		{
			collectButton.Display(canCollect,collectTimeString);
			collectButton.setEnabled(canCollect);
		}
		#endregion
		
		#region Balance Setters
		public override void setBalance(long balance)
		{
			// Animates the balance over a duration of 1.
			_balanceComponent.setBalance (balance, 1);

			foreach (SlotBonanzaLobbyMachineButton stageButton in _stageButtons.Values)
			{
				stageButton.updateLockState(_currentLevel, balance);
			}

			_currentBalance = balance;
		}
		
		public override void setBalanceImmediate(long balance)
		{
			_balanceComponent.setImmediate (balance);

			foreach (SlotBonanzaLobbyMachineButton stageButton in _stageButtons.Values)
			{
				stageButton.updateLockState(_currentLevel, balance);
			}

			_currentBalance = balance;
		}
		
		public override void setBalance(long balance, float duration)
		{
			_balanceComponent.setBalance (balance, duration);

			foreach (SlotBonanzaLobbyMachineButton stageButton in _stageButtons.Values)
			{
				stageButton.updateLockState(_currentLevel, balance);
			}

			_currentBalance = balance;
		}
		#endregion

		#region Coins
		public override void shootCoinsAnimation()
		{
			// Coins fly from the collect button to the balance text using the arguments 2 and 20
			// coins.
			Tools.ShootCoinsAt( 

				this.collectButton.transform.position + balanceTextCoinsOffset,
				_balanceText.transform.position + balanceTextCoinsOffset,2,numberOfCoins:20,target:this);
		}
		
		public override void shootCoinsAnimationFromPosition(Vector3 shootingSourcePosition)
		{
			// The start is moved back 1 on z, and the target takes the balance text's x and y at
			// the start's z, so the coins travel in one plane.
			Vector3 fromPosition = shootingSourcePosition - new Vector3(0, 0, 1);
			Vector3 toPosition = new Vector3(_balanceText.transform.position.x, _balanceText.transform.position.y, fromPosition.z);
			Tools.ShootCoinsAt(fromPosition, 	toPosition,1,numberOfCoins:7,target:this);
		}
#endregion

		#region Stage Download
		public override void setStageDownloadProgress(string stageName, float progress)
		{
			// Recorded even when the stage has no button on this page, so LoadPage can show its
			// download group if the page is visited later.
			if (!_stagesDownloading.Contains(stageName))
			{
				_stagesDownloading.Add(stageName);
			}

			if (!_stageButtons.ContainsKey(stageName)){
				return;
			}

			_stageButtons[stageName].setStageDownloadProgress(progress);
		}

		public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string resultString)
		{
			if(_stagesDownloading.Contains(stageName))
			{
				_stagesDownloading.Remove(stageName);
			}

			if(!downloadSucceeded)
			{
				// The button hears the failure only when the popup closes. By then it is looked up
				// again by name, so it may be a button on a different page, or none.
				SetUIStatus(false);
				GameObject failedPopupGo = GameObject.Instantiate(_downloadFailedPopupPrefab);
				failedPopupGo.transform.parent = this.transform;
				
				Vector3 popupPos = failedPopupGo.transform.position;
				// Moves the popup 5 units lower on z than its instantiated position.
				popupPos.z -= 5;
				failedPopupGo.transform.position = popupPos;
				
				var popup = failedPopupGo.GetComponent<LobbyDownloadFailedPopup>();
				popup.Show(()=>
				{
					SetUIStatus(true);
					if(_stageButtons.ContainsKey(stageName))
					{
						_stageButtons[stageName].onStageDownloadCompleted(downloadSucceeded, resultString);
					}
				});
			}
			else if(_stageButtons.ContainsKey(stageName))
			{
				// On success the button is told at once.
				_stageButtons[stageName].onStageDownloadCompleted(downloadSucceeded, resultString);
			}
		}
		#endregion

		public override void runStageLaunchAnimationSequence(string stageName, Action onComplete)
		{
			// Launches immediately by invoking the callback without any animation.
			onComplete();
		}

		public override void runStageLockedAnimationSequence(string stageName, Action onComplete)
		{

		}

		public override void onStageDownloadStarted(string stageName)
		{
			if(!_stagesDownloading.Contains(stageName))
			{
				_stagesDownloading.Add(stageName);
			}

			// Marks the button as downloading if it is on the current page.
			setStageDownloadStatus(stageName, true);
		}
		
		public override void SetUIStatus(bool enabled)
		{
		}

		public override void setStageDownloadStatus(string stageName, bool isDownloading)
		{
			// Stages without a button on this page are ignored. On the button, false does nothing,
			// so clearing the status goes through onStageDownloadCompleted.
			if (!_stageButtons.ContainsKey(stageName))
			{
				return;
			}

			_stageButtons[stageName].setStageDownloadStatus(isDownloading);
		}

		private void onMachineButtonPress(string machineName)
		{
			OnMachinePress(machineName);
		}

		private void onOpenStorePress()
		{
			OnOpenStore();
		}

		private StageRequirements getRequirementsForStage(string stageName)
		{
			// Linear search by exact name. The first match wins, and a miss is logged and yields
			// null.
			foreach (var stageRequirement in GameConfig.data.STAGES_REQUIREMENTS)
			{

				if (stageRequirement.stageName.Equals(stageName))
				{
					return stageRequirement;
				}
			}

			LogManager.instance.LogError(string.Format("GetRequirementsForStage No widget req for stageName {0}", stageName));
			return null;
		}

#region Memory Management
		private void Update()
		{
		}
#endregion
}

}
