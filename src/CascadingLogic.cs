/*
 * Removes the cells of every winning line from the grid and shifts each reel's remaining symbols
 * toward its end, leaving empty slots at the start. shouldCollapse records whether there are line
 * wins. collapseResultSet stores the removed cells. addDataToResultSet attaches those cells to the
 * result only when both are present. reset clears both between spins.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MelriRia;

public class CascadingLogic : ICascadeLogic
{

    private bool m_cascadeLogicAvailable = false;

    private List<Vector2> m_cascadeVectors = null;

    public void reset()
    {
        m_cascadeLogicAvailable = false;
        m_cascadeVectors = null;
    }

    public bool shouldCollapse(CascadingSpinResult results)
    {
        m_cascadeLogicAvailable = results.lineWinsList.Count > 0;

        return m_cascadeLogicAvailable;
    }


    public ResultSymbolData[][] collapseResultSet(ResultSymbolData[][] resultSet, List<LineWinData> lineWins)
    {
        ResultSymbolData[][] returnData = resultSet;

        // A cell can sit on several winning lines. Collecting it once keeps the per-reel count
        // equal to the number of nulls, so survivors are not shifted too far.
        List<Vector2> winningSymbols = new List<Vector2>();
        foreach (LineWinData lineWin in lineWins)
        {
            foreach (Vector2 symbol in lineWin.winningSymbols)
            {
                resultSet[(int)symbol.x][(int)symbol.y] = null;
                if (!winningSymbols.Contains(symbol))
                {
                    winningSymbols.Add(symbol);
                }
            }
        }

        m_cascadeVectors = new List<Vector2>(winningSymbols);

        int[] symbolsCounter = new int[resultSet.Length];

        foreach (Vector2 v in winningSymbols)
        {
            symbolsCounter[(int)v.x]++;
        }

        ResultSymbolData[][] copyReelSymbols = new ResultSymbolData[resultSet.Length][];
        for (int i=0; i<copyReelSymbols.Length; i++)
        {
            copyReelSymbols[i] = new ResultSymbolData[resultSet[i].Length];
        }

        //find null symbols
        for (int i = 0; i < returnData.Length; i++)
        {
            // Example: reel [A, B, C] with A and C winning gives a count of 2 and the copy [null,
            // null, B].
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

        return copyReelSymbols;
    }


    public void addDataToResultSet(MelriRia.ResultSet resultSet)
    {
        // m_cascadeVectors stays set until reset, so it is null only before the first collapse
        // after a reset.
        if (m_cascadeVectors != null)
        {
            if (m_cascadeLogicAvailable)
            {
                resultSet.AddSideExperienceResultData(new CascadeSideExperienceData(m_cascadeVectors));
            }
        }
    }
}
