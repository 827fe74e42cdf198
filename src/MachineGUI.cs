/*
 * Binds a slot machine's on-screen controls and labels to the game: Unity button callbacks become
 * the public events below, and setter methods push bets, wins, balance, level, jackpots and free
 * spins onto the display. Awake picks the text component each label writes through, and Start then
 * hooks the button handlers to those components and fields. setMachineSettings must run before the
 * free-spin and progressive-jackpot methods, because it builds the objects they call.
 * setButtonsToInSpinState locks and unlocks controls around a spin, and it works with
 * setCollectState through two shared flags so the collect button is restored correctly after a
 * spin.
 */
using UnityEngine;
using System.Collections;
using System;
using MelriRia;
using MelriRia.GUI;
using System.Collections.Generic;

public class MachineGUI : MonoBehaviour
{
	
	public SpinButton spinButton;
	public tk2dUIItem reelsSpinButton;
	public tk2dUIItem moreGamesButton;
	public tk2dUIItem openStoreButton;
	public tk2dUIItem settingsButton;
	public tk2dUIItem payTableButton;
	public tk2dUIItem menuButton;
	public CollectButton collectButton;
	public tk2dTextMesh winLabel;
	/// <summary>
	/// Each label has a text mesh field and an optional object field; Awake stores whichever one is
	/// used in a matching private ITextComponent, and every setter writes through that component
	/// only.
	/// </summary>
	private ITextComponent winLabelTextComponent;
	public GameObject winLabelObject;
	public tk2dTextMesh balanceLabel;
	private ITextComponent balanceLabelTextComponent;
	public GameObject balanceLabelObject;
	public GameObject freeSpinsContainer;
	public GameObject SparkelsOnFreeSpinsContainer; 
	public tk2dTextMesh freeSpinsAmount;
	public GameObject levelLabelObject;
	private ITextComponent levelLabelTextComponent;
	public tk2dTextMesh levelLabel;
	public tk2dTextMesh scoreLabel;
	private ITextComponent scoreLabelTextComponent;
	public GameObject scoreLabelObject;
	public GameObject jackpotBar;
	public tk2dTextMesh jackpotLabel;
	private ITextComponent jackpotLabelTextComponent;
	public GameObject jackpotLabelObject;
	public tk2dTextMesh betLabel;
	private ITextComponent betLabelTextComponent;
	public GameObject betLabelObject;
	public tk2dTextMesh totalBetLabel;
	private ITextComponent totalBetLabelTextComponent;
	public GameObject totalBetLabelObject;
	public tk2dUIItem betUpButton;
	public tk2dUIItem betDownButton;
	public tk2dUIItem maxBetButton;
	public tk2dUIItem FBButton;
	public tk2dUIItem linesUp;
	public tk2dUIItem linesDown;
	public tk2dUIItem btn_lines;
	public tk2dTextMesh LineLabel;
	public GameObject SparkelsOnBetUpObject;
	public tk2dUIProgressBar scoreProgressBar;

	public GameObject backgroundImage;
    public GameObject symbolsCollection;
    /// <summary>
    /// Found among the more-games button's children in Awake; stays null when none exists, which
    /// setMoreGamesButtonText checks for.
    /// </summary>
    private ILocalisedText moreGamesText;
	/// <summary>
	/// Starts true, so the first SpinPressed clears it and calls updateTextualPositions exactly
	/// once; later spins skip that call.
	/// </summary>
	private bool m_betButtonMessageDisplayed = true;

    /// <summary>
    /// betUp, betDown, maxBet, spin, collect, info, moreGames, moreCoins, openStore, settings and
    /// payTable are raised without a null check, so a listener must be attached before their
    /// buttons are used. The lines and speed-change events are checked first.
    /// </summary>
    public event betUpPressed onBetUpPressed;
	public event betDownPressed onBetDownPressed;
	public event LinesUpPressed onLinesUpPressed;
	public event LinesDownPressed onLinesDownPressed;
	public event LinesPressed onLinesPressed;
	public event maxBetPressed onMaxBetPressed;
	public event spinPressed onSpinPressed;
	public event OnSpeedChangedDuringAutoSpin onSpeedChangedDuringAutoSpin;
	public event collectPressed onCollectPressed;
	public event infoPressed onInfoPressed;
	public event moreGamesPressed onMoreGamesPressed;
    public event moreGamesPressed onMoreCoinsPressed;
    public event openStorePressed onOpenStorePressed;
	public event settingsPressed onSettingsPressed;
	public event payTablePressed onPayTableButtonPressed;

