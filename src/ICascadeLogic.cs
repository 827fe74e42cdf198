/*
 * Contract for cascade rules: deciding whether a result collapses and collapsing a symbol grid by
 * its line wins.
 */
using System.Collections.Generic;
using MelriRia;

public interface ICascadeLogic
{
    void reset();

    bool shouldCollapse(CascadingSpinResult results);

    ResultSymbolData[][] collapseResultSet(ResultSymbolData[][] resultSet, List<LineWinData> lineWins);

    void addDataToResultSet(ResultSet resultSet);
}
