/*
 * Adjusts the section subtitle's usable ROM size and section count for this chip family. The base
 * SectionSubTitleField calls FixOtpRomSize and GetSectionCount. Here the size loses the fixed area
 * and, for one recommended OTP, 8 bytes per step sentence, and only voice sections are counted.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields.Misc;
using Quaneno.Core;

namespace Quaneno.Bin.Html.OptionFields.Ny1
{
    class Ny1SectionSubTitle : SectionSubTitleField
    {
        public Ny1SectionSubTitle(ConfigData config, OptionItem maxSectionCount) : base(config, maxSectionCount)
        {
        }

        protected override int FixOtpRomSize(int otpRomSize, ConfigData config, IBinFileWrap binfile)
        {
            // The reduced size then feeds GetUsableDataRomSize, so the fixed area is taken off
            // first.
            otpRomSize -= 0x200; //系統區512 byte
            // Example: 4096 - 0x200 = 3584. With the Ny_1p20 OTP and 10 step sentences, this
            // becomes 3584 - 80 = 3504.
            otpRomSize = GetUsableDataRomSize(otpRomSize, binfile);
            return otpRomSize;
        }

        protected override int GetSectionCount(IBinFileWrap binfile)
        {
            int count = 0;
            // Only voice sections are counted. Melody and mute sections do not add to the count
            // for this family.
            var voice = binfile.GetVoiceSection();
            count += voice.Count;
            return count;
        }

        /// <summary>
        /// 修正剩餘空間, 如果建議的 OTP 為 Ny_1p20, 則可用空間需要扣除STEP TABLE
        /// </summary>
        private int GetUsableDataRomSize(int otpRomSize, IBinFileWrap binfile)
        {
            if (binfile.GetRecommendedOtp() == OtpId.Ny_1p20)
            {
                // Each step sentence takes 8 bytes off the usable size.
                otpRomSize -= (GetStepCount(binfile) * 8);
            }
            return otpRomSize;
        }

        private int GetStepCount(IBinFileWrap binfile)
        {
            // Adds the sentences of both step-table types for both Control and SaxMusic modes, so
            // it covers four lists in total.
            int count = 0;
            count += binfile.GetSentences(SentencesModeType.Control, StepTableType.CodeByteStepTable).Count;
            count += binfile.GetSentences(SentencesModeType.Control, StepTableType.SectionDefineCode).Count;
            count += binfile.GetSentences(SentencesModeType.SaxMusic, StepTableType.CodeByteStepTable).Count;
            count += binfile.GetSentences(SentencesModeType.SaxMusic, StepTableType.SectionDefineCode).Count;
            return count;
        }
    }
}
