/*
 * Holds one odds set: its type, per-entry symbol odds, sack odds and spin counters. The
 * constructor gives regular-spin defaults and a MaxSpinsDuration of -1.
 */
using System;
using System.Collections.Generic;

public class OddsTypeData
{
	public OddsType Type;
	public List<OddsData> Odds;
	public int MaxSpinsDuration;
	public FlyingSackData FlyingSackOdds;
	public int CurrentSpinCount;
	
	public OddsTypeData()
	{
		this.Type = OddsType.RegularSpinsOdds;
		this.Odds = new List<OddsData>();
		this.MaxSpinsDuration = -1;
		this.FlyingSackOdds = new FlyingSackData();
		this.CurrentSpinCount = 0;
	}
}
