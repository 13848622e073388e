using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    /// <summary>
    /// Values are tenths of a decibel, for example -0x1E is -30, so -3 dB.
    /// </summary>
    public enum Decibel
    {
        [Description("0 dB")]
        Positive0DB = 0x0,
        [Description("-3 dB")]
        Negative3DB = -0x1E,
        [Description("-6 dB")]
        Negative6DB = -0x3C,

        // The name the checks use for no attenuation, that is anti-noise off.
        Disable = Positive0DB,
    }
}
