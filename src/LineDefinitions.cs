/*
 * Builds the pay lines for one machine table layout and a fixed palette of colors to draw them
 * with. The constructor picks a table builder from the MachineTableType. Each builder allocates
 * the lines array to its exact line count and fills it through createLine, which turns a list of
 * row indices into one Vector2 per column. After the lines exist, the constructor fills all fifty
 * palette entries through color, which scales 0–255 channel values to Unity's 0–1 range, and
 * finally compares the line count with the palette size.
 */
using System.Collections.Generic;
using UnityEngine;
using MelriRia;

/// <summary>
/// class that holds all line definitions for a given machine
/// </summary>
public class LineDefinitions
{
    // Variables ------------------------------------------------------------
    public static readonly int MAX_NUMBER_OF_COLORS = 50;// There is no more then 50 lines from all the machines

    /// <summary>
    /// Each inner array has one point per column: x is the column position counting from 0 and y is
    /// the row that line passes through in that column, so the inner length is 5 for most layouts
    /// and 3 for the 3X3 and 1X3 layouts.
    /// </summary>
    public Vector2[][] lines;   // [lineNumber][rowArray]
    /// <summary>
    /// Always MAX_NUMBER_OF_COLORS entries, allocated and filled whatever the number of lines, and
    /// every entry is opaque.
    /// </summary>
    public Color[] m_LineColors;

    // Functions ------------------------------------------------------------

    /// <summary>
    /// csontructor
    /// </summary>
    public LineDefinitions(MachineTableType tableType)
    {
        this.m_LineColors = new Color[MAX_NUMBER_OF_COLORS];

        // TABLE_3X5 shares its case with default, so any MachineTableType value without its own
        // case also gets the fifty 3X5 lines, with nothing logged.
        switch (tableType)
        {
            case MachineTableType.TABLE_3X5:
            default:
                create3X5Table();
                break;

            case MachineTableType.TABLE_4X5:
                create4X5Table();
                break;

            case MachineTableType.TABLE_3X3:
                create3X3Table();
                break;

            case MachineTableType.TABLE_1X3:
                // The 1X3 layout gets a single line that stays on row 0 across all three columns.
                create1X3Table();
                break;

            case MachineTableType.TABLE_4X4X4X3X2:
                create4X4X4X3X2Table();
                break;
            case MachineTableType.TABLE_3X4X4X4X3:
                create3X4X4X4X3Table();
                break;
        }

        // Channels are given on a 0–255 scale and converted by color; for example color(255, 255,
        // 0) yields r = 1, g = 1, b = 0, a = 1.
        this.m_LineColors[0] = color(255, 255, 0);
        this.m_LineColors[1] = color(50, 50, 255);
        this.m_LineColors[2] = color(255, 29, 11);
        this.m_LineColors[3] = color(200, 0, 255);
        this.m_LineColors[4] = color(255, 33, 255);
        this.m_LineColors[5] = color(100, 255, 0);
        this.m_LineColors[6] = color(200, 255, 0);
        this.m_LineColors[7] = color(255, 255, 61);
        this.m_LineColors[8] = color(255, 255, 200);
        this.m_LineColors[9] = color(255, 150, 0);
        this.m_LineColors[10] = color(200, 255, 50);
        this.m_LineColors[11] = color(255, 100, 255);
        this.m_LineColors[12] = color(255, 200, 255);
        this.m_LineColors[13] = color(255, 0, 50);
        this.m_LineColors[14] = color(255, 100, 0);
        this.m_LineColors[15] = color(0, 255, 100);
        this.m_LineColors[16] = color(255, 0, 0);
        this.m_LineColors[17] = color(255, 0, 255);
        this.m_LineColors[18] = color(255, 150, 100);
        this.m_LineColors[19] = color(100, 100, 255);
        this.m_LineColors[20] = color(255, 115, 148);
        this.m_LineColors[21] = color(57, 83, 255);
        this.m_LineColors[22] = color(103, 255, 48);
        this.m_LineColors[23] = color(150, 255, 150);
        this.m_LineColors[24] = color(50, 50, 250);
        this.m_LineColors[25] = color(50, 250, 50);
        this.m_LineColors[26] = color(250, 50, 50);
        this.m_LineColors[27] = color(33, 255, 255);
        this.m_LineColors[28] = color(255, 255, 33);
        this.m_LineColors[29] = color(11, 29, 255);
        this.m_LineColors[30] = color(235, 255, 0);
        this.m_LineColors[31] = color(50, 120, 255);
        this.m_LineColors[32] = color(155, 29, 11);
        this.m_LineColors[33] = color(150, 0, 200);
        this.m_LineColors[34] = color(100, 33, 255);
        this.m_LineColors[35] = color(200, 255, 0);
        this.m_LineColors[36] = color(50, 255, 0);
        this.m_LineColors[37] = color(75, 255, 61);
        this.m_LineColors[38] = color(100, 255, 200);
        this.m_LineColors[39] = color(55, 150, 0);
        this.m_LineColors[40] = color(75, 255, 50);
        this.m_LineColors[41] = color(30, 100, 255);
        this.m_LineColors[42] = color(17, 200, 255);
        this.m_LineColors[43] = color(50, 0, 100);
        this.m_LineColors[44] = color(55, 200, 0);
        this.m_LineColors[45] = color(0, 150, 100);
        this.m_LineColors[46] = color(100, 0, 0);
        this.m_LineColors[47] = color(40, 0, 200);
        this.m_LineColors[48] = color(150, 150, 200);
        this.m_LineColors[49] = color(200, 100, 175);

        // The palette has MAX_NUMBER_OF_COLORS entries, and the tables built here have 1, 50, 25,
        // 27, 25 and 25 lines, so none of them exceeds it and this branch is not reached for these
        // layouts.
        if (this.lines.Length > this.m_LineColors.Length)
        {
            LogManager.sharedManager.LogError("Number of lines is smaller then the number of colors");
        }
    }