	/// <summary>
	/// Plain delegate fields invoked directly by OnAutoSpin and stopAutoSpin, so they must be
	/// assigned before the spin button raises its auto-spin callbacks.
	/// </summary>
	public System.Action onAutoSpin;
    public System.Action onAutoSpinStopped;
    private ITextComponent messagebarTextComponent;
    public GameObject m_messageLabelGameObject;
    public delegate void betUpPressed();
	public delegate void betDownPressed();
	public delegate void LinesUpPressed();
	public delegate void LinesDownPressed();
	public delegate void LinesPressed();
	public delegate void maxBetPressed();
	public delegate void spinPressed(SPIN_SPEED_SETTINGS speed);
	public delegate void OnSpeedChangedDuringAutoSpin(SPIN_SPEED_SETTINGS speed);
	public delegate void collectPressed();
	public delegate void infoPressed();
	public delegate void moreGamesPressed();
    public delegate void moreCoinsPressed();
    public delegate void openStorePressed();
	public delegate void settingsPressed();
	public delegate void payTablePressed();
	
	/// <summary>
	/// Remembers the last setCollectState value so that leaving the spin state can re-enable the
	/// collect button only when collecting is allowed.
	/// </summary>
	bool isCollectActive = false;	
	bool isSpinActive = false;
	/// <summary>
	/// Set by showAutoSpin and cleared by disableAutoSpin; it decides which branch
	/// setButtonsToInSpinState takes for the spin button itself.
	/// </summary>
	bool autoSpinActive = false;
    /// <summary>
    /// Guards showButtomBarMessageStrip: it is true while the message strip tween chain plays, and
    /// calls made during that time are dropped.
    /// </summary>
    bool isJackpotBarPopOutStatus = false;
	private tk2dUIItem m_moreCoinsButton;
    public GameObject m_MoreCoinsObject;
    /// <summary>
    /// Kept so OnDestroy can complete the running chain.
    /// </summary>
    GoTweenChain messageStripTween;

	/// <summary>
	/// Created only in setMachineSettings when the machine has progressive jackpots; the
	/// progressive jackpot setters dereference it without a check.
	/// </summary>
	private MelriRia.ProgressiveJackpotsGUI progressiveJackpotGUI;

	/// <summary>
	/// Set by setButtonsToInSpinState; setCollectState reads it so it never enables the collect
	/// button in the middle of a spin.
	/// </summary>
	bool isInSpinState = false;
	
	/// <summary>
	/// Last positive win shown. A zero win updates the label but not this field, so after 500, then
	/// 0, then 500 again, the second 500 plays no sparkles.
	/// </summary>
	long latestWin = 0;
	/// <summary>
	/// Stored by setLines and formatted into the message strip whenever the bet is changed.
	/// </summary>
	private int m_lines = 0;
	MelriRia.MachineSettings m_machineSettings;
	private GUILevelComponent levelGUI;
	private GUIBalanceComponent balanceGUI;
	/// <summary>
	/// Either a prefab component or a FreeSpinsContainer built from the scene fields, chosen in
	/// setMachineSettings.
	/// </summary>
	private IFreeSpinsContainer freeSpinsGUI;

	/// <summary>
	/// Runs before Start, so the text components and the more-coins button that Start and the
	/// setters use are resolved here first.
	/// </summary>
	void Awake()
	{
		moreGamesText = moreGamesButton.GetComponentInChildren(typeof(ILocalisedText)) as ILocalisedText;
		
		if (m_messageLabelGameObject != null)
		{
			messagebarTextComponent = m_messageLabelGameObject.GetComponentInChildren(typeof(ITextComponent)) as ITextComponent;
		}

		if (totalBetLabelObject == null)
		{
			totalBetLabelTextComponent = totalBetLabel;
		}
		else
		{
			totalBetLabelTextComponent = totalBetLabelObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
		}
		
		if (betLabelObject == null)
		{
			betLabelTextComponent = betLabel;
		}
		else
		{
			betLabelTextComponent = betLabelObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
		}
		
		// Unlike most labels, the win and level fallbacks also fill in the object field, because
		// setWinAmount, getWinTextPosition and getLevelStarTransform read the object directly.
		if (winLabelObject == null)
		{
			winLabelObject = winLabel.gameObject;
			winLabelTextComponent = winLabel;
		}
		else
		{
			winLabelTextComponent = winLabelObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
		}
		
		if (balanceLabelObject == null)
		{
			balanceLabelTextComponent = balanceLabel;
		}
		else
		{
			balanceLabelTextComponent = balanceLabelObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
		}

		if (scoreLabelObject == null)
		{
			scoreLabelTextComponent = scoreLabel;
		}
		else
		{
			scoreLabelTextComponent = scoreLabelObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
		}

		if (jackpotLabelObject == null)
		{
			jackpotLabelTextComponent = jackpotLabel;
		}
		else
		{
			jackpotLabelTextComponent = jackpotLabelObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
		}

		if (levelLabelObject == null)
		{
			levelLabelObject = levelLabel.gameObject;
			levelLabelTextComponent = levelLabel;
		}
		else
		{
			levelLabelTextComponent = levelLabelObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
		}

		if(m_MoreCoinsObject != null)
		{
			m_moreCoinsButton = m_MoreCoinsObject.GetComponent<tk2dUIItem>();
		}
		
		// Built last because both helpers take the label components resolved above.
		balanceGUI = GUIBalanceComponent.Create(balanceLabelTextComponent, gameObject);
		levelGUI = new GUILevelComponent(scoreProgressBar, levelLabelTextComponent, scoreLabelTextComponent);
	}
	
