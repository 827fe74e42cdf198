/*
 * Pairs a sound effect tag with an interval in seconds and the time it last played.
 */
using System;

public class BlockingSoundForIntervalEntry
{
	public string effectTag;
	public DateTime lastPlayed;
	public float secondsInterval;

	public BlockingSoundForIntervalEntry(string effectTag, float interval)
	{
		this.effectTag = effectTag;
		this.secondsInterval = interval;
		this.lastPlayed = DateTime.Now;
	}
}
