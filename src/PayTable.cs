/*
 * Builds and serves a lookup of payouts keyed by symbol and payout type for one slot machine
 * configuration. The constructor fills the table once, either from arrays supplied in the settings
 * or from one of the hard-coded layouts picked by table type, wild height, stacking and
 * constant-reel flags. Every entry goes through addPayTableValue, which keeps one value array per
 * symbol and type. The chosen setup routine also sets the low and high payout thresholds. Callers
 * then read single amounts through getPayTableValue by symbol, type and an index into the stored
 * array.
 */
using System.Collections.Generic;

/// <summary>
/// Implements IPayTable. After construction the table is read-only through this class, because the
/// properties have private setters and only the constructor and the setup methods call
/// addPayTableValue.
/// </summary>
public class PayTable : IPayTable
{
    /// <summary>
    /// Backing store for tableData. Each symbol maps to a list that holds at most one PayTableValue
    /// per PayTableValueType, because addPayTableValue refuses a second entry of the same type.
    /// </summary>
    private Dictionary<OddsData.SYMBOLS, List<PayTableValue>> _tableData;

    /// <summary>
    /// Backing store for lowPayoutThreshold. It stays at the int default of 0 unless a setup method
    /// assigns it, which the data-driven path never does.
    /// </summary>
    private int _lowPayoutThreshold;

    /// <summary>
    /// Backing store for highPayoutThreshold. Like the low threshold, it stays 0 on the data-driven
    /// path or when the table type matches no switch case.
    /// </summary>
    private int _highPayoutThreshold;

    /// <summary>
    /// Fills the table for one machine. isFreeSpinsTable only matters in two places: choosing
    /// scatterData on the data-driven path, and picking the SPECIAL SCATTER row in the
    /// constant-reel 4x5 layout.
    /// </summary>
    public PayTable(MelriRia.MachineSettings machineSettings, bool isFreeSpinsTable = false)
    {
        // The dictionary must exist before any addPayTableValue call, since that method reads it
        // straight away. Assigning through the property works here because the setter is private,
        // not absent.
        tableData = new Dictionary<OddsData.SYMBOLS, List<PayTableValue>>();
        // Table type is read up front but only used when the settings do not supply their own pay
        // data.
        MelriRia.MachineTableType tableType = machineSettings.MACHINE_TABLE_TYPE;
        // When this flag is set, the hard-coded layouts are skipped entirely and the thresholds
        // are left at 0.
        bool useTableData = machineSettings.payTableData.useTableData;
        if (useTableData)
        {
            MelriRia.SymbolPayData[] symbolPayData;
            // scatterData is used only when both conditions hold. A free-spins table whose
            // settings lack the scatter flag falls back to the normal data array.
            if (isFreeSpinsTable && machineSettings.payTableData.useScatterTableData)
            {
                symbolPayData = machineSettings.payTableData.scatterData;
            }
            else
            {
                symbolPayData = machineSettings.payTableData.data;
            }

            // Each supplied entry goes through addPayTableValue, so a repeated symbol and type
            // pair in the settings logs an error and the first occurrence wins.
            foreach (MelriRia.SymbolPayData payData in symbolPayData)
            {
                addPayTableValue(payData.symbolIdentifier, payData.pay, payData.valueType);
            }
        }
        else
        {
            // A table type with no case here leaves the dictionary empty and both thresholds at 0.
            // getPayTableValue would then log an error and return 0 for every lookup.
            switch (tableType)
            {
            case MelriRia.MachineTableType.TABLE_3X5:
                setup3x5Table(machineSettings);
                break;
            case MelriRia.MachineTableType.TABLE_4X5:
                setup4x5Table(machineSettings, isFreeSpinsTable);
                break;
            case MelriRia.MachineTableType.TABLE_4X4X4X3X2:
                setup4x4x4x3x2Table(machineSettings);
                break;
            case MelriRia.MachineTableType.TABLE_3X4X4X4X3:
                setup3x4x4x4x3Table(machineSettings);
                break;
            case MelriRia.MachineTableType.TABLE_3X3:
                // The 3x3 layout has two variants, chosen by whether the bonus configuration
                // reports a bonus. Each variant then splits again on wild height.
                if (machineSettings.BONUS_CONFIGURATION.hasBonus)
                {
                    setup3x3BonusTable(machineSettings);
                }
                else
                {
                    setup3x3Table(machineSettings);
                }

                break;
            case MelriRia.MachineTableType.TABLE_1X3:
                setup1x3Table(machineSettings);
                break;
            }
        }

        // Logs the whole table once it is built. This builds the full ToString text on every
        // construction.
        MelriRia.LogManager.sharedManager.Log(A.j.wg(58619) + ToString());
    }

