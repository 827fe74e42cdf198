/*
 * The lobby stage links the lobby GUI, the ad and promotion events, the app environment and a
 * StageOpener. setPlayer must run before Start, because Start subscribes to events on
 * currentPlayer without a null check. Pressing a machine goes to the StageOpener, which reports
 * download start, progress and completion back to the GUI. It calls shouldOpenStageAfterDownload
 * to decide whether to enter the stage, and calls openStage to run the launch animation before
 * handing the scene over. Popup windows record string tags in openWindows, and any open tag stops
 * a finished download from entering its stage automatically. Lock icons are recomputed when the
 * balance changes, after a server sync and when the featured machine is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
	/// <summary>
	/// Awake reads LobbyStageSettings with GetComponent and uses no null check, so this attribute
	/// keeps that component on the same GameObject.
	/// </summary>
	[RequireComponent(typeof(LobbyStageSettings))]
public class Lobby : AbstractStage
{
	/// <summary>
	/// Start subscribes to all of this GUI's events, and only OnDestroy removes them, so the GUI
	/// has to outlive this component.
	/// </summary>
	public AbstractLobbyGUI lobbyGUI;
	
	/// <summary>
	/// Assigned only in setPlayer; Start, the daily bonus, the jackpot tick and the lock checks all
	/// dereference it.
	/// </summary>
	private Player currentPlayer;	
	private LobbyStageSettings stageSettings;
	/// <summary>
	/// Set to true inside the launch animation callback and never reset in this class, so openStage
	/// does nothing once a launch has finished its animation.
	/// </summary>
	private bool isStageOpening;
	/// <summary>
	/// Cross-faded in at Start and set to null after openStage fades it out, so that fade runs at
	/// most once.
	/// </summary>
	public AudioClip LobbyMusic;
	public bool shouldEnterStageAfterDownload = true;	
	/// <summary>
	/// Tags of the popups that are currently open. Each open adds one entry and each close removes
	/// one entry, so a tag added twice needs two removals; shouldOpenStageAfterDownload reads
	/// Count.
	/// </summary>
	private List<string> openWindows = new List<string>();
	public const string INTERSTITIAL_WINDOW_OPEN_STRING = "InterstitialWindowOpen";
	public const string SETTINGS_WINDOW_OPEN_STRING = "SettingsWindowOpen";
	public const string SALE_PROMO_OPEN_STRING = "SalePromoOpen";
	public const string COIN_STORE_OPEN_STRING = "CoinStoreOpen";
	public const string MORE_GAMES_WINDOW_OPEN_STRING = "MoreGamesOpen";
	/// <summary>
	/// Prefix for per-stage preference keys; isStageLocked appends the stage name and compares the
	/// stored value with "true".
	/// </summary>
	public static readonly string STAGE_UNLOCKED_STRING = "StageUnlocked_";
	public static readonly string FEATURED_MACHINE_STRING = "FeaturedMachine";
	
	/// <summary>
	/// Seconds accumulated by FixedUpdate since the last jackpot rise.
	/// </summary>
	private float jackpotTimer;
	
	private StageOpener stageOpener;
	
	void Awake()
	{
		// Awake runs before Start, so stageSettings is ready for every call made from Start.
		stageSettings = GetComponent<LobbyStageSettings>();
	}
	
	// Use this for initialization
	void Start ()
	{
		// The opener calls back into this lobby for download events, for entering a stage and for
		// the decision to enter after a download.
		stageOpener = new StageOpener(onDownloadCompleted,onStageDownloadStarted,onDownloadProgressChange,openStage,shouldOpenStageAfterDownload);
		lobbyGUI.OnMachinePress += onMachinePress;
		lobbyGUI.OnOpenStore += onOpenCoinStore;
		lobbyGUI.OnFacebookPress += OnFacebookInsenativePress;
		// Needs setPlayer to have run already; a null currentPlayer would throw here.
		currentPlayer.onBalanceChanged += updateLocksState;
		
		if(currentPlayer.didConnectToFB())
		{
			lobbyGUI.SetActiveFacebookConnectIncenative(false);
		}
		
		// OnDisable removes this handler without checking HAS_LOBBY, while OnDestroy checks it.
		if(GameConfig.data.HAS_LOBBY)
			AppEnvironment.instance.onCollectChange += collectChange;
		AdManager.instance.onInterstitialShow += OnInterstitalShwon;

		AdManager.instance.onInterstitialClosed += OnInterstitialClosed;

		AdManager.instance.onShowNetworkInterstital += onShowNetworkInterstital;
		AdManager.instance.onSalePromoDisplay += onSalePromoDisplay;
		AdManager.instance.onShowPromotion += onShowPromotion;
		
		if (stageSettings.loadsBannersFromServer)
		{
			LobbyBannersHandler.getBannersPath (currentPlayer);
		}
				
		if(stageSettings.hasDailyBonus)
		{
			showDailyBonus();			
		}		
		
		lobbyGUI.OnCollectPress += collectPressed;
		lobbyGUI.OnSettingsPress += onSettingsPress;
		lobbyGUI.OnMoreGamesPress += moreGamesPressed;
		
		lobbyGUI.OnChapterReplace += onChapterReplace;

		AppEnvironment.instance.onSpecialGift += onSpecialGift;
		AppEnvironment.instance.onSyncedFromServer += updateView;
		LoadingManager.sharedManager().setResourceRequestTag(stageSettings.lobbyTag);
		
		// Restores the download indicators for stages whose bundles are still loading, for example
		// when the lobby is entered again while a download runs.
		foreach (var requirements in GameConfig.data.STAGES_REQUIREMENTS)
		{			
			var stageName = requirements.stageName;
			var isDownloading = AssetBundleManager.instance.isStageCurrentlyLoading(getRequirementsForStage(stageName));
			lobbyGUI.setStageDownloadStatus(stageName, isDownloading);
		}
		
		if(LobbyMusic != null)
		{
			SoundManager.sharedManager().crossInBackgroundMusic(LobbyMusic);
		}

		AppEnvironment.instance.initiateCollectUpdate();

		// The What's New screen appears once for each change of the stored last-played version;
		// hasSeenWhatsNew is called right after it so the screen does not come back on the next
		// start.
		if(!currentPlayer.getLastPlayedVersion().Equals(GameConfig.data.APP_VERSION) && stageSettings.hasWhatsNewScreen)
		{
			displayWhatsNewScreen();
			currentPlayer.hasSeenWhatsNew();
		}
		
		if(GameConfig.data.HAS_FEATURED_MACHINE_FROM_SERVER)
		{
			// Subscribes before making the server request and then applies the name the manager
			// already holds, so the GUI shows a machine before the reply arrives and changes it
			// when onSuccess fires.
			FeaturedMachineManager.instance.onSuccess+= setFeaturedMachineByName;
			FeaturedMachineManager.instance.getFeaturedMachineFromServer(currentPlayer);
			setFeaturedMachineByName(FeaturedMachineManager.instance.FeaturedMachineName);
		}

		// First lock pass; later passes follow balance changes, server syncs and featured-machine
		// updates.
		updateLocksState();
	}
	
	void showDailyBonus()
	{
		// The stored date is treated as UTC and converted to a local calendar date, so the
		// comparisons below count local days, not 24-hour spans.
		DateTime lastPlayedLocalDate = DateTime.SpecifyKind(currentPlayer.getLastPlayedDate(), DateTimeKind.Utc).ToLocalTime().Date;
		bool playedYesterday = lastPlayedLocalDate==DateTime.Today.AddDays(-1).Date;
		// With today as day 10: a zero streak starts at 1; last played on day 9 raises a streak of
		// 3 to 4; last played on day 7 resets it to 1; last played on day 10 matches no branch, so
		// no bonus shows and the date stays unchanged.
		if(currentPlayer.getConcurrentDaysPlayed()==0)
		{
			currentPlayer.setConcurrentDaysPlayed(1);
			currentPlayer.setLastPlayedDate(DateTime.UtcNow);
			lobbyGUI.OnShowDailyBonus(stageSettings.lobbyTag,currentPlayer);			
		}
		else if(playedYesterday)
		{
			currentPlayer.setConcurrentDaysPlayed(currentPlayer.getConcurrentDaysPlayed()+1);
			currentPlayer.setLastPlayedDate(DateTime.UtcNow);
			lobbyGUI.OnShowDailyBonus(stageSettings.lobbyTag,currentPlayer);
		}
		//only show the toast if the day changed as well
		else if(lastPlayedLocalDate < DateTime.Today.AddDays(-1).Date)
		{
			currentPlayer.setConcurrentDaysPlayed(1);
			currentPlayer.setLastPlayedDate(DateTime.UtcNow);
			lobbyGUI.OnShowDailyBonus(stageSettings.lobbyTag,currentPlayer);
		}		
	}
	
	/// <summary>
	/// Jackpots rise in steps of size jackpotRisePerTick once every jackpotRiseIntervalSeconds
	/// while the lobby is active.
	/// </summary>
	void FixedUpdate()
	{
		if (GameConfig.data != null) {
			if (GameConfig.data.PROGRESSIVE_JACKPOT_CONFIGURATION.hasProgressiveJackpot) {
				jackpotTimer += Time.deltaTime;
				if ( jackpotTimer > GameConfig.data.PROGRESSIVE_JACKPOT_CONFIGURATION.jackpotRiseIntervalSeconds ) {
					// Subtracting the interval keeps the remainder. With a 2 s interval, a timer
					// of 2.02 becomes 0.02, so the ticks keep their pace; each call raises the
					// jackpot at most once.
					jackpotTimer -= GameConfig.data.PROGRESSIVE_JACKPOT_CONFIGURATION.jackpotRiseIntervalSeconds;
					foreach (var jackpot in GameConfig.data.PROGRESSIVE_JACKPOT_CONFIGURATION.progressiveJackpots) {
						var jackpotType = jackpot.jackpotType;
						// Only GOLD jackpots rise and update the GUI; every other type is skipped.
						switch(jackpotType){
							case eJackpotType.GOLD:
								currentPlayer.GoldJackpot += jackpot.jackpotRisePerTick;
								lobbyGUI.SetGoldJackpotText(currentPlayer.GoldJackpot);
								break;
							default:
								break;
						}
					}			
				}
			}
		}
	}
	
	
	/// <summary>
	/// Also used as the FeaturedMachineManager onSuccess handler; passing updateLocksState lets the
	/// GUI recompute locks after it changes the featured machine, since the featured machine counts
	/// as unlocked.
	/// </summary>
	public void setFeaturedMachineByName(string machineName)
	{
		lobbyGUI.setFeaturedMachineByName(machineName, updateLocksState);
	}

	private void OnFacebookInsenativePress()
	{
		// The reward grows with the level, for example level 12 gives 12 × 500 = 6000 coins. It is
		// added only when onFacebookConnectDone fires, not when the screen opens.
		var coinsCalculation = currentPlayer.getLevel() * 500;
		var facebookScreen = FacebookConnectRewardScreen.Create(currentPlayer, coinsCalculation);

		facebookScreen.onFacebookConnectDone = delegate () {
			AppEnvironment.instance.syncPlayerPrefs();
			SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("CollectCoins",stageSettings.lobbyTag));
			currentPlayer.addBalance(coinsCalculation);
			lobbyGUI.setBalance(currentPlayer.getBalance());
			FacebookManager.instance.reportFBLogin(currentPlayer);
			lobbyGUI.SetActiveFacebookConnectIncenative(false);
			FacebookManager.instance.getFacebookDetails(currentPlayer, null);
		};
	}
	
	public override void open (Action onCompletion)
	{		
		lobbyGUI.runStageEnterAnimationSequence(onCompletion);
	}
	
	public override void close (Action onCompletion)
	{
		lobbyGUI.runStageExitAnimationSequence(onCompletion);
	}
	
	public override void setStageTransitionButtonsEnabledStatus(bool isEnabled)
	{
		lobbyGUI.setStagesButtonEnabledStatus(isEnabled);
	}
	
	/// <summary>
	/// Also reached when onShowNetworkInterstital invokes onInterstitialShow itself.
	/// </summary>
	void OnInterstitalShwon()
	{
		openWindows.Add(INTERSTITIAL_WINDOW_OPEN_STRING);
	}
	
	void OnInterstitialClosed()
	{
		bool b = openWindows.Remove(INTERSTITIAL_WINDOW_OPEN_STRING);
	}
	
	/// <summary>
	/// The prefab loads first, then the texture. On success the gift screen opens and level and
	/// balance are refreshed when it finishes; on failure they are refreshed straight away without
	/// a screen.
	/// </summary>
	void onSpecialGift(SpecialGift specialGift)
	{
		var specialGiftScreen = ResourceManager.sharedManager.LoadPrefab("SpecialGiftScreen");

		specialGift.loadPromotionTexture(() => {
			var gift = Instantiate(specialGiftScreen);
			var giftScreen = gift.GetComponent<SpecialGiftScreen>();
			giftScreen.Show(specialGift, () => {
				lobbyGUI.setLevel(currentPlayer.getLevel());
				lobbyGUI.setBalance(currentPlayer.getBalance());
			});
		}, () => {
			lobbyGUI.setLevel(currentPlayer.getLevel());
			lobbyGUI.setBalance(currentPlayer.getBalance());
		});
	}

	/// <summary>
	/// Handler for onSyncedFromServer; it redraws level, balance and progress from the player and
	/// rechecks locks.
	/// </summary>
	void updateView()
	{
		if(lobbyGUI != null) 
		{
			lobbyGUI.setLevel(currentPlayer.getLevel());
			lobbyGUI.setBalance(currentPlayer.getBalance());
			lobbyGUI.setLevelProgress(currentPlayer.getLevel(), currentPlayer.getScore());
			updateLocksState();
		}
	}
	
	void onSettingsPress() 
	{
		ISettingsScreen settings = null;
														
		if(stageSettings.hasSpecialLobbySettingsScreen)
		{
			settings = SettingsScreen.CreateLobbySettings(stageSettings.lobbyTag, currentPlayer.getDeviceId(), this.gameObject, currentPlayer);						
		}
		else
		{
			settings = SettingsScreen.Create(stageSettings.lobbyTag, currentPlayer.getDeviceId(), this.gameObject, currentPlayer);
		}
		// The tag stays in the list until OnCloseAction runs, so a download that completes while
		// settings are open does not enter its stage.
		openWindows.Add(SETTINGS_WINDOW_OPEN_STRING);
		settings.OnCloseAction = () => {bool b = openWindows.Remove(SETTINGS_WINDOW_OPEN_STRING);};
		AnalyticsManager.sharedManager().reportEvent("SettingsScreenOpen");
	}

	/// <summary>
	/// The ScreenLauncher callback finds the IPromotionScreen and starts loading the texture. It
	/// builds the screen on success and closes it on failure. Promotions add no openWindows tag.
	/// </summary>
	void onShowPromotion(IPromotionData data, string placement)
	{
		var launcher = new ScreenLauncher(data.prefabName, stageSettings.lobbyTag, (promotionScreenObject) => {
			var promotionScreen = promotionScreenObject.gameObject.GetComponent(typeof(IPromotionScreen)) as IPromotionScreen;
			data.loadPromotionTexture((textrue) => {
				LogManager.sharedManager.Log("Loaded texture for promotion: " + data.promotionName);
				AnalyticsManager.sharedManager().reportEvent("DisplayedPromotion" + data.promotionName);
				promotionScreen.Construct(textrue, data, currentPlayer);
			}, () => {
				promotionScreen.Close();
			});		
			
			// The purchase and connect handlers are set in the same callback that starts the
			// texture load, so they are attached before the screen is built.
			if(data.promotionType.Equals(PromotionScreenTypes.SINGLE_PACK)){
				(promotionScreen as SinglePackScreen).onPurchase = (pack, reciept) => {
					onPurchaseSinglePackScreen(pack, reciept, placement);
				};
			}
			else if(data.promotionType.Equals(PromotionScreenTypes.FREE_COINS)){
				(promotionScreen as FacebookPromotionScreen).onFacebookConnectDone = onFacebookConnectFBPromotionScreen;
			}
		});
		
		launcher.Launch(() => {});
	}
	
	void onFacebookConnectFBPromotionScreen(long coins)
	{
		SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("CollectCoins",stageSettings.lobbyTag));
		currentPlayer.addBalance(coins);
		lobbyGUI.setBalance(currentPlayer.getBalance());
	}
	
	/// <summary>
	/// Credits the pack and reports it with the SINGLE_PACK source and the placement that showed
	/// the promotion.
	/// </summary>
	void onPurchaseSinglePackScreen(CoinPackData pack, string reciept, string placement)
	{
		SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("CollectCoins",stageSettings.lobbyTag));
		currentPlayer.addBalance(pack.totalCoins);
		lobbyGUI.setBalance(currentPlayer.getBalance());
		CoinStoreManager.ReportPurchase(currentPlayer, pack, reciept, CoinStoreManager.SINGLE_PACK_SOURCE, placement);	
	}

	/// <summary>
	/// Invokes AdManager's own show and close delegates, so OnInterstitalShwon and
	/// OnInterstitialClosed keep the interstitial tag in openWindows for as long as this screen is
	/// open.
	/// </summary>
	void onShowNetworkInterstital(Texture2D texture, InterstitialData ad)
	{
		var launcher = new ScreenLauncher("NetworkInterstitialScreen", stageSettings.lobbyTag, (screen) => {
			var networkInterstitialScreen = screen.GetComponentInParent<InterstitialScreen>();
			networkInterstitialScreen.loadInterstitial(texture, ad, currentPlayer);

			if(AdManager.instance.onInterstitialShow != null)
				AdManager.instance.onInterstitialShow();

			networkInterstitialScreen.OnClose = () => {
				if(AdManager.instance.onInterstitialClosed != null)
					AdManager.instance.onInterstitialClosed();
			};
			InterstitialManager.sharedManager().reportInterstitialShown(currentPlayer, ad.placement, 
			                                                            InterstitialManager.InterstitialSource.MELRIRIA);
		});

		launcher.Launch(() => {

		});
	}

	/// <summary>
	/// The sale promo tag is added as soon as the screen is instantiated and removed in
	/// onSalePromoClosed.
	/// </summary>
	void onSalePromoDisplay(Texture2D texture)
	{
		LogManager.sharedManager.Log("Sale Promo Displayed");
		var salePromoScreen = ResourceManager.sharedManager.LoadPrefab("SalePromoScreen", stageSettings.lobbyTag);
		var salePromoMono = Instantiate(salePromoScreen);
		var salePromo = salePromoMono.GetComponent<SalePromoScreen>();
		salePromo.loadImage(texture);
		openWindows.Add(SALE_PROMO_OPEN_STRING);
		AnalyticsManager.sharedManager().reportEvent("SalePromoDisplayed");

		salePromo.onSalePromoBuy = (salePromoScreen2) => {
			// The buy press is ignored while the coin store reports itself open. Otherwise a store
			// opens and its close also closes the promo; if no store is returned, the promo stays
			// open.
			if (CoinStoreManager.instance.isCoinStoreOpen)
			{
				LogManager.sharedManager.LogError("Sale Promo Purchase pressed, but coin store is structured to be open.");
			}
			else
			{
				AnalyticsManager.sharedManager().reportEvent("SalePromoPressBuy");
				var coinStore = tryOpenCoinStore();

				if(coinStore != null)
					coinStore.onCoinStoreClosed += () => salePromo.onClose();
			}
		};

		salePromo.onSalePromoClosed = () =>
		{
			bool b = openWindows.Remove(SALE_PROMO_OPEN_STRING);
		};
	}
	
	void collectChange(string newCollectString, bool canCollect)
	{
		lobbyGUI.setCollectState(canCollect, newCollectString);
	}
	
	/// <summary>
	/// Does nothing when AppEnvironment reports that nothing can be collected. The balance is read
	/// after Collect and passed with 2.0f so the GUI can animate it.
	/// </summary>
	void collectPressed() 
	{
		if (AppEnvironment.instance.canCollect()) 
		{
			AppEnvironment.instance.Collect();					   
			SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("CollectCoins",stageSettings.lobbyTag));
			lobbyGUI.setBalance(currentPlayer.getBalance(),2.0f);
			lobbyGUI.shootCoinsAnimation();
		}
	}

	/// <summary>
	/// getCoinStore can return null; then no tag or handlers are added and null is returned to the
	/// caller.
	/// </summary>
	ICoinStoreScreen tryOpenCoinStore()
	{
		var coinStore = CoinStoreManager.instance.getCoinStore(stageSettings.lobbyTag, this.gameObject);
		
		if(coinStore != null)
		{
			openWindows.Add(COIN_STORE_OPEN_STRING);
			
			// Coins fly from the purchased item's position, and the purchase is reported with the
			// store type and the "Store" placement.
			coinStore.onStorePurchase = (pack,reciept) => {
				lobbyGUI.shootCoinsAnimationFromPosition(coinStore.PurchasedItemPosition);
				currentPlayer.addBalance(pack.totalCoins);
				lobbyGUI.setBalance(currentPlayer.getBalance());
				CoinStoreManager.ReportPurchase(currentPlayer,pack,reciept,coinStore.type.ToString(),"Store");
			};
			
			// Uses += so that handlers added by callers, such as the sale promo's close, are kept.
			coinStore.onCoinStoreClosed += () => {bool b = openWindows.Remove(COIN_STORE_OPEN_STRING);};
		}
		
		return coinStore; 
	}
	
	void onOpenCoinStore() 
	{
		// The result is not needed here because tryOpenCoinStore has already attached the purchase
		// and close handlers.
		ICoinStoreScreen coinStore = tryOpenCoinStore();
	}
	
	/// <summary>
	/// Must be called before Start. It pushes the stage requirements and the player's balance,
	/// without animation, plus level and progress to the GUI.
	/// </summary>
	public override void setPlayer(Player player)
	{
		currentPlayer = player;
		lobbyGUI.setStagesRequirements(GameConfig.data.STAGES_REQUIREMENTS);
		lobbyGUI.setBalanceImmediate(player.getBalance());
		lobbyGUI.setLevelProgress(player.getLevel(), player.getScore());
		lobbyGUI.setLevel(player.getLevel());
	}
	
	public override String getStageName()
	{
		// The lobby tag is both the stage name and the resource tag used for loading sounds and
		// prefabs.
		return stageSettings.lobbyTag;	
	}
	
	public override void setOpenTriggerType(StageOpenTriggerType openTriggerType)
	{
		lobbyGUI.setStageOpenTriggerType(openTriggerType);
	}
	
	/// <summary>
	/// Linear search by exact name; it logs an error and returns null when no stage matches.
	/// </summary>
	private StageRequirements getRequirementsForStage(String stageName)
	{
		foreach (var stage in GameConfig.data.STAGES_REQUIREMENTS)
		{
			if (stage.stageName.Equals(stageName))
			{
				return stage;
			}
		}

		LogManager.instance.LogError(string.Format("No requirements for stage {0}", stageName));
		return null;
	}

	void onMachinePress(string machine)
	{
		stageOpener.startOpenStageRequest(machine, currentPlayer);
	}
	
	private void moreGamesPressed()
	{		
		AdManager.instance.showMoreGames(onMoreGamesStart);
	}
	
	/// <summary>
	/// Local downloads always enter their stage. Remote ones enter only when the flag is set, no
	/// popup tag is open and the GUI agrees; for example, an open coin store makes Count equal 1,
	/// so the player stays in the lobby.
	/// </summary>
	private bool shouldOpenStageAfterDownload(AssetBundleManager.DownloadCompletionInfo downloadInfo)
	{
		return downloadInfo.localDownload || 
			(shouldEnterStageAfterDownload && openWindows.Count == 0 && lobbyGUI.ShouldEnterStageAfterDownload(downloadInfo.stageName));	
	}
	
	void openStage(String stageName)
	{
		if (!isStageOpening)
		{			
			// UI input is turned off before the launch animation, and the opener gets the stage
			// only after the animation ends.
			AdManager.instance.startTransition();
			lobbyGUI.SetUIStatus(false);
			lobbyGUI.runStageLaunchAnimationSequence(stageName,()=>{												
				if (LobbyMusic != null)
				{
					SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
					LobbyMusic = null;
				}
					
				stageOpener.openStage(stageName);
				
				//When the stage has finished loading before the launch animation sequence, it must not be activated twice;
				//that is what the bool isStageOpening is for.
				isStageOpening = true;
			});			
		}
	}
	
	/// <summary>
	/// This method and the two below are StageOpener callbacks that only forward to the GUI.
	/// </summary>
	private void onStageDownloadStarted(string stageName)
	{
		lobbyGUI.onStageDownloadStarted(stageName);
	}
	
	private void onDownloadProgressChange(string stageName, float progress)
	{
		lobbyGUI.setStageDownloadProgress(stageName, progress);
	}

	private void onDownloadCompleted(string stageName, bool downloadSucceeded, string downloadInfo)
	{
		lobbyGUI.onStageDownloadCompleted(stageName, downloadSucceeded, downloadInfo);
	}
	
	/// <summary>
	/// Subscriptions are made only in Start, which runs once, so enabling the component again does
	/// not restore the handlers removed here. GUI and featured-machine handlers stay attached until
	/// OnDestroy.
	/// </summary>
	void OnDisable()
	{
		LogManager.sharedManager.Log("Lobby OnDisable");
		if(!AdManager.wasDestroyed)
		{
			AdManager.instance.onShowNetworkInterstital -= onShowNetworkInterstital;
			AdManager.instance.onSalePromoDisplay -= onSalePromoDisplay;
			AdManager.instance.onInterstitialShow -= OnInterstitalShwon;
			AdManager.instance.onInterstitialClosed -= OnInterstitialClosed;
			AdManager.instance.onShowPromotion -= onShowPromotion;
		}

		if(currentPlayer != null)
		{
			currentPlayer.onBalanceChanged -= updateLocksState;
		}
		AppEnvironment.instance.onCollectChange -= collectChange;
		AppEnvironment.instance.onSpecialGift -= onSpecialGift;
		AppEnvironment.instance.onSyncedFromServer -= updateView;
		stageOpener.Unsubscribe();
	}
	
	/// <summary>
	/// If the bundle is already loaded, the current stage is replaced now. Otherwise a download is
	/// started, and the GUI shows download progress only when needToDownloadStage reports a real
	/// download.
	/// </summary>
	private void onChapterReplace(string nextChapterSceneName)
	{
		var requirements = getRequirementsForStage(nextChapterSceneName);
		if (AssetBundleManager.instance.isStagesAssetBundleLoaded(requirements))
		{
			AppEnvironment.instance.ReplaceCurrentStageWithStageScene(nextChapterSceneName, true, null);
		}
		else
		{
			if (AssetBundleManager.instance.needToDownloadStage(requirements))
			{
				lobbyGUI.onStageDownloadStarted(nextChapterSceneName);
			}
			
			AssetBundleManager.instance.DownloadAssetBundlesForStage(requirements);
		}
	}
	
	/// <summary>
	/// Repeats most of OnDisable's removals and also detaches the GUI and featured-machine
	/// handlers. Those are skipped when their managers were already destroyed.
	/// </summary>
	void OnDestroy()
	{
		lobbyGUI.OnMachinePress -= onMachinePress;
		lobbyGUI.OnOpenStore -= onOpenCoinStore;
		lobbyGUI.OnFacebookPress -= OnFacebookInsenativePress;

		if(currentPlayer != null)
		{
			currentPlayer.onBalanceChanged -= updateLocksState;
		}
		
		if(GameConfig.data.HAS_LOBBY)
			AppEnvironment.instance.onCollectChange -= collectChange;
		if(!AdManager.wasDestroyed)
		{
			AdManager.instance.onInterstitialShow -= OnInterstitalShwon;
			AdManager.instance.onInterstitialClosed -= OnInterstitialClosed;
			AdManager.instance.onShowNetworkInterstital -= onShowNetworkInterstital;
			AdManager.instance.onSalePromoDisplay -= onSalePromoDisplay;
			AdManager.instance.onShowPromotion -= onShowPromotion;
		}
		
		lobbyGUI.OnCollectPress -= collectPressed;
		
		lobbyGUI.OnSettingsPress -= onSettingsPress;
		lobbyGUI.OnMoreGamesPress -= moreGamesPressed;
		lobbyGUI.OnChapterReplace -= onChapterReplace;

		AppEnvironment.instance.onSpecialGift -= onSpecialGift;
		AppEnvironment.instance.onSyncedFromServer -= updateView;
		
		if(GameConfig.data.HAS_FEATURED_MACHINE_FROM_SERVER)
		{
			if(!FeaturedMachineManager.wasDestroyed)
				FeaturedMachineManager.instance.onSuccess-= setFeaturedMachineByName;
		}
		stageOpener.Unsubscribe();
	}
	
	/// <summary>
	/// Recomputes every configured stage; isStageLocked may also persist unlock flags while it
	/// runs.
	/// </summary>
	private void updateLocksState()
	{		
		var stagesRequirements = GameConfig.data.STAGES_REQUIREMENTS;
		foreach  (var requrements in stagesRequirements)
		{ 
			updateLockStateMachine(requrements.stageName, isStageLocked(requrements));
		}
		
	}
	
	private void updateLockStateMachine(string machineName, bool isStageLocked)
	{
		lobbyGUI.setStageLockState(machineName, isStageLocked);
	}
	
	/// <summary>
	/// Checks in order: the featured machine, a stored "true" flag, LobbyPersistentData, then the
	/// balance and level thresholds. The first check that passes returns unlocked.
	/// </summary>
	private bool isStageLocked(StageRequirements requirements)
	{			
		string unlockedToken = "true";
		
		if(PlayerPreferencesWriter.HasKey(FEATURED_MACHINE_STRING))
		{
			string favMachine = PlayerPreferencesWriter.GetString(FEATURED_MACHINE_STRING);
			
			if (favMachine.Equals(requirements.stageName))
			{
				return false;
			}
		}
		
		if(PlayerPreferencesWriter.HasKey(STAGE_UNLOCKED_STRING+requirements.stageName))
		{
			string unlocked = PlayerPreferencesWriter.GetString(STAGE_UNLOCKED_STRING+requirements.stageName);
			
			if(unlocked.Equals(unlockedToken))
			{
				return false;
			}
		}
		
		if (LobbyPersistentData.instance.IsStageOpen(requirements.stageName))
		{
			// Only stages with a balance requirement also get the preference flag; stages with
			// zero requirements rely on the other checks.
			if (requirements.requiredBalance > 0)
			{
				StageUnlock.setStageUnlockedToPlayerPreferences(requirements.stageName);
			}
			return false;
		}
		
		// For example, requiredBalance 50000 with requiredLevel 5 unlocks for a level-6 player
		// holding 60000. The unlock is then recorded, so earlier checks still pass after the
		// balance drops to 1000. Zero requirements unlock for every player.
		if (currentPlayer.getBalance() >= requirements.requiredBalance && currentPlayer.getLevel() >= requirements.requiredLevel)
		{
			LobbyPersistentData.instance.SetStageUnlocked(requirements.stageName);
			
			if (requirements.requiredBalance > 0)
			{
				StageUnlock.setStageUnlockedToPlayerPreferences(requirements.stageName);
			}
			
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Loaded from the lobby's resource tag and instantiated without keeping a reference or adding
	/// an openWindows tag.
	/// </summary>
	private void displayWhatsNewScreen()
	{
		var whatsNewScreen = ResourceManager.sharedManager.LoadPrefab("WhatsNewScreen",stageSettings.lobbyTag);
		Instantiate(whatsNewScreen);
	}

	/// <summary>
	/// Callback from AdManager.showMoreGames. It fills the screen with the tile list and the
	/// textures it received, and keeps a tag in openWindows until the screen closes.
	/// </summary>
	private void onMoreGamesStart(Texture2D background, List<Texture2D> textures)
	{
		var launcher = new ScreenLauncher("MoreGames", stageSettings.lobbyTag, (screen) => {
			var moreGamesScreen = screen.GetComponentInParent<MoreGamesScreen>();
			
			var tilesData = AdManager.instance.getMoreGamesTilesList();
			moreGamesScreen.loadMoreGames(tilesData, textures, background);

			openWindows.Add(MORE_GAMES_WINDOW_OPEN_STRING);
			moreGamesScreen.OnClose = () => { bool b= openWindows.Remove(MORE_GAMES_WINDOW_OPEN_STRING); };
		});
		
		launcher.Launch(() => {});
	}   
	
	}
}
