using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
    /// <summary>
    /// A result contains the extended data, it is created by a ResultGenerator, sent to its ResultDrawer, and passed through to the GameFramework.
    /// </summary>
    public class ResultSet
    {
        private HeightConfiguration _heightsConfiguration;
        private List<ISideExperienceResultData> _sideExperienceResultDataList;
        private MachineTableDimensions machineDimensions;
        private SymbolsArray _actualSymbolsArray;
        private FlyingSackGenerator.SackWin sackWin;
        /// <summary>
        /// Side-experience data starts empty and SackWin starts null. The symbol grid stays unset
        /// until a set method runs, so reading actualSymbols before then throws a
        /// NullReferenceException.
        /// </summary>
        public ResultSet(HeightConfiguration symbolsConfiguration, MachineTableDimensions machineDimensions)
        {
            this.machineDimensions = machineDimensions;
            this._heightsConfiguration = symbolsConfiguration;
            _sideExperienceResultDataList = new List<ISideExperienceResultData>();
            this.SackWin = null;
        }

        public SymbolsArray actualSymbolsArray{
            get{
                return this._actualSymbolsArray;
            }
            private set{
                this._actualSymbolsArray = value;
            }
        }
        public ResultSymbolData[][] actualSymbols
        {
            get
            {
                return this.actualSymbolsArray.resultSymbols;
            }
        }

        /// <summary>
        /// Returns a new grid with the same jagged shape, holding each cell's symbolIdentifier.
        /// Null cells become -1, so callers must treat -1 as an empty position.
        /// </summary>
        public int[][] getResultSymbolsIntRepresntation()
        {
            ResultSymbolData[][] resultSymbols = this.actualSymbols;
            int[][] arrayToRet = new int[resultSymbols.Length][];
            for (int i = 0; i < resultSymbols.Length; i++)
            {
                arrayToRet[i] = new int[resultSymbols[i].Length];
                for (int j = 0; j < resultSymbols[i].Length; j++)
                {
                    if(resultSymbols[i][j] == null)
                    {
                        arrayToRet[i][j] = -1;
                    } else
                    {
                        arrayToRet[i][j] = resultSymbols[i][j].symbolIdentifier;
                    }
                }
            }
            return arrayToRet;
        }

        /// <summary>
        /// The visual view returns the same SymbolsArray as the actual one, so any change to one
        /// shows in the other.
        /// </summary>
        public SymbolsArray visualSymbolsArray{
            get
            {
                return this.actualSymbolsArray;
            }
        }

        public ResultSymbolData[][] visualSymbols
        {
            get
            {
                return this.actualSymbolsArray.resultSymbols;
            }
        }

        /// <summary>
        /// Empties the result-level list and each symbol's own side data. Every cell must be
        /// non-null here.
        /// </summary>
        public void CleanSideExperienceResultData()
        {
            this._sideExperienceResultDataList.Clear();
            for (int i = 0; i < this.actualSymbols.Length; i++)
            {
                for (int j = 0; j < this.actualSymbols[i].Length; j++)
                {
                    this.actualSymbols[i][j].ClearSideExperienceData();
                }
            }
        }

        public FlyingSackGenerator.SackWin SackWin { get => sackWin; set => sackWin = value; }

        /// <summary>
        /// Each call builds a fresh SymbolsArray and replaces the previous grid. Side-experience
        /// data and SackWin are left untouched.
        /// </summary>
        public void setActualSymbols(string[][] symbols)
        {
            this.actualSymbolsArray = new SymbolsArray(symbols, this._heightsConfiguration, this.machineDimensions);
        }

        public void setActualAndVisibleSymbols(string[][] symbols)
        {
            setActualSymbols(symbols);
        }

        /// <summary>
        /// Sets the result symbols (result data), the actual symbols (actal result positions, can be a wild, can clone etc) will change
        /// after the wilds are set. So, the actual symbols will be the ones used for the winnings (for example, a wild can be duplicated in this this result).
        /// and the result symbols (= visible result symbols) is what the actual symbols will be on the tableView. The actual symbols AKA the actual
        /// result would be the ActualResult and the visible Result symbols would be the visibleResult.
        /// 
        /// For example: actual symbols => [wild, wild, ScatterBonus, scatterBonus] and result symbols [scatterBonus, wild, scatterbonus, scatterbonus] 
        /// then visible result symbols would be [scatterBonus, wild, scatterbonus, scatterbonus, wild, wild, wild, wild], and scatterbonuses pay based on the appearance
        /// order of the scatterbonus in the visible symbols. So, the first scatterbonus counts as the first scatter bonus and the next one counts as a second scatterbonus.
        /// and where are no scatters in [wild, wild, wild, wild] so no winnings from scatterbonuses would be given.
        /// </summary>
        /// <param name="symbols">A 2d array of result symbols representing the actual payed symbols</param>
        public void setResultSymbols(ResultSymbolData[][] symbols)
        {
            this.actualSymbolsArray = new SymbolsArray(symbols, this.machineDimensions);
        }

        /// <summary>
        /// Each int is cast to OddsData.SYMBOLS and replaced by that type's default identifier, so
        /// only the type carries over into the grid.
        /// </summary>
        public void setActualAndVisualBySymbolTypes(int[][] symbols)
        {
            string[][] aResultSymbols = new string[symbols.Length][];
            for (int i = 0; i < symbols.Length; i++)
            {
                aResultSymbols[i] = new string[symbols[i].Length];
                for (int j = 0; j < symbols[i].Length; j++)
                {
                    string actualStr = this._heightsConfiguration.getDefaultIdentifierForType((OddsData.SYMBOLS)symbols[i][j]);
                    aResultSymbols[i][j] = actualStr;
                }
            }
            this.setActualSymbols(aResultSymbols);
        }

        /// <summary>
        /// Converts the array of reels and the symbol positions in that reel into a jagged array of symbol identifiers
        /// </summary>
        /// <param name="aIdentifiersLists">A 2d array where each array is a reel containing the symbolIdentifiers indicating the type of symbol.
        /// </param>
        private int[][] _convertToJaggedArray(int[][] aIdentifiersLists) 
        {
            ArrayList jaggedArrayList = new ArrayList();

            for (int row = 0; row < aIdentifiersLists.Length; row++)
            {
                ArrayList identifiersList = new ArrayList();
                for (int col = 0; col < aIdentifiersLists[row].Length; col++)
                {
                    identifiersList.Add(aIdentifiersLists[row][col]);
                }
                jaggedArrayList.Add(identifiersList.ToArray(typeof(int)));
            }
            return (int[][])jaggedArrayList.ToArray(typeof(int[]));
        }

        /// <summary>
        /// The copy's symbols are rebuilt from itemIdentifier strings alone, so it gets new
        /// ResultSymbolData objects. SackWin is copied by value. The side-experience list is a new
        /// list holding the same item references.
        /// </summary>
        public ResultSet Clone()
        {
            ResultSet newResultSet = new ResultSet(this._heightsConfiguration, this.machineDimensions);
            newResultSet.SackWin = this.SackWin == null ? null : new FlyingSackGenerator.SackWin(this.SackWin.winAmount, this.SackWin.sackType);
            string[][] identifiers = new string[actualSymbols.Length][];
            for (int i = 0; i < actualSymbols.Length; i++)
            {
                identifiers[i] = new string[actualSymbols[i].Length];
                for (int j = 0; j < actualSymbols[i].Length; j++)
                {
                    identifiers[i][j] = actualSymbols[i][j].itemIdentifier;
                }
            }
            newResultSet.setActualSymbols(identifiers);
            newResultSet._sideExperienceResultDataList = new List<ISideExperienceResultData>(this._sideExperienceResultDataList);

            return newResultSet;
        }

        /// <summary>
        /// Writes every identifier with a leading ';' and no separator between columns. For
        /// example, [A,B],[C] gives ";A;B;C".
        /// </summary>
        public override string ToString()
        {
            string svgString = string.Empty;
            for (int col = 0; col < this.actualSymbols.Length; col++)
            {
                for (int row = 0; row < this.actualSymbols[col].Length; row++)
                {
                    svgString += ";" + this.actualSymbols[col][row].itemIdentifier;
                }
                svgString += "";
            }
            return svgString;
        }

        public void AddSideExperienceResultData(ISideExperienceResultData sideExperienceResultData)
        {
            this._sideExperienceResultDataList.Add(sideExperienceResultData);
        }

        /// <summary>
        /// Returns the live list rather than a copy, so changes made by callers alter this result.
        /// </summary>
        public List<ISideExperienceResultData> GetSideExperiencesResultData()
        {
            return this._sideExperienceResultDataList;
        }
    }
}
