/*
 * Picks a few random cells on the symbol grid, widens each to a plus shape of in-bounds
 * neighbours, and removes those cells so each reel's remaining symbols shift toward the end of the
 * reel. The calls share state in a fixed order. addDataToResultSet rolls the chance and fills the
 * cell lists. shouldCollapse counts the step and reports the roll. collapseResultSet uses the
 * cells and clears the flag. m_cascadeCounter returns to zero only in reset, so a burst can be
 * rolled only before the first shouldCollapse after each reset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MelriRia;

public class BurstingLogic : ICascadeLogic
{
    /// <summary>
    /// Number of shouldCollapse calls since the last reset; a burst is rolled only while this is
    /// below m_maxCascadeLogic.
    /// </summary>
    private int m_cascadeCounter = 0;
    private int m_maxCascadeLogic = 1;

    private int m_maxBurstingCeil = 3;

    private List<Vector2> m_burstedCells = null;
    private List<Vector2> m_selectedSymbols = null;

    private float m_burstingLogicChance = 0.5f;

    private bool m_cascadeLogicAvailable = false;

    public void reset()
    {
        m_cascadeCounter = 0;
        m_burstedCells = null;
        m_selectedSymbols = null;
    }

    public bool shouldCollapse(CascadingSpinResult results)
    {
        m_cascadeCounter++;
        return m_cascadeLogicAvailable;
    }

    public ResultSymbolData[][] collapseResultSet(ResultSymbolData[][] resultSet, List<LineWinData> lineWins)
    {
        // The input grid is changed in place: burst cells become null before the shifted copy is
        // built.
        ResultSymbolData[][] returnData = resultSet;
        List<Vector2> burstingVectors = m_burstedCells;

        // Relies on addDataToResultSet having filled m_burstedCells earlier in the same cascade.
        foreach (Vector2 v in burstingVectors)
        {
            resultSet[(int)v.x][(int)v.y] = null;
        }

        // Counts removed cells per reel; getBoardingSymbols returns no repeats, so each cell is
        // counted once.
        int[] symbolsCounter = new int[resultSet.Length];

        foreach (Vector2 v in burstingVectors)
        {
            symbolsCounter[(int)v.x]++;
        }

        ResultSymbolData[][] copyReelSymbols = new ResultSymbolData[resultSet.Length][];
        for (int i = 0; i < copyReelSymbols.Length; i++)
        {
            copyReelSymbols[i] = new ResultSymbolData[resultSet[i].Length];
        }

        // Rebuilds each reel with as many empty slots at the start as cells were removed, followed
        // by the survivors in their original order. Example: reel [A, B, C] with B burst gives a
        // count of 1 and the copy [null, A, C].
        for (int i = 0; i < returnData.Length; i++)
        {
            int symbolCounter = symbolsCounter[i];
            for (int j = 0; j < symbolsCounter[i]; j++)
            {
                copyReelSymbols[i][j] = null;
            }

            List<ResultSymbolData> symbols = new List<ResultSymbolData>();
            for (int j = 0; j < resultSet[i].Length; j++)
            {
                if (resultSet[i][j] != null)
                {
                    symbols.Add(resultSet[i][j]);
                }
            }

            int symbolIndex = symbolCounter;
            for (int j = 0; j < symbols.Count; j++)
            {
                copyReelSymbols[i][symbolIndex] = symbols[j];
                symbolIndex++;
            }

        }

        m_cascadeLogicAvailable = false;

        return copyReelSymbols;
    }

    public void addDataToResultSet(MelriRia.ResultSet resultSet)
    {
        if (m_cascadeCounter < m_maxCascadeLogic)
        {
            // A uniform draw below 0.5 enables the burst about half the time.
            m_cascadeLogicAvailable = UnityEngine.Random.Range(0f, 1f) < m_burstingLogicChance;
        }
        else
        {
            m_cascadeLogicAvailable = false;
        }

        if (m_cascadeLogicAvailable)
        {
            m_selectedSymbols = getRandomSymbolsInCorrectRange(resultSet.actualSymbols);
            m_burstedCells = getBoardingSymbols(resultSet.actualSymbols, m_selectedSymbols);

            resultSet.AddSideExperienceResultData(new BurstingResultData(m_burstedCells, m_selectedSymbols));
        }
    }

    private List<Vector2> getBoardingSymbols(ResultSymbolData[][] mainArray, List<Vector2> innerGroup)
    {
        List<Vector2> returnVectors = new List<Vector2>();

        // The offsets cover the cell itself and its four orthogonal neighbours. Example: a pick at
        // (0,0) yields only (0,0), (1,0) and (0,1), since the negative offsets leave the grid.
        Vector2[] locationDifArray = new Vector2[]{
		        new Vector2(0,0),
		        new Vector2(1,0),
		        new Vector2(0,1),
		        new Vector2(-1,0),
		        new Vector2(0,-1)
		    };

        foreach (Vector2 symbol in innerGroup)
        {
            foreach (Vector2 difLocation in locationDifArray)
            {
                Vector2 newSpot = symbol + difLocation;
                if (checkLocation(mainArray, newSpot))
                {
                    if (!returnVectors.Contains(newSpot))
                    {
                        if (checkSymbolCompatability(mainArray[(int)newSpot.x][(int)newSpot.y]))
                        {
                            returnVectors.Add(newSpot);
                        }
                    }
                }
            }
        }

        return returnVectors;
    }

    private bool checkLocation(ResultSymbolData[][] mainArray, Vector2 spot)
    {
        if (spot.x >= 0)
        {
            if (spot.x < mainArray.Length)
            {
                if (spot.y >= 0)
                {
                    if (spot.y < mainArray[(int)spot.x].Length)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    private List<Vector2> getRandomSymbolsInCorrectRange(ResultSymbolData[][] resultSet)
    {
        List<Vector2> returnValues = new List<Vector2>();

        int numberOfSymbols = getRandomNumberOfSymbols();

        for (int i = 0; i < numberOfSymbols; i++)
        {
            int loops = 0;

            Vector2 newVector;

            // Draws random cells until one is new and eligible. After 10000 attempts the pick is
            // dropped, so the list can be shorter than the drawn count.
            do
            {
                int index = UnityEngine.Random.Range(0, resultSet.Length);
                int index2 = UnityEngine.Random.Range(0, resultSet[index].Length);
                newVector = new Vector2(index, index2);
                loops++;

                if (!returnValues.Contains(newVector))
                {
                    if (checkSymbolCompatability(resultSet[(int)newVector.x][(int)newVector.y]))
                    {
                        break;
                    }
                }

            } while (loops < 10000);

            if (loops < 10000)
            {
                returnValues.Add(newVector);
            }
        }

        return returnValues;
    }

    private int getRandomNumberOfSymbols()
    {
        // Int Random.Range excludes the max, so a ceiling of 3 gives 0 to 2 plus one, that is 1 to
        // 3.
        return UnityEngine.Random.Range(0, m_maxBurstingCeil) + 1;
    }

    private bool checkSymbolCompatability(ResultSymbolData symbol)
    {

        return symbol.symbolIdentifier < 8;
    }
}
