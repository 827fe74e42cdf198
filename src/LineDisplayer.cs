/*
 * Turns on a preset line GameObject for each line number in the stored display list, and hides all
 * line objects when asked.
 */
using UnityEngine;
using System.Collections.Generic;		// Used for using List
using System;

public class LineDisplayer : MonoBehaviour {
    public GameObject[] lineObjects;
    private List<LineDisplayInfo> m_LinesToDisplay;

    public List<LineDisplayInfo> linesToDisplay { get { return m_LinesToDisplay; } private set { m_LinesToDisplay = value; } }

    /// <summary>
    /// Keeps a reference to the list; displayLines reads it later and does nothing while it is
    /// null.
    /// </summary>
    public void setLinesToDisplay(List<LineDisplayInfo> linesToDisplay)
    {
        this.linesToDisplay = linesToDisplay;
    }

    public void displayLines()
    {
        if (linesToDisplay != null)
        {
            foreach (LineDisplayInfo i_LineToDisplay in linesToDisplay)
            {
                displayLine(i_LineToDisplay.lineNumber);
            }
        }
    }
    private void displayLine(int lineNumber)
    {
        // Valid numbers run from 0 to lineObjects.Length - 1.
        if (lineNumber < 0 || lineNumber > lineObjects.Length - 1)
        {
            Debug.Log("Line Number Out of Bounds :" + lineNumber + " .Need to change LineDisplayInfo");
            lineNumber = UnityEngine.Random.Range(0, 2);
        }

        lineObjects[lineNumber].SetActive(true);
    }

    public void hideLines()
    {
        // Hides every object, not only those shown.
        foreach (GameObject lineObject in lineObjects)
        {
            lineObject.SetActive(false);
        }
    }
}
