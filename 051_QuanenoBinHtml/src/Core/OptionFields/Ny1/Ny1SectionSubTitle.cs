/*
 * Subtitle field that counts only voice sections. It shrinks the OTP limit by a fixed reserved
 * block and, when the recommended OTP is 4K, also by per-step storage.
 */
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.OptionFields.Misc;

namespace Quaneno.Bin.Html.Core.OptionFields.Ny1
{
    internal class Ny1SectionSubTitle : SectionSubTitleField
    {
        public Ny1SectionSubTitle(IConfig config, Quaneno.Bin.Core.OptionItem maxSectionCount)
            : base(config, maxSectionCount)
        {
        }
        #region override

        /// <summary>
        /// Example: a 4096 limit with 10 steps on a 4K OTP becomes 4096 - 512 - 10 * 8 = 3504; on
        /// any other OTP size it becomes 3584.
        /// </summary>
        protected override int FixOtpRomSize(int otpRomSize, IConfig config, IBinFileWarp binfile)
        {
            otpRomSize -= 512;// reserve first 512-word (pinr partial rom )
            otpRomSize = GetUsableDataRomSize(otpRomSize, binfile);
            return otpRomSize;
        }
        protected override int GetSectionCount(IBinFileWarp binfile)
        {
            int modSectionCount = 0;

            var vsect = binfile.GetVoiceSection();
            // Count() is the LINQ extension, so it works on whatever enumerable the bin file
            // returns.
            modSectionCount += vsect.Count();
            return modSectionCount;
        }
        private int GetUsableDataRomSize(int otpRomSize, IBinFileWarp binfile)
        {
            if (binfile.GetRecommendedOtp() == OtpFullSizeType.Otp4K)
                otpRomSize -= GetStepCount(binfile) * 2 * 4;// each step need 8 word storage, 1 word=24 bits
            return otpRomSize;
        }
        /// <summary>
        /// Sums four sentence lists: the trigger and repeat-hold modes, each for the destination
        /// and source tables.
        /// </summary>
        private int GetStepCount(IBinFileWarp binfile)
        {
            int stepCount = 0;
            stepCount += binfile.GetSentences(SentencesModeType.Trigger, StepTableType.Destination).Count;
            stepCount += binfile.GetSentences(SentencesModeType.Trigger, StepTableType.Source).Count;
            stepCount += binfile.GetSentences(SentencesModeType.RepeatHold, StepTableType.Destination).Count;
            stepCount += binfile.GetSentences(SentencesModeType.RepeatHold, StepTableType.Source).Count;
            return stepCount;
        }
        #endregion
    }
}
