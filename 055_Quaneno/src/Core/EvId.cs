namespace Quaneno.Core
{
    /// <summary>
    /// Evaluation board ID.
    /// </summary>
    public enum EvId
    {
        /// <summary>
        /// Values are not in declaration order and have gaps, so they cannot serve as array
        /// indexes. Code should persist the numeric value, not the position.
        /// </summary>
        NY1P000A =          0,
        NY1P000B =          1,
        NY2P000A =          2,
        NY3P000A =          3,
        NY3P000B =          4,
        NY3P000L =          9,
        NY4P000A =          5,
        NY5P000A =          6,
        NY5P000D =          16,
        NY6P000A =          15,
        NY7P000A =          7,
        NY8P000A =          10,
        /// <summary>
        /// The values from here on are much larger than the single-digit ones above. Renumbering
        /// any member changes what stored values map to.
        /// </summary>
        NY8BE62D =         32768,
        NY8BM61D =         32776,
        NY8BM62D =         32773,
        NY8BM72A =         32772,
        NY8BE64A =         32774,
        NY8BM84A =         32777,
        NY8F1241 =         32780,
        NY8F2241 =         32779,
        NY8F2481 =         32778,
        NY8TM52D =         33024,
        NY8TM53D =         33028,
        NY8TE64A =         33025,
        NY8TM64A =         33027,
        NY8LP00A =          12,
        NY8LP00B =          33,
        NY8E9003 =         33280,
        NY8F9003A =        33281,
        NY9TP00A =          11,
        NY9UP00A =          14,
        NX1K =              13,
        NX11FS2HA =        41233,
        NX11FS20A =        41218,
        NX11FS21A =        41216,
        NX11FS23A =        40962,
        NX11FS22B =        41219,
        NX12FS51A =        41220,
        NX13FS51A =        41221,
        NX12FS61A =        41222,
        NX13FS61A =        41223,
        NX12FM52A =        41225,
        NX12FM54A =        41226,
        NX13FM52A =        41227,
        NX13FM54A =        41228,
        NX12FM62A =        41229,
        NX12FM64A =        41230,
        NX13FM62A =        41231,
        NX13FM64A =        41232,
        /// <summary>
        /// UNKNOWN is 8, not -1 as in most other enums here. A check for a negative value will not
        /// detect it.
        /// </summary>
        UNKNOWN =           8
    }
}
