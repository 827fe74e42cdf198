/*
 * Serializable record holding a single line number.
 */
using System;

[Serializable]
public class LineDisplayInfo
{
    public int lineNumber;
}
