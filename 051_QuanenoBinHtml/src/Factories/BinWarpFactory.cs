/*
 * Picks the wrapper class for a bin file from its chip family, and for the NY3, WA and NY9_M037
 * families also from its chip series, then builds it with the file, config and OTP id. Every path
 * constructs an object, so Get never returns null. Families without a case, and series not singled
 * out within NY3 or WA, fall back to the plain BinFileWrap.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.BinWrap;
using Quaneno.Core;

namespace Quaneno.Bin.Html.Factories
{
    internal static class BinWarpFactory
    {
        public static IBinFileWrap Get(IBinFile file, ConfigData config, OtpId? otp)
        {
            // A caller-supplied OTP id is kept as given; only a null one is replaced by
            // BinFileManager.RecommendedOtp for this file before any wrapper is built.
            if(otp == null) otp = BinFileManager.RecommendedOtp(file);
            switch(file.Chip.ChipFamily)
            {
                case ChipFamily.NY1: return new Ny1Binfile(file, config, otp);
                case ChipFamily.NY2: return new Ny2Binfile(file, config, otp);
                // Within NY3 only the NY3B021D series gets its own wrapper; any other NY3 series
                // uses the generic BinFileWrap, and WA works the same way with NY3WA5Bit.
                case ChipFamily.NY3:
                    if(file.Chip.ChipSeries == ChipSeries.NY3B021D)
                    {
                        return new NY3B021DBinFileWrap(file, config, otp);
                    }
                    return new BinFileWrap(file, config, otp);
                case ChipFamily.NY3MA: return new Ny3MaBinfile(file, config, otp);
                case ChipFamily.WA:
                    if(file.Chip.ChipSeries == ChipSeries.NY3WA5Bit) return new Ny3Wa5BitBinfile(file, config, otp);
                    return new BinFileWrap(file, config, otp);

                case ChipFamily.NY4: return new NY4Binfile(file, config, otp);
                // Paired family cases share one wrapper class, e.g. NY5 and NY5B both build
                // IxbeZoBinfile, as do NY8/NY8B and NX1/NX1B with theirs.
                case ChipFamily.NY5:
                case ChipFamily.NY5B: return new IxbeZoBinfile(file, config, otp);
                case ChipFamily.NY6: return new Ny6Binfile(file, config, otp);
                case ChipFamily.NY8:
                case ChipFamily.NY8B: return new Ny8Binfile(file, config, otp);
                case ChipFamily.NY8F9: return new NY8F9_BinfileWrap(file, config, otp);
                case ChipFamily.TELTENIX: return new TelteNixBinfile(file, config, otp);
                case ChipFamily.NY9_M037:
                    if(file.Chip.ChipSeries == ChipSeries.NY9TS02A) return new NY9TS02A_Binfile(file, config, otp);
                    return new Ny9TBinfile(file, config, otp);

                case ChipFamily.NY9_M101: return new Ny9UBinfile(file, config, otp);
                case ChipFamily.NY9_M103: return new Ny9UBBinfile(file, config, otp);

                case ChipFamily.NX1:
                case ChipFamily.NX1B: return new NX1Binfile(file, config, otp);
                    
                case ChipFamily.SPI: return new SpiBinfile(file, config, otp);

                default: return new BinFileWrap(file, config, otp);
            }
        }

    }
}
