/*
 * Animates slot-reel spins with GoKit tween chains and keeps per-reel state in arrays indexed by
 * reel, sized from the column count. animateSpin loads the result symbols and starts every reel.
 * With the all-ways-wild feature on, a reel that showed only WILD in both the previous and the new
 * result is marked finished at once instead of spinning. Each spinning reel eases down one symbol
 * and then moves steadily down its populated strip. When that motion completes, a stop sequence
 * chosen by machine type plays; it sets the reel's finished flag. Once every flag is set, the loop
 * sound stops, reel positions reset and onAnimationEnd fires. StopReelAnimation cuts a running
 * reel short by copying its visible symbols below the window and tweening to them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MelriRia;

public class SpinAnimator : MonoBehaviour,ISpinAnimator {

    /// <summary>
    /// Gates the stop sequence in startFinalReelMovement. While false, finishing continuous motion
    /// does not start any stop tween.
    /// </summary>
    public bool gotSpinResults = true;
    const float EASE_IN_DURATION = 0.15f;
    const float DEFAULT_TWEEN_TIME_FOR_1_SYMBOL_LENGTH = 0.075f;

	AudioSource m_reelSpinSoundLoop;
    ReelSystem m_reelsList;

    float m_tweenTimeForOneSymbolLength;

    /// <summary>
    /// World position of symbol 0 on each reel, captured once in the constructor.
    /// moveSymbolsToProperPosition measures from it.
    /// </summary>
    Vector3[] m_actualTopSymbolPosition;

    /// <summary>
    /// Each running spin keeps one continuous-motion chain and one ending chain per reel.
    /// currentReelCanBeStopped reads the continuous-motion chain's state.
    /// </summary>
    GoTweenChain[] m_chainForContinuousMotion;
    GoTweenChain[] m_chainForReelEnding;
    /// <summary>
    /// Set per reel when its stop sequence ends or when the reel is skipped. All of them must be
    /// true before animationEnd runs.
    /// </summary>
    bool[] m_doesReelFinishedAnimation;

    MachineTableDimensions m_machineTableDimensions;
    String m_machineTag;

    bool m_shouldPlayReelSpinSound;

    MachineType m_machineType;

    SPIN_SPEED_SETTINGS m_spinSpeedType;
    MachineSettings m_machineSettings;
    public bool f_isAnimatingSpin { get; private set;}

    ISpinResult m_recentSpinResult;
    ISpinResult m_previousSpinResult;
    
    public event reelAnimationEndDelegate onReelAnimationEnded;

    public Action<Symbol> onSymbolStoppedOnReel{ get; set; }
    public Action onAnimationEnd{ get; set; }


    public SpinAnimator(ReelSystem reelSystem, MachineSettings machineSettings){
		m_machineTag = machineSettings.MACHINE_TAG;
		m_machineTableDimensions = machineSettings.GetMachineTableDimensions();
		m_shouldPlayReelSpinSound = machineSettings.HAS_REAL_SPIN_SOUND;
		m_machineType = machineSettings.MACHINE_TYPE;
		m_machineSettings = machineSettings;

		// Every per-reel array is sized from numOfColumns. reelSystem must expose at least that
		// many reels, each with a symbol at index 0, or updateActualTopSymbolPosition throws.
		int numOfReels = m_machineTableDimensions.numOfColumns;
		m_actualTopSymbolPosition = new Vector3[numOfReels];
		m_chainForContinuousMotion = new GoTweenChain[numOfReels];
		m_chainForReelEnding = new GoTweenChain[numOfReels];
        m_doesReelFinishedAnimation = new bool[numOfReels];
		m_reelsList = reelSystem;

        updateActualTopSymbolPosition();
        resetFalgsForStopSpin();
        f_isAnimatingSpin = false;
        m_spinSpeedType = SPIN_SPEED_SETTINGS.DEFAULT;
    }

    //ISpinAnimatorStart

    public void animateSpin(ISpinResult spinResult,SPIN_SPEED_SETTINGS speed){
		// m_recentSpinResult is assigned before startSpinAnimation and m_previousSpinResult only
		// after it. This lets shouldAnimateReel compare the previous result with the new one
		// during the start.
		m_spinSpeedType = speed;
		m_reelsList.loadSymbols(spinResult.resultSet.visualSymbolsArray);
		f_isAnimatingSpin= true;
		m_recentSpinResult = spinResult;
		startSpinAnimation ();
		m_previousSpinResult = spinResult;
	}
		
    public bool CanStopReelAnimation(int reelIndex){
		// A reel is stoppable only during a spin and only while its continuous-motion chain is
		// running. During the ease-in or the stop sequence this returns false.
		if(f_isAnimatingSpin){
			return currentReelCanBeStopped(reelIndex);
		}else{
			return false;
		}
        
    }

    public bool IsAnimatingSpin()
    {
        return f_isAnimatingSpin;
    }

    public int getStartingScatterBuildupReelIndex(){
		return m_reelsList.getScatterBuildupStartingReel();
	}
	// if there was no result yet in this class then save the result set as spin result
	public void handleInitialresultSetData(ResultSet resultSet){
		// This gives shouldAnimateReel a baseline for the first spin. Once any spin has run, later
		// calls are ignored.
		if(m_previousSpinResult==null){
			m_previousSpinResult = new SpinResult(resultSet);
		}
	}
    //ISpinAnimatorEnd

    void updateActualTopSymbolPosition()
    {
        for (int reelIndex = 0; reelIndex < m_actualTopSymbolPosition.Length; reelIndex++)
        {
            m_actualTopSymbolPosition[reelIndex] = m_reelsList.reelsList[reelIndex].symbolList[0].gameObject.transform.position;
        }
    }

    void resetFalgsForStopSpin()
    {
        for (int reelIndex = 0; reelIndex < m_doesReelFinishedAnimation.Length; reelIndex++)
        {
            resetReelFalgForStopSpin(reelIndex);
        }
    }

    void resetReelFalgForStopSpin(int reelIndex)
    {
        m_doesReelFinishedAnimation[reelIndex] = false;
    }

    void animationEnd()
    {
        // onAnimationEnd is invoked without a null check, so it must be assigned before any spin
        // can finish.
        f_isAnimatingSpin = false;

        m_reelsList.ResetReelsPosition();

        onAnimationEnd();
    }

    bool allReelsHaveFinishedAnimation()
    {
        // Returns true for an empty flag array. Otherwise it returns true only if no reel still
        // has a false flag.
        bool allReelsFinished = true;
        for (int reelIndex = 0; reelIndex < m_doesReelFinishedAnimation.Length; reelIndex++)
        {
            if (m_doesReelFinishedAnimation[reelIndex] == false)
            {
                allReelsFinished = false;
            }
        }
        return allReelsFinished;
    }

    void Start()
    {}

    void startSpinAnimation()
    {
        m_reelsList.resetScatterBuildupStartingReel();
        if (m_shouldPlayReelSpinSound)
		    m_reelSpinSoundLoop = SoundManager.sharedManager().PlayEffectLooped(ResourceManager.sharedManager.LoadSound(MachineResourcePathCustomizer.RESOURCE_REELS_SPIN_SOUND_LOOP_NAME,m_machineTag));

        setTimeTakenForASingleSymbolLengthToBeCoveredInContinuousMovement();

        // Skipped reels get their flag set at once, while animated reels get their strip
        // repopulated, their flag cleared and their tween chain started.
        for (int reelIndex = 0; reelIndex < m_chainForReelEnding.Length; reelIndex++)
        {
			if(!shouldAnimateReel(reelIndex)){
				m_doesReelFinishedAnimation[reelIndex] = true;
				continue;
			}
			m_reelsList.populateStrip(reelIndex, m_reelsList.getPopulatedSymbolsForReel(reelIndex));
            resetReelFalgForStopSpin(reelIndex);
            tweenForContinuousReelMovement(reelIndex);
        }
        // Reaching this point with all flags set means every reel was skipped. The spin then ends
        // synchronously inside animateSpin, and no tween callback is involved.
        if (allReelsHaveFinishedAnimation())
        {
            stopReelSpinSoundLoop();
            animationEnd();
        }

    }

    void stopReelSpinSoundLoop()
    {
        // Nulling the field makes later calls do nothing, so it is harmless to call this both from
        // the second-to-last reel and on the final reel.
        if (m_shouldPlayReelSpinSound && m_reelSpinSoundLoop != null)
        {
            SoundManager.sharedManager().StopEffectLooped(m_reelSpinSoundLoop);
            m_reelSpinSoundLoop = null;
        }
    }

    void tweenForContinuousReelMovement(int reelIndex)
    {
        // A new chain replaces the previous spin's chain for this reel. The ease-in tween plays
        // first, then the continuous tween.
        m_chainForContinuousMotion[reelIndex] = new GoTweenChain();

		GoTweenChain chain = m_chainForContinuousMotion[reelIndex].append(setEaseInTweenForReel(reelIndex));
		
        m_chainForContinuousMotion[reelIndex].append(setContinuousMotionForReel(reelIndex));
        
        m_chainForContinuousMotion[reelIndex].play();
    }

    void setTimeTakenForASingleSymbolLengthToBeCoveredInContinuousMovement()
    {

        // Only values from 0.05 to 0.075 seconds are accepted, and anything outside falls back to
        // 0.075. For example, 0.06 stays 0.06, while 0.1 becomes 0.075. QUICK speed then halves
        // the result, giving 0.03 or 0.0375.
        if ((m_machineSettings.data.reelSpinDurationPerSymbol < 0.05f)
                                        || (m_machineSettings.data.reelSpinDurationPerSymbol > 0.075f))
        {
			LogManager.sharedManager.LogWarnning ("Reel Spin Duration controlled form Machine Settings, takes its value in between 0.05 to 0.075 seconds");
            m_tweenTimeForOneSymbolLength = DEFAULT_TWEEN_TIME_FOR_1_SYMBOL_LENGTH;
        }
        else
        {
            m_tweenTimeForOneSymbolLength = m_machineSettings.data.reelSpinDurationPerSymbol;
        }
        float val = (SPIN_SPEED_SETTINGS.QUICK == m_spinSpeedType) ? 0.5f : 1f;
        m_tweenTimeForOneSymbolLength *= val;
    }

    GoTween setEaseInTweenForReel(int reelIndex)
    {
		// A relative move down by one symbol height with a SineIn curve over 0.15 seconds.
		// Relative moves add to the reel's current position, so successive tweens accumulate.
		PositionTweenProperty easeInTween = new PositionTweenProperty(new Vector3(0, -m_reelsList.symbolHeight, 0), true, true);
        GoTween easeInGoTween = new GoTween(
                                        m_reelsList.reelsList[reelIndex].transform,
                                        EASE_IN_DURATION,
                                        new GoTweenConfig().addTweenProperty(easeInTween).setEaseType(GoEaseType.SineIn)
                                        );
        return easeInGoTween;
    }

    GoTween setContinuousMotionForReel(int reelIndex)
    {
        // The reel travels its populated strip length less the visible rows plus one. For example,
        // 30 populated symbols and 3 rows give 26 shifts: 26 symbol heights in 26 × 0.075 = 1.95
        // seconds at default timing.
        int numOfShiftsToCoverContinuousShifting = m_reelsList.getPopulatedSymbolsForReel(reelIndex) - (m_machineTableDimensions.numOfRows + 1);
        float  howLongToMove= (m_reelsList.symbolHeight*numOfShiftsToCoverContinuousShifting);
        PositionTweenProperty topToBottomMotionTween = new PositionTweenProperty(new Vector3(0, -howLongToMove, 0), true, true);

        float durationForContinuousTween = numOfShiftsToCoverContinuousShifting * m_tweenTimeForOneSymbolLength;

        GoTweenConfig _goTweenConfig = new GoTweenConfig().addTweenProperty(topToBottomMotionTween);
        // The id carries the reel index on the tween. The completion lambda captures reelIndex
        // directly.
        _goTweenConfig.id = reelIndex;

        GoTween continousTween = new GoTween(
                                                m_reelsList.reelsList[reelIndex].transform,
                                                durationForContinuousTween,
                                                _goTweenConfig,
			                                    (c) => { onReelContinuousAnimationEnd(reelIndex); });
        return continousTween;
    }

    void onReelContinuousAnimationEnd(int reelIndex)
    {
		startFinalReelMovement(reelIndex);
    }

    void startFinalReelMovement(int reelIndex)
	{
		// Only DEFAULT and CLASSIC machine types get a stop sequence. For any other type, or while
		// gotSpinResults is false, this path leaves the reel's finished flag unset.
		if (gotSpinResults) {
			switch (m_machineType) {
			case MachineType.DEFAULT:
				stopNormalSpinAnimation (reelIndex);
				break;
			case MachineType.CLASSIC:
				stopClassicalSpinAnimation (reelIndex);
				break;
			}
		}
        m_reelsList.reelsList[reelIndex].onReelMovementStop();
    }

    void stopNormalSpinAnimation(int reelIndex)
    {
        m_chainForReelEnding[reelIndex] = new GoTweenChain();

        MachineTableDimensions _machineTableDimensions = m_machineTableDimensions;

        // The ending chain moves down the visible rows, overshoots down half a symbol and springs
        // back up half a symbol. The net move is rows × symbolHeight. With 3 rows at 0.075
        // seconds, the steps take 0.225 + 0.1 + 0.22 = 0.545 seconds.
        PositionTweenProperty bottomToTopMotionTween = new PositionTweenProperty(new Vector3(0, -m_reelsList.symbolHeight * _machineTableDimensions.numOfRows, 0), true, true);
        PositionTweenProperty middleToTopMotionTweenProperty = new PositionTweenProperty(new Vector3(0, -m_reelsList.symbolHeight / 2, 0), true, true);
        PositionTweenProperty middleToTopTweenProperty = new PositionTweenProperty(new Vector3(0, m_reelsList.symbolHeight / 2, 0), true, true);

        GoTween bottomToMiddleMotionTweenGoTween = new GoTween(
															m_reelsList.reelsList[reelIndex].transform, 
															m_tweenTimeForOneSymbolLength*_machineTableDimensions.numOfRows, 
			                                                new GoTweenConfig().addTweenProperty(bottomToTopMotionTween).setId(reelIndex),
		                                                    (c) => 
		                                                    {
                                                                playReelStopSound();
                                                                if (onSymbolStoppedOnReel != null)
                                                                {
                                                                    // c.id is the reel index set with setId. reelLengths
                                                                    // gives how many symbols from index 0 of this reel
                                                                    // are reported as stopped.
                                                                    int visibleSymbolsOnReel = _machineTableDimensions.reelLengths[c.id];
                                                                    for (int i = 0; i < visibleSymbolsOnReel; i++)
                                                                    {
                                                                        Symbol symbol = m_reelsList.reelsList[c.id].symbolList[i];
                                                                        onSymbolStoppedOnReel(symbol);
                                                                    }
                                                                }
                                                            });
        GoTween middleToTopMotionTweenGoTween = new GoTween(
															m_reelsList.reelsList[reelIndex].transform, 
			                                                0.1f, 
			                                                new GoTweenConfig().addTweenProperty(middleToTopMotionTweenProperty).setEaseType(GoEaseType.SineOut).setId(reelIndex)
                                                            );
        GoTween clampToTopMotionTweenGoTween = new GoTween(  
														m_reelsList.reelsList[reelIndex].transform, 
			                                            0.22f, 
			                                            new GoTweenConfig().addTweenProperty(middleToTopTweenProperty).setId(reelIndex),
                                                        (c) => { onReelFinishAnimation(c.id); }
		                                                    );
        m_chainForReelEnding[reelIndex].append(bottomToMiddleMotionTweenGoTween);
        m_chainForReelEnding[reelIndex].append(middleToTopMotionTweenGoTween);
        m_chainForReelEnding[reelIndex].append(clampToTopMotionTweenGoTween);

        PositionTweenProperty clampedMotionTweenProperty = new PositionTweenProperty(new Vector3(0, 0, 0), true, true);
        // A zero-distance tween lasting as long as the whole ending chain runs alongside it and
        // serves as a timer. When it ends, it resets the strip and raises onReelAnimationEnded for
        // this reel.
        GoTween clampedMotionTweenGoTween = new GoTween(
                                                    m_reelsList.reelsList[reelIndex].transform,
                                                    m_chainForReelEnding[reelIndex].duration,
			                                        new GoTweenConfig().addTweenProperty(clampedMotionTweenProperty).setId(reelIndex),
                                                    (c) => { m_reelsList.reelsList[c.id].resetStrip();if(onReelAnimationEnded!=null){onReelAnimationEnded(c.id);}}
				                                        );

        m_chainForReelEnding[reelIndex].play();
		Go.addTween(clampedMotionTweenGoTween);
	}

    void stopClassicalSpinAnimation(int reelIndex)
    {
		float delayVal = 0.2f;
        MachineTableDimensions _machineTableDimensions = m_machineTableDimensions;

        m_chainForReelEnding[reelIndex] = new GoTweenChain();
        // The classic stop moves down the visible rows and then shakes for delayVal seconds. With
        // 3 rows at 0.075 seconds, the move ends at 0.225 seconds and the reel finishes at 0.425
        // seconds.
        float totalTimeToEndAnimation = (m_tweenTimeForOneSymbolLength * _machineTableDimensions.numOfRows) + delayVal;
        PositionTweenProperty property = new PositionTweenProperty(new Vector3(0, 0, 0), true, true);
        GoTweenConfig end = new GoTweenConfig().addTweenProperty(property).setId(reelIndex);
        // A zero-distance timer spanning the move plus the shake. It marks the reel finished and
        // then resets its strip.
        GoTween destroyTween =new GoTween(
                                                    m_reelsList.reelsList[reelIndex].transform,
                                                    totalTimeToEndAnimation,
                                                                end,
                                                                (c) => { onReelFinishAnimation(c.id);
										m_reelsList.reelsList[c.id].resetStrip();
										}
												    );

        // A zero-distance timer as long as the downward move, used to play the stop sound when the
        // reel lands.
        GoTween contractReelTween = new GoTween(
                                                m_reelsList.reelsList[reelIndex].transform,
                                                m_tweenTimeForOneSymbolLength * _machineTableDimensions.numOfRows,
	                                            end, 
				                                (c) => {playReelStopSound();} );


        Vector3 toMoveVector = new Vector3(0, -m_reelsList.symbolHeight * _machineTableDimensions.numOfRows, 0);
        PositionTweenProperty movementToOppositeEdge = new PositionTweenProperty(toMoveVector, true, true);

        GoTween goMaxAndBack = new GoTween(
													m_reelsList.reelsList[reelIndex].transform,
													m_tweenTimeForOneSymbolLength * _machineTableDimensions.numOfRows,
			                                        new GoTweenConfig().addTweenProperty(movementToOppositeEdge).setId(reelIndex),
			                                        (c) => { }
		                                        );

        GoTweenConfig goConfigForShake = new GoTweenConfig().setEaseType(GoEaseType.Linear);
        // Shakes the reel's position by up to 5 units vertically during the delayVal-second
        // bounce.
        ShakeTweenProperty shakeTweenProperty = new ShakeTweenProperty(new Vector3(0, 5f, 0), GoShakeType.Position, 1, false);
        GoTween bounceBack = new GoTween(
													m_reelsList.reelsList[reelIndex].transform,
													delayVal,
													goConfigForShake.addTweenProperty(shakeTweenProperty),
			                                        (c) => { }
		                                            );

        m_chainForReelEnding[reelIndex].append(goMaxAndBack);
        m_chainForReelEnding[reelIndex].append(bounceBack);
        
		m_chainForReelEnding[reelIndex].play();

		Go.addTween(destroyTween);
		Go.addTween(contractReelTween);
	}

    void onReelFinishAnimation(int reelIndex)
    {
        // The loop sound is stopped early when the second-to-last reel finishes. For example, with
        // 5 reels this happens at reel index 3.
        if (reelIndex == (m_reelsList.reelsList.Count - 2))
        {
            stopReelSpinSoundLoop();
        }
        m_doesReelFinishedAnimation[reelIndex] = true;
        if (allReelsHaveFinishedAnimation())
        {
            stopReelSpinSoundLoop();
            // Classic machines kill every tween still targeting any reel transform, which ends
            // leftover timers or shakes before animationEnd resets positions.
            if (m_machineType == MachineType.CLASSIC)
            {
                foreach (Reel reel in m_reelsList.reelsList)
                {
                    Go.killAllTweensWithTarget(reel.gameObject.transform);
                }
            }
            animationEnd();
        }
    }

    void resetAllStrips()
    {
        foreach (Reel reel in m_reelsList.reelsList)
        {
            reel.resetStrip();
        }
    }

    public void StopReelAnimation(int reelIndex, int currentFirstVisibleSymbolOnReel)
    {
        if (currentReelCanBeStopped(reelIndex))
        {
            // The order matters: the continuous chain is halted first, then the symbols now in
            // view are captured before being copied into the slots below the window, and only then
            // does the tween toward them start.
            stopCurrentReel(reelIndex);
            Symbol[] currentVisibleSymbols = captureCurrentSymbolsVisibleOnReel(reelIndex, currentFirstVisibleSymbolOnReel);
            insertVisibleSymbolsInProperPosition(reelIndex, currentVisibleSymbols);
            moveSymbolsToProperPosition(reelIndex,currentFirstVisibleSymbolOnReel);
        }
        else
        {
            return;
        }
    }

    void moveSymbolsToProperPosition(int reelIndex,int currentFirstVisibleSymbolOnReel)
    {
		float symbolSpeed = 0;
		// Uses the same 0.05 to 0.075 range check as the spin timing, but QUICK speed does not
		// halve it here.
		if((m_machineSettings.data.reelSpinDurationPerSymbol<0.05f)
		   ||(m_machineSettings.data.reelSpinDurationPerSymbol >0.075f)
		   ){
			symbolSpeed = DEFAULT_TWEEN_TIME_FOR_1_SYMBOL_LENGTH;
		}else{
			symbolSpeed = m_machineSettings.data.reelSpinDurationPerSymbol;
		}

		Vector3 tileDest =	m_reelsList.reelsList[reelIndex].stripList[currentFirstVisibleSymbolOnReel].transform.position;
		// Moves by the vertical distance between the target strip symbol and the recorded top
		// position. The time is that distance in symbol heights times the per-symbol time: 4
		// heights at 0.075 seconds take 0.3 seconds.
		float tilesToMove = Math.Abs(tileDest.y - m_actualTopSymbolPosition[reelIndex].y);
		Vector3 to = new Vector3(0, -tilesToMove, 0);
                PositionTweenProperty topToBottomMotionTween = new PositionTweenProperty(to, true, true);
        GoTweenConfig _goTweenConfig = new GoTweenConfig().addTweenProperty(topToBottomMotionTween);
        _goTweenConfig.id = reelIndex;
		float time = tilesToMove/m_reelsList.symbolHeight * symbolSpeed;

        GoTween moveBack = new GoTween(
											m_reelsList.reelsList[reelIndex].transform,
											time,
                                            _goTweenConfig,
			                                (c) => { 
				
				// On arrival, complete() is called on this reel's continuous-motion chain.
				moveReelToEndOfContinuousMovement(reelIndex);
			});

		Go.addTween(moveBack);
    }

    void stopCurrentReel(int reelIndex)
    {
		m_chainForContinuousMotion[reelIndex].pause();
		m_chainForContinuousMotion[reelIndex].destroy();
    }

    Symbol[] captureCurrentSymbolsVisibleOnReel(int reelIndex, int currentFirstVisibleSymbolOnReel)
    {
        Symbol[] currentVisibleSymbols = new Symbol[m_machineTableDimensions.numOfRows];
        for (int nthSymbolOnReel = 0; nthSymbolOnReel < m_machineTableDimensions.numOfRows; nthSymbolOnReel++)
        {
            // Reads rows consecutive strip entries from currentFirstVisibleSymbolOnReel. That
            // index plus numOfRows must not exceed the strip length.
            currentVisibleSymbols[nthSymbolOnReel] = m_reelsList.reelsList[reelIndex].stripList[currentFirstVisibleSymbolOnReel + nthSymbolOnReel];
        }
        return currentVisibleSymbols;
    }

    void moveReelToEndOfContinuousMovement(int reelIndex)
    {
		m_chainForContinuousMotion[reelIndex].complete();
    }

    void insertVisibleSymbolsInProperPosition(int reelIndex, Symbol[] currentVisibleSymbols)
    {
        for (int i = 0; i < currentVisibleSymbols.Length; i++)
        {
			// Writes into the strip slots numOfRows + 1 through 2 × numOfRows. For 3 rows, those
			// are slots 4, 5 and 6, which get the captured symbols' index and sprites.
			Symbol un_used_symbol_for_now = m_reelsList.reelsList[reelIndex].stripList[m_machineTableDimensions.numOfRows + i + 1];
            Symbol newSymbol = currentVisibleSymbols[i];
            int itemIdentifier = newSymbol.symbolIndex;
            List<string> spriteNames = m_machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)itemIdentifier);
            un_used_symbol_for_now.setSymbol(itemIdentifier, spriteNames, m_machineSettings.HEIGHT_CONFIGURATION);
        }
    }

    bool currentReelCanBeStopped(int reelIndex)
    {
        if (m_chainForContinuousMotion[reelIndex] != null && m_chainForContinuousMotion[reelIndex].state == GoTweenState.Running)
            return true;
        return false;
    }

    void playReelStopSound()
    {
        // The sound is blocked for 0.2 seconds at default speed and 0.1 seconds otherwise, under
        // the REELSTOP key, so several reels stopping close together produce limited repeats.
        float timeToBlock = (m_spinSpeedType.Equals(SPIN_SPEED_SETTINGS.DEFAULT))?0.2f:0.1f;
        SoundManager.sharedManager().playEffectAndBlockForInterval(ResourceManager.sharedManager.LoadSound(MachineResourcePathCustomizer.RESOURCE_REEL_END_SOUND_NAME, m_machineTag),Constants.REELSTOP,timeToBlock);
    }
	bool isSymbolsColumnEqualsItem(ResultSymbolData[] column , string itemIdentifier){
		// Returns true without checking when the all-ways-wild feature is off, and also for an
		// empty column. Otherwise every row's item must equal itemIdentifier exactly.
		if(m_machineSettings.data.sideExperiencesConfiguration.hasAllWaysWildSideExperience){
			for(int row = 0; row < column.Length; row++){
				if(column[row].itemIdentifier != itemIdentifier){
					return false;
				}
			}
		}
		return true;
	}
	bool shouldAnimateReel(int reelIndex){
		// A reel is skipped only when the feature is on, a previous result exists, and this column
		// was entirely "WILD" in both the previous and the current result. Every other case spins
		// the reel.
		if(m_machineSettings.data.sideExperiencesConfiguration.hasAllWaysWildSideExperience){
			if(m_previousSpinResult != null){
				if(isSymbolsColumnEqualsItem(m_previousSpinResult.resultSet.actualSymbols[reelIndex],"WILD")){
					if(isSymbolsColumnEqualsItem(m_recentSpinResult.resultSet.actualSymbols[reelIndex],"WILD"))
					{
						return false;
					}
				}
			}
		}
		return true;
	}

}
