using System;
using System.Collections.Generic;

/// <summary>
/// This class holds the ongoing odds for individual symbols in SlotMonkey slots game.
/// Since the new odds system is not compatible with the actual visual symbols (which used to have constant types in previous system) 
/// and is also based on another parameter (besides symbol's type) regarding construing machines (custom, custom-3x6, etc.) this class is used in apprpriate manner.
/// </summary>
public partial class OddsData
{
    public enum SYMBOLS
    {
        NORMAL_1 = 0,
        NORMAL_2,
        NORMAL_3,
        NORMAL_4,
        NORMAL_5,
        NORMAL_6,
        NORMAL_7,
        NORMAL_8,
        SCATTER,
        BONUS,
        WILD,
        JACKPOT,
        NORMAL_9,
        NORMAL_10,
        NORMAL_11,
        MYSTERY_BOX,
        BLANK,
    };

    // ***** Variables ***** 

    private List<SymbolOddsData> m_odds;
    /// <summary>
    /// The parameterless constructor leaves both of these at 0. The copy constructor carries them
    /// over from the source.
    /// </summary>
    private int m_flyingSackChance;
    private int m_minInterval;
    public static readonly int SYMBOLS_NUM = 16;

    // ***** Properties ***** 

    public List<SymbolOddsData> odds
    {
        get { return this.m_odds; }
        private set { this.m_odds = value; }
    }
    public int flyingSackOdds
    {
        get { return this.m_flyingSackChance; }
        private set { this.m_flyingSackChance = value; }
    }

    public int minIntervalBetweenFlyingSacks
    {
        get { return this.m_minInterval; }
        private set { this.m_minInterval = value; }
    }

    // ***** Public Functions ***** 

    /// <summary>
    /// Accessor metod for retrieving odds of an individual symbol specified by its item identifier.
    /// </summary>
    /// <param name="itemId">Item identifier of the symbol you are interested in.</param>
    /// <returns>Odds for the specified symbol, or null if it is not found.</returns>
    public SymbolOddsData getOddForSymbol(string itemId)
    {
        // Matches on itemIdentifier, not on symbolType. Returns the first match, or null if none
        // is found.
        SymbolOddsData symbol = this.odds.Find(x => x.itemIdentifier == itemId);

        return symbol;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public OddsData()
    {
        odds = new List<SymbolOddsData>();
    }

    /// <summary>
    /// Copy constructor
    /// </summary>
    /// <param name="oddsConstuctor">Instance of the object that holds odds to be copied into this instance.</param>
    public OddsData(OddsData oddsConstuctor)
    {
        // Deep copy: every entry is rebuilt, so changing a probability on the clone leaves the
        // source untouched. Throws if oddsConstuctor is null.
        List<SymbolOddsData> newArray = new List<SymbolOddsData>(oddsConstuctor.odds.Count);

        for (int i = 0; i < oddsConstuctor.odds.Count; i++)
        {
            SymbolOddsData symbolOddsData = oddsConstuctor.odds[i];
            newArray.Add(new SymbolOddsData(symbolOddsData.symbolType, symbolOddsData.probability, symbolOddsData.itemIdentifier));
        }

        this.odds = newArray;
        this.flyingSackOdds = oddsConstuctor.flyingSackOdds;
        this.minIntervalBetweenFlyingSacks = oddsConstuctor.minIntervalBetweenFlyingSacks;
    }

    public OddsData Clone()
    {
        OddsData newOdds = new OddsData(this);

        return newOdds;
    }

    public void setOddForSymbol(SYMBOLS symbolToSet, int odd)
    {
        // The enum name becomes the identifier, so SYMBOLS.WILD is stored under "WILD" and is
        // found with getOddForSymbol("WILD").
        setOddsForSymbol(symbolToSet, symbolToSet.ToString(), odd);
    }

    /// <summary>
    /// Update or insert keyed on itemIdentifier, so an identifier never appears twice. An existing
    /// entry keeps its original symbolType even if a different one is passed, and only its
    /// probability changes.
    /// </summary>
    public void setOddsForSymbol(SYMBOLS symbolType, string itemIdentifier, int probability)
    {
        SymbolOddsData symbol = this.odds.Find(x => x.itemIdentifier == itemIdentifier);

        if (symbol != null)
        {
            // Symbol exists in the array and is replaced
            symbol.probability = probability;
        }
        else
        {
            // Symbol missing from the array and is added
            SymbolOddsData symbolOddsData = new SymbolOddsData(symbolType, probability, itemIdentifier);
            this.odds.Add(symbolOddsData);
        }
    }

    public override string ToString()
    {
        return String.Format("Symbol odds: {0}\n FlyingSack probability: {1}, minimum FlyingSack win: {2}.", this.odds, this.flyingSackOdds, this.minIntervalBetweenFlyingSacks);
    }
}