	// Use this for initialization
	protected virtual void Start () 
	{
		initSpinButton();
		// The max-bet button also subscribes onReelsSpinPressed after maxBetPress; multicast
		// delegates run in subscription order, so one click raises max bet and then starts a spin.
		reelsSpinButton.OnClick += onReelsSpinPressed;
		moreGamesButton.OnClick += MoreGamesPressed;
		openStoreButton.OnClick += OpenStorePressed;
		
		if (settingsButton != null)
        {
			settingsButton.OnClick += SettingsPressed;
		}

		if (payTableButton != null)
        {
			payTableButton.OnClick += payTableButtonPressed;
        }

		if (menuButton != null)
		{
			menuButton.OnDown += MenuPressed;
		}
		
		if (FBButton != null)
		{
			FBButton.OnDown += FBPressed;
		}
		

		betUpButton.OnClick += betUpPress;

		betDownButton.OnClick += betDownPress;

		if (linesUp != null)
			linesUp.OnClick += linesUpPressed;
		if (linesDown != null)
			linesDown.OnClick += linesDownPressed;
		if (btn_lines != null)
			btn_lines.OnClick += buttonLinesPressed;

		if (maxBetButton != null)
		{
			maxBetButton.OnClick += maxBetPress;

            maxBetButton.OnClick += onReelsSpinPressed;
        }
		if (collectButton != null)
			collectButton.OnCollectPress += onCollectPress;
		
		if(m_moreCoinsButton != null)
			m_moreCoinsButton.OnClick += MoreCoinsPressed;

		latestWin = 0;
		
		// Sets the initial win label text before any win is reported.
		winLabelTextComponent.text = "ACCOUNT_BALANCE_WIN";
	}
	
	/// <summary>
	/// Prefers the balance text mesh over the balance object and returns the origin when neither is
	/// set.
	/// </summary>
	public Vector3 getBalanceLabelPosition()
    {
		if (balanceLabel != null)
        {
            return balanceLabel.transform.position;
        }
        
        else if (balanceLabelObject != null)
        {
            return balanceLabelObject.transform.position;
        }

        return Vector3.zero;
    }
    
