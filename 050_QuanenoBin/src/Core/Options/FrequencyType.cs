/*
 * Frequencies stored in hertz, so Hz4000 is 4000 for 4 KHz; F16MHZ takes 66001, one above Hz66000,
 * so its value is not its frequency in hertz.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum FrequencyType
    {
        [Description("32 Hz")]
        Hz32 = 32,
        [Description("64 Hz")]
        Hz64 = 64,
        [Description("128 Hz")]
        Hz128 = 128,
        [Description("256 Hz")]
        Hz256 = 256,
        [Description("4 KHz")]
        Hz4000 = 4000,
        [Description("16 KHz")]
        Hz16000 = 16000,
        [Description("66 KHz")]
        Hz66000 = 66000,
        // Further values that the tools use.
        F16MHZ = 66001,
    }
}
