/*
 * Pairs a jagged grid of result symbols with the list of cascaded symbols.
 */
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
    public class CascadeGenerateResultContainer
    {
        public ResultSymbolData[][] resultSymbols;
        public List<ResultSymbolData> cascadedSymbols;
    }
}