    private void create1X3Table()
    {
        // The array is sized exactly to the number of createLine calls below, because createLine
        // writes lines[lineIndex] directly: an index at or past this length throws
        // IndexOutOfRangeException, and an index never filled stays null.
        this.lines = new Vector2[1][];

        createLine(0, new List<int>() { 0, 0, 0 });
        LogManager.sharedManager.Log(string.Format("{0} machines created.", this.lines));
    }

    /// <summary>
    /// creates all lines for 3X5 table type
    /// </summary>
    private void create3X5Table()
    {
        // Fifty lines, matching MAX_NUMBER_OF_COLORS exactly and the largest count among these
        // tables.
        this.lines = new Vector2[50][];

        // Each list gives, column by column, the row the line crosses, from row 0 to row 2 of the
        // three; the first three entries are the straight rows 1, 0 and 2, and the rest are zigzag
        // and bent patterns.
        createLine(0, new List<int>() { 1, 1, 1, 1, 1 });
        createLine(1, new List<int>() { 0, 0, 0, 0, 0 });
        createLine(2, new List<int>() { 2, 2, 2, 2, 2 });
        // Traced through createLine, { 0, 1, 2, 1, 0 } becomes the points (0,0), (1,1), (2,2),
        // (3,1), (4,0), going from row 0 down to row 2 at the middle column and back.
        createLine(3, new List<int>() { 0, 1, 2, 1, 0 });
        createLine(4, new List<int>() { 2, 1, 0, 1, 2 });
        createLine(5, new List<int>() { 1, 0, 0, 0, 1 });
        createLine(6, new List<int>() { 1, 2, 2, 2, 1 });
        createLine(7, new List<int>() { 0, 0, 1, 2, 2 });
        createLine(8, new List<int>() { 2, 2, 1, 0, 0 });
        createLine(9, new List<int>() { 1, 2, 1, 0, 1 });
        createLine(10, new List<int>() { 1, 0, 1, 2, 1 });
        createLine(11, new List<int>() { 0, 1, 1, 1, 0 });
        createLine(12, new List<int>() { 2, 1, 1, 1, 2 });
        createLine(13, new List<int>() { 0, 1, 0, 1, 0 });
        createLine(14, new List<int>() { 2, 1, 2, 1, 2 });
        createLine(15, new List<int>() { 1, 1, 0, 1, 1 });
        createLine(16, new List<int>() { 1, 1, 2, 1, 1 });
        createLine(17, new List<int>() { 0, 0, 2, 0, 0 });
        createLine(18, new List<int>() { 2, 2, 0, 2, 2 });
        createLine(19, new List<int>() { 0, 2, 2, 2, 0 });
        createLine(20, new List<int>() { 2, 0, 0, 0, 2 });
        createLine(21, new List<int>() { 1, 2, 0, 2, 1 });
        createLine(22, new List<int>() { 1, 0, 2, 0, 1 });
        createLine(23, new List<int>() { 0, 2, 0, 2, 0 });
        createLine(24, new List<int>() { 2, 0, 2, 0, 2 });
        createLine(25, new List<int>() { 2, 0, 1, 2, 0 });
        createLine(26, new List<int>() { 0, 2, 1, 0, 2 });
        createLine(27, new List<int>() { 0, 2, 1, 2, 0 });
        createLine(28, new List<int>() { 2, 0, 1, 0, 2 });
        createLine(29, new List<int>() { 2, 1, 0, 0, 1 });
        createLine(30, new List<int>() { 0, 1, 2, 2, 1 });
        createLine(31, new List<int>() { 0, 0, 2, 2, 2 });
        createLine(32, new List<int>() { 2, 2, 0, 0, 0 });
        createLine(33, new List<int>() { 1, 0, 2, 1, 2 });
        createLine(34, new List<int>() { 1, 2, 0, 1, 0 });
        createLine(35, new List<int>() { 1, 0, 1, 0, 1 });
        createLine(36, new List<int>() { 1, 2, 1, 2, 1 });
        createLine(37, new List<int>() { 0, 1, 0, 1, 2 });
        createLine(38, new List<int>() { 2, 1, 2, 0, 0 });
        createLine(39, new List<int>() { 2, 0, 0, 1, 2 });
        createLine(40, new List<int>() { 1, 2, 2, 0, 0 });
        createLine(41, new List<int>() { 0, 0, 1, 1, 2 });
        createLine(42, new List<int>() { 1, 0, 2, 1, 0 });
        createLine(43, new List<int>() { 1, 2, 0, 1, 2 });
        createLine(44, new List<int>() { 0, 1, 2, 1, 1 });
        createLine(45, new List<int>() { 2, 1, 0, 2, 1 });
        createLine(46, new List<int>() { 1, 0, 1, 2, 2 });
        createLine(47, new List<int>() { 1, 2, 1, 0, 0 });
        createLine(48, new List<int>() { 2, 2, 1, 2, 2 });
        createLine(49, new List<int>() { 0, 0, 1, 0, 0 });
    }

