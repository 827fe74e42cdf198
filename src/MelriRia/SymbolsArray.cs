/*
 * Holds a jagged grid of result symbols, with one inner array per reel column. The grid is built
 * either from ready-made data or from string identifiers resolved through a height configuration.
 * Callers can read the full grid, or only the part bounded by the machine's reel lengths, either
 * as jagged arrays or flattened column by column into lists.
 */
using System.Collections.Generic;

namespace MelriRia{
    public class SymbolsArray{
        private MachineTableDimensions _machineTableDimensions;
        /// <summary>
        /// Stores the given grid as is, with no check that its shape matches the machine
        /// dimensions.
        /// </summary>
        public SymbolsArray(ResultSymbolData[][] resultSymbols, MachineTableDimensions machineTableDimensions){
            this._machineTableDimensions = machineTableDimensions;
            this.resultSymbols = resultSymbols;
        }

        /// <summary>
        /// Each identifier becomes a ResultSymbolData paired with a numeric symbol type, and the
        /// grid keeps the same jagged shape as the identifiers.
        /// </summary>
        public SymbolsArray(string[][] identifiers, HeightConfiguration symbolConfiguration, MachineTableDimensions machineTableDimensions)
        {
            this._machineTableDimensions = machineTableDimensions;
            this.resultSymbols = new ResultSymbolData[identifiers.Length][];
            for(int i =0; i< identifiers.Length; i++)
            {
                this.resultSymbols[i] = new ResultSymbolData[identifiers[i].Length];
                for(int j = 0; j<identifiers[i].Length; j++)
                {
                    SymbolDimensions symboldImensions = symbolConfiguration.getSymbolDimensionByItemId(identifiers[i][j]);
                    if(symboldImensions == null)
                    {
                        LogManager.sharedManager.LogError("symbol has not dimesions found in our manager, assuming identifier as type: "+identifiers[i][j]);
                    }
                    // The type from the configured dimensions wins; otherwise the identifier
                    // string is parsed as an OddsData.SYMBOLS member, and Enum.Parse throws if it
                    // matches none.
                    OddsData.SYMBOLS symbolType = symboldImensions != null ? symboldImensions.symbolIdentifier : (OddsData.SYMBOLS)System.Enum.Parse(typeof(OddsData.SYMBOLS), identifiers[i][j]);
                    this.resultSymbols[i][j] = new ResultSymbolData(identifiers[i][j], (int)symbolType);
                }
            }
        }


        public ResultSymbolData[][] resultSymbols{
            get;
            private set;
        }

        /// <summary>
        /// Gets the result symbols from a range bounded at this machine reels. For example: if the machine is a 5x3 and we are using experimental images, the reels dimensions are 1080x360. 
        /// So, for supplying images that are bigger then the width/height of the reels we add additional ResultSymbol data. These are better parsed out of our records range bounded at this
        /// machine dimensions.
        /// </summary>
        /// <returns>The result symbols.</returns>
        public ResultSymbolData[][] getResultSymbolsWithinDimensions()
        {
            // For example, with 5 columns and reelLengths of 3 each, only rows 0 to 2 of each
            // stored column are copied, and taller stored columns lose their extra rows. Indexing
            // throws if the stored grid has fewer columns or shorter columns than these
            // dimensions.
            ResultSymbolData[][] data = new ResultSymbolData[_machineTableDimensions.numOfColumns][] ;
            for (int r = 0; r < _machineTableDimensions.numOfColumns; r++)
            {
                int columnHeight = _machineTableDimensions.reelLengths[r];
                data[r] = new ResultSymbolData[columnHeight];
                for (int s = 0; s < columnHeight; s++)
                {
                    data[r][s] = resultSymbols[r][s];
                }
            }
            return data;
        }

        /// <summary>
        /// Flattens the whole grid column by column, so two columns of three give [0][0], [0][1],
        /// [0][2], [1][0] and so on.
        /// </summary>
        public List<ResultSymbolData> getResultSymbolsList()
        {
            List<ResultSymbolData> listToRet = new List<ResultSymbolData>();
            for (int i = 0; i < this.resultSymbols.Length; i++)
            {
                for(int j = 0; j < this.resultSymbols[i].Length; j++)
                {
                    listToRet.Add(this.resultSymbols[i][j]);
                }
            }
            return listToRet;
        }

        /// <summary>
        /// Applies the same column-first flattening to the bounded grid, so any extra rows are left
        /// out.
        /// </summary>
        public List<ResultSymbolData> getResultSymbolsListWithinDimensions()
        {
            List<ResultSymbolData> list = new List<ResultSymbolData>();
            ResultSymbolData[][] data = getResultSymbolsWithinDimensions();
            for (int i = 0; i < data.Length; i++)
            {
                for (int j = 0; j < data[i].Length; j++)
                {
                    list.Add(data[i][j]);
                }
            }
            return list;
        }
    }
}
