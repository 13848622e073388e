/*
 * Startup clock choices: high (0) and low (1) oscillator frequency carry Descriptions, and 2 to 6
 * are bare values.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;


public enum StartupClockType
{
    [Description("I_HRC/E_HXT/E_XT")]
    HighOscillatorFrequency = 0,

    [Description("I_LRC/E_LXT")]
    LowOscillatorFrequency = 1,
    // Further values that the tools use.
    Ext = 2,
    IRC = 3,
    Internal = 4,
    OriginalTypeEXT_CKI0 = 5,
    OriginalTypeSYSCLK = 6,
}