    /// <summary>
    /// Stores the settings for addedFreeSpinsAnimation and builds the machine-specific free-spin
    /// and progressive-jackpot displays. It must be called before setFreeSpins and the progressive
    /// jackpot setters.
    /// </summary>
    public void setMachineSettings(MachineSettings machineSettings)
    {
        m_machineSettings = machineSettings;

        if (machineSettings.data.hasCustomFreeSpinsContainer)
        {
            // The prefab is loaded for this machine's tag, placed at the spin button and parented
            // under this object.
            GameObject freeSpinsContainerPrefab = ResourceManager.sharedManager.LoadPrefab("Prefabs/UI/FreeSpinsScene/CustomFreeSpinsContainer", machineSettings.MACHINE_TAG);
            GameObject customFreeSpinsContainer = Instantiate(freeSpinsContainerPrefab);
            freeSpinsGUI = customFreeSpinsContainer.GetComponent<IFreeSpinsContainer>();
            freeSpinsGUI.setPosition(spinButton.transform.position);
            customFreeSpinsContainer.transform.parent = this.transform;
        }
        else
        {
            freeSpinsGUI = new FreeSpinsContainer(freeSpinsContainer, SparkelsOnFreeSpinsContainer, freeSpinsAmount);
        }

		if (machineSettings.data.jackpotConfiguration.hasProgressiveJackpots)
		{
			// When both label objects exist, the score label's parent wins because it is assigned
			// second. Each label's parent is first moved to local y -22.
			Transform parentTransformToUse = null;
			
			if (balanceLabelObject != null)
			{
				parentTransformToUse = balanceLabelObject.transform.parent;
				parentTransformToUse.localPosition = new Vector3(parentTransformToUse.localPosition.x, -22, parentTransformToUse.localPosition.z);
			}
			
			if (scoreLabelObject != null)
			{
				parentTransformToUse = scoreLabelObject.transform.parent;
				parentTransformToUse.localPosition = new Vector3(parentTransformToUse.localPosition.x, -22, parentTransformToUse.localPosition.z);
			}
			
			string progressiveJackpotPath = "Features/MachineFeatures/ProgressiveJackpots/ProgressiveJackpotsGUI";
			
			GameObject progressiveJackpotPrefab = ResourceManager.sharedManager.LoadPrefab(progressiveJackpotPath, machineSettings.MACHINE_TAG);
			GameObject progressiveJackpotInstance = Instantiate(progressiveJackpotPrefab);
			progressiveJackpotGUI = progressiveJackpotInstance.GetComponent<ProgressiveJackpotsGUI>();
			
			float progressiveJackpotYpos = 30f;			
			
			if (parentTransformToUse != null)
			{
				progressiveJackpotYpos = parentTransformToUse.localPosition.y;
				progressiveJackpotInstance.transform.parent = parentTransformToUse.parent;
			}
			else
			{
				progressiveJackpotInstance.transform.parent = this.transform;
			}
			// Places the jackpot GUI 33 units below the chosen parent's y. With a label parent at
			// -22 this gives -55; with no label objects it uses 30 - 33 = -3 under this transform.
			progressiveJackpotGUI.transform.localPosition = new Vector3(0,progressiveJackpotYpos-33,progressiveJackpotGUI.transform.localPosition.z);
		}
	}

	/// <summary>
	/// A spin started from the reels area or the max-bet button first tells the spin button that
	/// the press came from outside it, then goes through the same SpinPressed path using the speed
	/// the button currently shows.
	/// </summary>
	private void onReelsSpinPressed()
    {
        spinButton.onSpinPressedOutsideThisButton();
        SpinPressed(spinButton.getChosenSpinSpeed());
    }

	
	protected virtual void initSpinButton()
	{
		spinButton.onSpin += SpinPressed;
		spinButton.onAutoSpin += OnAutoSpin;
		spinButton.stopAutoSpin += stopAutoSpin;
		spinButton.spinSpeedChanged += SpinSpeedChanged;
	}
	
	void OnAutoSpin()
	{
		onAutoSpin();
	}
	
	void stopAutoSpin()
	{
		onAutoSpinStopped();
	}

	public virtual void showAutoSpin()
	{
		autoSpinActive = true;
		spinButton.ShowAutoSpin();
	}
	
	public virtual void disableAutoSpin()
	{
		autoSpinActive = false;
		spinButton.StopAutoSpin();
	}

	/// <summary>
	/// During a manual spin the spin controls stay clickable, so the spin can be stopped, unless
	/// the machine cascades or stopping is not enabled. During auto-spin only the Bonanza spin
	/// button gets its active sprite. Every other control is locked while spinning and unlocked
	/// afterwards, and collect is unlocked only if setCollectState last allowed it.
	/// </summary>
	public virtual void setButtonsToInSpinState (bool isInSpin, MachineType machineType, bool enableStopSpin) 
	{
		isInSpinState = isInSpin;
		
		if(isInSpin)
		{
			if(!autoSpinActive)
			{
				if(machineType == MachineType.CASCADE || !enableStopSpin)
				{
					Tools.disableButton(spinButton.UIButton, "Animates/SpinButton/Ui_spin_button_normal");
					Tools.disableButton(reelsSpinButton);
				}
			}
			// In autospin state
			else
			{

				if (spinButton is SpinButtonBonanza)
					Tools.enableButton(spinButton.UIButton,
						"Animates/SpinButton/Ui_spin_button_reel spin_active");
			}

			Tools.disableButton(openStoreButton, "Bonanza/Ui_Icon_shop_normal");
			Tools.disableButton(settingsButton, "Ui_Setting_btn_normal");
			Tools.disableButton(moreGamesButton, "Bonanza/Ui_Icon_more-games_normal");
			Tools.disableButton(betDownButton, "Ui_Spinner_bet_left_inactive");
			Tools.disableButton(betUpButton, "Ui_Spinner_bet_Right_inactive");
			Tools.disableButton(maxBetButton, "Ui_Maxbet_btn_inactive");
			Tools.disableButton(linesUp, "Ui_Spinner_bet_Right_inactive");
			Tools.disableButton(linesDown, "Ui_Spinner_bet_left_inactive");
			Tools.disableButton(payTableButton, "Ui_paytable_btn_normal");
			if (collectButton != null)
				collectButton.setEnabled(false);
		}
		else
		{
			Tools.enableButton(spinButton.UIButton, "Animates/SpinButton/Ui_spin_button_normal");
			Tools.enableButton(reelsSpinButton);
			Tools.enableButton(openStoreButton, "Bonanza/Ui_Icon_shop_normal");
			Tools.enableButton(settingsButton, "Ui_Setting_btn_normal");
			Tools.enableButton(moreGamesButton, "Bonanza/Ui_Icon_more-games_normal");
			Tools.enableButton(betDownButton, "Ui_Spinner_bet_left_normal");
			Tools.enableButton(betUpButton, "Ui_Spinner_bet_Right_normal");
			Tools.enableButton(maxBetButton, "Ui_Maxbet_btn_normal");
			Tools.enableButton(linesUp, "Ui_Spinner_bet_Right_normal");
			Tools.enableButton(linesDown, "Ui_Spinner_bet_left_normal");
			Tools.enableButton(payTableButton, "Ui_paytable_btn_normal");
			
			if (isCollectActive && collectButton != null)
            {
				collectButton.setEnabled(true);
			}
		}
	}

