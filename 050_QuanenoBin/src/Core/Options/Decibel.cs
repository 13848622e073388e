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
        // Further values that the tools use.
        DB30 = 1,
        DB60 = 2,
        DbN30 = 3,
        DbN60 = 4,
        Decibel30 = 5,
        Decibel60 = 6,
        GreaterThan30db = 7,
        GreaterThan60db = 8,
        LT8db = 9,
        NC_None = 10,
        NONE = 11,
        OFF = 12,
        PWM_ANTINOISE_0DB = 13,
        Silence = 14,
        _30DB = 15,
        _60DB = 16,
        d30n = 17,
        d60n = 18,
        dB12 = 19,
        dB_25 = 20,
        原始值 = 21,
        // Other names of the values above.
        DB0 = Positive0DB,
        DB_0 = Positive0DB,
        Db0 = Positive0DB,
        Db_30 = DB30,
        Db_60 = DB60,
        Decibel_30 = Decibel30,
        Decibel_60 = Decibel60,
        _0DB = Positive0DB,
        _0dB = Positive0DB,
        _30dB = _30DB,
        _60dB = _60DB,
    }
}
