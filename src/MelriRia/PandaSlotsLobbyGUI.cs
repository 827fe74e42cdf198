/*
 * Drives a slot-machine lobby screen, connecting balance and level displays, a paged strip of
 * machine buttons, a featured-machine slot and the store, collect and settings buttons to handlers
 * inherited from AbstractLobbyGUI. Awake resolves components and builds a map from machine name to
 * every button showing that machine, so per-stage calls such as lock state or download progress
 * reach each copy of a machine. Start hides all pages, shows the saved current page and subscribes
 * the navigation and button events. Page changes slide a shared container by a fixed offset with a
 * GoTween, and m_IsMoving with m_goTween let a new press finish the running slide before starting
 * the next. The current page index is kept on a component found by GameObject name, read back in
 * Awake and written when a machine is pressed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
        public class PandaSlotsLobbyGUI : AbstractLobbyGUI
        {
                /// <summary>
                /// Several buttons can carry the same machine name, so each name maps to a list and
                /// every per-stage update loops over the whole list. setFeaturedMachineByName moves
                /// the featured button from its old name's list to its new one.
                /// </summary>
                private Dictionary<string, List<PandaSlotsLobbyMachineButton>> nameToMachineButtonsGroup = new Dictionary<string, List<PandaSlotsLobbyMachineButton>>();

                //Lobby UI components
                public tk2dUIItem openStoreButton;
                public GameObject balanceTextObject;
                /// <summary>
                /// Resolved in Awake through the ITextComponent interface on balanceTextObject; its
                /// transform is also the target position of both coin animations.
                /// </summary>
                private ITextComponent balanceText;
                private GUI.GUIBalanceComponent balanceComponent;
                public tk2dUIProgressBar levelProgress;
                public GameObject levelLabelObject;
                private ITextComponent levelLabel;
                public GameObject levelProgressLabelObject;
                private ITextComponent levelProgressLabel;
                private GUI.GUILevelComponent levelComponent;
                public PandaSlotsLobbyCollectButton collectButton;
                public tk2dUIItem settingsButton;
                public tk2dUIItem moreGamesButton;
                public tk2dSprite moreGamesSprite;
                /// <summary>
                /// Root object whose child PandaSlotsLobbyMachineButton components are collected in
                /// Awake into allPagesMachineButtons and the name map.
                /// </summary>
                public GameObject PandaSlotsLobbyMachineButtonsHost;
                public GameObject _downloadFailedPopupPrefab;
                public GameObject coinToShootPrefab;
                public tk2dUIItem _nextPageButton;
                public tk2dUIItem _prevPageButton;
                public GameObject m_FeaturedMachine;
                private tk2dSpriteCollectionData _spriteCollectionData;
                public tk2dUIItem moreSlots;
                /// <summary>
                /// Indexed with the same page index as m_Pages, so it needs at least as many
                /// entries as there are pages.
                /// </summary>
                public GameObject[] m_PageIndicator;
                public GameObject[] m_Pages;
                /// <summary>
                /// Container whose local position the slide tween moves; incoming pages are placed
                /// relative to the current page's local x, offset by the same 1200 units that the
                /// container moves.
                /// </summary>
                public GameObject m_AllPages;
                public GameObject fbConnectButtonObject;

                //Lobby dynamic components
                public string m_defaultFeaturedMachine;

                /// <summary>
                /// Looked up on this GameObject in Awake and initialised with the page buttons; the
                /// stage enter and exit sequences are handed to it.
                /// </summary>
                private ILobbyInOutAnimationController stageInOutAnimationController;

                /// <summary>
                /// Holds the page index and featured machine name; it is read in Awake and written
                /// on machine press and featured-machine changes.
                /// </summary>
                private PandaSlotsLobbyPersistentData curLobbyData;

                /// <summary>
                /// Fixed after Awake; used for requirements, the enabled status and
                /// ShouldEnterStageAfterDownload, while SetUIStatus walks the name map instead.
                /// </summary>
                private PandaSlotsLobbyMachineButton[] allPagesMachineButtons;
                /// <summary>
                /// Index of the visible page; during a slide it still names the outgoing page until
                /// the completion callback advances it.
                /// </summary>
                int m_currentPage = 0;
                int m_numberOfPages;
                /// <summary>
                /// True from the start of a slide until its completion callback runs; a press
                /// during a slide completes m_goTween before it starts a new one.
                /// </summary>
                bool m_IsMoving = false;
                bool m_isCleanUpForMoreInfoNeeded = false;

                //Tweens
                GoTween m_goTween;
                public GoEaseType m_SwipeEypeType;
                public float SWIPE_ANIMATION_DURATION;
                /// <summary>
                /// First tk2dSprite and first machine button under m_FeaturedMachine, found in
                /// Awake; the sprite's collection supplies the reel images by name.
                /// </summary>
                private tk2dSprite featuredMachineSprite;
                private PandaSlotsLobbyMachineButton featuredMachineButton;

                // Progressive Jackpots
                private Action<long> OnGoldenJackpotChanged;

                /// <summary>
                /// Order matters here: the persistent data must exist before m_currentPage is read
                /// from it, and the name map must be complete before press handlers and jackpot
                /// subscriptions are attached.
                /// </summary>
                void Awake()
                {
                        balanceText = (ITextComponent)balanceTextObject.GetComponent(typeof(ITextComponent));
                        levelProgressLabel = (ITextComponent)levelProgressLabelObject.GetComponent(typeof(ITextComponent));
                        levelLabel = (ITextComponent)levelLabelObject.GetComponent(typeof(ITextComponent));
                        balanceComponent = GUI.GUIBalanceComponent.Create(balanceText, gameObject);


                        levelComponent = new GUI.GUILevelComponent(levelProgress, levelLabel, levelProgressLabel);

                        // When no object has this name, one is created with the data component, so
                        // in that case the GetComponent call below finds a component.
                        GameObject tempPersistentObject = GameObject.Find("PersistentData");
                        if (tempPersistentObject == null)
                        {
                                tempPersistentObject = new GameObject("PersistentData");
                                tempPersistentObject.AddComponent<PandaSlotsLobbyPersistentData>();
                        }
                        curLobbyData = tempPersistentObject.GetComponent<PandaSlotsLobbyPersistentData>();
                        // Overwritten on every Awake, so the default always matches this lobby's
                        // own setting.
                        curLobbyData.defaultFeaturedMachine = m_defaultFeaturedMachine;

                        // Only stored here; loadPage in Start makes it visible, so it must be
                        // below the number of pages.
                        m_currentPage = curLobbyData.m_currentPage;

                        allPagesMachineButtons = PandaSlotsLobbyMachineButtonsHost.GetComponentsInChildren<PandaSlotsLobbyMachineButton>();
                        stageInOutAnimationController = (ILobbyInOutAnimationController)GetComponent(typeof(ILobbyInOutAnimationController));
                        // The controller gets its own list copy of the button array.
                        stageInOutAnimationController.Init(new List<PandaSlotsLobbyMachineButton>(allPagesMachineButtons));
                        foreach (PandaSlotsLobbyMachineButton b in allPagesMachineButtons)
                        {
                                var machineName = b.machineName;

                                // For example, two buttons named the same on different pages end
                                // up in one list of two, and both receive later updates for that
                                // name.
                                if(!nameToMachineButtonsGroup.ContainsKey(machineName))
                                {
                                        nameToMachineButtonsGroup.Add(machineName, new List<PandaSlotsLobbyMachineButton>());
                                }

                                nameToMachineButtonsGroup[machineName].Add(b);
                        }

                        foreach (var machineButtonsGroup in nameToMachineButtonsGroup.Values)
                        {
                                foreach(var machineButton in machineButtonsGroup)
                                {
                                        // The lambda ignores its name argument and passes the
                                        // button itself, so the handler reads the button's
                                        // machineName at press time. Each foreach iteration
                                        // captures its own machineButton variable.
                                        machineButton.onMachinePress = (name) =>
                                        {
                                                onMachineButtonPress(machineButton);
                                        };
                                        if (machineButton.hasProgressiveJackpots)
                                        {
                                                // Every progressive-jackpot button is added to one
                                                // multicast delegate, so a single SetGoldJackpotText
                                                // call updates all of them.
                                                OnGoldenJackpotChanged += machineButton.onGoldenJackpotChanged;
                                        }
                                }
                        }

                        featuredMachineSprite = m_FeaturedMachine.GetComponentInChildren<tk2dSprite>();
                        // Kept so reel sprites can be looked up by a name built from the machine
                        // name in setFeaturedMachineByName.
                        _spriteCollectionData = featuredMachineSprite.Collection;
                        featuredMachineButton = m_FeaturedMachine.GetComponentInChildren<PandaSlotsLobbyMachineButton>();
                }

                /// <summary>
                /// Runs after this object's Awake, so m_currentPage already holds the saved page
                /// index when loadPage is called.
                /// </summary>
                void Start()
                {
                        SwipeDetection swipeControl = GetComponent<SwipeDetection>();
                        // All pages start hidden so that only the page loadPage activates is
                        // visible.
                        foreach (GameObject item in m_Pages)
                        {
                                item.SetActive(false);
                        }

                        // The page count comes from the m_Pages array; the wrap-around in both
                        // navigation handlers depends on it.
                        m_numberOfPages = m_Pages.Length;
                        loadPage(m_currentPage);
                        _nextPageButton.OnClick += onNextPagePressed;
                        _prevPageButton.OnClick += onPrevPagePressed;
                        moreSlots.OnClick += onNextPagePressed;
                        swipeControl.OnSwipeLeft += onPrevPagePressed;
                        swipeControl.OnSwipeRight += onNextPagePressed;

                        openStoreButton.OnClick += onOpenStorePress;
                        collectButton.OnCollectPress += onCollectPress;
                        settingsButton.OnClick += onSettingsPress;
                        moreGamesButton.OnClick += onMoreGamesPress;
                        GameObject moreInfoButton = moreGamesButton.gameObject;

                        if (fbConnectButtonObject != null)
                        {
                                //Handle Facebook connect incentive button press event
                                tk2dUIItem fbConnectButton = fbConnectButtonObject.GetComponent<tk2dUIItem>();
                                fbConnectButton.OnClick += onFbConnectButtonPress;
                        }
                }

                /// <summary>
                /// A null name is resolved first from the saved preference and then from the
                /// default. When the preference is used, featuredMachine is set to it beforehand,
                /// so the old and new names match below and no sprite change follows.
                /// </summary>
                public override void setFeaturedMachineByName(string machineName, Action onComplete)
                {
                        if(machineName == null)
                        {
                                if(PlayerPreferencesWriter.HasKey(Lobby.FEATURED_MACHINE_STRING))
                                {
                                        machineName = PlayerPreferencesWriter.GetString(Lobby.FEATURED_MACHINE_STRING);
                                        curLobbyData.featuredMachine = machineName;
                                }
                                else
                                {
                                        machineName = curLobbyData.defaultFeaturedMachine;
                                }
                        }

                        // When the featured root is inactive, or no stage requirements entry
                        // matches the name, the method returns without calling onComplete.
                        if (m_FeaturedMachine.activeSelf)
                        {
                                StageRequirements req = GameConfig.data.STAGES_REQUIREMENTS.Find(x => x.stageName.Equals(machineName));
                                if (req != null)
                                {
                                        string oldFeaturedMachine = curLobbyData.featuredMachine;
                                        // Reel sprite names are the machine name plus
                                        // "_Reel_Front". Example: old "A" and new "B" first show
                                        // A_Reel_Front, then switch to B_Reel_Front; if the names
                                        // are equal only the old sprite is set.
                                        int spriteIdx = _spriteCollectionData.GetSpriteIdByName(oldFeaturedMachine + "_Reel_Front");
                                        featuredMachineSprite.SetSprite(spriteIdx);
                                        featuredMachineButton.machineName = machineName;
                                        // featuredMachine must be non-null here for Equals to be
                                        // called on it.
                                        if (!oldFeaturedMachine.Equals(machineName))
                                        {
                                                int index = _spriteCollectionData.GetSpriteIdByName(machineName + "_Reel_Front");
                                                changeFeaturedMachineAnimation(index);
                                        }

                                        // The indexer needs the old name to be a key already; the
                                        // result of Remove is not used.
                                        var value = nameToMachineButtonsGroup[oldFeaturedMachine].Remove(featuredMachineButton);
                                        featuredMachineButton.machineName = machineName;
                                        if(!nameToMachineButtonsGroup.ContainsKey(machineName))
                                        {
                                                nameToMachineButtonsGroup.Add(machineName, new List<PandaSlotsLobbyMachineButton>());
                                        }

                                        nameToMachineButtonsGroup[machineName].Add(featuredMachineButton);
                                        // Reattached with the same behaviour as in Awake,
                                        // forwarding the button so its new machineName is
                                        // reported.
                                        featuredMachineButton.onMachinePress = (name) =>
                                        {
                                                onMachineButtonPress(featuredMachineButton);
                                        };
                                        curLobbyData.featuredMachine = machineName;
                                        // Saved so that a later call with a null name restores
                                        // this machine.
                                        PlayerPreferencesWriter.SetString(Lobby.FEATURED_MACHINE_STRING, machineName);
                                        onComplete();
                                }
                        }
                }

                /// <summary>
                /// The sprite is swapped at once; no tween is involved.
                /// </summary>
                void changeFeaturedMachineAnimation(int spriteIndexToChange)
                {
                        featuredMachineSprite.SetSprite(spriteIndexToChange);
                }

                public override void SetActiveFacebookConnectIncenative(bool isActive)
                {
                        if (fbConnectButtonObject != null)
                                fbConnectButtonObject.SetActive(isActive);
                }

                /// <summary>
                /// These private handlers forward tk2d and collect-button events, which take no
                /// arguments, to the base class's On* members.
                /// </summary>
                void onFbConnectButtonPress()
                {
                        OnFacebookPress();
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
                /// Matching is by exact stageName equality. Each button with the same name gets the
                /// same locked string, and buttons with no entry are not initialised here.
                /// </summary>
                public override void setStagesRequirements(List<StageRequirements> listOfRequirements)
                {

                        foreach (PandaSlotsLobbyMachineButton button in allPagesMachineButtons)
                        {
                                StageRequirements currentRequirements = listOfRequirements.Find(requirements => requirements.stageName == button.machineName);
                                if (currentRequirements != null)
                                {
                                        string lockedString = getLockedString(currentRequirements.requiredLevel, currentRequirements.requiredBalance);

                                        button.init(lockedString);
                                }
                        }
                }

                public override void setStagesButtonEnabledStatus(bool isEnabled)
                {
                        foreach (PandaSlotsLobbyMachineButton button in allPagesMachineButtons)
                        {
                                button.setButtonStatus(isEnabled);
                        }
                }

                public override void runStageEnterAnimationSequence(Action onCompletion)
                {
                        stageInOutAnimationController.RunStageEnterAnimationSequence(onCompletion);
                }

                public override void runStageExitAnimationSequence(Action onCompletion)
                {
                        stageInOutAnimationController.RunStageExitAnimationSequence(onCompletion);
                }

                /// <summary>
                /// The component takes progress first and level second.
                /// </summary>
                public override void setLevelProgress(int level, long progress)
                {
                        levelComponent.setScore(progress, level);
                }

                public override void setLevel(int level)
                {
                        levelComponent.setLevel(level);
                }

                /// <summary>
                /// Names not in the map are ignored, and every button for a known name gets the
                /// same lock state.
                /// </summary>
                public override void setStageLockState(string stageName, bool isLocked)
                {

                        if (nameToMachineButtonsGroup.ContainsKey(stageName))
                        {
                                foreach (PandaSlotsLobbyMachineButton button in nameToMachineButtonsGroup[stageName])
                                {
                                        button.updateLockState(isLocked);
                                }
                        }
                }

                public override void setCollectState(bool canCollect, string collectTimeString)
                {
                        // The collect button is shown and enabled from the same flag, so it can
                        // only be pressed when collection is possible.
                        collectButton.Display(canCollect, collectTimeString);
                        collectButton.setEnabled(canCollect);
                }

                public override void setBalance(long balance)
                {
                        // Uses a default duration of 1 for the balance change.
                        balanceComponent.setBalance(balance, 1f);
                }

                public override void setBalanceImmediate(long balance)
                {
                        balanceComponent.setImmediate(balance);
                }

                public override void setBalance(long balance, float duration)
                {
                        balanceComponent.setBalance(balance, duration);
                }

                /// <summary>
                /// With 15 coins and a 1.5 run: shootingDuration is 1.35, each coin flies for
                /// 1.5/15 = 0.1 and the gap is 0.5 × 1.35/15 = 0.045. The chain plays tween then
                /// delay 15 times, so coins launch one after another over about 15 × 0.145 = 2.175.
                /// </summary>
                public override void shootCoinsAnimation()
                {
                        int numCoins = 15;
                        float balanceRunDuration = 1.5f;
                        float shootingDuration = 0.9f * balanceRunDuration;
                        float coinDuration = balanceRunDuration / numCoins;
                        float shootingPeriod = 0.5f * (shootingDuration / numCoins);
                        GoTweenChain shootingChain = new GoTweenChain();

                        for (int i = 0; i < numCoins; i++)
                        {
                                // All coins are created up front and stay inactive until their
                                // tween begins.
                                GoTween shootingTween = getShootingCoinTween(collectButton.transform.position, balanceText.transform.position, coinDuration, coinToShootPrefab);
                                shootingChain.append(shootingTween);
                                shootingChain.appendDelay(shootingPeriod);
                        }
                        shootingChain.play();
                }


                public override void shootCoinsAnimationFromPosition(Vector3 shootingSourcePosition)
                {
                        // The source is shifted by -1 on z and the target takes that same z, so
                        // the coin flight stays in one depth plane.
                        Vector3 fromPosition = shootingSourcePosition - new Vector3(0, 0, 1f);
                        Vector3 toPosition = new Vector3(balanceText.transform.position.x, balanceText.transform.position.y, fromPosition.z);
                        
                        Tools.ShootCoinsAt(fromPosition, toPosition, 1.0f, 7, this);
                }
                
                /// <summary>
                /// A new coin is instantiated from the prefab on each call. It is activated only
                /// when its tween begins, so coins queued later in a chain stay hidden, and it is
                /// destroyed with a bounce sound on completion.
                /// </summary>
                private GoTween getShootingCoinTween(Vector3 fromPosition, Vector3 toPosition, float duration, GameObject prefab)
                {
                        GoTween shootingTween;
                        GameObject coin = Instantiate(prefab);
                        coin.SetActive(false);
                        coin.transform.position = fromPosition;

                        shootingTween = coin.transform.positionTo(duration, toPosition);

                        shootingTween.setOnBeginHandler((t) =>
                        {
                                coin.SetActive(true);
                        });

                        shootingTween.setOnCompleteHandler((t) =>
                        {
                                SoundManager.sharedManager().playEffect(CommonDefines.GLOBALS_AUDIO_COIN_BOUNCE);
                                // coin.gameObject is the coin object itself, so the whole instance
                                // is destroyed.
                                DestroyImmediate(coin.gameObject);
                        });

                        return shootingTween;
                }

                public override void setStageDownloadProgress(string stageName, float progress)
                {
                        if (nameToMachineButtonsGroup.ContainsKey(stageName))
                        {
                                foreach (PandaSlotsLobbyMachineButton button in nameToMachineButtonsGroup[stageName])
                                {
                                        button.setStageDownloadProgress(progress);
                                }
                        }
                }

                /// <summary>
                /// On failure the buttons are told only after the failure popup is closed; on
                /// success they are told at once. Names not in the map are skipped either way.
                /// </summary>
                public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string resultString)
                {
                        if (!downloadSucceeded)
                        {
                                ShowDownloadFailedPopup(() =>
                                {
                                        if (nameToMachineButtonsGroup.ContainsKey(stageName))
                                        {
                                                foreach (PandaSlotsLobbyMachineButton button in nameToMachineButtonsGroup[stageName])
                                                {
                                                        button.onStageDownloadCompleted(downloadSucceeded, resultString);
                                                }
                                        }
                                });
                        }
                        else
                        {
                                if (nameToMachineButtonsGroup.ContainsKey(stageName))
                                {
                                        foreach (PandaSlotsLobbyMachineButton button in nameToMachineButtonsGroup[stageName])
                                        {
                                                button.onStageDownloadCompleted(downloadSucceeded, resultString);
                                        }
                                }
                        }
                }

                /// <summary>
                /// Only failure is acted on: the UI is re-enabled and the popup is shown without a
                /// close callback. Success does nothing here.
                /// </summary>
                public void HandleChapterDownloadCompletion(string stageName, bool downloadSucceeded, string resultString)
                {
                        if (!downloadSucceeded)
                        {
                                SetUIStatus(true);
                                ShowDownloadFailedPopup(null);
                        }
                }

                /// <summary>
                /// The popup becomes a child of this lobby and is then moved 10 units lower on
                /// world z. The null check lets callers such as HandleChapterDownloadCompletion
                /// pass no close action.
                /// </summary>
                void ShowDownloadFailedPopup(Action onClose)
                {
                        GameObject downloadFailedPopup = Instantiate(_downloadFailedPopupPrefab);
                        downloadFailedPopup.transform.parent = transform;
                        Vector3 position = downloadFailedPopup.transform.position;
                        position.z -= 10.0f;
                        downloadFailedPopup.transform.position = position;
                        IDownloadFailedPopup downloadFailedPopupComponent = (IDownloadFailedPopup)downloadFailedPopup.GetComponent(typeof(IDownloadFailedPopup));
                        downloadFailedPopupComponent.Show(() =>
                        {
                                if (onClose != null)
                                {
                                        onClose();
                                }
                        });
                }

                /// <summary>
                /// No animation runs; the completion is invoked at once.
                /// </summary>
                public override void runStageLaunchAnimationSequence(string stageName, Action onComplete)
                {
                        onComplete();
                }

                public override void runStageLockedAnimationSequence(string stageName, Action onComplete)
                {
                }

                public override void onStageDownloadStarted(string stageName)
                {
                        if (nameToMachineButtonsGroup.ContainsKey(stageName))
                        {
                                foreach (PandaSlotsLobbyMachineButton button in nameToMachineButtonsGroup[stageName])
                                {
                                        button.onStageDownloadStarted();
                                }
                        }
                }

                /// <summary>
                /// Walks the name map rather than allPagesMachineButtons, so every button listed
                /// under any name, including one moved there by setFeaturedMachineByName, gets the
                /// status.
                /// </summary>
                public override void SetUIStatus(bool enabled)
                {
                        Debug.Log("SetUIStatus");

                        //Buttons events
                        openStoreButton.enabled = enabled;
                        collectButton.setEnabled(enabled);
                        settingsButton.enabled = enabled;
                        moreGamesButton.enabled = enabled;

                        foreach (var machineButtonsGroup in nameToMachineButtonsGroup.Values)
                        {
                                foreach (var machineButton in machineButtonsGroup)
                                {
                                        machineButton.setButtonStatus(enabled);
                                }
                        }
                }

                public override void setStageDownloadStatus(string stageName, bool isDownloading)
                {
                        if (nameToMachineButtonsGroup.ContainsKey(stageName))
                        {
                                foreach (PandaSlotsLobbyMachineButton button in nameToMachineButtonsGroup[stageName])
                                {
                                        button.setStageDownloadStatus(isDownloading);
                                }
                        }
                }

                /// <summary>
                /// Linear scan that returns true as soon as any page button shows the stage, and
                /// false when none does.
                /// </summary>
                public override bool ShouldEnterStageAfterDownload(string stageName)
                {
                        foreach (PandaSlotsLobbyMachineButton button in allPagesMachineButtons)
                        {
                                if (button.machineName == stageName)
                                        return true;
                        }
                        return false;
                }

                /// <summary>
                /// The delegate stays null when no button has progressive jackpots, so it is
                /// checked before the call.
                /// </summary>
                public override void SetGoldJackpotText(long goldJackpot)
                {
                        if (OnGoldenJackpotChanged != null)
                                OnGoldenJackpotChanged(goldJackpot);
                }

                /// <summary>
                /// Any running slide is finished first; the page index saved next is whatever
                /// m_currentPage holds at that point, so Awake can restore it.
                /// </summary>
                void onMachineButtonPress(PandaSlotsLobbyMachineButton machineButton)
                {
                        if(m_goTween != null)
                        {
                                m_goTween.complete();
                        }
                        curLobbyData.m_currentPage = m_currentPage;
                        OnMachinePress(machineButton.machineName);
                }

                void onOpenStorePress()
                {
                        OnOpenStore();
                }

                /// <summary>
                /// The next index wraps: with 3 pages, page 2 goes to 0. The incoming page is
                /// placed 1200 to the right of the current one and the container slides 1200 left.
                /// Indicators switch at once, while m_currentPage advances only in
                /// CleanUpAfterNextMove.
                /// </summary>
                void onNextPagePressed()
                {
                        if(!m_IsMoving)
                        {
                                int nextPage;
                        
                                if (m_currentPage < m_numberOfPages - 1)
                                {
                                        nextPage = m_currentPage + 1;
                                }
                                else
                                {
                                        nextPage = 0;
                                }

                                m_IsMoving = true;
                                m_Pages[nextPage].SetActive(true);
                                m_Pages[nextPage].transform.localPosition = new Vector3(m_Pages[m_currentPage].transform.localPosition.x + 1200, 0f, m_AllPages.transform.localPosition.z);
                                m_PageIndicator[nextPage].SetActive(true);
                                m_PageIndicator[m_currentPage].SetActive(false);
                                moveAnimation(SwipeDirection.Left, CleanUpAfterNextMove);
                        }
                        else
                        {
                                m_goTween.complete();
                                m_IsMoving = false;
                                onNextPagePressed();
                        }
                }

                /// <summary>
                /// Mirrors onNextPagePressed: with 3 pages, page 0 goes back to 2. The incoming
                /// page is placed 1200 to the left and the container slides 1200 right.
                /// </summary>
                void onPrevPagePressed()
                {
                        if(!m_IsMoving)
                        {
                                int prevPage;
                                if (m_currentPage > 0)
                                {
                                        prevPage = m_currentPage - 1;
                                }
                                else
                                {
                                        prevPage = m_numberOfPages - 1;
                                }

                                m_IsMoving = true;
                                m_Pages[prevPage].SetActive(true);
                                m_Pages[prevPage].transform.localPosition = new Vector3(m_Pages[m_currentPage].transform.localPosition.x - 1200, 0f, m_AllPages.transform.localPosition.z);
                                m_PageIndicator[prevPage].SetActive(true);
                                m_PageIndicator[m_currentPage].SetActive(false);
                                // Inline counterpart of CleanUpAfterNextMove: it hides the
                                // outgoing page, steps the index back with wrap-around and ends
                                // the move.
                                moveAnimation(SwipeDirection.Right, () => {
                                        m_Pages[m_currentPage].SetActive(false);
                                        if (m_currentPage > 0)
                                                m_currentPage--;
                                        else
                                                m_currentPage = m_numberOfPages - 1;

                                        m_IsMoving = false;
                                });
                        }
                        else
                        {
                                m_goTween.complete();
                                m_IsMoving = false;
                                onPrevPagePressed();
                        }
                }

                /// <summary>
                /// Right moves the container +1200 on local x and Left moves it -1200, starting
                /// from wherever it is. Example: after one next move from 0 it sits at -1200, and
                /// another Left takes it to -2400. The tween is stored in m_goTween so presses and
                /// machine selection can complete it.
                /// </summary>
                void moveAnimation(SwipeDirection swipeDirection, Action onCompleteOut)
                {
                        // Define direction
                        int direction; //Left = -1   Right = 1
                        if (swipeDirection == SwipeDirection.Right)
                        {
                                direction = 1;
                        }
                        else
                        {
                                direction = -1;
                        }

                        // Duration
                        float duration = SWIPE_ANIMATION_DURATION;
                        // End position
                        Vector3 endPos = new Vector3(m_AllPages.transform.localPosition.x + direction * 1200, m_AllPages.transform.localPosition.y, m_AllPages.transform.localPosition.z);
                        // GoTween
                        GoTween goTween = m_AllPages.transform.localPositionTo(duration, endPos);
                        // Set Ease Type
                        goTween.easeType = m_SwipeEypeType;
                        // Add goTween to member
                        m_goTween = goTween;
                        goTween.play();
                        // onComplete
                        goTween.setOnCompleteHandler((t) =>
                        {
                                onCompleteOut();
                        });
                }

                /// <summary>
                /// Shows the given page at the local origin and turns on its indicator; the
                /// container's own position is left as it is.
                /// </summary>
                void loadPage(int pageNumber)
                {
                        m_currentPage = pageNumber;
                        m_Pages[pageNumber].SetActive(true);
                        m_Pages[pageNumber].transform.localPosition = Vector3.zero;
                        m_PageIndicator[m_currentPage].SetActive(true);
                }
                /// <summary>
                /// Hides the outgoing page, then advances the index with wrap-around (last page
                /// back to 0) and clears m_IsMoving so the next press starts a fresh slide.
                /// </summary>
                void CleanUpAfterNextMove()
                {
                        m_Pages[m_currentPage].SetActive(false);
                        if (m_currentPage < m_numberOfPages - 1)
                                m_currentPage++;
                        else
                                m_currentPage = 0;

                        m_IsMoving = false;
                }

                /// <summary>
                /// Each part appears only when its requirement is positive. Level 5 with balance 0
                /// gives only the localized level text; level 0 with balance 1000 gives "1000";
                /// both give the level text, " &amp; " and "1000"; both zero give an empty string.
                /// The balance is not formatted.
                /// </summary>
                protected override string getLockedString(int requiredLevel, long requiredBalance)
                {

                        string requiredLevelText = string.Empty;
                        string requiredBalanceText = string.Empty;
                        string andText = string.Empty;

                        if (requiredLevel > 0)
                        {
                                requiredLevelText = string.Format(LocalizationManager.sharedManager.GetTextValue("Lobby_Machine_Unlocking_At_Level"), requiredLevel);
                        }

                        if (requiredBalance > 0)
                        {
                                requiredBalanceText = requiredBalance.ToString();
                        }

                        if (requiredLevel > 0 && requiredBalance > 0)
                        {
                                andText = " & ";
                        }

                        return string.Format("{0}{1}{2}", requiredLevelText, andText, requiredBalanceText);
                }

                void Update()
                {
                }

                /// <summary>
                /// Removes the click and collect handlers that Start attached to the buttons,
                /// including the optional Facebook connect button when it is set.
                /// </summary>
                void OnDestroy()
                {
                        openStoreButton.OnClick -= onOpenStorePress;
                        collectButton.OnCollectPress -= onCollectPress;
                        settingsButton.OnClick -= onSettingsPress;
                        moreSlots.OnClick -= onNextPagePressed;
                        moreGamesButton.OnClick -= onMoreGamesPress;
                        _nextPageButton.OnClick -= onNextPagePressed;
                        _prevPageButton.OnClick -= onPrevPagePressed;

                        if (fbConnectButtonObject != null)
                        {
                                //Handle Facebook connect incentive button press event
                                tk2dUIItem fbConnectButton = fbConnectButtonObject.GetComponent<tk2dUIItem>();
                                fbConnectButton.OnClick -= onFbConnectButtonPress;
                        }
                }

        }
}
