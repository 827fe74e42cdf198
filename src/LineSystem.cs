/*
 * Holds a parameterless constructor and two private fire-line methods, all with empty bodies.
 */
using UnityEngine;
using MelriRia;

public class LineSystem 
{
	public LineSystem()
	{

	}
#region Fire Line
	void drawSquareFireLines()
	{

	}
	
	void stopDrawFireLines()
	{

	}
#endregion
	
}