    /// <summary>
    /// creates all lines for 4X5 table type
    /// </summary>
    private void create4X5Table()
    {
        // Four rows, so the row values here run from 0 to 3, with 25 lines over five columns.
        this.lines = new Vector2[25][];

        // The four straight lines come first in row order 1, 2, 0, 3, unlike the 3X5 table, which
        // starts with rows 1, 0, 2, so a given line index does not mean the same straight row in
        // every layout.
        createLine(0, new List<int>() { 1, 1, 1, 1, 1 });
        createLine(1, new List<int>() { 2, 2, 2, 2, 2 });
        createLine(2, new List<int>() { 0, 0, 0, 0, 0 });
        createLine(3, new List<int>() { 3, 3, 3, 3, 3 });
        createLine(4, new List<int>() { 1, 2, 3, 2, 1 });
        createLine(5, new List<int>() { 2, 1, 0, 1, 2 });
        createLine(6, new List<int>() { 0, 0, 1, 2, 3 });
        createLine(7, new List<int>() { 3, 3, 2, 1, 0 });
        createLine(8, new List<int>() { 1, 0, 0, 0, 1 });
        createLine(9, new List<int>() { 2, 3, 3, 3, 2 });
        createLine(10, new List<int>() { 0, 1, 2, 3, 3 });
        createLine(11, new List<int>() { 3, 2, 1, 0, 0 });
        createLine(12, new List<int>() { 1, 0, 1, 2, 1 });
        createLine(13, new List<int>() { 2, 3, 2, 1, 3 });
        createLine(14, new List<int>() { 0, 1, 0, 1, 0 });
        createLine(15, new List<int>() { 3, 2, 3, 2, 3 });
        createLine(16, new List<int>() { 1, 2, 1, 0, 1 });
        createLine(17, new List<int>() { 2, 1, 2, 3, 2 });
        createLine(18, new List<int>() { 0, 1, 1, 1, 0 });
        createLine(19, new List<int>() { 3, 2, 2, 2, 3 });
        createLine(20, new List<int>() { 1, 1, 2, 3, 3 });
        createLine(21, new List<int>() { 2, 2, 1, 0, 0 });
        createLine(22, new List<int>() { 1, 1, 0, 1, 1 });
        createLine(23, new List<int>() { 2, 2, 3, 2, 2 });
        createLine(24, new List<int>() { 1, 2, 2, 2, 3 });
    }