	public void DisableSpinButton()
	{
		Tools.disableButton(spinButton.UIButton, "Animates/SpinButton/Ui_spin_button_normal");
		Tools.disableButton(reelsSpinButton);
	}
	
	public void EnableSpinButton()
	{
		Tools.enableButton(spinButton.UIButton, "Animates/SpinButton/Ui_spin_button_normal");
		Tools.enableButton(reelsSpinButton);
	}
	
	public void setCollectState(bool canCollect, string collectTimeString)
	{
		isCollectActive = canCollect;
		if (collectButton != null)
        {
			// The collect button's display is always updated, but enabling it waits until the spin
			// ends, when setButtonsToInSpinState reapplies the stored flag.
			collectButton.Display(canCollect, collectTimeString);

			if (!isInSpinState)
			{
				collectButton.setEnabled(canCollect);
			}
		}
	}

	public void setBetDownButtonState(bool enabled)
	{
		if (enabled)
		{
			Tools.enableButton(betDownButton, "Ui_Spinner_bet_left_normal");
		}
		else
		{
			Tools.disableButton(betDownButton, "Ui_Spinner_bet_left_inactive");
		}
	}

	public void setBetUpButtonState(bool enabled)
	{
		if (enabled)
		{
			Tools.enableButton(betUpButton, "Ui_Spinner_bet_Right_normal");
		}
		else
		{
			Tools.disableButton(betUpButton, "Ui_Spinner_bet_Right_inactive");
		}
	}
	public void setMoreCoinsButtonState(bool enabled)
	{
		if (enabled)
		{
			Tools.enableButton(m_moreCoinsButton, "Bonanza/Ui_Icon_more-coins_normal");
		}
		else
		{
			Tools.disableButton(m_moreCoinsButton, "Bonanza/Ui_Icon_more-coins_inactive");
		}
	}

	public void setLineDownButtonState(bool enabled)
	{
		if (enabled)
		{
			Tools.enableButton(linesDown, "Ui_Spinner_bet_left_normal");
		}
		else
		{
			Tools.disableButton(linesDown, "Ui_Spinner_bet_left_inactive");
		}
	}
	
	public void setLineUpButtonState(bool enabled)
	{
		if (enabled)
		{
			Tools.enableButton(linesUp, "Ui_Spinner_bet_Right_normal");
		}
		else
		{
			Tools.disableButton(linesUp, "Ui_Spinner_bet_Right_inactive");
		}
	}
	
	public void setMaxBetButtonState(bool enabled)
	{
		if (enabled)
		{
			Tools.enableButton(maxBetButton, "Ui_Maxbet_btn_normal");
		}
		else
		{
			Tools.disableButton(maxBetButton, "Ui_Maxbet_btn_inactive");
		}
	}
	
	/// <summary>
	/// Requires setMachineSettings to have created the progressive jackpot GUI.
	/// </summary>
	public void setProgressiveJackpotStatus(eJackpotType jackpotType, bool status)
	{
		progressiveJackpotGUI.setProgressiveJackpotStatus(jackpotType, status);
	}

