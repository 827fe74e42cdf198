/*
 * Builds and serves the payout table for cascading machines. The table maps each symbol to a list
 * of pay entries, at most one per value type, and each entry holds an array of values indexed by
 * match count. The constructor fills the map once, either from configured symbol data (the normal
 * or the scatter set) or from a built-in table chosen by machine table type and cascade type. The
 * built-in tables also set the low and high payout thresholds. After construction the map and
 * thresholds can only change inside the class, and getPayTableValue is the lookup, returning 0 and
 * logging an error on any miss.
 */
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
    public class CascadingPayTable : IPayTable
    {
        /// <summary>
        /// Each symbol maps to a list so that it can hold one entry per value type, such as a
        /// BET_MULTIPLIER entry and a SPECIAL entry side by side. AddTablePayValues keeps the value
        /// types unique within each list.
        /// </summary>
        private Dictionary<OddsData.SYMBOLS, List<PayTableValue>> _tableData;

        /// <summary>
        /// Both thresholds are assigned only by the built-in INIT_ methods; the configured-data
        /// path leaves them at 0.
        /// </summary>
        private int _lowPaoutThreshold;

        private int _highPayoutTreshold;

        public Dictionary<OddsData.SYMBOLS, List<PayTableValue>> tableData { get { return _tableData; } private set { _tableData = value; } }
        public int lowPayoutThreshold { get { return _lowPaoutThreshold; } private set { _lowPaoutThreshold = value; } }
        public int highPayoutThreshold { get { return _highPayoutTreshold; } private set { _highPayoutTreshold = value; } }
        /// <summary>
        /// isFreeSpinsTable matters only with configured data: scatterData is used when it is true
        /// and useScatterTableData is on, otherwise data is used. Without configured data, the
        /// table type picks the built-in table, and any type other than 4X5 or 3X3 falls to the 3x5
        /// default. The filled table is logged through ToString, so the dictionary must be complete
        /// before that call.
        /// </summary>
        public CascadingPayTable(MachineSettings machineSettings, bool isFreeSpinsTable = false)
        {
            MachineTableType tableType = machineSettings.MACHINE_TABLE_TYPE;
            tableData = new Dictionary<OddsData.SYMBOLS, List<PayTableValue>>();
            if (machineSettings.payTableData.useTableData)
            {
                SymbolPayData[] payData = (isFreeSpinsTable && machineSettings.payTableData.useScatterTableData) ? machineSettings.payTableData.scatterData : machineSettings.payTableData.data;
                foreach (SymbolPayData data in payData)
                {
                    // Configured entries go through the same duplicate check as the built-in ones.
                    // A second entry with the same symbol and value type is logged and dropped.
                    AddTablePayValues(data.symbolIdentifier, data.pay, data.valueType);
                }
            }
            else
            {
                switch (tableType)
                {
                    case MachineTableType.TABLE_4X5:
                        INIT_TABLE_4X5();
                        break;
                    case MachineTableType.TABLE_3X3:
                        INIT_TABLE_3X3();
                        break;
                    default:
                        INIT_TABLE_3X5_DEFAULT(machineSettings);
                        break;
                }
            }
            LogManager.sharedManager.Log("CascadingPayTable Created:" + ToString());
        }

        /// <summary>
        /// Picks one of three value sets. When disabelSpecialSymbolsOnCascade is set, the cascade
        /// type chooses between the MATCH_ANY pair and BURSTING; any other cascade type under that
        /// flag adds no symbols and leaves both thresholds at 0. Without the flag, a third set is
        /// used. Every filled case gives SCATTER, BONUS and JACKPOT SPECIAL values and sets the
        /// thresholds to 50 and 100.
        /// </summary>
        private void INIT_TABLE_3X5_DEFAULT(MachineSettings machineSettings)
        {
            if (machineSettings.data.disabelSpecialSymbolsOnCascade)
            {
                if (machineSettings.CASCADE_TYPE == CascadeType.MATCH_ANY_MATCH_LAST || machineSettings.CASCADE_TYPE == CascadeType.MATCH_ANY)
                {
                    // Each array is indexed by the match count passed to getPayTableValue, so
                    // NORMAL_1 here gives 35 at index 2 and 800 at index 4.
                    AddTablePayValues(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 5, 35, 200, 800 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    AddTablePayValues(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 3, 30, 150, 600 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    AddTablePayValues(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 2, 25, 100, 400 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    AddTablePayValues(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 0, 20, 70, 200 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    AddTablePayValues(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 0, 15, 50, 150 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    AddTablePayValues(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 0, 10, 35, 100 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    AddTablePayValues(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 7, 20, 60 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    AddTablePayValues(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 5, 15, 40 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    AddTablePayValues(OddsData.SYMBOLS.WILD, new int[] { 0, 10, 50, 200, 1000 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    // SCATTER, BONUS and JACKPOT are stored under SPECIAL only, so a lookup for
                    // them must ask for SPECIAL. Asking for BET_MULTIPLIER logs an error and
                    // returns 0.
                    AddTablePayValues(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5, 10, 15 }, PayTableValue.PayTableValueType.SPECIAL);
                    AddTablePayValues(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1, 2, 3 }, PayTableValue.PayTableValueType.SPECIAL);
                    AddTablePayValues(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
                    lowPayoutThreshold = 50;
                    highPayoutThreshold = 100;
                }
                else if (machineSettings.CASCADE_TYPE == CascadeType.BURSTING)
                {
                    AddTablePayValues(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 5, 30, 150, 1200 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    AddTablePayValues(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 5, 25, 100, 400 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    AddTablePayValues(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 2, 20, 80, 250 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    AddTablePayValues(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 0, 15, 60, 150 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    AddTablePayValues(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 0, 12, 40, 100 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    AddTablePayValues(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 0, 10, 35, 80 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    AddTablePayValues(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 7, 25, 50 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    AddTablePayValues(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 5, 20, 30 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    AddTablePayValues(OddsData.SYMBOLS.WILD, new int[] { 0, 10, 50, 200, 1000 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    AddTablePayValues(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5, 10, 15 }, PayTableValue.PayTableValueType.SPECIAL);
                    AddTablePayValues(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1, 2, 3 }, PayTableValue.PayTableValueType.SPECIAL);
                    AddTablePayValues(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
                    lowPayoutThreshold = 50;
                    highPayoutThreshold = 100;
                }
            }
            else
            {
                AddTablePayValues(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 3, 30, 200, 800 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                AddTablePayValues(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 2, 20, 150, 600 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                AddTablePayValues(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 2, 20, 100, 400 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                AddTablePayValues(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 0, 10, 70, 200 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                AddTablePayValues(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 0, 10, 50, 150 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                AddTablePayValues(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 0, 7, 30, 100 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                AddTablePayValues(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 5, 20, 60 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                AddTablePayValues(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 3, 10, 40 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                AddTablePayValues(OddsData.SYMBOLS.WILD, new int[] { 0, 10, 50, 200, 1000 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                AddTablePayValues(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5, 10, 15 }, PayTableValue.PayTableValueType.SPECIAL);
                AddTablePayValues(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1, 2, 3 }, PayTableValue.PayTableValueType.SPECIAL);
                AddTablePayValues(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
                lowPayoutThreshold = 50;
                highPayoutThreshold = 100;
            }
        }

        /// <summary>
        /// Uses the same five-entry layout as the 3x5 sets; for example, WILD at index 4 gives 1000
        /// and NORMAL_8 at index 2 gives 3.
        /// </summary>
        private void INIT_TABLE_4X5()
        {
            AddTablePayValues(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 3, 25, 200, 600 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            AddTablePayValues(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 2, 20, 150, 400 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            AddTablePayValues(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 2, 15, 100, 200 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            AddTablePayValues(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 0, 10, 40, 150 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            AddTablePayValues(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 0, 7, 25, 120 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            AddTablePayValues(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 0, 5, 15, 80 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            AddTablePayValues(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 3, 10, 50 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            AddTablePayValues(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 3, 7, 30 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            AddTablePayValues(OddsData.SYMBOLS.WILD, new int[] { 0, 10, 50, 200, 1000 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            AddTablePayValues(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5, 10, 15 }, PayTableValue.PayTableValueType.SPECIAL);
            AddTablePayValues(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1, 2, 3 }, PayTableValue.PayTableValueType.SPECIAL);
            AddTablePayValues(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
            lowPayoutThreshold = 50;
            highPayoutThreshold = 100;
        }

        /// <summary>
        /// The arrays here have only three entries, so getPayTableValue accepts match counts 0 to
        /// 2, and a count of 3 or more logs an error and returns 0. The thresholds are set to 5 and
        /// 20. JACKPOT gives 0 at every index.
        /// </summary>
        private void INIT_TABLE_3X3()
        {
            AddTablePayValues(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 6, 60 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            AddTablePayValues(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 5, 40 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            AddTablePayValues(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 4, 30 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            AddTablePayValues(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 3, 15 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            AddTablePayValues(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 3, 8 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            AddTablePayValues(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 2, 5 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            AddTablePayValues(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 2 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            AddTablePayValues(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 1 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            AddTablePayValues(OddsData.SYMBOLS.WILD, new int[] { 0, 0, 150 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            AddTablePayValues(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5 }, PayTableValue.PayTableValueType.SPECIAL);
            AddTablePayValues(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1 }, PayTableValue.PayTableValueType.SPECIAL);
            AddTablePayValues(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0 }, PayTableValue.PayTableValueType.SPECIAL);
            lowPayoutThreshold = 5;
            highPayoutThreshold = 20;
        }

        /// <summary>
        /// Builds a text dump for the creation log. It counts from 0 up to the number of table
        /// entries and casts each integer to a symbol. For each symbol it writes the name, then the
        /// value type and values of each entry separated by ", ", with a blank line after each
        /// symbol.
        /// </summary>
        public override string ToString()
        {
            string returnStr = string.Empty;
            for (int i = 0; i < tableData.Count; i++)
            {
                OddsData.SYMBOLS index = (OddsData.SYMBOLS)i;
                returnStr += index.ToString() + "\n";
                // The ContainsKey guard still prints the name of an enum value with no entry, but
                // skips its values.
                if (tableData.ContainsKey(index))
                {
                    foreach (PayTableValue payValues in tableData[index])
                    {
                        returnStr += payValues.type.ToString() + "\n";
                        for (int j = 0; j < payValues.values.Length; j++)
                        {
                            returnStr += payValues.values[j] + ", ";
                        }
                    }
                }
                returnStr += "\n\n";
            }
            return returnStr;
        }

        /// <summary>
        /// Creates the symbol's list on first use. If an entry of the same value type already
        /// exists, the new values are rejected with an error log and the earlier entry stays, so
        /// call order decides which set is kept.
        /// </summary>
        private void AddTablePayValues(OddsData.SYMBOLS symbol, int[] values, PayTableValue.PayTableValueType valueType = PayTableValue.PayTableValueType.BET_MULTIPLIER)
        {
            if (!tableData.ContainsKey(symbol))
            {
                tableData.Add(symbol, new List<PayTableValue>());
            }

            bool valuetypeAlreadyExisits = tableData[symbol].Exists(match => match.type == valueType);

            if (valuetypeAlreadyExisits)
            {
                LogManager.sharedManager.LogError("ERROR: Cannot add two rulesets with the same PayTableValue type to symbol : " + symbol.ToString());
                return;
            }

            tableData[symbol].Add(new PayTableValue(valueType, values));
        }

        /// <summary>
        /// Resolves the symbol, then the entry of the requested value type, then the value at index
        /// matches. Any miss (unknown symbol, no entry of that type, or matches at or past the
        /// array length) falls through to the error log and returns 0. For example, NORMAL_3 in the
        /// 3X3 table with BET_MULTIPLIER and matches 1 returns 4. matches must not be negative,
        /// since only its upper bound is checked.
        /// </summary>
        public long getPayTableValue(OddsData.SYMBOLS symbol, PayTableValue.PayTableValueType valueType, int matches)
        {
            if (tableData.ContainsKey(symbol))
            {
                PayTableValue payTableValue = tableData[symbol].Find(match => match.type == valueType);
                if (payTableValue != null)
                {
                    // A count past the array end is treated as a miss rather than capped at the
                    // last value, so matches 5 on a five-entry array returns 0.
                    if (matches < payTableValue.values.Length)
                        return payTableValue.values[matches];
                }
            }
            LogManager.sharedManager.LogError("Error could not find payTableValue for symbol: " + symbol.ToString() +
                " of payType: " + valueType.ToString());
            return 0;
        }
    }
}
