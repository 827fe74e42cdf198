/*
 * Serializable odds table with one SymbolOddsPerReel for each of the OddsData.SYMBOLS_NUM symbol
 * types in enum order, plus a flag to use it.
 */
namespace MelriRia
{
    [System.Serializable]
    public class SymbolOddsTableData
    {
        public bool useSymbolOddsTable;
        public SymbolOddsPerReel[] table;

        public SymbolOddsTableData()
        {
            table = new SymbolOddsPerReel[OddsData.SYMBOLS_NUM];
            for (int i = 0; i < table.Length; i++)
                table[i] = new SymbolOddsPerReel((OddsData.SYMBOLS)i);
        }
    }
}
