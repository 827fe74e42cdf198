/// <summary>
/// Pairs a symbol type with an integer probability and an item identifier, all public and mutable;
/// ToString turns identifier reel7, symbol S and probability 25 into reel7(S): 25.
/// </summary>
public class SymbolOddsData
{
    public OddsData.SYMBOLS symbolType;
    public int probability;
    public string itemIdentifier;

    public SymbolOddsData(OddsData.SYMBOLS symbolType, int probability, string itemIdentifier)
    {
        this.symbolType = symbolType;
        this.probability = probability;
        this.itemIdentifier = itemIdentifier;
    }

    public override string ToString()
    {
        return itemIdentifier + "(" + symbolType + "): " + probability;
    }
}
