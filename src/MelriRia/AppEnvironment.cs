/*
 * Boots the app and then owns its global state: the Player, the current stage, the collect
 * component and the services built around them. Start creates the Player, hands it to analytics,
 * asset bundles, ads, billing, gifts and the coin store, and picks the first stage. Stages are
 * swapped either by instantiating a prefab (ReplaceStage) or by loading a scene additively and
 * switching over once it is in place (ReplaceCurrentStageWithStageScene); both paths record
 * previousStageName, destroy the old stage and give the new one the player. OnApplicationPause
 * saves prefs and schedules collect notifications on pause, and refreshes sessions, sales, ads and
 * gifts on resume. Public members rely on Start having run, since player, stageScript and
 * sharedInstance are set there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace MelriRia
{	public class AppEnvironment : MonoBehaviour
	{
		/// <summary>
		/// Set to true only by the onFBInit callback; resume checks it before calling
		/// FB.ActivateApp.
		/// </summary>
		bool isFacebookInitSuccesffully = false;
		/// <summary>
		/// Created in Start before any service that takes it; it is null until then, which
		/// OnApplicationPause checks.
		/// </summary>
		Player player;
		CoinStoreService coinStoreService;
		SpecialGiftService specialGiftService;
		
		
		/// <summary>
		/// Passed to OneSignalHelper.setNotificationState in Start, chosen by the player's
		/// notification flag.
		/// </summary>
		private const string ENABLED = "enabled";
		private const string DISABLED = "disabled";
		/// <summary>
		/// DateTime.MinValue marks that no pause has happened in this run, so the first resume
		/// skips the five-minute ad check.
		/// </summary>
		DateTime timeApplicationPaused = DateTime.MinValue;
		
		/// <summary>
		/// Assigned only in Start when HAS_COLLECT_COMPONENT is on, so initiateCollectUpdate,
		/// canCollect, Collect and getCollectAmountForLevel assume that flag is set.
		/// </summary>
		CollectComponent collectComponent;
		/// <summary>
		/// The stage currently shown; only the two replacement paths reassign it, after recording
		/// its name and destroying its GameObject.
		/// </summary>
		AbstractStage stageScript;

		/// <summary>
		/// Assigned in Start, so instance returns null before this component has started.
		/// </summary>
		static AppEnvironment sharedInstance;


		/// <summary>
		/// Name of the stage that was current before the most recent replacement, written by both
		/// ReplaceStage and ReplaceCurrentStageAndNotify.
		/// </summary>
		private string previousStageName;

		/// <summary>
		/// Re-raised from CollectComponent through OnCollectChange with the new label and whether
		/// collecting is possible.
		/// </summary>
		public event Action<string, bool> onCollectChange;
		
		/// <summary>
		/// Raised after the gift's coins and levels have already been added to the player.
		/// </summary>
		public event Action<SpecialGift> onSpecialGift;
		
		/// <summary>
		/// Raised after prefs load from the server and player.load() has re-read them.
		/// </summary>
		public event Action onSyncedFromServer;
		
		public string PreviousStageName {
			get {
				return this.previousStageName;
			}
			set {
				this.previousStageName = value;
			}
		}
		
		/// <summary>
		/// Joined to the pool only for the non-generic notification, the first one in
		/// setAllCollectionNotifications.
		/// </summary>
		private List<string> possibleCollectionNotificationBodies = new List<string>
		{
			"loc_collect_notification_begin"
 		};	

        /// <summary>
        /// Always in the body pool, for both generic and non-generic notifications.
        /// </summary>
        private List<string> possibleCollectionNotificationBodiesOneTimeNotification = new List<string>
        {
			"loc_collect_notification_bodie_1",
			"loc_collect_notification_bodie_2",
			"loc_collect_notification_bodie_3",
			"loc_collect_notification_bodie_4",
			"loc_collect_notification_bodie_5",
			"loc_collect_notification_bodie_6",
			"loc_collect_notification_bodie_7",
			"loc_collect_notification_bodie_8",
			"loc_collect_notification_bodie_9"			
        };	
        
		/// <summary>
		/// Localization keys for headers; one is picked at random per notification.
		/// </summary>
		private string[] possibleCollectionNotificationHeaders = 
		{
			"loc_collect_notification_header_1",
			"loc_collect_notification_header_2",
			"loc_collect_notification_header_3",
			"loc_collect_notification_header_4",
			"loc_collect_notification_header_5",
			"loc_collect_notification_header_6",
			"loc_collect_notification_header_7"
		};
		
		
		

		public static AppEnvironment instance
		{
			get
			{
				return sharedInstance;
			}
		}

        // Use this for initialization
        void Start()
        {
			// Assigned first so instance is available as soon as Start begins.
			sharedInstance = this;
			// Update reapplies the same 60 fps target every frame.
			Application.targetFrameRate = 60;
            UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;

            // Called only to make sure the manager exists; the return value is unused.
            ScreenManager.sharedManager();

            player = new Player();
            AnalyticsManager.sharedManager().setPlayer(player);

            AssetBundleManager.instance.SetPlayer(player);
            // A stage already placed in the scene is adopted as is; otherwise the FIRST_STAGE
            // prefab is loaded synchronously.
            GameObject stage = GameObject.Find("Stage");
            if (stage != null) 
            {
	            var abstractStageScript = stage.GetComponent<AbstractStage>();
	            
	            InitStageScript(abstractStageScript, StageOpenTriggerType.OnApplicationLaunch);
	            
	            stageScript = abstractStageScript;
            }
            else
            {
                // stageScript is still null here, so ReplaceStage destroys and unloads nothing.
                ReplaceStage(GameConfig.data.FIRST_STAGE, StageOpenTriggerType.OnApplicationLaunch);
            }


            if (GameConfig.data.HAS_COLLECT_COMPONENT)
            {
	            GameObject collectComponentObj = new GameObject("CollectComponent");
	            // Created at runtime as a child of this object and seeded with the player's stored
	            // next collect date.
	            collectComponent = (CollectComponent) collectComponentObj.AddComponent(typeof(CollectComponent));
	            collectComponent.onCollectChange += OnCollectChange;
	            collectComponent.setNextCollectDate(player.getNextCollectDate());
	            collectComponent.transform.parent = this.transform;
            }

           
            // Clears notifications that arrived while the app was closed; resume does the same.
            NotificationManager.ClearRecivedNotifications();
            
           
            
            
            GameSettingsManager.sharedManager();


            BillingManager.sharedManager();
            
            if (GameConfig.data.USE_EXPERIMENTAL_ADMOB_MEDIATION) {
	            AdMobMediationEventManager.Create();
            }

            AdManager.instance.setPlayer(player);
            AdManager.instance.LoadAdUrl(player);
            AdManager.instance.LoadShouldDisplayAds(player);

            AdManager.instance.preFetchMoreGames(player);


            specialGiftService = new SpecialGiftService();
            // manageSpecialGift runs as the callback once the check completes.
            specialGiftService.checkForSpecialGift(player, manageSpecialGift);
			
			
            coinStoreService = new CoinStoreService();
            // When the daily sale loads, its promo image goes to AdManager and the promo opens;
            // resume repeats this same callback.
            coinStoreService.LoadDailySale(player, () =>
				{
	            	// load ad promos and open the sale promotion if it's set
	            	AdManager.instance.setSalePromoImageURL(coinStoreService.salePromoImageURL);
	            	AdManager.instance.openSalePromo();	
				});          

            GameObject oneSignalHelperObj = new GameObject("OneSignalHelper");
            OneSignalHelper oneSignalHelper = oneSignalHelperObj.AddComponent<OneSignalHelper>();
            oneSignalHelper.setDeviceID(player.getDeviceId());
            // The helper gets the device ID and the ENABLED or DISABLED string from the player's
            // notification flag.
            if (player.getNotificationState())
            {
	            oneSignalHelper.setNotificationState(ENABLED);
            }
            else
            {
	            oneSignalHelper.setNotificationState(DISABLED);
            }

			// Same condition as in OnEnable, which sets the AppsFlyer key and tracks the launch;
			// OnEnable runs before Start in Unity.
			if (!string.IsNullOrEmpty((GameConfig.data.APPSFLYER_DEV_KEY)))
			{
					
				AppsFlyer.setCustomerUserID(player.getDeviceId());
			}

			// Launch uses the same placement name as a resume after five minutes away.
			AdManager.instance.ShowInterstitial("on_application_resume", true);
            
			if(string.IsNullOrEmpty(GameConfig.data.FB_APP_ID))
			{
				Debug.LogWarning("FB appId missing");
			}
			else
			{
				Debug.Log("Initializing facebook");
				// onFBInit sets the init flag and fetches the player's Facebook details.
				FB.Init(GameConfig.data.FB_APP_ID, onInitComplete: onFBInit, onHideUnity: null);
			}


			AnalyticsManager.sharedManager().reportEventWithStandardParameters("app_start");
			AnalyticsManager.sharedManager().reportEvent("app_opened_at", null);
			SetupUnirate();
			
			LogManager.sharedManager.Log("start completed");

			// Loads prefs from the DB asynchronously, then saves them every 30 seconds through
			// StartAutoSavePlayerPrefsDB.
			syncPlayerPrefs();
			StartAutoSavePlayerPrefsDB();
        }

        public string getStageName()
        {
	        return stageScript.getStageName();
        }

        /// <summary>
        /// There are three paths. A scene stage with version &gt; 0 whose bundle isn't loaded
        /// downloads its bundles first. A loaded or version-0 scene stage loads its scene right
        /// away. Any other stage loads its prefab asynchronously. On the scene paths
        /// openTriggerType is not passed on; the coroutine always uses OpenedFromAnotherStage.
        /// </summary>
        public void ReplaceStageAsync(string stageName, StageOpenTriggerType openTriggerType,
	        Action OnReplaceStageComplete)
        {
	        var assetBundleConfiguration = GameConfig.data.getStageConfiguration(stageName);
	        if (assetBundleConfiguration.loadFromScene)
			{
		        if (assetBundleConfiguration.getVersion() > 0)
		        {		        	
		        	if (!AssetBundleManager.instance.isAssetBundleLoaded(assetBundleConfiguration.name))
		            {
		            	
		                StageRequirements stageReq = GameConfig.data.getStageRequirements(assetBundleConfiguration.name);
		                AssetBundleManager.instance.DownloadAssetBundlesForStage(stageReq, (name, info) =>
			                 {
				                 // If the download fails, FIRST_STAGE is loaded as a prefab
				                 // instead of the requested stage, with the caller's trigger type
				                 // and callback.
				                 if (info.result != AssetBundleManager.DownloadCompletionResult.DownloadSucceeded)
				                 {
					                 ResourceManager.sharedManager.LoadPrefabAsync("Stage",
						                 GameConfig.data.FIRST_STAGE,
						                 stagePrefab => ReplaceStage(stagePrefab, openTriggerType,
							                 OnReplaceStageComplete));
				                 }
				                 else
				                 {
					                 ReplaceCurrentStageWithStageScene(stageName, false, () =>
					                 {
						                 if (OnReplaceStageComplete != null)
						                 {
							                 OnReplaceStageComplete();
							                 AdManager.instance.endTransition();
						                 }
					                 });
				                 }

			               });
		                // Returning here keeps the scene from loading before its bundles arrive;
		                // the download callback does the loading.
		                return;
		            }
		        }
		          
		        ReplaceCurrentStageWithStageScene(stageName, false,() =>
		        {
			        if (OnReplaceStageComplete != null)
			        {
				        OnReplaceStageComplete();
				        AdManager.instance.endTransition();
			        }
		        });
	        }
	        else
	        {
		        // Prefab stages go through ReplaceStage once the async load delivers the prefab.
		        ResourceManager.sharedManager.LoadPrefabAsync("Stage",
			        stageName,
			        stagePrefab => ReplaceStage(stagePrefab, openTriggerType, OnReplaceStageComplete));
	        }	                
        }

        public void ReplaceStage(string stageName, StageOpenTriggerType openTriggerType)
        {
	        // Synchronous prefab load, used by Start when no stage is in the scene.
	        var stagePrefab = ResourceManager.sharedManager.LoadPrefab("Stage", stageName);		
            ReplaceStage(stagePrefab, openTriggerType, null);
        }

        // Stages must not destory the old stage on their logic, it is handled by this method
        public void ReplaceCurrentStageWithStageScene(string stageSceneName, bool waitForNewStageToBeReady = true, Action onCompletion = null )
        {
	        // The transition starts here and ends in ReplaceCurrentStageAndNotify after the old
	        // stage is destroyed.
	        AdManager.instance.startTransition();
            StartCoroutine(ReplaceCurrentStageWithStageSceneCoroutine(stageSceneName, waitForNewStageToBeReady, onCompletion));
        }
        
        IEnumerator ReplaceCurrentStageWithStageSceneCoroutine(string stageSceneName, bool waitForNewStageToBeReady = true, Action onCompletion = null)
        {
	        // The additive load leaves the current stage in place until the new scene's stage has
	        // been found and set up.
	        var loadStageOperation = Application.LoadLevelAdditiveAsync(stageSceneName);
	        yield return loadStageOperation;	        
	        
	        // The old stage is pushed 20 units along z so it and the new stage, both present
	        // during the switch, don't share a depth.
	        var prevStagePos = stageScript.transform.position;
	        prevStagePos.z += 20;
	        stageScript.transform.position = prevStagePos;

	        stageScript.setStageTransitionButtonsEnabledStatus(false);
	        
	        //find all abstract stages
	        var stages = FindObjectsOfType<AbstractStage>();
	        AbstractStage instantiatedPrefabAbstractStage = null;
	        foreach (var stage in stages)
	        {
		        if (stage != stageScript)
		        {
			        instantiatedPrefabAbstractStage = stage;
			        break;
		        }
	        }
	        
	        // disable stage buttons to avoid pressing stage buttons that won't do anything
	        instantiatedPrefabAbstractStage.setStageTransitionButtonsEnabledStatus(false);
	        
	        // Clears shared analytics parameters before the new stage is set up, as ReplaceStage
	        // does.
	        AnalyticsManager.sharedManager().ClearSharedParameters();	        
	        InitStageScript(instantiatedPrefabAbstractStage, StageOpenTriggerType.OpenedFromAnotherStage);

	        // close is only asked to run here; destroying the old stage happens later in
	        // ReplaceCurrentStageAndNotify.
	        stageScript.close(null);	        

	        // When true, the swap waits for the new stage's open callback; when false, the swap
	        // happens at once and open is not called.
	        if (waitForNewStageToBeReady)
	        {
		        instantiatedPrefabAbstractStage.open(() =>
		        {	 
			        ReplaceCurrentStageAndNotify(instantiatedPrefabAbstractStage, () =>
			        {
				        if (onCompletion != null)
				        {
					        onCompletion();
				        }
				        // Transition buttons turn back on only after the caller's completion has
				        // run.
				        instantiatedPrefabAbstractStage.setStageTransitionButtonsEnabledStatus(true);

			        });
		        });
	        }
	        else
	        {
		        ReplaceCurrentStageAndNotify(instantiatedPrefabAbstractStage, () =>
		        {
			        if (onCompletion != null)
			        {
				        onCompletion();
			        }
			        instantiatedPrefabAbstractStage.setStageTransitionButtonsEnabledStatus(true);

		        });
	        }	        
        }


        /// <summary>
        /// Records the outgoing name, destroys the old stage, makes newStage current and starts an
        /// unused-asset unload that is not waited on before onCompletion runs.
        /// </summary>
        void ReplaceCurrentStageAndNotify(AbstractStage newStage, Action onCompletion)
        {
        	previousStageName = stageScript.getStageName();
        	
			Destroy(stageScript.gameObject);	        
	        stageScript = newStage;
	        
	         AsyncOperation garbage = Resources.UnloadUnusedAssets();


            if (onCompletion != null)
            {
                onCompletion();
            }
	        
	        AdManager.instance.endTransition();
        }
        

        /// <summary>
        /// The old stage's name is read again after Destroy, which works because Unity destroys
        /// objects at the end of the frame. The local stageScript shadows the field, so
        /// this.stageScript means the old stage and stageScript the new one.
        /// </summary>
        void ReplaceStage(GameObject stagePrefab, StageOpenTriggerType openTriggerType, Action OnReplaceStageComplete)
        {
            GameObject stageInstance = Object.Instantiate(stagePrefab);
            var stageScript = stageInstance.GetComponentInChildren<AbstractStage>();
            
            if (this.stageScript != null)
            {
            	previousStageName = this.stageScript.getStageName();
	            Destroy(this.stageScript.gameObject);
	            
	            var stagesRequirements = GameConfig.data.STAGES_REQUIREMENTS;
	            // List.Find returns null when no requirement matches a stage name; both results go
	            // to unloadOldStageAndKeepNewStage as they are.
	            StageRequirements currentStageScriptRequirements = stagesRequirements.Find(stageReq => stageReq.stageName.Equals(this.stageScript.getStageName()));
	            StageRequirements nextStageScriptRequirements = stagesRequirements.Find(stageReq => stageReq.stageName.Equals(stageScript.getStageName()));
	            
	            AssetBundleManager.instance.unloadOldStageAndKeepNewStage(currentStageScriptRequirements, nextStageScriptRequirements);
            }


            AnalyticsManager.sharedManager().ClearSharedParameters();

            // The new stage gets the player and trigger type before it becomes current.
            InitStageScript(stageScript, openTriggerType);
            
            this.stageScript = stageScript;
            
            
            

            AsyncOperation garbage = Resources.UnloadUnusedAssets();
            
            
            
            if (OnReplaceStageComplete != null)
            {
            	OnReplaceStageComplete();
            }
        }
        
        /// <summary>
        /// Shared by Start and both replacement paths, so every stage gets the same player before
        /// use.
        /// </summary>
        void InitStageScript(AbstractStage stageScript, StageOpenTriggerType openTriggerType)
        {
	        stageScript.setPlayer(player);
	        stageScript.setOpenTriggerType(openTriggerType);
        }

        /// <summary>
        /// Forwarded only when someone is subscribed and the collect feature is enabled.
        /// </summary>
        void OnCollectChange(string newLabel, bool canCollect)
        {
            if (onCollectChange != null)
            {
                if (GameConfig.data.HAS_COLLECT_COMPONENT)
                {
                    onCollectChange(newLabel, canCollect);
                }
            }
        }


        public void initiateCollectUpdate()
        {
            collectComponent.initiateUpdate();
        }


        /// <summary>
        /// The rating prompt is driven by 5 events alone, since the day, use and weekly-use
        /// thresholds are 0. It reminds after 2, never prompts at launch and uses a custom prompt
        /// view; attempts and declines are reported to analytics.
        /// </summary>
        void SetupUnirate()
        {
            UniRate.Create();

            UniRate.Instance.eventsUntilPrompt = 5;
            UniRate.Instance.daysUntilPrompt = 0;
            UniRate.Instance.usesUntilPrompt = 0;
            UniRate.Instance.usesPerWeekForPrompt = 0;
            UniRate.Instance.remindPeriod = 2;
            UniRate.Instance.autoLocalization = false;
            UniRate.Instance.promptAtLaunch = false;
            UniRate.Instance.onlyPromptIfLatestVersion = false;
            UniRate.Instance.useCustomizedPromptView = true;

            UniRate.Instance.OnUserAttemptToRate +=
	            () => AnalyticsManager.instance.reportEvent("attempt_to_rate", null);
            UniRate.Instance.OnUserDeclinedToRate +=
	            () => AnalyticsManager.instance.reportEvent("declined_to_rate", null);
        }

        public List<CoinPackData> getCoinPacks()
        {
            return coinStoreService.coinPacks;
        }

        public string getDefaultCoinPack()
        {
            return coinStoreService.defaultCoinPack;
        }



		/// <summary>
		/// Callback from checkForSpecialGift at launch and on each resume, so a gift found on each
		/// check is granted again.
		/// </summary>
		private void manageSpecialGift()
		{
			if(specialGiftService.HasSpecialGift())
			{											
				var specialGift = specialGiftService.GetSpecialGift();
				openSpecialGiftScreen(specialGift);
			}
			else
			{
				LogManager.sharedManager.Log("No Special Gift detected");
			}
		}

		/// <summary>
		/// Adds the gift's coins and levels to the player, then notifies onSpecialGift listeners
		/// and logs the message.
		/// </summary>
		private void openSpecialGiftScreen(SpecialGift gift)
		{
			player.addBalance(gift.Coins);
			player.addLevel(gift.Levels);
			
			if (onSpecialGift != null)
			{
				onSpecialGift(gift);
			}
			
			LogManager.sharedManager.Log(gift.Message);
		}

		void onFBInit ()
		{
			isFacebookInitSuccesffully = true;
			FacebookManager.instance.getFacebookDetails(player, null);
		}

		void OnEnable()
		{
			LogManager.sharedManager.Log("onEnable");
			// Caches Chartboost's more-apps content at the default location only when none is
			// cached yet.
			if(!ChartboostSDK.Chartboost.hasMoreApps(ChartboostSDK.CBLocation.Default))
			{
				ChartboostSDK.Chartboost.cacheMoreApps(ChartboostSDK.CBLocation.Default);
			}

			if(!string.IsNullOrEmpty((GameConfig.data.APPSFLYER_DEV_KEY)))
			{
				AppsFlyer.setAppsFlyerKey(GameConfig.data.APPSFLYER_DEV_KEY);
				AppsFlyer.trackAppLaunch();
			}
		}



		public int getCollectAmountForLevel(int level)
		{
			return collectComponent.getCollectBonus(level);
		}



		public bool canCollect()
		{
			return collectComponent.canCollect();
		}

		/// <summary>
		/// Pays the collect bonus for the current level, bumps the event counter and stores the
		/// next collect date. The date is written to the player and then read back into the
		/// component, and notifications are rescheduled around it. For example, a bonus of 250 adds
		/// 250 coins and reports collect_amount "250".
		/// </summary>
		public void Collect()
		{
			int skinBonus = collectComponent.getCollectBonus(player.getLevel());
			player.addBalance(skinBonus);
			player.increaseEventCounter();

			DateTime nextCollectDate = collectComponent.makeNextCollectDate();
			player.setNextCollectDate(nextCollectDate);
			collectComponent.setNextCollectDate(player.getNextCollectDate());


			setAllCollectionNotifications();

			var eventParameters = new Dictionary<string, string> { { "collect_amount", skinBonus.ToString() } };
			AnalyticsManager.sharedManager().reportEvent("collect", eventParameters);
		}

		/// <summary>
		/// The header and body are localized from random keys; isGeneric decides whether the begin
		/// body can be picked.
		/// </summary>
		private void setCollectNotification(int delay, bool isGeneric, int notificationId)
		{
			var notificationHeader = LocalizationManager.sharedManager.GetTextValue(getRandomCollectionNotificationHeader());
			var notificationBody = LocalizationManager.sharedManager.GetTextValue(getRandomCollectionNotificationBody(isGeneric));
			
			NotificationManager.SendNotification(player, notificationHeader, notificationBody, delay, notificationId);
		}

		/// <summary>
		/// Generic notifications draw from the 9 one-time bodies; non-generic ones also get the
		/// begin body, 10 in all. Next(0, count) excludes the upper bound, so indexes run 0 to
		/// count-1.
		/// </summary>
		private string getRandomCollectionNotificationBody(bool isGeneric)
		{
			var possibleCollectionNotificationBodies = new List<string>(this.possibleCollectionNotificationBodiesOneTimeNotification);
			if (!isGeneric)
			{
				for (int i = 0; i < this.possibleCollectionNotificationBodies.Count; i++)
				{
					possibleCollectionNotificationBodies.Add(this.possibleCollectionNotificationBodies[i]);
				}
			}
			int possibleResultCount = possibleCollectionNotificationBodies.Count;
			var random = new System.Random();
			int rnd = random.Next(0, possibleResultCount);
			return possibleCollectionNotificationBodies[rnd];
		}

		/// <summary>
		/// Picks one of the 7 headers, index 0 to 6.
		/// </summary>
		private string getRandomCollectionNotificationHeader()
		{			
			int possibleResultCount = possibleCollectionNotificationHeaders.Length;	
			var random = new System.Random();
			int rnd = random.Next(0, possibleResultCount);
			return possibleCollectionNotificationHeaders[rnd];
		}
		
		/// <summary>
		/// True once either score or level differs from its initial value.
		/// </summary>
		private bool isPlayerPerformAnySpin()
		{
			return !(player.getScore() == GameData.INITIAL_SCORE && player.getLevel() == GameData.INITIAL_LEVEL);
		}

		void Update()
		{
			Application.targetFrameRate = 60;
			// Android back: ignored while a Chartboost impression is visible. Before any spin an
			// interstitial is shown, and then the exit dialog opens.
			if (Application.platform == RuntimePlatform.Android &&
				Input.GetKeyDown(KeyCode.Escape))
			{
				//if chartboost is visible than ignore the Android Back button.
				if(ChartboostSDK.Chartboost.isImpressionVisible())
				{
					return;
				}
				else if(!isPlayerPerformAnySpin())
				{
					AdManager.instance.ShowInterstitial("on_back_pressed", true);
				}
				
				
				Dialog dialog = DialogManager.sharedManager().displayDialog(DialogManager.EXIT_DIALOG_NAME, "loc_question", "loc_exit", "loc_no_thanks", GameConfig.data.FIRST_STAGE);
				// Pause is tagged "exit_dialog", and both buttons unpause with that tag; button 1
				// also ends the session and quits.
				if(dialog != null)
				{
					PauseManager.sharedManager().Pause("exit_dialog");
					dialog.onButton1Press = () => {
                                            LogManager.sharedManager.Log("closing via back button");
                                            PauseManager.sharedManager().UnPause("exit_dialog");
                                            AnalyticsManager.sharedManager().reportEvent("back_button_pressed", null);
                                            AnalyticsManager.sharedManager().endSession();
                                            Application.Quit();
                                        };
					dialog.onButton2Press = () => {
                                            PauseManager.sharedManager().UnPause("exit_dialog");
                                        };
				}
			}
		}
			

			/// <summary>
			/// On pause it saves prefs, stamps the time, ends the analytics session and schedules
			/// notifications if a collect is ready. On resume it reloads the sale and shows ads
			/// after five or more minutes away. It also wakes billing, restarts the session,
			/// reports app_start with the device language, checks gifts again and activates
			/// Facebook if its init succeeded.
			/// </summary>
			void OnApplicationPause(bool isApplicationPaused)
			{
				LogManager.sharedManager.Log("OnApplicationPause "+ isApplicationPaused);

				if(player != null && isApplicationPaused)
				{						
					PlayerPreferencesSyncer.savePlayerPrefsToDB(player);
				}

				if(isApplicationPaused)
				{
					//remember when application was paused.
					//this is used to decide if to show an interstitial
					timeApplicationPaused = DateTime.Now;

					AnalyticsManager.sharedManager().endSession();
					
					if (GameConfig.data.HAS_COLLECT_COMPONENT)
            			{
							if (collectComponent != null)
							{
								if (collectComponent.canCollect())
								{
									setAllCollectionNotifications();
								}
							}
            			}
				}
				else
				{
					NotificationManager.ClearRecivedNotifications();					
					
					
					if (coinStoreService != null)
					{
						// load a new sale campaign
			            coinStoreService.LoadDailySale(player, () =>
							{
				            	// load ad promos and open the sale promotion if it's set
				            	AdManager.instance.setSalePromoImageURL(coinStoreService.salePromoImageURL);
				            	AdManager.instance.openSalePromo();	
							});          
					}
			
					if(timeApplicationPaused!=DateTime.MinValue)
					{
						// For example, a 4-minute pause skips the ads and a 6-minute pause shows
						// them; the stamp is not reset on resume.
						if(DateTime.Now.Subtract(timeApplicationPaused).TotalMinutes>=5)
						{
							LogManager.sharedManager.Log("preFetchMoreGames and ShowInterstitial called;");

							AdManager.instance.preFetchMoreGames(player);
						
							//open interstital (only if player was absent for at least 5 mins)
							AdManager.instance.ShowInterstitial("on_application_resume", true);
							
							//open promotion screen
							AdManager.instance.showPromotion("on_application_resume");
						}
					}
					
					BillingManager.sharedManager().Wake();

					AnalyticsManager.sharedManager().startSession();


					if (player != null)
					{
						var eventParams = Reporter.makeStandardReport(player);
						eventParams.Add("language", ResourceManager.sharedManager.getDeviceLanguageCode());
						AnalyticsManager.sharedManager().reportEvent("app_start", eventParams);
					} 
					
					// load special gift again when app resumed
					if (specialGiftService != null)
					{
                    	specialGiftService.checkForSpecialGift(player, manageSpecialGift);
                    }
					
					if (isFacebookInitSuccesffully)
					{
						FB.ActivateApp();
					}
					
				}
				
			}

        /// <summary>
        /// With notifications off, everything is cancelled and nothing is scheduled. Otherwise
        /// existing ones are cancelled first, so repeated calls replace rather than stack. Five
        /// notifications get IDs 0 to 4: the first fires after the initial bonus interval (1.5
        /// hours gives 5400 seconds) and is non-generic, then generic ones follow at 1, 2, 4 and 7
        /// days in seconds.
        /// </summary>
        public void setAllCollectionNotifications()
        {
            if (!player.getNotificationState())
            {
                NotificationManager.CancelAllNotifications(player);
                return;
            }

            int[] delays = { (int)Math.Round(collectComponent.getInitialBonusHoursInterval() * 3600), 1 * 86400, 2 * 86400, 4 * 86400, 7 * 86400 };

            NotificationManager.CancelAllNotifications(player);

            int id = 0;
            setCollectNotification(delays[0], false, id);

            for (int i = 1; i < delays.Length; i++)
            {
                id = i;
                setCollectNotification(delays[i], true, id);
            }

        }

		/// <summary>
		/// On success the player reloads from the synced prefs before onSyncedFromServer fires; on
		/// failure the outcome is only logged.
		/// </summary>
		public void syncPlayerPrefs()
		{
			PlayerPreferencesSyncer.loadPlayerPrefsFromDB(player, () =>
				{
					LogManager.instance.Log("syncPlayerPrefs - success");
					player.load();
					if (onSyncedFromServer != null)
					{
						onSyncedFromServer();
					}
				},
				() =>
				{
					LogManager.instance.Log("syncPlayerPrefs - failure");
				});
		}

        public void StartAutoSavePlayerPrefsDB()
        {

			// InvokeRepeating finds savePlayerPrefsDB by name, so renaming that method stops
			// auto-save without a compile error; the first save runs after 30 seconds, then every
			// 30 seconds.
			InvokeRepeating("savePlayerPrefsDB",30,30);
        }


        public void savePlayerPrefsDB()
        {
	        PlayerPreferencesSyncer.savePlayerPrefsToDB(player);
        }
	}
}