	/// <summary>
	/// Builds the bet-up sparkles on first use, at the bet-up sprite and parented here; later calls
	/// only reactivate the existing object until destroySparklesOnBet clears it.
	/// </summary>
	public void showNewMaxBet()
	{
		if (SparkelsOnBetUpObject == null)
		{
			
			// sparkles prefab
			GameObject newMaxBetSparkle = (GameObject)Resources.Load("Prefabs/MachineUI/SparkelsOnBetUp");
			SparkelsOnBetUpObject = Instantiate(newMaxBetSparkle);
			// position of sparkles
			SparkelsOnBetUpObject.gameObject.transform.position = betUpButton.GetComponentInChildren<tk2dSprite>().gameObject.transform.position;
			
			SparkelsOnBetUpObject.transform.parent = this.transform;
		}
		if (SparkelsOnBetUpObject != null)
			SparkelsOnBetUpObject.gameObject.SetActive(true);
	}
	
	public void destroySparklesOnBet()
	{
		if (SparkelsOnBetUpObject != null)
		{
			// Nulling the field after Destroy makes the next showNewMaxBet build fresh sparkles
			// instead of touching a destroyed object.
			Destroy(SparkelsOnBetUpObject);
			SparkelsOnBetUpObject = null;
		}
	}
	
	public void setFreeSpins(int freeSpins)
    {
		freeSpinsGUI.setFreeSpins(freeSpins);
		
		// Only containers that ask for it hide the spin button: it is hidden while any free spins
		// remain and shown again when the count is zero or negative.
		if (freeSpinsGUI.shouldHideSpinButton)
        {
			if (0 < freeSpins)
                spinButton.gameObject.SetActive(false);
			else 
                spinButton.gameObject.SetActive(true);
		}
	}
	
	public void addedFreeSpinsAnimation(int freeSpins)
    {
		freeSpinsGUI.playAddedFreeSpinsAnimation(freeSpins, m_machineSettings.MACHINE_TAG);
	}
	
	public void setLines(int lines)
    {
		m_lines = lines;
		if (LineLabel != null)
        {
			// The line count is formatted into a shared display format string, which the bet
			// buttons' message strip reuses through m_lines.
			LineLabel.text = string.Format(WHERE_IS_WILD_MYSTERY.BET_DISPLAY_NEW, lines);
		}
    }
    public void setBet(int bet)
    {
		betLabelTextComponent.text = Tools.getNumericFormatString(bet);
    }
    public void setTotalBet(int totalBet)
    {
		totalBetLabelTextComponent.text = Tools.getNumericFormatString(totalBet);
    }


	/// <summary>
	/// Sparkles appear only for a positive amount that differs from latestWin. They are placed at
	/// the top edge of the win label's renderer bounds, that is, its y position plus its
	/// half-height. The label text is updated in every case.
	/// </summary>
	public void setWinAmount(long winAmount)
	{
		if (latestWin != winAmount)
		{
			if (winAmount > 0)
			{
				this.latestWin = winAmount;

				GameObject winAmountSparkles = (GameObject)Resources.Load("Prefabs/UI/TotalWinSparklesSystem");
				GameObject winAmountSparklesObject = Instantiate(winAmountSparkles);
				winAmountSparklesObject.transform.position = new Vector3(winLabelObject.gameObject.transform.position.x,
																 winLabelObject.gameObject.transform.position.y + winLabelObject.gameObject.GetComponent<Renderer>().bounds.extents.y,
																 winLabelObject.gameObject.transform.position.z);
			}
		}
		
		winLabelTextComponent.text = Tools.getNumericFormatString(winAmount);
	}
	
	/// <summary>
	/// Uses a one-second rise animation by default.
	/// </summary>
	public void setBalance(long balance)
	{
		setBalance(balance, 1f);
	}

	public void setBalanceImmediate(long balance)
	{
		balanceGUI.setImmediate(balance);
	}
	
	public void setBalance(long balance, float riseAnimationDuration)
	{
		balanceGUI.setBalance(balance, riseAnimationDuration);
	}
	
	public void addToDisplayedBalance(long change)
	{
		balanceGUI.addToDisplayedBalance(change);
	}
	
	public void setScore(long score, int currentLevel)
	{
		levelGUI.setScore(score, currentLevel);
	}
	
	public void setLevel(int level)
	{
		levelGUI.setLevel(level);
	}
	
