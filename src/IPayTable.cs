/*
 * Pay table contract: per-symbol value lists, payout thresholds and a lookup by symbol, value type
 * and match count.
 */
using System.Collections.Generic;

public interface IPayTable
{
    Dictionary<OddsData.SYMBOLS, List<PayTableValue>> tableData { get; }
    int lowPayoutThreshold { get; }
    int highPayoutThreshold { get; }
    long getPayTableValue(OddsData.SYMBOLS symbol, PayTableValue.PayTableValueType valueType, int matches);
}