    /// <summary>
    /// creates all lines for 3X3 table type
    /// </summary>
    private void create3X3Table()
    {
        // 27 is every possible row combination over three columns with three rows (3 × 3 × 3), and
        // the lists below cover each combination exactly once, starting with the three straight
        // rows 1, 0, 2.
        this.lines = new Vector2[27][];

        createLine(0, new List<int>() { 1, 1, 1 });
        createLine(1, new List<int>() { 0, 0, 0 });
        createLine(2, new List<int>() { 2, 2, 2 });
        createLine(3, new List<int>() { 0, 2, 0 });
        createLine(4, new List<int>() { 2, 0, 2 });
        createLine(5, new List<int>() { 0, 1, 0 });
        createLine(6, new List<int>() { 2, 1, 2 });
        createLine(7, new List<int>() { 0, 1, 2 });
        createLine(8, new List<int>() { 2, 1, 0 });
        createLine(9, new List<int>() { 0, 1, 1 });
        createLine(10, new List<int>() { 2, 1, 1 });
        createLine(11, new List<int>() { 1, 1, 0 });
        createLine(12, new List<int>() { 1, 1, 2 });
        createLine(13, new List<int>() { 0, 0, 1 });
        createLine(14, new List<int>() { 0, 0, 2 });
        createLine(15, new List<int>() { 2, 2, 1 });
        createLine(16, new List<int>() { 2, 2, 0 });
        createLine(17, new List<int>() { 0, 2, 2 });
        createLine(18, new List<int>() { 2, 0, 0 });
        createLine(19, new List<int>() { 0, 2, 1 });
        createLine(20, new List<int>() { 2, 0, 1 });
        createLine(21, new List<int>() { 1, 0, 0 });
        createLine(22, new List<int>() { 1, 2, 2 });
        createLine(23, new List<int>() { 1, 0, 1 });
        createLine(24, new List<int>() { 1, 2, 1 });
        createLine(25, new List<int>() { 1, 0, 2 });
        createLine(26, new List<int>() { 1, 2, 0 });
    }

    /// <summary>
    /// creates all lines for 4X4X4X3X2 table type
    /// </summary>
    private void create4X4X4X3X2Table()
    {
        // Row values stay within 0–3 for the first three columns, 0–2 for the fourth and 0–1 for
        // the fifth, matching the 4, 4, 4, 3, 2 in the layout name, so a change here must keep
        // each value under its column's limit.
        this.lines = new Vector2[25][];

        createLine(0, new List<int>() { 1, 1, 1, 1, 0 });
        createLine(1, new List<int>() { 2, 2, 2, 1, 1 });
        createLine(2, new List<int>() { 0, 0, 0, 0, 0 });
        createLine(3, new List<int>() { 3, 3, 3, 2, 1 });
        createLine(4, new List<int>() { 1, 2, 3, 2, 1 });
        createLine(5, new List<int>() { 2, 1, 0, 0, 0 });
        createLine(6, new List<int>() { 0, 0, 1, 1, 1 });
        createLine(7, new List<int>() { 3, 3, 2, 1, 0 });
        createLine(8, new List<int>() { 1, 0, 0, 0, 0 });
        createLine(9, new List<int>() { 2, 3, 3, 2, 1 });
        createLine(10, new List<int>() { 0, 1, 2, 2, 1 });
        createLine(11, new List<int>() { 3, 2, 1, 0, 0 });
        createLine(12, new List<int>() { 1, 0, 1, 2, 1 });
        createLine(13, new List<int>() { 2, 3, 2, 0, 0 });
        createLine(14, new List<int>() { 0, 1, 0, 0, 0 });
        createLine(15, new List<int>() { 3, 2, 3, 2, 1 });
        createLine(16, new List<int>() { 1, 2, 1, 0, 0 });
        createLine(17, new List<int>() { 2, 1, 2, 2, 1 });
        createLine(18, new List<int>() { 0, 1, 1, 1, 0 });
        createLine(19, new List<int>() { 3, 2, 2, 1, 1 });
        createLine(20, new List<int>() { 1, 1, 2, 2, 1 });
        createLine(21, new List<int>() { 2, 2, 1, 0, 0 });
        createLine(22, new List<int>() { 1, 1, 0, 0, 0 });
        createLine(23, new List<int>() { 2, 2, 3, 2, 1 });
        createLine(24, new List<int>() { 1, 2, 1, 1, 0 });
    }

