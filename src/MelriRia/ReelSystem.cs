/*
 * Owns the machine's reels and the symbol pool they share, and builds each reel's spin strip.
 * Construct reads the machine settings, sizes the pool from the table dimensions, gives the pool
 * and the settings to every Reel found under the root, and sorts the reels by reel number. A
 * symbols array must then be set through showSymbols or loadSymbols before populateAllStrips or
 * populateStrip runs. Each strip's length is the reel's own populated count plus, when scatter
 * buildup is on, extra symbols that grow per reel after the second scatter; populateLogicStrip
 * plans the symbol sizes that populateStrip then instantiates and positions.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
public class ReelSystem : MonoBehaviour
{
    private MachineTableDimensions m_TableDimensions;
    private MachineType m_MachineType;
    private bool m_hasJackpotFeatures;
    private string requestTag;
    private SymbolsPool m_PopulatedSymbolsPool;
    private List<int> m_oddList;

    /// <summary>
    /// This is the number of extra strip symbols per reel after the second scatter; the value 12
    /// holds only until Construct reads it from the machine data.
    /// </summary>
    private int m_scatterAnticipationLength = 12;
    private SymbolsArray m_symbolsToShow;
    private MachineSettings m_MachineSettings;

    //*Number of symbols to be created asynch per frame
    public static readonly int symbolsGeneratedPerFrame = 1;

    //*Index of the reel which should start the scatter (x6) buildup
    private int m_noneValidBuildUpIndex = -1;
    private HeightConfiguration m_HeightConfiguration;

    //*Reels holder objects
    public List<Reel> reelsList = new List<Reel>();

    //*Getters
    public int numberOfReels
    {
        get{ return reelsList.Count; }
    }

    public float symbolWidth
    {
        // Width and height are read from reel 0, so at least one reel must exist and the first
        // reel stands in for all of them.
        get{ return reelsList[0].getSymbolWidth(); }
    }

    //*Return the number of symbols from collector to strip for specific reel
    public int getPopulatedSymbolsForReel(int reelNumber)
    {
        // This needs m_symbolsToShow to be set already, and it can update the scatter buildup
        // start index as a side effect.
        return reelsList[reelNumber].getNumberOfPopulatedSymbols() + getScatterSymbolAdditionBuildupAdditionForReel(reelNumber);
    }

    public float symbolHeight
    {
        get{ return reelsList[0].getSymbolHeight(); }
    }

    //*Retrieves the number of symbols in the strip for a specific reel
    public int getNumOfSymbolsInReel(int reelIndex)
    {
        // This counts the reel's symbolList, not its whole stripList.
        return reelsList[reelIndex].symbolList.Count;
    }
		
    //*Main construction for reel system this method will get all reels and construct the symbols pool from machine settings
    public void Construct(MachineSettings machineSettings)
    {
        m_HeightConfiguration = machineSettings.HEIGHT_CONFIGURATION;
        m_MachineType = machineSettings.MACHINE_TYPE;
        requestTag = machineSettings.MACHINE_TAG;

        m_TableDimensions = machineSettings.GetMachineTableDimensions();
        
        m_hasJackpotFeatures = machineSettings.JACKPOT_CONFIGURATION.hasJackpot;
        m_oddList = machineSettings.SYMBOL_ODDS_LIST;
        
        m_scatterAnticipationLength = machineSettings.data.scatterAnticipationLength;
        this.m_MachineSettings = machineSettings;

        // The reels are found from the root in hierarchy order; they are sorted by reelNumber only
        // at the end of Construct.
        Reel[] reelScripts = transform.root.GetComponentsInChildren<Reel>();

        //*Counting number of symbols in all strips to create the symbols pool
        int numberOfSymbolsForStrips = 0;
        // The pool size is, per column, the row count plus that reel's populated count; 5 columns
        // of 3 rows with 10 populated symbols each give 65.
        for(int i = 0; i < m_TableDimensions.numOfColumns; i++)
        {
            int numOfCollectorSymbols = reelScripts[i].getNumberOfPopulatedSymbols();
            numberOfSymbolsForStrips += m_TableDimensions.numOfRows + numOfCollectorSymbols;
        }

        m_PopulatedSymbolsPool = gameObject.AddComponent<SymbolsPool>();

        m_PopulatedSymbolsPool.Construct(requestTag, numberOfSymbolsForStrips);

        for(int i = 0; i < reelScripts.Length; i++)
        {
            reelsList.Add(reelScripts[i]);
            // Every reel receives the same pool, which has already been constructed at this point.
            reelScripts[i].setSymbolsPool(m_PopulatedSymbolsPool);
            reelScripts[i].setMachineSettings(machineSettings);
        }

        m_TableDimensions = machineSettings.GetMachineTableDimensions();

        // After sorting, each list index follows reel number order, which showSymbols,
        // populateStrip and getSymbol rely on when they pair index i with resultSymbols[i] and
        // with reel i - 1.
        reelsList.Sort(delegate (Reel firstValue, Reel secondValue) {
            return (firstValue.reelNumber - secondValue.reelNumber);
        });
    }

    //*Show the symbols from given symbolArray, from the third reel on the previous reel is used as secondary reel
    public void showSymbols(SymbolsArray symbolsToShow)
    {
        // The stored array is used later by populateStrip and by the scatter count.
        m_symbolsToShow = symbolsToShow;

        for( int i = 0; i < m_TableDimensions.numOfColumns; i++)
        {
            Reel reel = reelsList[i];
            Reel secondaryReel = null;
            if(1 < i)
                secondaryReel = reelsList[i - 1];
            reel.loadResultSymbols(m_symbolsToShow.resultSymbols[ i ], secondaryReel);
            reel.setTallOnStart(secondaryReel);
        }
    }

    public void loadSymbols(SymbolsArray symbolsToLoad)
    {
        // Only the array is stored here; the reels receive these results later, when populateStrip
        // runs.
        m_symbolsToShow = symbolsToLoad;

    }

    public Symbol InstantiateSymbol(string resourceRequestTag)
    {
        return m_PopulatedSymbolsPool.InstantiateSymbol(resourceRequestTag);
    }

    public void DestroySymbol(GameObject symbolObject)
    {
        m_PopulatedSymbolsPool.DestroySymbol(symbolObject);
    }

		
	//*Getting the reel that was the base for scatter buildup mechanism
    public int getScatterBuildupStartingReel()
    {
        // The value is -1 after populateAllStrips starts or after resetScatterBuildupStartingReel,
        // until a scatter count finds two scatters before some reel.
        return m_noneValidBuildUpIndex;
    }

    //*Will increase the number of symbols accumulated above the scatter buildup reel according to the determined scatterAnticipationLength
    private int getScatterSymbolAdditionBuildupAdditionForReel(int reelIndex)
    {
        if(false == m_MachineSettings.HAS_SCATTER_BUILD_UP)
            return 0;
        if(reelIndex == 0 || reelIndex == 1)//*First two reels dont need extras
            return 0;
        // This counts the scatter symbols in the reels before reelIndex and records the reel where
        // the second one appears. With scatters on reels 0 and 2 and a length of 12, reel 3 gets
        // (3 - 2) * 12 = 12 extra symbols, reel 4 gets 24, and the buildup start index becomes 3.
        int lastNoneValidBuildUpReelIndex = 0;
        int numberOfScatters = 0;
        for(int i = 0; i < reelIndex; i ++)
        {
            ResultSymbolData[] symbolsPair = m_symbolsToShow.resultSymbols[i];
            foreach(ResultSymbolData symbol in symbolsPair)
            {
                if(symbol.symbolIdentifier == (int)OddsData.SYMBOLS.SCATTER)
                {
                    numberOfScatters ++;
                    // Only the reel that holds exactly the second scatter is recorded; any later
                    // scatter does not move it.
                    if(2 == numberOfScatters)
                        lastNoneValidBuildUpReelIndex = i;
                }
            }
        }                                                                              
        // With fewer than two scatters before the reel, or with both of them on reel 0, no extra
        // symbols are added.
        if(lastNoneValidBuildUpReelIndex < 1)
            return 0;
        // As a side effect, this stores the reel after the second scatter, which
        // getScatterBuildupStartingReel reads back.
        m_noneValidBuildUpIndex = lastNoneValidBuildUpReelIndex + 1;
        int scatterAnticipationLength = (reelIndex - lastNoneValidBuildUpReelIndex) * this.m_scatterAnticipationLength;
        return scatterAnticipationLength;
    }

    //*Populate all strips recalculating the strip length according to specific complex behavior
    public void populateAllStrips()
    {
        // The index is cleared first so that a value from an earlier spin does not survive a spin
        // with fewer than two scatters.
        m_noneValidBuildUpIndex = -1;//*Reseting the scatter buildup index
        for(int i = 0; i < reelsList.Count; i ++)
        {
            // The reels are filled in index order; populateStrip for reel i uses reel i - 1 as its
            // base reel.
            populateStrip(i, this.getPopulatedSymbolsForReel(i));
        }
    }

    public void resetScatterBuildupStartingReel()
    {
        m_noneValidBuildUpIndex = -1;
    }

    //*Will populate a strip
    //**It will fill the strip with symbols and position the symbols to look seamless
    public void populateStrip(int stripIndex, int numOfAddedSymbols)
    {
        Reel reel = reelsList[stripIndex];
        Reel baseReel = null;

        // Every reel except the first gets its left neighbour as base reel for loading the
        // results.
        if(0 < stripIndex)
            baseReel = reelsList[stripIndex - 1];
        int numOfSymbolsInLogicReel = getNumOfSymbolsInReel(stripIndex);
        ResultSymbolData[] symbolsDataToShow = m_symbolsToShow.resultSymbols[stripIndex];
        
        Vector3 reelPosition = reel.positionToAdd;
        float posOffsetPerFrame = reel.getSymbolHeight();

        // When nothing is added, the strip is left unchanged and only the results are loaded.
        if(0 != numOfAddedSymbols)
        {

            //*Reducing 1 for base symbol
            int maxNumOfHeightSymbols = m_HeightConfiguration.getMaxSymbolHeight() - 1;

            //*Mininum 1 random symbol should show
            if(maxNumOfHeightSymbols < 1)
                maxNumOfHeightSymbols = 1;

            Symbol symbolScript = null;
            GameObject symbol = null;
            
            //*Assume there is n(stack) * maxHeight instead of n(stack) * symbolHeight
            int numOfVirtualExtraBottomSymbols = numOfAddedSymbols - reel.symbolList.Count - reel.previousSymbolsAboveResult.Count;
            // The logic strip runs top to bottom: maxNumOfHeightSymbols top slots first, then one
            // slot per current symbol, then the bottom fillers.
            SymbolDimensions[] logicStrip = populateLogicStrip(stripIndex, numOfVirtualExtraBottomSymbols, maxNumOfHeightSymbols, symbolsDataToShow);
            
            //*Create the top symbols for the strip (above the flushing to bottom columns)
            for(int i = 0; i < maxNumOfHeightSymbols; i ++)
            {
                symbolScript = m_PopulatedSymbolsPool.InstantiateSymbol(requestTag);
                symbol = symbolScript.gameObject;
                // Positions count in symbol rows above positionToAdd. With 10 added, 3 current and
                // 2 top slots, the top fillers land on rows 14 and 13, the bottom fillers on rows
                // 9 down to 5, the new copies on rows 2 down to 0, and the current symbols move up
                // 10 rows.
                int newPos = numOfAddedSymbols + numOfSymbolsInLogicReel + maxNumOfHeightSymbols - i - 1;

                symbol.transform.position = new Vector3(reelPosition.x, reelPosition.y + posOffsetPerFrame * newPos, reelPosition.z);
                symbol.transform.parent = reel.transform;
                SymbolDimensions itemData = logicStrip[i];
                List<string> spritesNamesList = m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(itemData.symbolIdentifier);
                symbolScript.setSymbol((int)itemData.symbolIdentifier, spritesNamesList, m_MachineSettings.HEIGHT_CONFIGURATION);
                symbolScript.setSymbol(itemData);

                reel.symbolsAboveStrip.Add(symbolScript);
                reel.stripList.Add(symbolScript);
            }
            
            // stripList is filled in this order: top fillers, current symbols, bottom fillers,
            // previous above-result symbols, then the new copies.
            for(int i = 0; i < reel.symbolList.Count; i++)
            {
                reel.stripList.Add(reel.symbolList[i]);
            }

            //*Adding virtual extra bottom symbols
            for(int i = 0; i < numOfVirtualExtraBottomSymbols; i ++)
            {
                symbolScript = m_PopulatedSymbolsPool.InstantiateSymbol(requestTag);
                symbol = symbolScript.gameObject;
                int newPos = numOfAddedSymbols - i - 1;
                symbol.transform.position = new Vector3(reelPosition.x, reelPosition.y + posOffsetPerFrame * newPos, reelPosition.z);
                symbol.transform.parent = reel.transform;
                // The bottom fillers read the logic slots that follow the top slots and the
                // current symbols.
                int indexInLogicAboveCurrentSymbol = maxNumOfHeightSymbols + reel.symbolList.Count + i;
                SymbolDimensions itemData = logicStrip[indexInLogicAboveCurrentSymbol];
                List<string> spritesNamesList = m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(itemData.symbolIdentifier);                
                symbolScript.setSymbol((int)itemData.symbolIdentifier, spritesNamesList, m_MachineSettings.HEIGHT_CONFIGURATION);
                symbolScript.setSymbol(itemData);
                reel.stripList.Add(symbolScript);
            }
            
            for(int i = 0; i < reel.previousSymbolsAboveResult.Count; i ++)
            {
                reel.stripList.Add(reel.previousSymbolsAboveResult[i]);
            }
            
            //*Add the actual symbols
            for(int i = 0; i < reel.symbolList.Count; i++)
            {
                // The new instances take the current symbols' dimensions and occupy rows from 0
                // upward, while the original objects are shifted up below.
                symbolScript = m_PopulatedSymbolsPool.InstantiateSymbol(requestTag);
                symbol = symbolScript.gameObject;
                int newPos = reel.symbolList.Count - i - 1;
                symbol.transform.position = new Vector3(reelPosition.x, reelPosition.y + posOffsetPerFrame * newPos, reelPosition.z);
                symbol.transform.parent = reel.transform;
                SymbolDimensions itemData = reel.symbolList[i].dimensions;
                List<string> spritesNamesList = m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(itemData.symbolIdentifier);
                
                symbolScript.setSymbol((int)itemData.symbolIdentifier, spritesNamesList, m_MachineSettings.HEIGHT_CONFIGURATION);
                symbolScript.setSymbol(itemData);
                reel.stripList.Add(symbolScript);
            }
            
            //*Moving the previous symbols up according to how many symbols we added to strip
            for(int i = 0; i < numOfSymbolsInLogicReel; i ++)
            {
                Symbol symbol1 = reel.symbolList[i];
                symbol1.gameObject.transform.position += new Vector3(0, posOffsetPerFrame * numOfAddedSymbols, 0);
            }
        }

        //***Load symbols result
        reel.loadResultSymbols(symbolsDataToShow, baseReel);
    }
		
    //*Populate the strip with the dummy symbols dimensions
    public SymbolDimensions[] populateLogicStrip(int stripIndex, int numOfAddedSymbolsBottom, int numOfAddedSymbolsTop, ResultSymbolData[] results)
    {
        int numOfSymbolsInLogicReel = getNumOfSymbolsInReel(stripIndex);
        int newNumberOfLogicSymbols = numOfSymbolsInLogicReel + numOfAddedSymbolsBottom + numOfAddedSymbolsTop;
        SymbolDimensions[] logicStrip = new SymbolDimensions[newNumberOfLogicSymbols];
        // The results fill the slots after the top ones; with 2 top slots, 3 results go to indexes
        // 2 to 4.
        for(int i = 0; i < numOfSymbolsInLogicReel; i ++)
        {
            SymbolDimensions symbolValue = m_HeightConfiguration.getSymbolDimensionByItemId(results[i].itemIdentifier);
            int newIndex = numOfAddedSymbolsTop + i;
            logicStrip[newIndex] = symbolValue;
        }
        
        SymbolDimensions golbalTopSymbol = null;
        int numOfForcedEmptyTopSymbols = 0;
        int remainingHeight = 0;
        // Walking down the strip, a tall symbol's height spreads over the empty slots below it; a
        // height-3 symbol at index 4 fills 5 and 6, and numOfForcedEmptyTopSymbols becomes 2.
        // Slots are compared by reference, so the same reference directly below continues that
        // symbol instead of restarting its height.
        for(int i = 0; i < newNumberOfLogicSymbols; i ++)
        {
            SymbolDimensions currValue = logicStrip[i];
            if(currValue != golbalTopSymbol && currValue != null)
            {
                golbalTopSymbol = currValue;
                remainingHeight = golbalTopSymbol.height;
            }
            if(logicStrip[i] == null && 0 < remainingHeight)
            {
                logicStrip[i] = golbalTopSymbol;
                numOfForcedEmptyTopSymbols ++;
            }
            remainingHeight --;
        }
        int numOfForcedEmptyBottomSymbols = 0;
        
        SymbolDimensions golbalBottomSymbol = null;
        int remainingBottomlHeight = 0;
        int lastLogicSymbolIndex = numOfAddedSymbolsTop + results.Length - 1;
        // Walking up from the last result, empty top slots copy the nearest symbol below them
        // while its height lasts, or without limit if that symbol isStack; each slot filled this
        // way is counted in numOfForcedEmptyBottomSymbols.
        for(int i = lastLogicSymbolIndex; 0 <= i; i --)
        {
            SymbolDimensions currValue = logicStrip[i];
            if(currValue != golbalBottomSymbol || remainingBottomlHeight == 0)
            {
                if(currValue != null)
                {
                    golbalBottomSymbol = currValue;
                    remainingBottomlHeight = golbalBottomSymbol.height;
                }
            }
            if(logicStrip[i] == null && 0 < remainingBottomlHeight)
            {
                logicStrip[i] = golbalBottomSymbol;
                numOfForcedEmptyBottomSymbols ++;                
            }
            else if(logicStrip[i] == null && golbalBottomSymbol.isStack)
            {
                logicStrip[i] = golbalBottomSymbol;
                numOfForcedEmptyBottomSymbols ++;
            }
            remainingBottomlHeight --;
        }
        
        //*Add bottom symbols
        int numOfBottomSymbolsToAdd = numOfAddedSymbolsBottom - numOfForcedEmptyTopSymbols;
        
        int remainingRandomSymbolHeight = 0;
        SymbolDimensions item = null;
        //*Adding the bottom symbols with logical top height
        for(int i = 0; i < numOfBottomSymbolsToAdd; i ++)
        {
            int newIndex = i + numOfAddedSymbolsTop + numOfSymbolsInLogicReel + numOfForcedEmptyTopSymbols;
            if(remainingRandomSymbolHeight == 0)
            {
                // Each random pick asks for a height no greater than the number of slots still
                // free, and its reference repeats across its height.
                int desiredSymbolHeight = numOfBottomSymbolsToAdd - i;
                if(desiredSymbolHeight == 0)
                    desiredSymbolHeight = 1;
                item = Symbol.getRandomSymbolWithMaxHeight(stripIndex, desiredSymbolHeight, m_HeightConfiguration);
                remainingRandomSymbolHeight = item.height;
            }
            logicStrip[newIndex] = item;
            remainingRandomSymbolHeight --;
        }
        
        // The top fillers run from index 0 down to just above the upward spill; if a stacked
        // symbol has spilled into every top slot, none are added.
        int numOfTopSymbolsToAdd = numOfAddedSymbolsTop - numOfForcedEmptyBottomSymbols;
        int remainingRandomTopSymbolHeight = 0;
        //*Adding the top symbols
        for(int i = 0; i < numOfTopSymbolsToAdd; i ++)
        {
            int newIndex = i;
            if(remainingRandomTopSymbolHeight == 0)
            {
                int desiredSymbolHeight = numOfTopSymbolsToAdd - i;
                if(desiredSymbolHeight == 0)
                    desiredSymbolHeight = 1;
                item = Symbol.getRandomSymbolWithMaxHeight(stripIndex, desiredSymbolHeight, m_HeightConfiguration);
                remainingRandomTopSymbolHeight = item.height;
            }
            logicStrip[newIndex] = item;
            remainingRandomTopSymbolHeight --;
        }
        
        return logicStrip;
    }

    //*Resetting the collection so the symbols wont move with a collection
    public void resetCollection()
    {
        for(int i = 0; i < reelsList.Count; i ++)
        {
            reelsList[i].resetStrip();
        }
    }

    //*Removes all the symbol below a collection, used in case of scatter
    public void removeSymbolsBelowCollection()
    {
        for(int i = 0; i < reelsList.Count; i ++)
        {
            reelsList[i].removeSymbolsBelowFinal();
        }
    }
		
    //*Retreiving a symbol according to position in [x][y] in active strip
    public Symbol getSymbol(int x, int y)
    {
        // x is the index in the sorted reelsList, and y is the index in that reel's symbolList.
        return reelsList[x].symbolList[y];
    }

    public void StopAllReels()
    {
        foreach (Reel r in reelsList)
        {
        }
    }

    //*Resets the reels position to origin
    public void ResetReelsPosition()
    {
        foreach (Reel reel in reelsList)
        {
            reel.resetPositions();
        }
    }
}

}