    /// <summary>
    /// Exposes the live dictionary instance. Callers get the same object this class fills, so
    /// changes they make are visible to getPayTableValue and ToString.
    /// </summary>
    public Dictionary<OddsData.SYMBOLS, List<PayTableValue>> tableData
    {
        get
        {
            return _tableData;
        }

        private set
        {
            _tableData = value;
        }
    }

    /// <summary>
    /// Lower payout threshold set by the chosen hard-coded layout, for example 50 in most 5-reel
    /// layouts and 5 or 10 in the 3x3 layouts.
    /// </summary>
    public int lowPayoutThreshold
    {
        get
        {
            return _lowPayoutThreshold;
        }

        private set
        {
            _lowPayoutThreshold = value;
        }
    }

    /// <summary>
    /// Upper payout threshold paired with lowPayoutThreshold, for example 100 in most 5-reel
    /// layouts and 30 or 40 in the 3x3 layouts.
    /// </summary>
    public int highPayoutThreshold
    {
        get
        {
            return _highPayoutThreshold;
        }

        private set
        {
            _highPayoutThreshold = value;
        }
    }

    /// <summary>
    /// Three-position layout with only NORMAL_1 to NORMAL_5 and WILD, all as bet multipliers. It
    /// has no SCATTER, BONUS or JACKPOT rows, so lookups for those log an error and return 0.
    /// </summary>
    private void setup1x3Table(MelriRia.MachineSettings machineSettings)
    {
        // Each array is indexed directly by the matches argument of getPayTableValue. Here index 2
        // of NORMAL_1 yields 1000 and index 1 yields 200, while index 0 is 0 in every row.
        addPayTableValue(OddsData.SYMBOLS.NORMAL_1, new[] { 0, 200, 1000 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
        addPayTableValue(OddsData.SYMBOLS.NORMAL_2, new[] { 0, 15, 25 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
        addPayTableValue(OddsData.SYMBOLS.NORMAL_3, new[] { 0, 7, 15 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
        addPayTableValue(OddsData.SYMBOLS.NORMAL_4, new[] { 0, 2, 4 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
        addPayTableValue(OddsData.SYMBOLS.NORMAL_5, new[] { 0, 1, 2 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
        addPayTableValue(OddsData.SYMBOLS.WILD, new[] { 0, 30, 300 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
        // These thresholds of 5 and 15 are lower than the 5-reel layouts' 50 and 100, in step with
        // the smaller multipliers in this layout.
        lowPayoutThreshold = 5;
        highPayoutThreshold = 15;
    }

    /// <summary>
    /// Picks one of three 3x5 layouts. The check on the machine definition comes first, so a
    /// default definition gets its table even when the wild is tall.
    /// </summary>
    private void setup3x5Table(MelriRia.MachineSettings machineSettings)
    {
        eMachineDefinition machineDefinition = getMachineDefinition(machineSettings);
        // default(eMachineDefinition) is the enum's zero value. The rows in this branch are the
        // same as in the final else branch, so only a tall wild with a non-default definition
        // changes the 3x5 payouts.
        if (machineDefinition == default(eMachineDefinition))
        {
            addPayTableValue(OddsData.SYMBOLS.NORMAL_1, new[] { 0, 7, 50, 200, 1200 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_2, new[] { 0, 5, 30, 150, 600 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_3, new[] { 0, 5, 30, 100, 400 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_4, new[] { 0, 0, 20, 80, 200 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_5, new[] { 0, 0, 20, 60, 150 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_6, new[] { 0, 0, 15, 50, 120 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_7, new[] { 0, 0, 10, 30, 70 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_8, new[] { 0, 0, 5, 20, 50 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.WILD, new[] { 0, 15, 150, 300, 1500 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.SCATTER, new[] { 0, 0, 5, 10, 15 }, PayTableValue.PayTableValueType.SPECIAL);
            addPayTableValue(OddsData.SYMBOLS.BONUS, new[] { 0, 0, 1, 2, 3 }, PayTableValue.PayTableValueType.SPECIAL);
            addPayTableValue(OddsData.SYMBOLS.JACKPOT, new[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
            lowPayoutThreshold = 50;
            highPayoutThreshold = 100;
        }
        else if (hasTallWild(machineSettings))
        {
            // The tall-wild 3x5 variant pays lower multipliers across the board, for example
            // NORMAL_1 at index 4 is 800 here versus 1200 otherwise. WILD pays 0 at index 1.
            addPayTableValue(OddsData.SYMBOLS.NORMAL_1, new[] { 0, 5, 30, 80, 800 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_2, new[] { 0, 3, 20, 60, 400 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_3, new[] { 0, 2, 15, 50, 200 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_4, new[] { 0, 0, 15, 40, 150 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_5, new[] { 0, 0, 15, 30, 100 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_6, new[] { 0, 0, 10, 20, 80 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_7, new[] { 0, 0, 10, 15, 60 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_8, new[] { 0, 0, 5, 10, 50 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.WILD, new[] { 0, 0, 40, 80, 300 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            // SCATTER, BONUS and JACKPOT are stored as SPECIAL rather than BET_MULTIPLIER. A
            // lookup must ask for SPECIAL to find them, or it gets the not-found error and 0.
            addPayTableValue(OddsData.SYMBOLS.SCATTER, new[] { 0, 0, 5, 10, 15 }, PayTableValue.PayTableValueType.SPECIAL);
            addPayTableValue(OddsData.SYMBOLS.BONUS, new[] { 0, 0, 1, 2, 3 }, PayTableValue.PayTableValueType.SPECIAL);
            addPayTableValue(OddsData.SYMBOLS.JACKPOT, new[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
            lowPayoutThreshold = 50;
            highPayoutThreshold = 100;
        }
        else
        {
            // Same rows and thresholds as the default-definition branch above.
            addPayTableValue(OddsData.SYMBOLS.NORMAL_1, new[] { 0, 7, 50, 200, 1200 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_2, new[] { 0, 5, 30, 150, 600 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_3, new[] { 0, 5, 30, 100, 400 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_4, new[] { 0, 0, 20, 80, 200 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_5, new[] { 0, 0, 20, 60, 150 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_6, new[] { 0, 0, 15, 50, 120 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_7, new[] { 0, 0, 10, 30, 70 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_8, new[] { 0, 0, 5, 20, 50 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.WILD, new[] { 0, 15, 150, 300, 1500 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.SCATTER, new[] { 0, 0, 5, 10, 15 }, PayTableValue.PayTableValueType.SPECIAL);
            addPayTableValue(OddsData.SYMBOLS.BONUS, new[] { 0, 0, 1, 2, 3 }, PayTableValue.PayTableValueType.SPECIAL);
            addPayTableValue(OddsData.SYMBOLS.JACKPOT, new[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
            lowPayoutThreshold = 50;
            highPayoutThreshold = 100;
        }
    }

    /// <summary>
    /// Chooses among four 4x5 layouts in a fixed priority: stacked symbols, then tall wild, then
    /// constant reel, then the plain layout. A machine that is both stacked and tall-wild therefore
    /// gets the stacked table.
    /// </summary>
    private void setup4x5Table(MelriRia.MachineSettings machineSettings, bool isFreeSpinsTable)
    {
        // Stacked symbols take precedence, so the tall-wild and constant-reel branches below are
        // never reached for stacked machines.
        if (machineSettings.HEIGHT_CONFIGURATION.isStackedSymbols())
        {
            addPayTableValue(OddsData.SYMBOLS.NORMAL_1, new[] { 0, 5, 25, 120, 700 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_2, new[] { 0, 5, 20, 70, 500 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_3, new[] { 0, 5, 15, 50, 300 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_4, new[] { 0, 0, 10, 40, 200 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_5, new[] { 0, 0, 7, 30, 100 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_6, new[] { 0, 0, 5, 20, 70 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_7, new[] { 0, 0, 5, 10, 45 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_8, new[] { 0, 0, 3, 7, 25 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.WILD, new[] { 0, 10, 50, 200, 1000 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            // Inside the stacked layout the constant-reel flag only adds NORMAL_9 to NORMAL_11,
            // each copying NORMAL_8's row of 0, 0, 3, 7, 25.
            if (machineSettings.data.useConstantReel)
            {
                addPayTableValue(OddsData.SYMBOLS.NORMAL_9, new[] { 0, 0, 3, 7, 25 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                addPayTableValue(OddsData.SYMBOLS.NORMAL_10, new[] { 0, 0, 3, 7, 25 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                addPayTableValue(OddsData.SYMBOLS.NORMAL_11, new[] { 0, 0, 3, 7, 25 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            }

            addPayTableValue(OddsData.SYMBOLS.SCATTER, new[] { 0, 0, 5, 10, 15 }, PayTableValue.PayTableValueType.SPECIAL);
            addPayTableValue(OddsData.SYMBOLS.BONUS, new[] { 0, 0, 1, 2, 3 }, PayTableValue.PayTableValueType.SPECIAL);
            addPayTableValue(OddsData.SYMBOLS.JACKPOT, new[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
            lowPayoutThreshold = 50;
            highPayoutThreshold = 100;
        }
        else if (hasTallWild(machineSettings))
        {
            // The tall-wild 4x5 rows match the plain branch at the end except NORMAL_5 to
            // NORMAL_8. For example, NORMAL_5 at index 3 is 40 here and 50 there.
            addPayTableValue(OddsData.SYMBOLS.NORMAL_1, new[] { 0, 3, 30, 200, 800 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_2, new[] { 0, 2, 20, 150, 600 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_3, new[] { 0, 2, 20, 100, 400 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_4, new[] { 0, 0, 10, 70, 200 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_5, new[] { 0, 0, 10, 40, 150 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_6, new[] { 0, 0, 7, 25, 100 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_7, new[] { 0, 0, 5, 15, 60 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_8, new[] { 0, 0, 3, 7, 40 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.WILD, new[] { 0, 10, 50, 200, 1000 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.SCATTER, new[] { 0, 0, 5, 10, 15 }, PayTableValue.PayTableValueType.SPECIAL);
            addPayTableValue(OddsData.SYMBOLS.BONUS, new[] { 0, 0, 1, 2, 3 }, PayTableValue.PayTableValueType.SPECIAL);
            addPayTableValue(OddsData.SYMBOLS.JACKPOT, new[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
            lowPayoutThreshold = 50;
            highPayoutThreshold = 100;
        }
        else if (machineSettings.data.useConstantReel)
        {
            // The constant-reel 4x5 layout has eleven normal symbols. Its top symbols pay from
            // index 1, for example NORMAL_1 yields 40 at index 1, unlike the other 4x5 layouts.
            addPayTableValue(OddsData.SYMBOLS.NORMAL_1, new[] { 0, 40, 100, 200, 300 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_2, new[] { 0, 30, 75, 150, 250 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_3, new[] { 0, 30, 75, 150, 250 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_4, new[] { 0, 20, 50, 100, 150 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_5, new[] { 0, 20, 50, 100, 150 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_6, new[] { 0, 0, 10, 50, 150 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_7, new[] { 0, 0, 10, 40, 125 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_8, new[] { 0, 0, 10, 40, 125 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_9, new[] { 0, 0, 5, 30, 100 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_10, new[] { 0, 0, 5, 20, 100 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_11, new[] { 0, 0, 5, 20, 100 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.WILD, new[] { 0, 10, 50, 200, 1000 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            // SCATTER gets both a BET_MULTIPLIER row here and a SPECIAL row below. Both are kept
            // because addPayTableValue only rejects a second entry of the same type.
            addPayTableValue(OddsData.SYMBOLS.SCATTER, new[] { 0, 0, 2, 10, 20 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            // Only this branch uses isFreeSpinsTable. The free-spins SPECIAL row pays 5 at index
            // 1, while the base row pays 0 there, and both give 8, 15 and 20 at indices 2 to 4.
            if (isFreeSpinsTable)
            {
                addPayTableValue(OddsData.SYMBOLS.SCATTER, new[] { 0, 5, 8, 15, 20 }, PayTableValue.PayTableValueType.SPECIAL);
            }
            else
            {
                addPayTableValue(OddsData.SYMBOLS.SCATTER, new[] { 0, 0, 8, 15, 20 }, PayTableValue.PayTableValueType.SPECIAL);
            }

            addPayTableValue(OddsData.SYMBOLS.BONUS, new[] { 0, 0, 1, 2, 3 }, PayTableValue.PayTableValueType.SPECIAL);
            addPayTableValue(OddsData.SYMBOLS.JACKPOT, new[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
            lowPayoutThreshold = 50;
            highPayoutThreshold = 100;
        }
        else
        {
            // Plain 4x5 layout, used when the height configuration is neither stacked nor
            // tall-wild and the constant-reel flag is off.
            addPayTableValue(OddsData.SYMBOLS.NORMAL_1, new[] { 0, 3, 30, 200, 800 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_2, new[] { 0, 2, 20, 150, 600 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_3, new[] { 0, 2, 20, 100, 400 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_4, new[] { 0, 0, 10, 70, 200 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_5, new[] { 0, 0, 10, 50, 150 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_6, new[] { 0, 0, 7, 30, 100 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_7, new[] { 0, 0, 5, 20, 60 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_8, new[] { 0, 0, 3, 10, 40 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.WILD, new[] { 0, 10, 50, 200, 1000 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.SCATTER, new[] { 0, 0, 5, 10, 15 }, PayTableValue.PayTableValueType.SPECIAL);
            addPayTableValue(OddsData.SYMBOLS.BONUS, new[] { 0, 0, 1, 2, 3 }, PayTableValue.PayTableValueType.SPECIAL);
            addPayTableValue(OddsData.SYMBOLS.JACKPOT, new[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
            lowPayoutThreshold = 50;
            highPayoutThreshold = 100;
        }
    }

    /// <summary>
    /// Both branches add identical rows and thresholds, so the wild-height check does not change
    /// the 3x4x4x4x3 result.
    /// </summary>
    private void setup3x4x4x4x3Table(MelriRia.MachineSettings machineSettings)
    {
        if (hasTallWild(machineSettings))
        {
            // WILD in this layout tops out at 500 at index 4, half of the 1000 used by the 4x5
            // layouts.
            addPayTableValue(OddsData.SYMBOLS.NORMAL_1, new[] { 0, 3, 30, 70, 400 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_2, new[] { 0, 2, 20, 50, 300 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_3, new[] { 0, 2, 15, 40, 200 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_4, new[] { 0, 0, 10, 30, 200 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_5, new[] { 0, 0, 8, 20, 100 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_6, new[] { 0, 0, 6, 15, 50 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_7, new[] { 0, 0, 5, 10, 40 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_8, new[] { 0, 0, 3, 6, 30 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.WILD, new[] { 0, 10, 40, 80, 500 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.SCATTER, new[] { 0, 0, 5, 10, 15 }, PayTableValue.PayTableValueType.SPECIAL);
            addPayTableValue(OddsData.SYMBOLS.BONUS, new[] { 0, 0, 1, 2, 3 }, PayTableValue.PayTableValueType.SPECIAL);
            addPayTableValue(OddsData.SYMBOLS.JACKPOT, new[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
            lowPayoutThreshold = 50;
            highPayoutThreshold = 100;
        }
        else
        {
            addPayTableValue(OddsData.SYMBOLS.NORMAL_1, new[] { 0, 3, 30, 70, 400 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_2, new[] { 0, 2, 20, 50, 300 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_3, new[] { 0, 2, 15, 40, 200 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_4, new[] { 0, 0, 10, 30, 200 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_5, new[] { 0, 0, 8, 20, 100 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_6, new[] { 0, 0, 6, 15, 50 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_7, new[] { 0, 0, 5, 10, 40 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_8, new[] { 0, 0, 3, 6, 30 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.WILD, new[] { 0, 10, 40, 80, 500 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.SCATTER, new[] { 0, 0, 5, 10, 15 }, PayTableValue.PayTableValueType.SPECIAL);
            addPayTableValue(OddsData.SYMBOLS.BONUS, new[] { 0, 0, 1, 2, 3 }, PayTableValue.PayTableValueType.SPECIAL);
            addPayTableValue(OddsData.SYMBOLS.JACKPOT, new[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
            lowPayoutThreshold = 50;
            highPayoutThreshold = 100;
        }
    }

    /// <summary>
    /// The tall-wild branch reuses the 3x4x4x4x3 rows with lower thresholds of 40 and 80. The other
    /// branch reuses the plain 4x5 rows with thresholds of 50 and 100.
    /// </summary>
    private void setup4x4x4x3x2Table(MelriRia.MachineSettings machineSettings)
    {
        if (hasTallWild(machineSettings))
        {
            addPayTableValue(OddsData.SYMBOLS.NORMAL_1, new[] { 0, 3, 30, 70, 400 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_2, new[] { 0, 2, 20, 50, 300 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_3, new[] { 0, 2, 15, 40, 200 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_4, new[] { 0, 0, 10, 30, 200 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_5, new[] { 0, 0, 8, 20, 100 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_6, new[] { 0, 0, 6, 15, 50 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_7, new[] { 0, 0, 5, 10, 40 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_8, new[] { 0, 0, 3, 6, 30 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.WILD, new[] { 0, 10, 40, 80, 500 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.SCATTER, new[] { 0, 0, 5, 10, 15 }, PayTableValue.PayTableValueType.SPECIAL);
            addPayTableValue(OddsData.SYMBOLS.BONUS, new[] { 0, 0, 1, 2, 3 }, PayTableValue.PayTableValueType.SPECIAL);
            addPayTableValue(OddsData.SYMBOLS.JACKPOT, new[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
            // These thresholds of 40 and 80 are the only ones in the file between the 3x3 values
            // and the 50 and 100 pair.
            lowPayoutThreshold = 40;
            highPayoutThreshold = 80;
        }
        else
        {
            // These rows are the same as the plain 4x5 layout in setup4x5Table.
            addPayTableValue(OddsData.SYMBOLS.NORMAL_1, new[] { 0, 3, 30, 200, 800 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_2, new[] { 0, 2, 20, 150, 600 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_3, new[] { 0, 2, 20, 100, 400 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_4, new[] { 0, 0, 10, 70, 200 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_5, new[] { 0, 0, 10, 50, 150 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_6, new[] { 0, 0, 7, 30, 100 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_7, new[] { 0, 0, 5, 20, 60 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_8, new[] { 0, 0, 3, 10, 40 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.WILD, new[] { 0, 10, 50, 200, 1000 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.SCATTER, new[] { 0, 0, 5, 10, 15 }, PayTableValue.PayTableValueType.SPECIAL);
            addPayTableValue(OddsData.SYMBOLS.BONUS, new[] { 0, 0, 1, 2, 3 }, PayTableValue.PayTableValueType.SPECIAL);
            addPayTableValue(OddsData.SYMBOLS.JACKPOT, new[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
            lowPayoutThreshold = 50;
            highPayoutThreshold = 100;
        }
    }

    /// <summary>
    /// 3x3 layout used when the bonus configuration has a bonus. Arrays have three entries, so
    /// getPayTableValue accepts matches 0 to 2 here.
    /// </summary>
    private void setup3x3BonusTable(MelriRia.MachineSettings machineSettings)
    {
        if (hasTallWild(machineSettings))
        {
            // The tall-wild variant pays less at index 2 than the other variant, for example
            // NORMAL_1 pays 100 versus 150 and WILD pays 100 versus 200.
            addPayTableValue(OddsData.SYMBOLS.NORMAL_1, new[] { 0, 8, 100 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_2, new[] { 0, 6, 80 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_3, new[] { 0, 5, 40 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_4, new[] { 0, 3, 20 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_5, new[] { 0, 3, 10 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_6, new[] { 0, 2, 5 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_7, new[] { 0, 0, 4 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_8, new[] { 0, 0, 2 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.WILD, new[] { 0, 0, 100 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.SCATTER, new[] { 0, 0, 5 }, PayTableValue.PayTableValueType.SPECIAL);
            addPayTableValue(OddsData.SYMBOLS.BONUS, new[] { 0, 0, 1 }, PayTableValue.PayTableValueType.SPECIAL);
            // JACKPOT is present but all zeros. A lookup succeeds without logging an error and
            // returns 0.
            addPayTableValue(OddsData.SYMBOLS.JACKPOT, new[] { 0, 0, 0 }, PayTableValue.PayTableValueType.SPECIAL);
            // The tall-wild variant uses thresholds of 5 and 30, while the other variant below
            // uses 10 and 40.
            lowPayoutThreshold = 5;
            highPayoutThreshold = 30;
        }
        else
        {
            addPayTableValue(OddsData.SYMBOLS.NORMAL_1, new[] { 0, 10, 150 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_2, new[] { 0, 8, 100 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_3, new[] { 0, 5, 50 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_4, new[] { 0, 3, 20 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_5, new[] { 0, 3, 10 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_6, new[] { 0, 2, 5 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_7, new[] { 0, 0, 4 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_8, new[] { 0, 0, 2 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.WILD, new[] { 0, 0, 200 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.SCATTER, new[] { 0, 0, 5 }, PayTableValue.PayTableValueType.SPECIAL);
            addPayTableValue(OddsData.SYMBOLS.BONUS, new[] { 0, 0, 1 }, PayTableValue.PayTableValueType.SPECIAL);
            addPayTableValue(OddsData.SYMBOLS.JACKPOT, new[] { 0, 0, 0 }, PayTableValue.PayTableValueType.SPECIAL);
            lowPayoutThreshold = 10;
            highPayoutThreshold = 40;
        }
    }

    /// <summary>
    /// 3x3 layout without a bonus. It adds NORMAL_9, which the bonus layout lacks. The two branches
    /// differ only in the SCATTER row and the thresholds.
    /// </summary>
    private void setup3x3Table(MelriRia.MachineSettings machineSettings)
    {
        if (hasTallWild(machineSettings))
        {
            addPayTableValue(OddsData.SYMBOLS.NORMAL_1, new[] { 0, 10, 80 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_2, new[] { 0, 8, 60 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_3, new[] { 0, 5, 30 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_4, new[] { 0, 3, 10 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_5, new[] { 0, 3, 8 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_6, new[] { 0, 2, 5 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_7, new[] { 0, 0, 4 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_8, new[] { 0, 0, 3 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_9, new[] { 0, 0, 2 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.WILD, new[] { 0, 0, 70 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.SCATTER, new[] { 0, 0, 5 }, PayTableValue.PayTableValueType.SPECIAL);
            addPayTableValue(OddsData.SYMBOLS.BONUS, new[] { 0, 0, 1 }, PayTableValue.PayTableValueType.SPECIAL);
            addPayTableValue(OddsData.SYMBOLS.JACKPOT, new[] { 0, 0, 0 }, PayTableValue.PayTableValueType.SPECIAL);
            lowPayoutThreshold = 5;
            highPayoutThreshold = 30;
        }
        else
        {
            addPayTableValue(OddsData.SYMBOLS.NORMAL_1, new[] { 0, 10, 80 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_2, new[] { 0, 8, 60 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_3, new[] { 0, 5, 30 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_4, new[] { 0, 3, 10 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_5, new[] { 0, 3, 8 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_6, new[] { 0, 2, 5 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_7, new[] { 0, 0, 4 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_8, new[] { 0, 0, 3 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.NORMAL_9, new[] { 0, 0, 2 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            addPayTableValue(OddsData.SYMBOLS.WILD, new[] { 0, 0, 70 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            // In the non-tall-wild branch SCATTER pays 4 at index 1, where the tall-wild branch
            // pays 0, and 8 instead of 5 at index 2.
            addPayTableValue(OddsData.SYMBOLS.SCATTER, new[] { 0, 4, 8 }, PayTableValue.PayTableValueType.SPECIAL);
            addPayTableValue(OddsData.SYMBOLS.BONUS, new[] { 0, 0, 1 }, PayTableValue.PayTableValueType.SPECIAL);
            addPayTableValue(OddsData.SYMBOLS.JACKPOT, new[] { 0, 0, 0 }, PayTableValue.PayTableValueType.SPECIAL);
            lowPayoutThreshold = 10;
            highPayoutThreshold = 40;
        }
    }

    /// <summary>
    /// Renders the table as one string, symbol by symbol, for the constructor's log call. Each
    /// present symbol contributes its name, then for each entry its type name and its values in
    /// order.
    /// </summary>
    public override string ToString()
    {
        string str = string.Empty;
        // The loop walks enum values 0 through Count-1 and casts each index to a symbol. With 12
        // entries it prints enum values 0 to 11, including only the rows of those that are
        // present.
        for (int symbolIndex = 0; symbolIndex < tableData.Count; symbolIndex++)
        {
            OddsData.SYMBOLS symbol = (OddsData.SYMBOLS)symbolIndex;
            str = str + symbol.ToString() + A.j.wg(9581);
            // A cast index that has no entry still gets its name and the closing text, but no
            // values.
            if (tableData.ContainsKey(symbol))
            {
                foreach (PayTableValue payTableValue in tableData[symbol])
                {
                    str = str + payTableValue.type.ToString() + A.j.wg(9581);
                    // Every value is followed by the same piece of text, including the last one in
                    // the array.
                    for (int valueIndex = 0; valueIndex < payTableValue.values.Length; valueIndex++)
                    {
                        str = string.Concat(str, payTableValue.values[valueIndex], A.j.wg(8571));
                    }
                }
            }

            // The closing text is appended once per visited index, whether or not the symbol was
            // present.
            str = str + A.j.wg(8560);
        }

        return str;
    }

    /// <summary>
    /// A wild counts as tall when its height exceeds 1. Height 1 gives false and height 3 gives
    /// true.
    /// </summary>
    private bool hasTallWild(MelriRia.MachineSettings machineSettings)
    {
        return 1 < machineSettings.HEIGHT_CONFIGURATION.wildDimensions.height;
    }

    /// <summary>
    /// The only way entries enter the table. It creates the symbol's list on first use, then adds
    /// the row unless one of the same type already exists.
    /// </summary>
    private void addPayTableValue(OddsData.SYMBOLS symbol, int[] values, PayTableValue.PayTableValueType valueType = PayTableValue.PayTableValueType.BET_MULTIPLIER)
    {
        // Creating the list here lets the setup methods add SCATTER's BET_MULTIPLIER and SPECIAL
        // rows in either order.
        if (!tableData.ContainsKey(symbol))
        {
            tableData.Add(symbol, new List<PayTableValue>());
        }

        // Duplicates are judged by type only. The values do not matter, so a second BET_MULTIPLIER
        // row for a symbol is dropped even if its numbers differ.
        bool exists = tableData[symbol].Exists(delegate(PayTableValue match) { return match.type == valueType; });
        if (exists)
        {
            // On a duplicate, the error is logged and the earlier row stays. The later values are
            // never stored.
            MelriRia.LogManager.sharedManager.LogError(A.j.wg(58388) + symbol.ToString());
            return;
        }

        // The array passed in is handed to the PayTableValue constructor as is. The setup methods
        // create a fresh array for each call.
        tableData[symbol].Add(new PayTableValue(valueType, values));
    }

    /// <summary>
    /// Looks up one amount by symbol, type and an index into that row. For example, in the default
    /// 3x5 table, NORMAL_1, BET_MULTIPLIER and matches 3 return 200.
    /// </summary>
    public long getPayTableValue(OddsData.SYMBOLS symbol, PayTableValue.PayTableValueType valueType, int matches)
    {
        // A missing symbol and a symbol lacking the requested type both leave payTableValueFound
        // null, so both end in the same error path.
        PayTableValue payTableValueFound = !tableData.ContainsKey(symbol) ? null : tableData[symbol].Find(delegate(PayTableValue payTableValue) { return payTableValue.type == valueType; });
        if (payTableValueFound != null)
        {
            // matches indexes the array directly. It must lie between 0 and Length-1, which is 0
            // to 4 for 5-reel rows and 0 to 2 for 3-position rows, or the array access throws.
            return payTableValueFound.values[matches];
        }

        // Not-found lookups log the symbol and type and return 0, which callers cannot tell apart
        // from a stored zero such as JACKPOT in the 3x3 layouts.
        MelriRia.LogManager.sharedManager.LogError(A.j.wg(58515) + symbol.ToString() + A.j.wg(58598) + valueType.ToString());
        return 0L;
    }

    /// <summary>
    /// Public so that setup3x5Table and outside callers resolve the definition the same way, from
    /// the machine tag alone.
    /// </summary>
    public eMachineDefinition getMachineDefinition(MelriRia.MachineSettings machineSettings)
    {
        return MachineDefiner.getMachineDefinition(machineSettings.MACHINE_TAG);
    }
}
