/*
 * Animates a cascading slot board with Go tweens. CascadeAllSymbols hides every symbol, places
 * each one above its reel and drops the reels in turn, attaching a main explosion prefab under the
 * symbols that the bursting result marks. CascadeCollapsingSymbols plays the warmup of those
 * attached explosions. Once the last warmup finishes, performCollapseAnimation blasts the listed
 * symbols, drops the symbols above them and drops new symbols from the next result into the gaps.
 * Both paths report each landed symbol through onSymbolStopped and call OnComplete when their
 * tween flow ends. The cached prefabs, sound throttle times, delay factor and resource tag are
 * fields shared across calls.
 */
using System;
using System.Collections.Generic;
using MelriRia;
using UnityEngine;

public class BurstingAnimatorComponent : ICascadingAnimatorComponent
{
    #region Public Members

    /// <summary>
    /// Scales every drop delay and drop duration. It stays 0 until assigned, and then all tweens
    /// run with zero delay and zero length.
    /// </summary>
    public float setDelayFactor { set { this.delayFactor = value; } }

    /// <summary>
    /// The tag is passed to every prefab, sound and symbol load below, so it must be set before
    /// either cascade starts.
    /// </summary>
    public void setResourceRequestTag (string resourceRequestTag) 
    { 
        this.resourceRequestTag = resourceRequestTag;     
    }

