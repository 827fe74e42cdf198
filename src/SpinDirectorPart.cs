/*
 * Shows a finished spin step by step in one coroutine, with its helpers beside it. First, symbols
 * that react to the reels stopping all play and are awaited. Then come line wins, special wins,
 * side experience wins gathered from every side experience director, a big win and a level up;
 * each special win gets an entry point animation chosen by its symbol type. Between steps the
 * coroutine yields PauseSpot. Its progress lives in fields shared with the rest of the director:
 * mWins, currentLineIndex and currentOutcomeIndex. currentOutcomeIndex is advanced here but never
 * reset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MelriRia;

public partial class SpinDirector
{
	/// <summary>
	/// Seconds each line stays shown in the endless cycle after the spin ended. The first pass
	/// during the display uses fastWinLinesShowDuration instead.
	/// </summary>
	private const float winLinesCycleDuration = 1.5f;

	// Shows a spin's outcome once its reels stopped (DEFAULT and CASCADE machines): the winning lines, then each special win,
	// side experience win, big win and level up (the machine pauses the director while it shows their screens), then ends
	// the spin and keeps cycling the winning lines until the next spin
	private IEnumerator displayWinCoroutine()
	{
		bool isInAutoSpin = currentDisplayBehaviour == DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY;
		bool shouldWait = getShouldWaitForLineDisplayByMachineType(currentDisplayBehaviour);
		bool shouldCycle = getShouldCycleThroughLineByMachineType(isInAutoSpin);
		List<LineWinData> lineWins = spinResult.lineWinsList;

		// mWins is rebuilt each spin from every side experience director. A director returning
		// null has no win this spin.
		mWins.Clear();
		foreach (ISideExperienceDirector sideExperienceDirector in sideExperienceDirectors)
		{
			IWin experienceWin = sideExperienceDirector.getExperienceWin(spinResult);
			if (experienceWin != null)
			{
				mWins.Add(experienceWin);
			}
		}

		if (this.displaySpinResultCallBack != null)
		{
			this.displaySpinResultCallBack(spinResult);
		}
		// Every on-stop symbol animation finishes before any win is shown.
		yield return StartCoroutine(runSymbolsAnimationOnSpinsStopRoutine());
		yield return PauseSpot();
		// A result with no line wait, special result or big win ends the spin at once. The display
		// only goes on if hasEndSpinCalled is still true after EndSpin.
		if (!shouldWait && !hasSpecialResultToDisplay() && !hasBigWin())
		{
			endCurrentLineDisplay = true;
			EndSpin();
			if (!hasEndSpinCalled)
			{
				yield break;
			}
		}

		if (0 < lineWins.Count)
		{
			if (m_EntryPointsAnimations != null)
			{
				m_EntryPointsAnimations.runWinLinesAnimation(spinResult);
			}
			yield return StartCoroutine(runSymbolsAnimationBeforeLinesRoutine());
			float lineAnimationDuration = isInAutoSpin ? LineAnimator.AUTO_SPIN_LINE_ANIMATION_DURATION : LineAnimator.LINE_ANIMATION_DURATION;
			m_lineAnimator.clearLine();
			m_lineAnimator.showAllLines(lineWins, lineAnimationDuration);
			// Waits for all lines to appear plus one fast-line duration before the single-line
			// pass begins.
			yield return StartCoroutine(lineClearDelayRoutine(lineAnimationDuration + fastWinLinesShowDuration));
			if (shouldCycle)
			{
				// currentLineIndex is a field, so the line on screen can be read outside this
				// coroutine. It is set back to 0 after the pass.
				for (currentLineIndex = 0; currentLineIndex < lineWins.Count; currentLineIndex++)
				{
					yield return PauseSpot();
					m_lineAnimator.clearLine();
					m_lineAnimator.showLineWithSquares(lineWins[currentLineIndex]);
					// Not awaited: each line stays for fastWinLinesShowDuration however long its
					// symbol animations run.
					StartCoroutine(runSymbolAnimationsOnWinningLineCoroutine(currentLineIndex, false));
					yield return new WaitForSeconds(fastWinLinesShowDuration);
				}
				currentLineIndex = 0;
			}
			m_lineAnimator.clearLine();
		}
		else if (!hasBigWin() && (currentDisplayBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY_DELAY_LOSE || isInAutoSpin))
		{
			yield return new WaitForSeconds(0.5f);
		}
		yield return PauseSpot();

		while (currentOutcomeIndex < spinResult.specialWins.Count)
		{
			LineWinData specialWin = spinResult.specialWins[currentOutcomeIndex];
			// The index moves past this win before the waits, so it already points at the next
			// special win while this one is on screen.
			currentOutcomeIndex++;
			runEntryPointsAnimationForSpecialWin(specialWin.symbolType);
			m_lineAnimator.clearLine();
			m_lineAnimator.showLineWithSquares(specialWin, false);
			yield return new WaitForSeconds(1f);
			yield return PauseSpot();
		}

		while (0 < mWins.Count)
		{
			IWin experienceWin = mWins[0];
			// Each win is removed before its callback, so mWins holds only the wins not yet shown.
			mWins.RemoveAt(0);
			onWinCallBack(experienceWin);
			yield return PauseSpot();
		}

		if (hasBigWin())
		{
			IWin bigWin = new BigWin(spinResult.winAmount, spinResult.bigWinType);
			if (m_EntryPointsAnimations != null)
			{
				m_EntryPointsAnimations.runBigWinAnimation(bigWin);
			}
			onWinCallBack(bigWin);
			yield return new WaitForSeconds(1f);
			yield return PauseSpot();
		}

		if (spinResult.hasLevelUp)
		{
			onWinCallBack(new LevelUp(spinResult.levelUpAmount));
			yield return new WaitForSeconds(1f);
			yield return PauseSpot();
		}

		m_lineAnimator.clearLine();
		// Entry point data is reset only after a non-cascading result or the last cascade of a
		// sequence, so it is kept across the steps of a cascade.
		CascadingSpinResult cascadingResult = spinResult as CascadingSpinResult;
		if (m_EntryPointsAnimations != null && (cascadingResult == null || cascadingResult.isLastInSequence))
		{
			m_EntryPointsAnimations.resetEntryPointsData();
		}
		ended = true;
		endCurrentLineDisplay = true;
		EndSpin();
		// the spin's end may have started the next spin (auto spin, free spins, the next cascade), which stops this display
		if (!hasEndSpinCalled || isInAutoSpin || lineWins.Count == 0 || MachineSettings.CALCULATION_TYPE == CalculationType.MATCH_ANY)
		{
			yield break;
		}
		// A single winning line just stays shown, with no cycling.
		if (lineWins.Count == 1)
		{
			m_lineAnimator.showLineWithSquares(lineWins[0]);
			yield break;
		}
		// The loop never exits by itself; the lines keep cycling until this coroutine is stopped.
		while (true)
		{
			for (currentLineIndex = 0; currentLineIndex < lineWins.Count; currentLineIndex++)
			{
				yield return PauseSpot();
				m_lineAnimator.clearLine();
				m_lineAnimator.showLineWithSquares(lineWins[currentLineIndex]);
				StartCoroutine(runSymbolAnimationsOnWinningLineCoroutine(currentLineIndex, false));
				yield return new WaitForSeconds(winLinesCycleDuration);
			}
		}
	}

	// Symbols that react to the reels stopping (a huge symbol splitting into its symbols) play together
	private IEnumerator runSymbolsAnimationOnSpinsStopRoutine()
	{
		// Every animation is started before any is awaited. The routine ends once the last of them
		// has finished.
		List<Coroutine> animations = new List<Coroutine>();
		for (int reelIndex = 0; reelIndex < reelSystem.reelsList.Count; reelIndex++)
		{
			foreach (Symbol symbol in reelSystem.reelsList[reelIndex].symbolList)
			{
				// reelIndex tells the symbol which reel it stands on. Symbols with nothing to play
				// for ON_SPINS_STOP return null and are skipped.
				IEnumerator symbolAnimation = symbol.getAnimationForEvent(SymbolAnimationEvents.ON_SPINS_STOP, reelIndex);
				if (symbolAnimation != null)
				{
					animations.Add(StartCoroutine(symbolAnimation));
				}
			}
		}
		foreach (Coroutine animation in animations)
		{
			yield return animation;
		}
	}

	/// <summary>
	/// Only SCATTER, BONUS and JACKPOT have entry point animations. Other symbol types, or a
	/// missing m_EntryPointsAnimations, do nothing.
	/// </summary>
	private void runEntryPointsAnimationForSpecialWin(OddsData.SYMBOLS symbolType)
	{
		if (m_EntryPointsAnimations == null)
		{
			return;
		}
		if (symbolType == OddsData.SYMBOLS.SCATTER)
		{
			m_EntryPointsAnimations.runScatterWinAnimation();
		}
		else if (symbolType == OddsData.SYMBOLS.BONUS)
		{
			m_EntryPointsAnimations.runBonusWinAnimation();
		}
		else if (symbolType == OddsData.SYMBOLS.JACKPOT)
		{
			m_EntryPointsAnimations.runJackpotWinAnimation();
		}
	}
}