    /// <summary>
    /// creates all lines for 3X4X4X4X3 table type
    /// </summary>
    private void create3X4X4X4X3Table()
    {
        // Row values stay within 0–2 in the first and last columns and 0–3 in the three middle
        // columns, matching the 3, 4, 4, 4, 3 in the layout name.
        this.lines = new Vector2[25][];

        createLine(0, new List<int>() { 1, 1, 1, 1, 1 });
        createLine(1, new List<int>() { 2, 2, 2, 2, 2 });
        createLine(2, new List<int>() { 0, 0, 0, 0, 0 });
        // Row 3 appears only in the middle columns, as here, where the line runs from row 2 to row
        // 3 across columns 1 to 3 and back to row 2.
        createLine(3, new List<int>() { 2, 3, 3, 3, 2 });
        createLine(4, new List<int>() { 1, 0, 0, 0, 1 });
        createLine(5, new List<int>() { 1, 2, 3, 2, 1 });
        createLine(6, new List<int>() { 2, 1, 0, 1, 2 });
        createLine(7, new List<int>() { 0, 0, 1, 2, 2 });
        createLine(8, new List<int>() { 2, 2, 1, 0, 0 });
        createLine(9, new List<int>() { 2, 2, 1, 0, 1 });
        createLine(10, new List<int>() { 0, 1, 2, 3, 2 });
        createLine(11, new List<int>() { 1, 0, 1, 2, 1 });
        createLine(12, new List<int>() { 2, 3, 2, 1, 2 });
        createLine(13, new List<int>() { 0, 1, 0, 1, 0 });
        createLine(14, new List<int>() { 2, 3, 2, 3, 2 });
        createLine(15, new List<int>() { 1, 2, 1, 0, 1 });
        createLine(16, new List<int>() { 2, 1, 2, 3, 2 });
        createLine(17, new List<int>() { 0, 1, 1, 1, 0 });
        createLine(18, new List<int>() { 2, 1, 1, 1, 2 });
        createLine(19, new List<int>() { 1, 1, 2, 3, 2 });
        createLine(20, new List<int>() { 2, 2, 1, 0, 1 });
        createLine(21, new List<int>() { 1, 1, 0, 1, 1 });
        createLine(22, new List<int>() { 2, 2, 3, 2, 2 });
        createLine(23, new List<int>() { 1, 3, 0, 3, 1 });
        createLine(24, new List<int>() { 1, 0, 3, 0, 1 });
    }

    /// <summary>
    ///  creates array of positions according to the given list
    /// </summary>
    private void createLine(int lineIndex, List<int> arrayOfYValues)
    {
        // The inner length follows the list rather than the table type, so a short or long list
        // makes a line of that length; calling again with the same lineIndex replaces the earlier
        // line.
        this.lines[lineIndex] = new Vector2[arrayOfYValues.Count];

        // create Vector2 array of positions
        for (int row = 0; row < arrayOfYValues.Count; row++)
        {
            // The column position becomes x and the given row becomes y, both as floats; for
            // example position 2 holding value 1 gives (2, 1).
            this.lines[lineIndex][row] = new Vector2(row, arrayOfYValues[row]);
        }
    }

    /// <summary>
    /// returns the color according to the given values
    /// </summary>
    private Color color(int r, int g, int b)
    {
        // Dividing by 255f makes this a float division that gives the 0–1 range Color uses, for
        // example 50 / 255f ≈ 0.196; inputs are not clamped, so values above 255 give channels
        // above 1, and alpha is fixed at 1.
        return new Color
        {
            r = r / 255f,
            g = g / 255f,
            b = b / 255f,
            a = 1
        };
    }
}
