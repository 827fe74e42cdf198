using System;

/// <summary>
/// Event arguments of RainbowScript.RainbowSelected: which rainbow the player chose
/// </summary>
public class RainbowSelectedEventArgs : EventArgs
{
	/// <summary>
	/// The chosen rainbow's index. Nothing here limits its range.
	/// </summary>
	public int RainbowIndex { get; set; }
}
