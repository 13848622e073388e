using System.ComponentModel;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// Kind of data a section or a step holds; Mute and Mark steps have no file of their own.
    /// </summary>
    public enum SectionTypes : int
    {
        [Description("Voice")]
        Voice,
        [Description("Mute")]
        Mute,
        [Description("Mark")]
        Mark,
        [Description("MIDI")]
        Midi,
        [Description("Action")]
        Action,
        [Description("LED Strip")]
        LEDStrip,
        [Description("Unknown")]
        Unknown = -1,
    }

    /// <summary>
    /// QIO channel numbers; ChMode0 means no QIO channel.
    /// </summary>
    public enum ChModeTypes : int
    {
        [Description("Disable")]
        ChMode0 = 0,
        [Description("1")]
        ChMode1 = 1,
        [Description("2")]
        ChMode2 = 2,
        [Description("3")]
        ChMode3 = 3,
        [Description("4")]
        ChMode4 = 4,
        [Description("5")]
        ChMode5 = 5,
        [Description("6")]
        ChMode6 = 6,
        [Description("7")]
        ChMode7 = 7,
        [Description("8")]
        ChMode8 = 8,
        [Description("9")]
        ChMode9 = 9,
        [Description("10")]
        ChMode10 = 10,
        [Description("11")]
        ChMode11 = 11,
        [Description("12")]
        ChMode12 = 12,
        [Description("13")]
        ChMode13 = 13,
        [Description("14")]
        ChMode14 = 14,
        [Description("15")]
        ChMode15 = 15,
        [Description("16")]
        ChMode16 = 16,
        [Description("20")]
        ChMode20 = 20,
        [Description("24")]
        ChMode24 = 24,
        [Description("28")]
        ChMode28 = 28,
        [Description("32")]
        ChMode32 = 32,
        [Description("Auto")]
        Auto = -1,
    }

    /// <summary>
    /// Push-pull gain in percent; the integer value is the percentage.
    /// </summary>
    public enum PercentageTypes : int
    {
        [Description("130%")]
        Percentage130 = 130,
        [Description("122%")]
        Percentage122 = 122,
        [Description("114%")]
        Percentage114 = 114,
        [Description("107%")]
        Percentage107 = 107,
        [Description("100%")]
        Percentage100 = 100,
        [Description("94%")]
        Percentage94 = 94,
        [Description("88%")]
        Percentage88 = 88,
        [Description("83%")]
        Percentage83 = 83,
        [Description("77%")]
        Percentage77 = 77,
        [Description("71%")]
        Percentage71 = 71,
        [Description("66%")]
        Percentage66 = 66,
        [Description("60%")]
        Percentage60 = 60,
        [Description("55%")]
        Percentage55 = 55,
        [Description("50%")]
        Percentage50 = 50,
        [Description("45%")]
        Percentage45 = 45,
        [Description("40%")]
        Percentage40 = 40,
    }

    /// <summary>
    /// Sub-band bit rates; the bit rate in bit/s for each member is kept in
    /// SubbandBitRateCollection.
    /// </summary>
    public enum BitRateTypes : int
    {
        [Description("32.0 Kbps")]
        K32000,
        [Description("28.0 Kbps")]
        K28000,
        [Description("24.0 Kbps")]
        K24000,
        [Description("20.0 Kbps")]
        K20000,
        [Description("16.0 Kbps")]
        K16000,
        [Description("15.2 Kbps")]
        K15200,
        [Description("14.4 Kbps")]
        K14400,
        [Description("13.6 Kbps")]
        K13600,
        [Description("12.8 Kbps")]
        K12800,
        [Description("12.0 Kbps")]
        K12000,
        [Description("11.2 Kbps")]
        K11200,
        [Description("10.4 Kbps")]
        K10400,
        [Description("9.6 Kbps")]
        K9600,
        [Description("8.8 Kbps")]
        K8800,
        [Description("8.0 Kbps")]
        K8000,
        [Description("7.2 Kbps")]
        K7200,
        [Description("6.5 Kbps")]
        K6500,
        [Description("5.5 Kbps")]
        K5500,
        [Description("4.5 Kbps")]
        K4500,
    }

    /// <summary>
    /// Padding after a section in bytes; the integer value is the byte count.
    /// </summary>
    public enum PaddingTypes : int
    {
        [Description("0")]
        Padding0 = 0,
        [Description("512")]
        Padding512 = 512,
        [Description("1024")]
        Padding1024 = 1024,
        [Description("1536")]
        Padding1536 = 1536,
        [Description("2048")]
        Padding2048 = 2048,
        [Description("2560")]
        Padding2560 = 2560,
        [Description("3072")]
        Padding3072 = 3072,
        [Description("3584")]
        Padding3584 = 3584,
        [Description("4096")]
        Padding4096 = 4096,
        [Description("4608")]
        Padding4608 = 4608,
        [Description("5120")]
        Padding5120 = 5120,
        [Description("5632")]
        Padding5632 = 5632,
        [Description("6144")]
        Padding6144 = 6144,
        [Description("7168")]
        Padding7168 = 7168,
        [Description("8912")]
        Padding8912 = 8912,
        [Description("9216")]
        Padding9216 = 9216,
        [Description("10240")]
        Padding10240 = 10240,
        [Description("11264")]
        Padding11264 = 11264,
        [Description("12288")]
        Padding12288 = 12288,
    }

    /// <summary>
    /// Start alignment of a section; the integer value is the alignment in bytes.
    /// </summary>
    public enum AlignmentTypes : int
    {
        [Description("None")]
        Zero = 0,
        [Description("4 Bytes")]
        Four = 4,
        [Description("Sector (4 KB)")]
        Sector = 0x1000,
        [Description("Block (64 KB)")]
        Block = 0x10000,
    }

    /// <summary>
    /// Interpolation of the demo program's voice output.
    /// </summary>
    public enum InterpolationTypes : int
    {
        [Description("4")]
        Four = 4,
        [Description("8")]
        Eight = 8,
        [Description("16")]
        Sixteen = 16,
        [Description("32")]
        ThirtyTwo = 32,
    }

    /// <summary>
    /// Whether the exported demo program comes with the built bin file.
    /// </summary>
    public enum ExportTypes : int
    {
        [Description("With Bin File")]
        WithBinFile,
        [Description("Without Bin File")]
        WithoutBinFile,
    }

    /// <summary>
    /// Size of the SPI flash in Mbit; Unlimited (0) turns the size check off. GetSpiFlashSize turns
    /// the value into bytes: M4 gives 4 * 128 KB = 512 KB.
    /// </summary>
    public enum SPIFlashSize : long
    {
        [Description("Unlimited")]
        Unlimited = 0,
        [Description("512 Mbit")]
        M512 = 512,
        [Description("256 Mbit")]
        M256 = 256,
        [Description("128 Mbit")]
        M128 = 128,
        [Description("64 Mbit")]
        M64 = 64,
        [Description("32 Mbit")]
        M32 = 32,
        [Description("16 Mbit")]
        M16 = 16,
        [Description("8 Mbit")]
        M8 = 8,
        [Description("4 Mbit")]
        M4 = 4,
        [Description("2 Mbit")]
        M2 = 2,
    }

    /// <summary>
    /// Playback rate of a VALRATRA voice; the integer value is the rate in Hz and is stored as the
    /// section's sample rate.
    /// </summary>
    public enum PlaySpeed : int
    {
        [Description("15625 Hz")]
        Hz15625 = 15625,
        [Description("7812 Hz")]
        Hz7812 = 7812,
    }
}
