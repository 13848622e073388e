/*
 * Converts the recommended OTP's ROM size into the usable data size for each chip series. Each
 * series has its own fixed deduction and scale factor. For the Ny_3p24 OTP, 16 bytes per step
 * sentence are also taken off. The base SectionSubTitleField uses the result.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields.Misc;
using Quaneno.Core;
using System;

namespace Quaneno.Bin.Html.OptionFields.Ny3
{
    class Ny3SectionSubTitle : SectionSubTitleField
    {
        public Ny3SectionSubTitle(ConfigData config) : base(config, null)
        {
        }

        protected override int FixOtpRomSize(int otpRomSize, ConfigData config, IBinFileWrap binfile)
        {
            Chip chip = binfile.GetChip();
            OtpId optId = binfile.GetRecommendedOtp();
            switch (chip.ChipSeries)
            {
                case ChipSeries.NY3:
                    if (optId == OtpId.Ny_3p24)
                    {
                        int sentenceCbCount = binfile.GetSentences(SentencesModeType.Control,
                            StepTableType.CodeByteStepTable).Count;

                        int sentenceSdcCount = binfile.GetSentences(SentencesModeType.Control,
                            StepTableType.SectionDefineCode).Count;

                        // Example with size 10000 and 5 sentences: (10000 - 516) * 8 / 5 = 15174
                        // (integer division), and 15174 - 80 gives 15094.
                        otpRomSize = ((otpRomSize - 516) * 8 / 5) - ((sentenceCbCount + sentenceSdcCount) * 16);
                    }
                    else
                    {
                        // Integer arithmetic truncates. Example: 40000 gives 31488 * 8 / 5 =
                        // 50380.
                        otpRomSize = (otpRomSize - 8512) * 8 / 5;
                    }

                    break;
                case ChipSeries.NY3B:
                case ChipSeries.NY3P:
                case ChipSeries.NY3S:
                case ChipSeries.NY3BS:
                case ChipSeries.NY3PS:
                case ChipSeries.NY3PB:
                    // Float math followed by Ceiling rounds up. Example: 40000 gives 35776 * 1.6 =
                    // 57241.6, which becomes 57242.
                    otpRomSize = (int)Math.Ceiling((otpRomSize - 4224) * 8.0F / 5);
                    break;
                case ChipSeries.NY3C:
                case ChipSeries.NY3CP:
                case ChipSeries.NY3CPS:
                    if (optId == OtpId.Ny_3p24)
                    {
                        int sentenceCbCount = binfile.GetSentences(SentencesModeType.Control,
                            StepTableType.CodeByteStepTable).Count;

                        // For this series the second count comes from the TriLedStepTable
                        // sentences, not from SectionDefineCode.
                        int sentenceSdcCount = binfile.GetSentences(SentencesModeType.Control,
                            StepTableType.TriLedStepTable).Count;

                        // Example: size 10000 with 5 sentences gives 20000 - 1032 - 80 = 18888.
                        otpRomSize = (otpRomSize * 2) - 1032 - ((sentenceCbCount + sentenceSdcCount) * 16);
                    }
                    else
                    {
                        // Example: 40000 gives 80000 - 17024 = 62976.
                        otpRomSize = (otpRomSize * 2) - 17024;
                    }

                    break;
                case ChipSeries.NY5B:
                case ChipSeries.NY5D:
                    otpRomSize = (otpRomSize - 576) * 2;
                    break;
                default:
                    // Any series not listed is handled with the same deduction as the NY3B group
                    // but a factor of 2.
                    otpRomSize = (otpRomSize - 4224) * 2;
                    break;
            }

            return otpRomSize;
        }

        protected override int GetSectionCount(IBinFileWrap binfile)
        {
            // Returns -1 rather than counting sections from the bin file.
            return -1;
        }
    }
}
