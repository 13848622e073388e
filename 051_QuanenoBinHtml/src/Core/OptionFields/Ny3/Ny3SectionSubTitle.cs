/*
 * Converts the OTP ROM size into the figure the NY3 section subtitle reports. A formula is chosen
 * by chip series and, for some series, by whether the recommended OTP is Ny3P32. Those Ny3P32
 * branches also subtract 16 for each Normal0 sentence in two step tables. The section count is
 * reported as -1, and no maximum-section option is passed to the base.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Ny3
{
    using System;

    using Quaneno.Bin.Core;
    using Quaneno.Core.New;
    using Quaneno.Bin.Core.Options;
    using Quaneno.Bin.Html.Core.OptionFields.Misc;
    using Quaneno.Core;

    internal class Ny3SectionSubTitle : SectionSubTitleField
    {
        public Ny3SectionSubTitle(IConfig config)
            : base(config, null)
        {
        }

        protected override int FixOtpRomSize(int otpRomSize, IConfig config, IBinFileWarp binfile)
        {
            Chip chip = binfile.GetChip();
            OtpId recommendedOtp = binfile.GetRecommendedOtp();
            switch (chip.ChipSeries)
            {
                case ChipSeries.Ny3Bx:
                    if (recommendedOtp == OtpId.Ny3P32)
                    {
                        // Worked example: otpRomSize 10000 with 2 normal and 3 note sentences
                        // gives (10000 - 516) * 8 / 5 - 5 * 16 = 15174 - 80 = 15094, using integer
                        // division.
                        int marcoCount = binfile.GetSentences(SentencesModeType.Normal0, StepTableType.Normal).Count;
                        int noteCount = binfile.GetSentences(SentencesModeType.Normal0, StepTableType.Note).Count;
                        otpRomSize = (otpRomSize - 516) * 8 / 5 - ((marcoCount + noteCount) * 16);
                    }
                    else
                    {
                        otpRomSize = (otpRomSize - 8512) * 8 / 5;
                    }
                    break;
                case ChipSeries.Ny3Bx_Q:
                case ChipSeries.Ny3Npx_Q:
                case ChipSeries.Ny3Bmx_Q:
                case ChipSeries.Ny3Bmx:
                    // Float arithmetic, then Math.Floor: 10000 gives 5776 * 8 / 5 = 9241.6,
                    // floored to 9241.
                    otpRomSize = (int)Math.Floor((otpRomSize - 4224) * 8.0f / 5);
                    break;
                case ChipSeries.Ny3PBNp:
                case ChipSeries.Ny3B:
                case ChipSeries.Ny3Bm:
                    if (recommendedOtp == OtpId.Ny3P32)
                    {
                        int marcoCount = binfile.GetSentences(SentencesModeType.Normal0, StepTableType.Normal).Count;
                        // Unlike the Ny3Bx branch, the note count here comes from the Note2 step
                        // table.
                        int noteCount = binfile.GetSentences(SentencesModeType.Normal0, StepTableType.Note2).Count;
                        otpRomSize = otpRomSize * 2 - 1032 - ((marcoCount + noteCount) * 16);
                    }
                    else
                    {
                        otpRomSize = otpRomSize * 2 - 8512 * 2;
                    }
                    break;
                default:
                    // Unlisted series: 10000 becomes (10000 - 4224) * 2 = 11552.
                    otpRomSize = (otpRomSize - 4224) * 2;
                    break;
            }

            return otpRomSize;
        }

        protected override int GetSectionCount(IBinFileWarp binfile)
        {
            return -1;
        }
    }
}