	public void setJackpot(long jackpot)
	{
		jackpotLabelTextComponent.text = Tools.getNumericFormatString(jackpot);

		// Amounts above ten million shrink the jackpot label to 90% so the longer number fits.
		if(jackpot > 10000000)
		{
			jackpotLabelTextComponent.gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 1);
		}
	}
	
	public void setProgressiveJackpotAmount(eJackpotType jackpotType, long amount)
	{
		progressiveJackpotGUI.setProgressiveJackpotAmount(jackpotType, amount);
	}

	public Vector3 getSpinButtonPosition()
	{
		return spinButton.gameObject.transform.position;
	}

	public Transform getLevelStarTransform()
	{
		return levelLabelObject.transform;
	}

	public Vector3 getWinTextPosition()
	{
		return winLabelObject.transform.position;
	}

	/// <summary>
	/// Moves the jackpot bar 170 units down, relative to its current local position, over 0.5 s,
	/// then retracts it after the given delay. The delay is counted from the start of the pop-out,
	/// so a value under 0.5 s starts the retraction before the bar has finished moving.
	/// </summary>
	public void popOutJackpotBar(float duration)
    {
		GoTweenConfig popOutJackpotBarTween = new GoTweenConfig().
			addTweenProperty(new PositionTweenProperty(
					new Vector3(0, -170, 0),
					true, true
				))
				.setEaseType(GoEaseType.BackInOut);

			GoTween popOutJackpotBarTween1 = new GoTween(jackpotBar.transform, 0.5f, popOutJackpotBarTween);
			Go.addTween(popOutJackpotBarTween1);
			StartCoroutine(retractJackpotAfterDelay(duration));
    }

	IEnumerator retractJackpotAfterDelay(float delay)
	{
		yield return new WaitForSeconds(delay);

		retractJackpotBar();
	}

	/// <summary>
	/// Mirrors popOutJackpotBar with a +170 relative move. Calling it on its own, without a pop-out
	/// first, shifts the bar upward from wherever it is.
	/// </summary>
	public void retractJackpotBar()
    {
		GoTweenConfig retractJackpotBarTween = new GoTweenConfig().
			addTweenProperty(new PositionTweenProperty(
					new Vector3(0, 170, 0),
					true, true
				))
				.setEaseType(GoEaseType.BackInOut);
			
			GoTween retractJackpotBarTween1 = new GoTween(jackpotBar.transform, 0.5f, retractJackpotBarTween);
			Go.addTween(retractJackpotBarTween1);
    }

	
    void infoPress()
    {
		onInfoPressed();
    }
	/// <summary>
	/// Shows the bet message strip when a message bar exists and removes any max-bet sparkles
	/// before raising the event.
	/// </summary>
	void betUpPress()
    {
		if (m_messageLabelGameObject != null)
		{
			showButtomBarMessageStrip(string.Format(WHERE_IS_WILD_MYSTERY.BET_DISPLAY_NEW, m_lines));
		}

		
		destroySparklesOnBet();
		onBetUpPressed();
    }
	void betDownPress()
    {
		if (m_messageLabelGameObject != null)
		{
			showButtomBarMessageStrip(string.Format(WHERE_IS_WILD_MYSTERY.BET_DISPLAY_NEW, m_lines));
		}
		onBetDownPressed();
    }

	
	void linesUpPressed()
	{
		if (onLinesUpPressed != null)
			onLinesUpPressed();
	}
	
	void linesDownPressed()
	{
		if (onLinesDownPressed != null)
			onLinesDownPressed();
	}

	void buttonLinesPressed()
	{
		if (onLinesPressed != null)
			onLinesPressed();
	}
	
	void onCollectPress()
    {
		onCollectPressed();
	}
	
	void maxBetPress()
    {
		destroySparklesOnBet();
		onMaxBetPressed();
    }
    /// <summary>
    /// Shared entry point for spins from the spin button, the reels area and max bet.
    /// </summary>
    public virtual void SpinPressed(SPIN_SPEED_SETTINGS speed)
    {
		if (m_betButtonMessageDisplayed)
		{
			m_betButtonMessageDisplayed = false;
			spinButton.updateTextualPositions();
		}
		
		onSpinPressed(speed);
	}
	
	public virtual void SpinSpeedChanged(SPIN_SPEED_SETTINGS speed)
	{
		if (onSpeedChangedDuringAutoSpin != null)
        {
			onSpeedChangedDuringAutoSpin(speed);
		}
	}
	
	void MoreGamesPressed()
    {
        onMoreGamesPressed();
	}

    void MoreCoinsPressed()
    {
        onMoreCoinsPressed();
    }
	
	void SettingsPressed()
	{
		onSettingsPressed();
	}

	void payTableButtonPressed()
    {
		onPayTableButtonPressed();
	}
	
	void OpenStorePressed()
    {
		onOpenStorePressed();
	}
	
	void MenuPressed()
    {
		
	}
	
	void FBPressed()
	{
		
	}
	
	void disableEvents()
	{
		reelsSpinButton.OnDown -= onReelsSpinPressed;
		openStoreButton.OnDown -= OpenStorePressed;
		moreGamesButton.OnDown -= MoreGamesPressed;
		menuButton.OnDown -= MenuPressed;
	}
	
	void Update()
	{
	}
	
	public void setMoreGamesButtonText(string text)
	{
		if (moreGamesText != null)
        {
			moreGamesText.SetText(text);
		}
	}
	
	public IBackgroundChanger getIBackgroundChanger()
	{
		if (backgroundImage != null)
        {
			return backgroundImage.GetComponent(typeof(IBackgroundChanger)) as IBackgroundChanger;
		}
		
		return null;
	}
	
	/// <summary>
	/// Hides the quick-spin button and shifts the spin button left by its box collider's
	/// half-width, taken from world-space bounds.
	/// </summary>
	public void disableQuickSpin()
	{
        spinButton.btn_quick.gameObject.SetActive(false);
		spinButton.transform.localPosition = new Vector3(spinButton.transform.localPosition.x - spinButton.transform.GetComponent<BoxCollider>().bounds.extents.x
            , spinButton.transform.localPosition.y ,spinButton.transform.localPosition.z);
    }
    /// <summary>
    /// Plays a three-step chain. The strip's parent slides 25 units along +y in 0.5 s, the text
    /// scrolls linearly from local x 1200 to -1200 in 5 s, and the parent returns in 0.5 s, about 6
    /// s in all. upPosition is captured at call time, and the guard flag keeps a second call from
    /// capturing a mid-tween position.
    /// </summary>
    void showButtomBarMessageStrip(string message)
    {
		if (messagebarTextComponent != null)
        {
			if (!isJackpotBarPopOutStatus)
            {
                messagebarTextComponent.text = message;

                float moveDownUpDistance = 25f;
                Transform messageStripPivotT = messagebarTextComponent.transform.parent;

                Vector3 downPosition = messageStripPivotT.transform.localPosition + new Vector3(0, moveDownUpDistance, 0);
                Vector3 upPosition = messageStripPivotT.transform.localPosition;
                
                Vector3 inPosition = new Vector3(1200, messagebarTextComponent.gameObject.transform.localPosition.y, messagebarTextComponent.gameObject.transform.localPosition.z);
                Vector3 scrollPosition = new Vector3(-1200, messagebarTextComponent.gameObject.transform.localPosition.y, messagebarTextComponent.gameObject.transform.localPosition.z);

                messagebarTextComponent.transform.localPosition = inPosition;
                
                messageStripTween = new GoTweenChain();

                GoTween moveDownTween = GoKitTweenExtensions.localPositionTo(messageStripPivotT.transform, 0.5f, downPosition, false);
                moveDownTween.easeType = GoEaseType.SineOut;
                messageStripTween.append(moveDownTween);
                GoTween scrollTween = GoKitTweenExtensions.localPositionTo(messagebarTextComponent.gameObject.transform, 5f, scrollPosition, false);
                scrollTween.easeType = GoEaseType.Linear;
                messageStripTween.append(scrollTween);
                GoTween moveUpTween = GoKitTweenExtensions.localPositionTo(messageStripPivotT.transform, 0.5f, upPosition, false);
                moveUpTween.easeType = GoEaseType.SineOut;
                messageStripTween.append(moveUpTween);


                messageStripTween.setOnCompleteHandler((tween) =>
                {
                    isJackpotBarPopOutStatus = false;
                });
            
                messageStripTween.play();
                // Set after play so that the completion handler clears it once the whole chain has
                // finished.
                isJackpotBarPopOutStatus = true;
            }
        }
    }
	
	/// <summary>
	/// Completing the chain first jumps the tweens to their end before this object goes away. The
	/// handlers attached in Start are then removed in the same order.
	/// </summary>
	void OnDestroy()
    {
		if (messageStripTween != null)
        {
			messageStripTween.complete();
		}

		reelsSpinButton.OnClick -= onReelsSpinPressed;
		moreGamesButton.OnClick -= MoreGamesPressed;
		openStoreButton.OnClick -= OpenStorePressed;
		
		if (settingsButton != null)
        {
			settingsButton.OnClick -= SettingsPressed;
		}

		if (payTableButton != null)
        {
			payTableButton.OnClick -= payTableButtonPressed;
		}
		
		if (menuButton != null)
		{
			menuButton.OnDown -= MenuPressed;
		}

		
		if (FBButton != null)
		{
			FBButton.OnDown -= FBPressed;
		}
		

		betUpButton.OnClick -= betUpPress;

		betDownButton.OnClick -= betDownPress;
		
		if (maxBetButton != null)
		{
			maxBetButton.OnClick -= maxBetPress;
			
			// Removes both max-bet subscriptions, matching the two added in Start.
			maxBetButton.OnClick -= onReelsSpinPressed;
		}
		if (collectButton != null)
			collectButton.OnCollectPress -= onCollectPress;
	}
}