    //Perform initial animation
    public void CascadeAllSymbols(ReelSystem reelSystem, MachineSettings machineSettings, ISpinResult spinResult, Action<Symbol> onSymbolStopped, Action OnComplete)
    {
        this.ResetSymbolsBeforeCasecade(reelSystem);

        GoTweenFlow tweenFlow = new GoTweenFlow();

        // Counts reels so that each reel starts its drop later than the one before.
        int reelCount = 0;
        MelriRia.ResultSymbolData[][] symbols = spinResult.resultSet.actualSymbols;
        BurstingResultData resultData = this.getBurstingResult(spinResult.resultSet);

        for (int reelIndex = 0; reelIndex < reelSystem.reelsList.Count; reelIndex++)
        {
            Reel reel = reelSystem.reelsList[reelIndex];
            for (int symbolIndex = 0; symbolIndex < reel.symbolList.Count; symbolIndex++)
            {
                // The key is (reel index, symbol index), which must match the pairs stored in the
                // bursting result's mainExplosions.
                bool isMainExplosion = this.isMainExplosion(resultData, new Vector2(reelIndex, symbolIndex));
                Symbol symbol = reel.symbolList[symbolIndex];
                symbol.gameObject.SetActive(true);
                machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)symbol.symbolIndex);

                // Worked example for a reel of 3 symbols. Symbol 0 gets index 3 and z = 0, and
                // symbol 2 gets index 1 and z = 1.0. Every symbol starts 3 row heights above
                // positionToAdd.
                int index = reel.symbolList.Count - symbolIndex;
                symbol.transform.position = reel.positionToAdd + new Vector3(0f, reel.yDistanceBetweenSymbols * reel.symbolList.Count, 1.5f + -0.5f * index);
                // Symbol i drops (i + 1) rows. With row height d and 3 symbols, symbol 0 lands at
                // 2d, symbol 1 at d and symbol 2 at positionToAdd.
                float yDistance = -1 * (reel.yDistanceBetweenSymbols * (symbolIndex + 1));
                // All symbols of one reel share a start time of (reelCount + 0.5) × 0.35 ×
                // delayFactor. With delayFactor 1, reel 0 starts at 0.175 s and reel 1 at 0.525 s.
                GoTweenFlow subflow = tweenFlow.insert((reelCount + 0.5f) * DROP_DELAY * this.delayFactor, this.createDropTween(symbol, yDistance, delegate(Symbol stoppedSymbol)
                {
                    this.playLandingSound();
                    if (onSymbolStopped != null)
                    {
                        onSymbolStopped(stoppedSymbol);
                    }
                }));

                if (isMainExplosion)
                {
                    // we have extra animation
                    if (this.mainExplosionHolder == null)
                    {
                        // The prefab is loaded once and cached, then instantiated for each main
                        // explosion.
                        this.mainExplosionHolder = ResourceManager.sharedManager.LoadPrefab(AppConstants.Folders.WildParticleFolder, this.resourceRequestTag);
                    }

                    GameObject instantiatedHolder = GameObject.Instantiate(this.mainExplosionHolder);
                    instantiatedHolder.transform.position = symbol.sprite.gameObject.transform.position + new Vector3(0f, 0f, -0.01f);
                    // Parenting the explosion to the sprite makes it ride the drop. It also lets
                    // CascadeCollapsingSymbols find it later through GetComponentInChildren on the
                    // symbol.
                    instantiatedHolder.transform.parent = symbol.sprite.gameObject.transform;
                }
            }
            reelCount++;
        }

        tweenFlow.setOnCompleteHandler(delegate(AbstractGoTween tween)
        {
            if (OnComplete != null)
            {
                OnComplete();
            }
        });

        tweenFlow.play();
        tweenFlow.autoRemoveOnComplete = true;
    }

    //Perform collapse animation
    public void CascadeCollapsingSymbols(ReelSystem reelSystem, MachineSettings machineSettings, ISpinResult previouspSpinResult, ISpinResult nextSpinResult, Action<Symbol> onSymbolStopped, Action OnComplete)
    {
        List<Symbol> symbolsToCascade = new List<Symbol>();
        var resultData = this.getBurstingResult(previouspSpinResult.resultSet);
        
        // The positions to remove come from the previous result as (reel, symbol) pairs.
        foreach (Vector2 indexPair in resultData.symbolsToCascade)
        {
            Symbol symbol = reelSystem.getSymbol((int)indexPair.x, (int)indexPair.y);
            symbolsToCascade.Add(symbol);
        }

        int numberOfSymbolsLeft = 0;

        // Only symbols carrying a BurstingMainExplosionAnimation child are counted. The collapse
        // itself starts from the callback of the last warmup to finish, so at least one such child
        // is needed for it to run.
        foreach (Symbol symbol in symbolsToCascade)
        {
            var explosionAnimation = symbol.gameObject.GetComponentInChildren<BurstingMainExplosionAnimation>();
            if ( explosionAnimation != null)
            {
                // Every increment happens before any decrement. Each warmup first waits in a
                // coroutine, so none of these callbacks can fire during this loop.
                numberOfSymbolsLeft += 1;
                //Play Explosion
                explosionAnimation.startWarmupAnimation(() =>
                {
                    numberOfSymbolsLeft -= 1;

                    if (numberOfSymbolsLeft == 0)
                    {
                        this.performCollapseAnimation(reelSystem, machineSettings, symbolsToCascade, nextSpinResult, onSymbolStopped, OnComplete);
                    }
                });
            }
        }
    }
    
    #endregion

    #region Private Utility Methods
    /// <summary>
    /// Builds one tween flow but plays it only from the callback of the last secondary explosion.
    /// The temporary symbols it creates are destroyed when the flow completes.
    /// </summary>
    private void performCollapseAnimation(ReelSystem reelSystem, MachineSettings machineSettings, List<Symbol> symbolsToCascade, ISpinResult spinResult, Action<Symbol> onSymbolStopped, Action OnComplete)
    {
        int numberOfSymbolsLeftToCollapse = symbolsToCascade.Count;

        GoTweenFlow tweenFlow = new GoTweenFlow();
        List<Symbol> animationSymbols = new List<Symbol>();
        // Counts the removed symbols per reel, which equals the number of new symbols to drop in
        // at the top of that reel.
        int[] symbolsNeedToFallInReel = new int[reelSystem.reelsList.Count];

        for (int reelIndex = 0; reelIndex < reelSystem.reelsList.Count; reelIndex++)
        {
            Reel reel = reelSystem.reelsList[reelIndex];

            for (int symbolIndex = 0; symbolIndex < reel.symbolList.Count; symbolIndex++)
            {
                Symbol symbol = reel.symbolList[symbolIndex];
                if (symbolsToCascade.Contains(symbol))
                {
                    //our chain is breaking, start explosion animation
                    this.playExplosionSound();
                    GameObject explosionHolder;
                    if (this.secondayExplosionHolder == null)
                    {
                        this.secondayExplosionHolder = ResourceManager.sharedManager.LoadPrefab(AppConstants.Folders.WildParticleFolder, this.resourceRequestTag);
                    }
                    explosionHolder = GameObject.Instantiate(this.secondayExplosionHolder);
                    explosionHolder.transform.position = symbol.transform.position;

                    BurstingSecondayExplosionAnimation explosionManager = explosionHolder.GetComponent<BurstingSecondayExplosionAnimation>();
                    explosionManager.startAnimtion(symbol, () =>
                    {
                        // This callback fires midway through each secondary explosion. The last
                        // one hides every removed symbol and starts the drops.
                        numberOfSymbolsLeftToCollapse -= 1;

                        if (numberOfSymbolsLeftToCollapse == 0)
                        {
                            foreach (Symbol symbolToHide in symbolsToCascade)
                            {
                                symbolToHide.gameObject.SetActive(false);
                            }
                            tweenFlow.play();
                        }

                    });

                    symbolsNeedToFallInReel[reelIndex] += 1;
                }
                else
                {
                    int numberOfSymbolsToFall = 0;
                    // Counts the removed symbols at this index or higher in the same reel. That
                    // count is how many rows this symbol must fall.
                    for (int lowerIndex = symbolIndex; lowerIndex < reel.symbolList.Count; lowerIndex++)
                    {
                        if (symbolsToCascade.Contains(reel.symbolList[lowerIndex]))
                        {
                            numberOfSymbolsToFall++;
                        }
                    }

                    if (0 < numberOfSymbolsToFall)
                    {
                        // we only need to do this to symbols above the falling position
                        int symbolType = 1;
                        // A temporary copy of the symbol does the falling, and the original is
                        // hidden. During this phase, onSymbolStopped receives the copy.
                        Symbol newAnimationSymbol = reelSystem.InstantiateSymbol(this.resourceRequestTag);
                        List<string> newSpriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)symbol.symbolIndex);
                        newAnimationSymbol.setSymbol(symbol.symbolIndex, newSpriteNames, machineSettings.HEIGHT_CONFIGURATION);
                        newAnimationSymbol.transform.position = symbol.transform.position;
                        animationSymbols.Add(newAnimationSymbol);

                        float yDistanceToMove = -1 * (numberOfSymbolsToFall * reel.yDistanceBetweenSymbols);

                        // Every collapse drop starts at the same offset, 0.35 × delayFactor after
                        // the flow plays.
                        GoTweenFlow subFlow = tweenFlow.insert(symbolType * DROP_DELAY * this.delayFactor, this.createDropTween(newAnimationSymbol, yDistanceToMove, onCompletion: delegate (Symbol stoppedSymbol)
                        {
                            this.playLandingSound();
                            if (onSymbolStopped != null)
                            {
                                onSymbolStopped(stoppedSymbol);
                            }
                        }));

                        symbol.gameObject.SetActive(false);
                    }
                }
            }
        }

        for (int reelIndex = 0; reelIndex < reelSystem.reelsList.Count; reelIndex++)
        {
            Reel reel = reelSystem.reelsList[reelIndex];
            int numberOfRreelSymbolsToFallInReel = symbolsNeedToFallInReel[reelIndex];
            if (0 < numberOfRreelSymbolsToFallInReel)
            {
                for (int index = 0; index < numberOfRreelSymbolsToFallInReel; index++)
                {
                    // New symbols come from the top rows of the next result, with rows 0 to n−1
                    // filling the n gaps in this reel.
                    int symbolToCreateIndex = spinResult.resultSet.actualSymbols[reelIndex][index].symbolIdentifier;
                    int symbolType = 1;

                    Symbol newAnimationSymbol = reelSystem.InstantiateSymbol(this.resourceRequestTag);
                    List<string> newSpriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)symbolToCreateIndex);
                    newAnimationSymbol.setSymbol(symbolToCreateIndex, newSpriteNames, machineSettings.HEIGHT_CONFIGURATION);
                    Vector3 position = reel.symbolList[0].transform.position;
                    // Worked example with n = 2 and row height d. Index 0 starts 2d above symbol 0
                    // and index 1 starts d above it. Both fall 2d, landing on rows 0 and 1.
                    newAnimationSymbol.transform.position = position + new Vector3(0f, reel.yDistanceBetweenSymbols * (numberOfRreelSymbolsToFallInReel - index), 0f);

                    animationSymbols.Add(newAnimationSymbol);

                    float yDistanceToMove = -1 * (numberOfRreelSymbolsToFallInReel * reel.yDistanceBetweenSymbols);

                    GoTweenFlow subFlow = tweenFlow.insert(symbolType * DROP_DELAY * this.delayFactor, this.createDropTween(newAnimationSymbol, yDistanceToMove, onCompletion: delegate (Symbol stoppedSymbol)
                    {
                        this.playLandingSound();
                        if (onSymbolStopped != null)
                        {
                            onSymbolStopped(stoppedSymbol);
                        }
                    }));
                }
            }
        }

        tweenFlow.setOnCompleteHandler(delegate(AbstractGoTween tween)
        {

            // Only the temporary animation symbols are destroyed here, while the hidden originals
            // are kept.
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

        tweenFlow.autoRemoveOnComplete = true;
    }

    
    private void playExplosionSound()
    {
        // A sound plays only if more than 0.1 s have passed since the last play of the same kind.
        // Calls at 1.00, 1.05 and 1.12 s play at 1.00 and 1.12 s. Because the time starts at 0,
        // calls before 0.1 s are skipped.
        bool soundPlayTimeout = 0.1f < Time.time - this.explosionSoundPlayTime;
        if (!soundPlayTimeout) { return; }

        this.explosionSoundPlayTime = Time.time;

        MelriRia.SoundManager.sharedManager().playEffectAndDestroy(ResourceManager.sharedManager.LoadSound(AppConstants.Folders.WildSoundsFolder, this.resourceRequestTag));
    }

    private void playLandingSound()
    {
        bool soundPlayTimeout = 0.1f < Time.time - this.landingSoundPlayTime;
        if (!soundPlayTimeout) { return; }

        this.landingSoundPlayTime = Time.time;

        MelriRia.SoundManager.sharedManager().playEffectAndDestroy(ResourceManager.sharedManager.LoadSound(AppConstants.Folders.WildSoundsFolder, this.resourceRequestTag));
    }

    #endregion
    #region Animation Methods
    /// <summary>
    /// Every symbol is hidden, and CascadeAllSymbols shows each one again as it positions it.
    /// </summary>
    private void ResetSymbolsBeforeCasecade(ReelSystem reelSystem)
    {
        foreach (Reel reel in reelSystem.reelsList)
        {
            foreach (Symbol symbol in reel.symbolList)
            {
                symbol.gameObject.SetActive(false);
            }
        }
    }
    private GoTween createDropTween(Symbol symbol, float yToMove, Action<Symbol> onCompletion)
    {
        GoTweenConfig configuration = new GoTweenConfig();
        configuration.setEaseType(GoEaseType.Linear);
        // The movement is relative, so yToMove is an offset from wherever the symbol currently
        // sits.
        PositionTweenProperty positionTweenProperty = new PositionTweenProperty(new Vector3(0f, yToMove, 0f), relative: true, constantSpeed: true);
        configuration.addTweenProperty(positionTweenProperty);

        configuration.setEaseType(GoEaseType.SineIn);
        float speed = 1080f; // in world units/seconds
        // Duration is the distance divided by 1080, then scaled by delayFactor. A drop of 270
        // units takes 0.25 s at delayFactor 1.
        float dropTime = Mathf.Abs(yToMove) / speed;

        GoTween ret = new GoTween(symbol.gameObject.transform, dropTime * this.delayFactor, configuration, delegate(AbstractGoTween tween)
        {
            onCompletion(symbol);
        });

        return ret;
    }
    #endregion
    #region Utility Methods
    /// <summary>
    /// Returns the first side-experience entry of the bursting type, or null if there is none.
    /// </summary>
    private BurstingResultData getBurstingResult(ResultSet resultSet)
    {
        List<ISideExperienceResultData> list = resultSet.GetSideExperiencesResultData();
        foreach (ISideExperienceResultData data in list) {
            if (data.type == SideExperienceDataType.BURSTING_MACHINE) {
                return (BurstingResultData)data;
            }
        }

		return null;
    }

    private bool isMainExplosion(BurstingResultData resultData, Vector2 indexPair)
    {
        // A result with no bursting data means no main explosions.
        if (null == resultData) { return false; }

        return resultData.mainExplosions.Contains(indexPair);
    }

    #endregion
    #region Private
    private float delayFactor;
    private const float DROP_DELAY = 0.35f;
    private const float DROP_TIME = 0.10f;
    private const float SOUND_TIMEOUT_BETWEEN_PLAYS = 0.1f;

    /// <summary>
    /// Time.time of the last play of each sound, read by the 0.1 s throttle.
    /// </summary>
    private float explosionSoundPlayTime;
    private float landingSoundPlayTime;
    private string resourceRequestTag;
    /// <summary>
    /// Loaded on first use and kept for later cascades.
    /// </summary>
    private GameObject mainExplosionHolder, secondayExplosionHolder;
	#endregion
}
