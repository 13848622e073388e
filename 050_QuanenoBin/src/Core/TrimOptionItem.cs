/*
 * Trim items: the six described members take 0 to 5 and carry short labels that differ from their
 * names, so Fuse shows THS; the undescribed members run implicitly from Ammeter at 6 to toLow at
 * 21.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core
{
    public enum TrimOptionItem
    {
        [Description("TOV")]
        Normal,
        [Description("THS")]
        Fuse,
        [Description("THO")]
        LDO,
        [Description("THF")]
        HighFrequency,
        [Description("TIVHF")]
        IVFrequency,
        [Description("TLF")]
        LowFrequency,
        // Further values that the tools use.
        Ammeter,
        FR,
        IhrcTrimType,
        Ilrc,
        IvrcTrimType,
        LowVolTemp,
        MTP_FR_Switch,
        NoTrim,
        Trim,
        TrimMtpOption,
        TrmOsc,
        TrmPll,
        VIHH,
        VoltageType,
        toHigh,
        toLow,
    }
}
