/*
 * Plays slot-reel cascade animations by building one GoTweenFlow of falling-symbol tweens and
 * playing it. CascadeAllSymbols hides every reel symbol, spawns a temporary copy of each one above
 * its reel, and drops the copies the full reel height, staggered by row and column.
 * CascadeCollapsingSymbols takes the symbols to remove from the next result's CASCADE_MACHINE
 * side-experience data. It drops copies of the survivors into the gaps, drops new symbols from the
 * next result in at the top, and hides the originals. In both methods the copies are destroyed
 * when the flow completes, and then OnComplete runs; the reels' symbol lists are never changed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MelriRia;

public class CascadingAnimatorComponent : ICascadingAnimatorComponent
{
	/// <summary>
	/// Minimum seconds between drop sounds; any drop landing sooner than this after the last played
	/// one stays silent.
	/// </summary>
	private const float TIME_BETWEEN_IMPACT_SOUNDS = 0.1f;
	/// <summary>
	/// Minimum seconds between removal impact sounds in playCascadeImpactSound.
	/// </summary>
	private const float TIME_TO_PLAY_REG_IMPACT_SOUNDS = 0.1f;
	/// <summary>
	/// Time.time of the last drop sound. It starts at 0, so no drop sound plays within the first
	/// 0.1 s of game time.
	/// </summary>
	private float lastTimePlayedImpactSound;
	private float lastTimePlayedRegImpactSound;
	/// <summary>
	/// Tag passed to InstantiateSymbol and to every ResourceManager load, so it must be set before
	/// either cascade method runs.
	/// </summary>
	private string resourceRequestTag;
	/// <summary>
	/// Cached by each cascade call so that playCascadeDropSound can read numberOfCascadeHitSounds
	/// when a tween completes later.
	/// </summary>
	private MachineSettings machineSettings;
	/// <summary>
	/// Multiplies every tween start delay and duration. It stays 0 unless setDelayFactor is
	/// assigned, and then every delay and duration becomes 0.
	/// </summary>
	private float delayFactor;

	/// <summary>
	/// Overwritten from settings only in CascadeAllSymbols, so CascadeCollapsingSymbols uses 0.02
	/// until CascadeAllSymbols has run once.
	/// </summary>
	private float delayPerRow = 0.02f;
	/// <summary>
	/// Column stagger, read only by CascadeAllSymbols.
	/// </summary>
	private float delayPerColumn;

    public float setDelayFactor
    {
        set { delayFactor = value; }
    }

    public void setResourceRequestTag(string resourceRequestTag)
    {
        this.resourceRequestTag = resourceRequestTag;
    }

    /// <summary>
    /// Drops copies of every symbol on the reels in from above
    /// </summary>
    /// <param name="onSymbolStopped">On symbol stopped.</param>
    public void CascadeAllSymbols(ReelSystem reelSystem, MachineSettings machineSettings, ISpinResult spinResult, Action<Symbol> onSymbolStopped, Action OnComplete)
    {
        // Originals are hidden so only the falling copies are visible; nothing in this method
        // shows them again afterwards.
        hideAllSymbols(reelSystem);

        this.machineSettings = machineSettings;
        delayPerRow = machineSettings.data.cascadeAnimationSettings.delayPerRow;
        delayPerColumn = machineSettings.data.cascadeAnimationSettings.delayPerColumn;

        GoTweenFlow symbolAnimationFlow = new GoTweenFlow();
        List<Symbol> animationSymbols = new List<Symbol>();

        for (int reelIndex = 0; reelIndex < reelSystem.reelsList.Count; reelIndex++)
        {
            // The reel we are currently iterating throughs symbols		
            Reel currentReel = reelSystem.reelsList[reelIndex];

            int symbolCount = currentReel.symbolList.Count;
            for (int symbolIndex = 0; symbolIndex < symbolCount; symbolIndex++)
            {
                Symbol symbol = currentReel.symbolList[symbolIndex];

                // A copy moves instead of the reel's own symbol, so the reel's list and the
                // originals' positions stay untouched.
                Symbol returningSymbol = reelSystem.InstantiateSymbol(resourceRequestTag);
                List<string> spriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)symbol.symbolIndex);
                returningSymbol.setSymbol(symbol.symbolIndex, spriteNames, machineSettings.HEIGHT_CONFIGURATION);

                // Index 0 is the top slot, so the top symbol gets nth = symbolCount and the bottom
                // one gets nth = 1; with 3 symbols, indices 0,1,2 give nth 3,2,1.
                int nth = symbolCount - symbolIndex;

                // Start height is (nth + symbolCount - 1) spacings above positionToAdd. With 3
                // symbols and spacing 100 the copies start at 500, 400 and 300, so the order from
                // top to bottom is kept.
                returningSymbol.transform.position = currentReel.positionToAdd + new Vector3(0.0f, currentReel.yDistanceBetweenSymbols * (nth + (symbolCount - 1)), 0.0f);

                // Every copy falls the same distance, the full reel height; in the example above
                // each falls 300, landing at 200, 100 and 0.
                float yPosition = -1 * (currentReel.yDistanceBetweenSymbols * symbolCount);

				// Lower rows and left reels start first; with delayPerRow 0.02 and delayPerColumn
				// 0.1, the bottom symbol of reel 2 starts at 0.02 + 0.2 = 0.22 before scaling.
				float delay = nth * delayPerRow + reelIndex * delayPerColumn;
				delay *= delayFactor;

                // The stop callback receives the hidden original symbol, not the copy, because
                // returnSymbolTween hands its third argument to onCompletion.
                symbolAnimationFlow.insert(delay, returnSymbolTween(returningSymbol, yPosition, symbol,
                                                    (Symbol stoppedSymbol) =>
                                                    {                                                        
                                                        playCascadeDropSound();

                                                        if (onSymbolStopped != null)
                                                        {
                                                            onSymbolStopped(stoppedSymbol);
                                                        }
                                                    }));
				animationSymbols.Add(returningSymbol);
            }
        }

        // Runs once after the last tween, destroying every copy before the caller is told the
        // cascade is done.
        symbolAnimationFlow.setOnCompleteHandler((completedFlow) =>
        {
            //DESTROY ALL THE ANIMATION 
            foreach (Symbol animatingSymbol in animationSymbols)
            {
                reelSystem.DestroySymbol(animatingSymbol.gameObject);
            }

            if (OnComplete != null)
            {
                OnComplete();
            }
        });

        // The flow is set to be removed automatically once it has finished playing.
        symbolAnimationFlow.play();
        symbolAnimationFlow.autoRemoveOnComplete = true;
    }

    /// <summary>
    /// Removes the cascading symbols, shifts the remaining symbols down and drops the new symbols in from above
    /// </summary>
    /// <param name="onSymbolStopped">After a symbol is falling it sends it here. This is if we want to do something to a symbol as it is swapped</param>
    public void CascadeCollapsingSymbols(ReelSystem reelSystem, MachineSettings machineSettings, ISpinResult previouspSpinResult, ISpinResult nextSpinResult, Action<Symbol> onSymbolStopped, Action OnComplete)
    {
        // Only machineSettings is refreshed here; the row delay keeps whatever CascadeAllSymbols
        // last loaded.
        this.machineSettings = machineSettings;

        // we will collect maskedSymbols to subtract from the reelList later
        List<Symbol> maskedSymbols = new List<Symbol>();

        // first find all the symbols that will be masked and mask it
        List<ISideExperienceResultData> sideExperienceData = nextSpinResult.resultSet.GetSideExperiencesResultData();
        // Only CASCADE_MACHINE entries add removed symbols; each Vector2 is truncated to ints and
        // passed to getSymbol.
        foreach (ISideExperienceResultData sideExperienceResultData in sideExperienceData)
        {
            switch (sideExperienceResultData.type)
            {
                case SideExperienceDataType.CASCADE_MACHINE:
                    // Iterate through all the result symbols making them animate
                    CascadeSideExperienceData cascadeData = (CascadeSideExperienceData)sideExperienceResultData;
                    foreach (Vector2 symbolToSubtract in cascadeData.symbolsToCascade)
                    {
                        Symbol symbol = reelSystem.getSymbol(
                            (int)symbolToSubtract.x,
                            (int)symbolToSubtract.y
                        );
                        maskedSymbols.Add(symbol);
                    }
                    break;
            }
        }

        GoTweenFlow symbolAnimationFlow = new GoTweenFlow();
        List<Symbol> animationSymbols = new List<Symbol>();

        // Counts removed symbols per reel, which is also how many new symbols must drop in at that
        // reel's top.
        int[] numberOfreturningSymbolsPerReel = new int[reelSystem.reelsList.Count];
        for (int reelIndex = 0; reelIndex < reelSystem.reelsList.Count; reelIndex++)
        {
            // The reel we are currently iterating throughs symbols		
            Reel currentReel = reelSystem.reelsList[reelIndex];

            for (int symbolIndex = 0; symbolIndex < currentReel.symbolList.Count; symbolIndex++)
            {
                Symbol symbol = currentReel.symbolList[symbolIndex];

                // Survivors fall by the number of removed symbols below them. In a 4-symbol reel
                // with indices 1 and 3 removed, index 0 falls 2 slots and index 2 falls 1.
                if (!maskedSymbols.Contains(symbol))
                {
                    int numberOfshiftDownPositions = 0;

                    for (int nthIndex = symbolIndex; nthIndex < currentReel.symbolList.Count; nthIndex++)
                    {
                        Symbol nthSymbol = currentReel.symbolList[nthIndex];
                        if (maskedSymbols.Contains(nthSymbol))
                        {
                            numberOfshiftDownPositions++;
                        }
                    }

                    // A survivor with nothing removed below it stays where it is and gets no
                    // tween.
                    if (0 < numberOfshiftDownPositions)
                    {
                        // A multiplier fixed at 1, so every shift tween starts at delayPerRow ×
                        // delayFactor.
                        float shiftDelayer = 1;

                        Symbol returningSymbol = reelSystem.InstantiateSymbol(resourceRequestTag);
                        List<string> spriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)symbol.symbolIndex);
                        returningSymbol.setSymbol(symbol.symbolIndex, spriteNames, machineSettings.HEIGHT_CONFIGURATION);

                        // The copy starts exactly on the original and falls by the number of slots
                        // it shifts.
                        returningSymbol.transform.position = symbol.transform.position;
                        animationSymbols.Add(returningSymbol);

                        float yPosition = -1 * (numberOfshiftDownPositions * currentReel.yDistanceBetweenSymbols);

                        symbolAnimationFlow.insert(shiftDelayer * delayPerRow * delayFactor, returnSymbolTween(returningSymbol, yPosition, symbol,
                                                                      (Symbol stoppedSymbol) =>
                                                                      {
                                                                          playCascadeDropSound();

                                                                          if (onSymbolStopped != null)
                                                                          {
                                                                              onSymbolStopped(stoppedSymbol);
                                                                          }
                                                                      }));

                        // The original is hidden while its copy moves; it is not shown again here.
                        symbol.gameObject.SetActive(false);
                    }
                }
                else
                {
                    // Removed symbol: a throttled impact sound plays and a falling VFX prefab is
                    // spawned at its spot. This method does not track or destroy that VFX
                    // instance.
                    playCascadeImpactSound();

                    GameObject animation = ResourceManager.sharedManager.LoadPrefab("Cascade-VFX-Falling-Symbol-Animation", resourceRequestTag);
                    GameObject newAnimation = GameObject.Instantiate(animation);
                    newAnimation.transform.position = symbol.transform.position;

                    numberOfreturningSymbolsPerReel[reelIndex]++;
                }
            }
        }

        // Second pass: drops new symbols in to fill the top slots that the shift left empty.
        for (int reelIndex = 0; reelIndex < reelSystem.reelsList.Count; reelIndex++)
        {
            Reel currentReel = reelSystem.reelsList[reelIndex];
            int numReturningSymbols = numberOfreturningSymbolsPerReel[reelIndex];

            if (0 < numReturningSymbols)
            {
                for (int nth = 0; nth < numReturningSymbols; nth++)
                {
                    // The new identities come from the first numReturningSymbols entries of this
                    // reel in the next result.
                    int symbolIndex = nextSpinResult.resultSet.actualSymbols[reelIndex][nth].symbolIdentifier;

                    float returnDelayer = 1;

                    Symbol returningSymbol = reelSystem.InstantiateSymbol(resourceRequestTag);
                    List<string> spriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)symbolIndex);
                    returningSymbol.setSymbol(symbolIndex, spriteNames, machineSettings.HEIGHT_CONFIGURATION);

                    // Placed relative to the top slot's current position. With 2 new symbols and
                    // spacing 100, nth 0 starts 200 above it and nth 1 starts 100 above; both fall
                    // 200, landing in slots 0 and 1.
                    Vector3 reelPosition = currentReel.symbolList[0].transform.position;
                    returningSymbol.transform.position = reelPosition + new Vector3(0.0f, currentReel.yDistanceBetweenSymbols * (numReturningSymbols - nth), 0.0f);
                    animationSymbols.Add(returningSymbol);

                    float yPosition = -1 * (numReturningSymbols * currentReel.yDistanceBetweenSymbols);

                    // Here the callback receives the copy itself, since it is also passed as the
                    // third argument.
                    symbolAnimationFlow.insert(returnDelayer * delayPerRow * delayFactor, returnSymbolTween(returningSymbol, yPosition, returningSymbol,
                                                                  (Symbol returnSymbol) =>
                                                                  {
                                                                      playCascadeDropSound();

                                                                      if (onSymbolStopped != null)
                                                                      {
                                                                          onSymbolStopped(returnSymbol);
                                                                      }
                                                                  }));
                }
            }
        }

        // Removed symbols are hidden only after their positions were read for the VFX and the
        // shift counts.
        foreach (Symbol maskedSymbol in maskedSymbols)
        {
            maskedSymbol.gameObject.SetActive(false);
        }

        // Destroys every copy and clears the list, then notifies the caller; the originals remain
        // inactive.
        symbolAnimationFlow.setOnCompleteHandler((completedFlow) =>
        {
            //DESTROY ALL THE ANIMATION
            foreach (Symbol symbol in animationSymbols)
            {
                reelSystem.DestroySymbol(symbol.gameObject);
            }
            animationSymbols.Clear();

            if (OnComplete != null)
            {
                OnComplete();
            }
        });

        symbolAnimationFlow.play();
        symbolAnimationFlow.autoRemoveOnComplete = true;
    }

    /// <summary>
    /// Throttles the removal sound so that symbols removed in one pass play it at most once per 0.1
    /// s.
    /// </summary>
    void playCascadeImpactSound()
    {
        if (TIME_TO_PLAY_REG_IMPACT_SOUNDS < (Time.time - lastTimePlayedRegImpactSound))
        {
            lastTimePlayedRegImpactSound = Time.time;
            SoundManager.sharedManager().playEffectAndDestroy(ResourceManager.sharedManager.LoadSound("Cascade-Animation-Row-Complete-SFX", resourceRequestTag));
        }
    }
    //	Called every time a symbol has fallen on the reel
    void playCascadeDropSound()
    {
        // Throttled like the impact sound, so many symbols landing together produce one sound.
        if (TIME_BETWEEN_IMPACT_SOUNDS < (Time.time - lastTimePlayedImpactSound))
        {
            lastTimePlayedImpactSound = Time.time;
            // Integer Random.Range excludes its maximum: with numberOfCascadeHitSounds 4 this
            // picks 0 to 3. A count of 1 therefore always plays the generic hit sound.
            int numberOfImpactSFX = UnityEngine.Random.Range(0, machineSettings.data.cascadeAnimationSettings.numberOfCascadeHitSounds);
            if (0 < numberOfImpactSFX)
            {
                // A pick k above 0 selects the numbered impact sound k; 0 falls through to the
                // generic hit.
                string impactStingerName = string.Format("Cascade-Impact-{0}-SFX", numberOfImpactSFX);
                SoundManager.sharedManager().playEffectAndDestroy(ResourceManager.sharedManager.LoadSound(impactStingerName, resourceRequestTag));
            }
            else
            {
                SoundManager.sharedManager().playEffectAndDestroy(ResourceManager.sharedManager.LoadSound("Cascade-Hit-SFX", resourceRequestTag));
            }
        }
    }

    /// <summary>
    /// Builds one vertical drop tween for returnSymbol and reports the separate symbol argument to
    /// onCompletion when it ends.
    /// </summary>
    GoTween returnSymbolTween(Symbol returnSymbol, float yPositionStopped, Symbol symbol, Action<Symbol> onCompletion)
    {
        GoTweenConfig tweenConfig = new GoTweenConfig();
        tweenConfig.setEaseType(GoEaseType.ExpoIn);

        var positionProperty = new PositionTweenProperty(new Vector3(0.0f, yPositionStopped, 0.0f), true, true);
        tweenConfig.addTweenProperty(positionProperty);

        // This second call replaces ExpoIn, so the tween uses SineIn.
        tweenConfig.setEaseType(GoEaseType.SineIn);

        float moveSpeed = 1000.0f;
        // Duration scales with distance at 1000 units per second, so a 300-unit drop takes 0.3 s
        // before delayFactor is applied.
        float duration = Mathf.Abs(yPositionStopped) / moveSpeed;

        GoTween tweenToReturn = new GoTween(returnSymbol.gameObject.transform, duration * delayFactor, tweenConfig,
                                 (tween) =>
                                 {
                                     onCompletion(symbol);
                                 });

        return tweenToReturn;
    }

    /// <summary>
    /// Deactivates every symbol on every reel; the reel lists themselves are left unchanged.
    /// </summary>
    void hideAllSymbols(ReelSystem reelSystem)
    {
        foreach (Reel reel in reelSystem.reelsList)
        {
            foreach (Symbol symbol in reel.symbolList)
            {
                symbol.gameObject.SetActive(false);
            }
        }
    }
}
