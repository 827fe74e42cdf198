/*
 * Coordinates one slot-machine spin from start to win display. Construct wires the spin animator,
 * line animator and reel events to this director and picks side-experience directors from the
 * machine's configuration. startSpin resets per-spin state and reaches beginSpin, either at once
 * or after finishing a running line animation. beginSpin starts the reel animation; when it ends,
 * onSpinAnimationEnd starts a win-display coroutine chosen by machine type, which ends with
 * EndSpin. Pause and Continue share a keyed pause state that PauseSpot and the display loops wait
 * on between steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using A;

public partial class SpinDirector : MonoBehaviour
{
	private const float fastWinLinesShowDuration = 0.5f;

	/// <summary>
	/// Raised by PauseSpot only when the director is not paused, so listeners can call Pause with
	/// their own key before the wait begins.
	/// </summary>
	public Action onPauseSpotEnter;

	protected MelriRia.ISpinAnimator spinAnimator;

	protected LineAnimator m_lineAnimator;

	protected IEntryPointsAnimator m_EntryPointsAnimations;

	protected MelriRia.ReelSystem reelSystem;

	/// <summary>
	/// Set by StopReelMovement when the player stops reels early; while true, OnReelAnimationEnded
	/// skips scatter build-up animations for the rest of the spin.
	/// </summary>
	private bool m_IS_CURRENT_SPIN_ON_FAST_SPEED;

	private SPIN_SPEED_SETTINGS spinSpeedSetting;

	protected ISpinResult spinResult;

	/// <summary>
	/// Index of the line win shown by the classic display; startSpin resets it to 0, so the classic
	/// flow shows the first winning line.
	/// </summary>
	private int currentLineIndex;

	private int currentOutcomeIndex;

	/// <summary>
	/// Guards EndSpin so onSpinEnd fires once per spin, even when the classic flow reaches EndSpin
	/// both early and at its end; startSpin clears it.
	/// </summary>
	private bool hasEndSpinCalled;

	private bool endCurrentLineDisplay;

	private DirectorDisplayBehaviour currentDisplayBehaviour;

	private bool ended;

	private bool spotEntered;

	private bool paused;

	protected bool isAutoSpinOn;

	/// <summary>
	/// Holds the running win-display coroutine so startSpin and StopWinCoroutine can stop it before
	/// a new spin.
	/// </summary>
	private IEnumerator displayWinCoroutineRoutine;

	private MelriRia.MachineSettings MachineSettings;

	private bool shouldAnimateScatterSpin = true;

	private List<ISideExperienceDirector> sideExperienceDirectors = new List<ISideExperienceDirector>();

	/// <summary>
	/// Free spins still to consume for the entry-point scatter animation; it grows by each result's
	/// freeSpins and drops by one per qualifying spin.
	/// </summary>
	private int scatterSpinNumber;

	/// <summary>
	/// One entry per distinct pause owner; the director stays paused until every key has been
	/// removed by Continue.
	/// </summary>
	private List<string> pauseKeyList = new List<string>();

	/// <summary>
	/// Per-spin count of how many of each symbol have stopped so far; beginSpin clears it before
	/// the reels move.
	/// </summary>
	private Dictionary<OddsData.SYMBOLS, int> symbolAppearanceConunterDuringSpin = new Dictionary<OddsData.SYMBOLS, int>();

	private List<IWin> mWins = new List<IWin>();

	private bool scatterPreSpinInProgress;

	/// <summary>
	/// Counts the scatter build-ups started in the current spin and is passed to the line animator;
	/// beginSpin resets it to 0.
	/// </summary>
	private int CurrentScatterBuildupWinsIndex;

	public event spinEndCallback onSpinEnd;

	public event spinStartCallback onSpinStart;

	public event DisplaySpinResultCallBack displaySpinResultCallBack;

	public event StopSpinCanBePerformed onStopSpinCanBePerformedEvent;

	public event OnSpinAnimationEnd spinAnimationEnd;

	public event winCallBack onWinCallBack;

	/// <summary>
	/// Each call adds another handler to the line animator and spin animator events. The reel-end
	/// handler is attached only when the animator is a SpinAnimator, so OnReelAnimationEnded's cast
	/// holds whenever it runs from that event. Side-experience directors are added in the fixed
	/// order of the checks below, one per enabled flag.
	/// </summary>
	public void Construct(MelriRia.ISpinAnimator spinAnimator, LineAnimator i_LineAnimator, MelriRia.ReelSystem reelSystem, MelriRia.MachineSettings machineSettings)
	{
		this.MachineSettings = machineSettings;
		m_lineAnimator = i_LineAnimator;
		m_lineAnimator.onLineShown += new LineAnimator.lineShownCallback(onLineDisplayed);
		m_EntryPointsAnimations = findEntryPointsAnimator();
		this.reelSystem = reelSystem;
		this.spinAnimator = spinAnimator;
		if (this.spinAnimator is SpinAnimator)
		{
			((SpinAnimator)this.spinAnimator).onReelAnimationEnded += new reelAnimationEndDelegate(OnReelAnimationEnded);
		}
		this.spinAnimator.onSymbolStoppedOnReel += new Action<Symbol>(onSymbolStoppedOnReel);
		spinAnimator.onAnimationEnd = (Action) Delegate.Combine(spinAnimator.onAnimationEnd, new Action(onSpinAnimationEnd));
		if (machineSettings.data.sideExperiencesConfiguration.hasPuzzleSideExperience)
		{
			sideExperienceDirectors.Add(new MelriRia.PuzzleSideExperienceDirector());
		}
		if (machineSettings.data.sideExperiencesConfiguration.hasWildDragonSideExperience)
		{
			sideExperienceDirectors.Add(new MelriRia.WildDragonSideExperienceDirector());
		}
		if (machineSettings.data.sideExperiencesConfiguration.hasGenieSideExperience)
		{
			sideExperienceDirectors.Add(new MelriRia.GenieSideExperienceDirector());
		}
		if (machineSettings.data.sideExperiencesConfiguration.hasSymbolSideBarSideExperience)
		{
			sideExperienceDirectors.Add(new MelriRia.SymbolSideBarSideExperienceDirector());
		}
		if (machineSettings.data.sideExperiencesConfiguration.hasCoinRain)
		{
			sideExperienceDirectors.Add(new MelriRia.CoinRainDirector());
		}
		if (machineSettings.data.sideExperiencesConfiguration.hasExpandedWilds)
		{
			sideExperienceDirectors.Add(new MelriRia.WildExpandedSideExperienceDirector());
		}
		if (machineSettings.data.sideExperiencesConfiguration.hasWildMultiplierSideExperience)
		{
			sideExperienceDirectors.Add(new MelriRia.WildMultiplierSideExperienceDirector());
		}
		if (machineSettings.data.sideExperiencesConfiguration.hasFreeSpinsConstReelChangeSideExprerience)
		{
			sideExperienceDirectors.Add(new MelriRia.ConstReelsChangedDuringFreeSpinsSideExperienceDirector());
		}
		if (machineSettings.data.sideExperiencesConfiguration.hasMatchAnySideExperience)
		{
			sideExperienceDirectors.Add(new MelriRia.MatchAnySideExperienceDirector());
		}
		if (machineSettings.data.sideExperiencesConfiguration.hasAllWaysWildSideExperience)
		{
			sideExperienceDirectors.Add(new MelriRia.AllwaysWildSideExperienceDirector());
		}
	}

	/// <summary>
	/// Plays a stop sound and particle for a stopped symbol only while enough reels remain for that
	/// symbol to still reach its winning count.
	/// </summary>
	private void onSymbolStoppedOnReel(Symbol symbol)
	{
		int num = -1;
		// Maps symbolIndex to the enum value at that position in Enum.GetValues, which lists
		// values by their underlying number.
		OddsData.SYMBOLS identifier = (OddsData.SYMBOLS) System.Enum.GetValues(typeof(OddsData.SYMBOLS)).GetValue(symbol.symbolIndex);
		if (!symbolAppearanceConunterDuringSpin.ContainsKey(identifier))
		{
			symbolAppearanceConunterDuringSpin.Add(identifier, 0);
		}
		symbolAppearanceConunterDuringSpin[identifier]++;
		// Finds the reel holding this symbol; if several reels held it, the last one wins, and if
		// none does num stays -1.
		for (int i = 0; i < reelSystem.reelsList.Count; i++)
		{
			if (reelSystem.reelsList[i].symbolList.Contains(symbol))
			{
				num = i;
			}
		}
		// Reels left after this one must cover the appearances still needed. Example: 5 reels,
		// symbol on reel 1, 3 needed, 1 seen so far: 5-1-1=3 >= 3-1=2, so effects play; on reel 3
		// it gives 1 >= 2, so they do not.
		if (reelSystem.reelsList.Count - 1 - num >= MachineSettings.SYMBOL_STOP_DEFINITIONS.GetRequiredNumOfAppearanceToWin(identifier) - symbolAppearanceConunterDuringSpin[identifier])
		{
			if (MachineSettings.SYMBOL_STOP_DEFINITIONS.SymbolHasStoppedSound(identifier))
			{
				int occurrencesToPlaySound = symbolAppearanceConunterDuringSpin[identifier];
				AudioClip symbolStoppedSound = MachineSettings.SYMBOL_STOP_DEFINITIONS.GetSymbolStoppedSound(identifier, occurrencesToPlaySound, MachineSettings.MACHINE_TAG);
				MelriRia.SymbolStopDefinition symbolStopDefinition = MachineSettings.SYMBOL_STOP_DEFINITIONS.symbolsList.Find((MelriRia.SymbolStopDefinition x) => x.symbol == identifier);
				// The block key joins the symbol name and machine tag, so repeats of the same
				// symbol are throttled by the definition's interval.
				MelriRia.SoundManager.sharedManager().playEffectAndBlockForInterval(symbolStoppedSound, symbolStopDefinition.symbol.ToString() + MachineSettings.MACHINE_TAG, symbolStopDefinition.intervalBetweenSound);
			}
			if (MachineSettings.SYMBOL_STOP_DEFINITIONS.SymbolHasStoppedParticle(identifier))
			{
				GameObject symbolParticleEffect = MachineSettings.SYMBOL_STOP_DEFINITIONS.GetSymbolParticleEffect(identifier, MachineSettings.MACHINE_TAG);
				GameObject gameObject = UnityEngine.Object.Instantiate(symbolParticleEffect);
				// Parented to the symbol so the effect follows it, then destroyed after 2 seconds.
				gameObject.transform.parent = symbol.transform;
				gameObject.transform.localPosition = Vector3.zero;
				UnityEngine.Object.Destroy(gameObject, 2f);
			}
		}
	}

	/// <summary>
	/// Runs as each reel stops. With build-up enabled and a valid starting reel, it stops the
	/// previous build-up and, unless the spin was stopped early, starts one on the next reel.
	/// Example: start index 3, reel 2 ends, so 3-1 &lt;= 2, the counter becomes 1 and reel 3
	/// animates for 2 seconds.
	/// </summary>
	private void OnReelAnimationEnded(int reelIndex)
	{
		if (!MachineSettings.HAS_SCATTER_BUILD_UP)
		{
			return;
		}
		int startingScatterBuildupReelIndex = ((SpinAnimator)spinAnimator).getStartingScatterBuildupReelIndex();
		if (startingScatterBuildupReelIndex < 0)
		{
			return;
		}
		m_lineAnimator.stopPreviousBuildup();
		if (reelIndex > 0 && startingScatterBuildupReelIndex - 1 <= reelIndex && !m_IS_CURRENT_SPIN_ON_FAST_SPEED)
		{
			CurrentScatterBuildupWinsIndex++;
			m_lineAnimator.ExecuteScatterBuildUpAnimation(reelIndex + 1, CurrentScatterBuildupWinsIndex, 2f);
		}
	}

	public void ShowAllActiveLines(int heighestActiveLine)
	{
		m_lineAnimator.clearLine();
		m_lineAnimator.showActiveLines(heighestActiveLine, 0.5f);
	}

	private IEnumerator lineClearDelayRoutine(float delayDuration)
	{
		yield return new WaitForSeconds(delayDuration);
	}

	public bool isPaused()
	{
		return paused;
	}

	/// <summary>
	/// Notifies spinAnimationEnd listeners first, then starts the win display for the machine type;
	/// machine types other than DEFAULT, CASCADE and CLASSIC start no display here.
	/// </summary>
	public void onSpinAnimationEnd()
	{
		if (this.spinAnimationEnd != null)
		{
			this.spinAnimationEnd();
		}
		if (MachineSettings.MACHINE_TYPE == MelriRia.MachineType.DEFAULT || MachineSettings.MACHINE_TYPE == MelriRia.MachineType.CASCADE)
		{
			displayWinCoroutineRoutine = displayWinCoroutine();
			StartCoroutine(displayWinCoroutineRoutine);
		}
		else if (MachineSettings.MACHINE_TYPE == MelriRia.MachineType.CLASSIC)
		{
			// Classic machines hand the result to the display callback before their own win
			// coroutine starts.
			this.displaySpinResultCallBack(spinResult);
			displayWinCoroutineRoutine = displayWinCoroutineClassic(spinResult);
			StartCoroutine(displayWinCoroutineRoutine);
		}
	}

	protected void EndSpin()
	{
		if (!hasEndSpinCalled)
		{
			hasEndSpinCalled = true;
			this.onSpinEnd(spinResult, spinSpeedSetting);
		}
	}

	public bool IsDisplayingLines()
	{
		return endCurrentLineDisplay;
	}

	public virtual bool canStopAnimationInProgress()
	{
		return spinAnimator.IsAnimatingSpin();
	}

	/// <summary>
	/// Raises onPauseSpotEnter only when not paused, then returns a coroutine that polls each fixed
	/// update until every pause key is released; callers yield on it to hold their flow.
	/// </summary>
	public Coroutine PauseSpot()
	{
		if (!paused)
		{
			onPauseSpotEnter();
		}
		return StartCoroutine(PauseRoutine());
	}

	public IEnumerator PauseRoutine()
	{
		while (paused)
		{
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Classic display runs in fixed stages: the winning line, then jackpot, big win and level-up,
	/// each preceded by a pause spot, then EndSpin. A spin that needs no waiting and has no big win
	/// or level-up ends early, and the later EndSpin does nothing because of hasEndSpinCalled.
	/// </summary>
	private IEnumerator displayWinCoroutineClassic(ISpinResult spinResult)
	{
		Debug.Log(j.wg(88885));
		bool isBigWin = spinResult.bigWinType != BIG_WIN_TYPE.NONE;
		bool hasLevelUp = spinResult.hasLevelUp;
		bool hasJackpotWin = spinResult.hasJackpot;
		bool isInAutoSpin = currentDisplayBehaviour == DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY;
		bool shouldWait = currentDisplayBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY || currentDisplayBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY_DELAY_LOSE || currentDisplayBehaviour == DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY;
		yield return PauseSpot();
		if (!shouldWait && !isBigWin && !hasLevelUp)
		{
			EndSpin();
		}
		if (0 < spinResult.lineWinsList.Count)
		{
			float winLinesExtraAnimTime = 0f;
			// Integer payout ratio picks the extra coin time: 3 to 4 gives 2s, 5 to 8 gives 4s,
			// above 8 gives 6s, under 3 gives none. Example: win 700 on bet 100 gives 7, so 4s.
			long num = spinResult.lineWinAmount / spinResult.bet;
			if (num < 5 && 3 <= num)
			{
				winLinesExtraAnimTime = 2f;
			}
			else if (5 <= num && num <= 8)
			{
				winLinesExtraAnimTime = 4f;
			}
			else if (num > 8)
			{
				winLinesExtraAnimTime = 6f;
			}
			float delayDuration = 0.5f;
			m_lineAnimator.BlinkPayTable(winLinesExtraAnimTime, this);
			m_lineAnimator.showLineWithSquares(spinResult.lineWinsList[currentLineIndex]);
			yield return new WaitForSeconds(delayDuration);
			m_lineAnimator.clearLine();
			if (MachineSettings.SpecialEffects.animateSymbolsOnWin)
			{
				animateSymbolsInARow(currentLineIndex);
			}
			if (winLinesExtraAnimTime > 0f)
			{
				m_lineAnimator.ShootCoinsFromClassicMachine(winLinesExtraAnimTime, this, !isBigWin);
				// During auto spin the coroutine waits out the coin animation unless a big win
				// follows, which has its own display.
				if (isInAutoSpin && !isBigWin)
				{
					yield return new WaitForSeconds(winLinesExtraAnimTime);
				}
			}
			else if (isInAutoSpin)
			{
				yield return new WaitForSeconds(1f);
			}
		}
		else
		{
			bool isLineUnRevealed = (spinResult.lineWinsList.Count == 0 && !isBigWin);
			if (isLineUnRevealed && (currentDisplayBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY_DELAY_LOSE || isInAutoSpin))
			{
				yield return new WaitForSeconds(0.5f);
			}
		}
		yield return PauseSpot();
		bool jackpotDisplayed = false;
		// Each of these loops runs twice: the first pass shows the item and waits 1s, the second
		// clears the line and exits; while paused it rechecks every 0.1s.
		while (hasJackpotWin)
		{
			if (paused)
			{
				yield return new WaitForSeconds(0.1f);
				continue;
			}
			if (jackpotDisplayed)
			{
				m_lineAnimator.clearLine();
				hasJackpotWin = false;
			}
			else
			{
				LineWinData lineWinData = spinResult.specialWins.Find((LineWinData a) => a.symbolType == OddsData.SYMBOLS.JACKPOT);
				m_lineAnimator.showLineWithSquares(lineWinData, false);
				jackpotDisplayed = true;
				yield return new WaitForSeconds(1f);
			}
		}
		yield return PauseSpot();
		bool hasDisplayedBigWin = false;
		while (isBigWin)
		{
			if (paused)
			{
				yield return new WaitForSeconds(0.1f);
				continue;
			}
			if (hasDisplayedBigWin)
			{
				m_lineAnimator.clearLine();
				isBigWin = false;
			}
			else
			{
				onWinCallBack(new BigWin(spinResult.winAmount, spinResult.bigWinType));
				hasDisplayedBigWin = true;
				yield return new WaitForSeconds(1f);
			}
		}
		yield return PauseSpot();
		bool levelUpDisplayed = false;
		while (hasLevelUp)
		{
			if (paused)
			{
				yield return new WaitForSeconds(0.1f);
			}
			else if (levelUpDisplayed)
			{
				m_lineAnimator.clearLine();
				hasLevelUp = false;
			}
			else
			{
				onWinCallBack(new LevelUp(spinResult.levelUpAmount));
				levelUpDisplayed = true;
				yield return new WaitForSeconds(1f);
			}
		}
		yield return PauseSpot();
		EndSpin();
	}

	public void changeSpinResult(ISpinResult spinResult)
	{
		this.spinResult = spinResult;
	}

	/// <summary>
	/// True while special wins remain beyond currentOutcomeIndex, a level-up is pending, or queued
	/// wins exist in mWins.
	/// </summary>
	protected bool hasSpecialResultToDisplay()
	{
		bool flag = spinResult.hasLevelUp;
		bool num = 0 < mWins.Count;
		bool result = currentOutcomeIndex < spinResult.specialWins.Count || flag || num;
		return result;
	}

	private bool hasBigWin()
	{
		return spinResult.bigWinType != BIG_WIN_TYPE.NONE;
	}

	/// <summary>
	/// MATCH_ANY machines always wait for the line display; other machines wait only for the two
	/// waiting behaviours or auto spin.
	/// </summary>
	private bool getShouldWaitForLineDisplayByMachineType(DirectorDisplayBehaviour currentBehaviour)
	{
		if (MachineSettings.CALCULATION_TYPE == MelriRia.CalculationType.MATCH_ANY)
		{
			return true;
		}
		return currentBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY || currentBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY_DELAY_LOSE || currentBehaviour == DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY;
	}

	/// <summary>
	/// MATCH_ANY machines never cycle through lines; other machines cycle only in auto spin.
	/// </summary>
	private bool getShouldCycleThroughLineByMachineType(bool isInAutoSpin)
	{
		if (MachineSettings.CALCULATION_TYPE == MelriRia.CalculationType.MATCH_ANY)
		{
			return false;
		}
		return isInAutoSpin;
	}

	/// <summary>
	/// Runs each winning symbol's animation to completion one after another, then waits 0.05s times
	/// the symbol's position, so the third symbol waits 0.1s; symbols without an animation add no
	/// delay.
	/// </summary>
	private IEnumerator runSymbolAnimationsOnWinningLineCoroutine(int lineIndex, bool soundShouldPlay = true)
	{
		LineWinData lineWin = spinResult.lineWinsList[lineIndex];
		List<Vector2> wonSymbols = lineWin.winningSymbols;
		for (int i = 0; i < wonSymbols.Count; i++)
		{
			Symbol symbol = reelSystem.getSymbol((int)wonSymbols[i].x, (int)wonSymbols[i].y);
			IEnumerator symbolAnimation = symbol.getAnimationForEvent(MelriRia.SymbolAnimationEvents.ON_WINNING_LINE_DRAWING, i, soundShouldPlay);
			if (symbolAnimation != null)
			{
				yield return StartCoroutine(symbolAnimation);
				yield return new WaitForSeconds(0.05f * i);
			}
		}
	}

	/// <summary>
	/// Gathers the winning symbols of all lines, so a symbol on several lines is animated once per
	/// line, and waits 1s afterwards only if at least one animation ran.
	/// </summary>
	private IEnumerator runSymbolsAnimationBeforeLinesRoutine()
	{
		bool shouldWait = false;
		List<Vector2> allWinningSymbols = new List<Vector2>();
		for (int k = 0; k < spinResult.lineWinsList.Count; k++)
		{
			LineWinData lineWin = spinResult.lineWinsList[k];
			allWinningSymbols.AddRange(lineWin.winningSymbols);
		}
		for (int i = 0; i < allWinningSymbols.Count; i++)
		{
			Symbol symbol = reelSystem.getSymbol((int)allWinningSymbols[i].x, (int)allWinningSymbols[i].y);
			IEnumerator symbolAnimation = symbol.getAnimationForEvent(MelriRia.SymbolAnimationEvents.ON_WINNING_LINE_DRAWING, i, false);
			if (symbolAnimation != null)
			{
				shouldWait = true;
				yield return StartCoroutine(symbolAnimation);
			}
		}
		if (shouldWait)
		{
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Shrinks each winning symbol to 0.8 over 0.25s and restores it over the next 0.25s. Non-WAYS
	/// machines stagger symbols by 0.1s, so symbol 2 shrinks at 0.2s and restores at 0.45s; WAYS
	/// machines pulse all symbols together at 0.1s and 0.35s.
	/// </summary>
	private void animateSymbolsInARow(int lineWinIndex)
	{
		GoTweenFlow goTweenFlow = new GoTweenFlow();
		LineWinData lineWinData = spinResult.lineWinsList[lineWinIndex];
		List<Vector2> winningSymbols = lineWinData.winningSymbols;
		for (int i = 0; i < winningSymbols.Count; i++)
		{
			Symbol symbol = reelSystem.getSymbol((int)winningSymbols[i].x, (int)winningSymbols[i].y);
			if (MachineSettings.data.calculationType != MelriRia.CalculationType.WAYS)
			{
				goTweenFlow.insert(i * 0.1f, tweenSymbolScale(symbol, 0.8f, 0.25f));
				goTweenFlow.insert(i * 0.1f + 0.25f, tweenSymbolScale(symbol, 1f, 0.25f));
			}
			else
			{
				goTweenFlow.insert(0.1f, tweenSymbolScale(symbol, 0.8f, 0.25f));
				goTweenFlow.insert(0.1f + 0.25f, tweenSymbolScale(symbol, 1f, 0.25f));
			}
		}
		goTweenFlow.play();
	}

	/// <summary>
	/// Builds a tween of the symbol sprite's transform toward the given x and y scale with z kept
	/// at 1; the completion handler does nothing.
	/// </summary>
	private GoTween tweenSymbolScale(Symbol symbol, float scaleFactor, float tweenTime)
	{
		GoTweenConfig config = new GoTweenConfig().setEaseType(GoEaseType.ExpoIn).addTweenProperty(new ScaleTweenProperty(new Vector3(scaleFactor, scaleFactor, 1f), false))
			.setEaseType(GoEaseType.SineIn);
		return new GoTween(symbol.sprite.gameObject.transform, tweenTime, config, delegate(AbstractGoTween tween)
		{
		});
	}

	/// <summary>
	/// Turns a displayed line into a win for onWinCallBack. Scatter and ordinary lines use the
	/// line's own amount, while bonus, jackpot and mystery box wins take their amounts from the
	/// current spin result.
	/// </summary>
	public void onLineDisplayed(LineWinData lineWinData)
	{
		IWin win;
		if (lineWinData.symbolType == OddsData.SYMBOLS.SCATTER)
		{
			win = new MelriRia.ScatterWin(lineWinData.winAmount);
		}
		else if (lineWinData.symbolType == OddsData.SYMBOLS.BONUS)
		{
			BonusResult bonusResult = spinResult.bonusResult;
			win = new BonusWin(bonusResult.bonusWin, bonusResult.bonusScore, bonusResult.bonusMultiplier);
		}
		else if (lineWinData.symbolType == OddsData.SYMBOLS.JACKPOT)
		{
			win = new MelriRia.JackpotWin(spinResult.jackpotWin, spinResult.jackpotType);
		}
		else if (lineWinData.symbolType == OddsData.SYMBOLS.MYSTERY_BOX)
		{
			win = new MelriRia.MysteryBoxWin(spinResult.mysteryBoxWin);
		}
		else
		{
			win = new LineWin(lineWinData.winAmount);
		}
		onWinCallBack(win);
	}

	/// <summary>
	/// Adding an existing key changes nothing, so one owner cannot stack pauses.
	/// </summary>
	public void Pause(string pauseKey)
	{
		if (!pauseKeyList.Contains(pauseKey))
		{
			pauseKeyList.Add(pauseKey);
			paused = true;
		}
	}

	/// <summary>
	/// Unpauses only when no keys remain; a call with an unknown key still unpauses if the list is
	/// already empty.
	/// </summary>
	public void Continue(string pauseKey)
	{
		if (pauseKeyList.Contains(pauseKey))
		{
			bool flag = pauseKeyList.Remove(pauseKey);
		}
		if (pauseKeyList.Count == 0)
		{
			paused = false;
		}
	}

	public void StopWinCoroutine()
	{
		if (displayWinCoroutineRoutine != null)
		{
			StopCoroutine(displayWinCoroutineRoutine);
		}
	}

	/// <summary>
	/// Stops the previous win display, resets per-spin flags, and starts the spin; if a line
	/// animation is still playing it is finished first and the spin begins 0.3s later.
	/// </summary>
	public virtual void startSpin(ISpinResult spinResult, DirectorDisplayBehaviour displayBehaviour, SPIN_SPEED_SETTINGS speed)
	{
		m_IS_CURRENT_SPIN_ON_FAST_SPEED = false;
		if (MachineSettings.MACHINE_TYPE == MelriRia.MachineType.DEFAULT || MachineSettings.MACHINE_TYPE == MelriRia.MachineType.CASCADE)
		{
			if (displayWinCoroutineRoutine != null)
			{
				StopCoroutine(displayWinCoroutineRoutine);
			}
		}
		else if (MachineSettings.MACHINE_TYPE == MelriRia.MachineType.CLASSIC && displayWinCoroutineRoutine != null)
		{
			StopCoroutine(displayWinCoroutineRoutine);
		}
		endCurrentLineDisplay = false;
		ended = false;
		hasEndSpinCalled = false;
		currentLineIndex = 0;
		currentOutcomeIndex = 0;
		currentDisplayBehaviour = displayBehaviour;
		if (m_lineAnimator.f_isDuringLineAnimation)
		{
			StartCoroutine(finishAnimatingLineNow(spinResult, speed));
		}
		else
		{
			beginSpin(spinResult, speed);
		}
	}

	public bool IsDisplayingWins()
	{
		return ended;
	}

	public virtual bool IsCurrentReelMoving(int reelIndex)
	{
		return spinAnimator.CanStopReelAnimation(reelIndex);
	}

	public bool IsReelAnimationStarted()
	{
		return spinAnimator.IsAnimatingSpin();
	}

	/// <summary>
	/// The scatter pre-spin step runs before the counters are cleared and the new result is stored.
	/// The stop-spin event fires right after the reels start, and a flying-sack win is reported at
	/// spin start.
	/// </summary>
	protected void beginSpin(ISpinResult spinResult, SPIN_SPEED_SETTINGS speed)
	{
		handleScatterPreSpinAnimation(spinResult);
		symbolAppearanceConunterDuringSpin.Clear();
		CurrentScatterBuildupWinsIndex = 0;
		spinSpeedSetting = speed;
		m_lineAnimator.clearLine();
		this.spinResult = spinResult;
		this.onSpinStart(spinResult);
		spinAnimator.animateSpin(spinResult, speed);
		if (this.onStopSpinCanBePerformedEvent != null)
		{
			this.onStopSpinCanBePerformedEvent();
		}
		if (MachineSettings.ENABLE_FLYING_SACK && spinResult.sackWinType != 0)
		{
			this.onWinCallBack(new FlyingSackWin(spinResult.flyingSackWinAmount, spinResult.sackWinType));
		}
	}

	/// <summary>
	/// Trace with 2 free spins awarded and the animator wanting scatter spins: this spin takes the
	/// count to 1 and only clears the flag; the next takes it to 0 and runs the animation; the spin
	/// after that finds 0 with a pre-spin in progress, runs it once more and restores the flag.
	/// </summary>
	private void handleScatterPreSpinAnimation(ISpinResult spinResult)
	{
		if (spinResult.freeSpins > 0)
		{
			scatterSpinNumber += spinResult.freeSpins;
		}
		if (m_EntryPointsAnimations != null && scatterSpinNumber > 0)
		{
			if (m_EntryPointsAnimations.ShouldAnimateOnScatterSpin)
			{
				scatterSpinNumber--;
				scatterPreSpinInProgress = true;
				if (!shouldAnimateScatterSpin)
				{
					m_EntryPointsAnimations.runScatterSpinAnimation();
				}
				shouldAnimateScatterSpin = false;
			}
		}
		else if (m_EntryPointsAnimations != null && scatterSpinNumber == 0 && m_EntryPointsAnimations.ShouldAnimateOnScatterSpin && scatterPreSpinInProgress)
		{
			scatterPreSpinInProgress = false;
			m_EntryPointsAnimations.runScatterSpinAnimation();
			shouldAnimateScatterSpin = true;
		}
	}

	/// <summary>
	/// Marks the spin as stopped early before stopping the reel, so later reel-end events skip
	/// scatter build-ups.
	/// </summary>
	public virtual void StopReelMovement(int reelIndex, int currentFirstVisibleSymbolOnReel)
	{
		m_IS_CURRENT_SPIN_ON_FAST_SPEED = true;
		spinAnimator.StopReelAnimation(reelIndex, currentFirstVisibleSymbolOnReel);
	}

	protected virtual IEnumerator finishAnimatingLineNow(ISpinResult spinResult, SPIN_SPEED_SETTINGS speed)
	{
		m_lineAnimator.finishLineAminationNow();
		yield return new WaitForSeconds(0.3f);
		beginSpin(spinResult, speed);
	}

	public void setIsAutoSpinOn(bool isAutoSpinOn)
	{
		this.isAutoSpinOn = isAutoSpinOn;
	}

	private void OnDisable()
	{
		m_lineAnimator.clearLine();
	}

	/// <summary>
	/// Returns the first entry-point animator found on any active GameObject in the scene, or null
	/// when none has one; with several, the one returned depends on the order Unity lists the
	/// objects.
	/// </summary>
	private IEntryPointsAnimator findEntryPointsAnimator()
	{
		object[] array = FindObjectsOfType(typeof(GameObject));
		foreach (object obj in array)
		{
			GameObject gameObject = (GameObject)obj;
			IEntryPointsAnimator entryPointsAnimator = (IEntryPointsAnimator)gameObject.GetComponent(typeof(IEntryPointsAnimator));
			if (entryPointsAnimator != null)
			{
				return entryPointsAnimator;
			}
		}
		return null;
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public delegate void DisplaySpinResultCallBack(ISpinResult spinResult);

	public delegate void OnSpinAnimationEnd();

	public delegate void StopSpinCanBePerformed();

	public delegate void spinEndCallback(ISpinResult spinResult, SPIN_SPEED_SETTINGS speed);

	public delegate void spinStartCallback(ISpinResult spinResult);

	public delegate void winCallBack(IWin win);
}
