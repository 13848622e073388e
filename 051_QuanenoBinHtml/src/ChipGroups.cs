using Quaneno.Core;

// The chip groups that some rules name. Which parts belong to each group is not in the source (the
// chip catalogue does not list them), so each group is empty and its rules match no chip until its
// parts are entered here.

namespace Quaneno.Bin.Html.Maps
{
    /// <summary>
    /// NX1 OTP parts without voice recognition.
    /// </summary>
    internal static class NX1
    {
        public static readonly OtpId[] OTP_NORMAL = { };
    }

    /// <summary>
    /// OTP parts of one group, any of which stands for the whole group.
    /// </summary>
    internal static class OtpGroup
    {
        public static readonly OtpId[] NX1_30P = { };
    }
}

namespace Quaneno.Bin.Html.OptionFields.Spi
{
    /// <summary>
    /// SPI flash chip series.
    /// </summary>
    internal static class ChipModel_SpiFlash
    {
        public static readonly ChipSeries[] GTA = { };
    }
}
