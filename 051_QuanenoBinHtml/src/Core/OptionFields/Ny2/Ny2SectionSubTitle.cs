/*
 * Subtitle field that counts voice, melody and mute sections together. When the recommended OTP is
 * 8K, it subtracts a padding block sized by the voice step count from the limit and then doubles
 * it.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.OptionFields.Misc;

namespace Quaneno.Bin.Html.Core.OptionFields.Ny2
{
    internal class Ny2SectionSubTitle : SectionSubTitleField
    {
        public Ny2SectionSubTitle(IConfig config, OptionItem maxSectionCount)
            : base(config, maxSectionCount)
        {
        }

        #region Override
        protected override int GetSectionCount(IBinFileWarp binfile)
        {
            int modSectionCount = 0;

            IList<ISectionItem> vsect = binfile.GetVoiceSection();
            modSectionCount += vsect.Count;

            IList<ISectionItem> msect = binfile.GetMelodySection();
            modSectionCount += msect.Count;

            IList<ISectionItem> muteSect = binfile.GetMuteSection();
            modSectionCount += muteSect.Count;

            return modSectionCount;
        }

        /// <summary>
        /// The step total times 16 is rounded up to a multiple of this value below.
        /// </summary>
        private const int PaddingVoiceInByteOtp = 32;

        protected override int FixOtpRomSize(int otpRomSize, IConfig config, IBinFileWarp binfile)
        {
            if (binfile.GetRecommendedOtp() == OtpFullSizeType.Otp8K)
            {
                int voiceStepCount = 0;
                voiceStepCount += binfile.GetSentences(SentencesModeType.Trigger, StepTableType.Destination).Count;
                voiceStepCount += binfile.GetSentences(SentencesModeType.Trigger, StepTableType.Source).Count;
                voiceStepCount += binfile.GetSentences(SentencesModeType.RepeatHold, StepTableType.Destination).Count;
                voiceStepCount += binfile.GetSentences(SentencesModeType.RepeatHold, StepTableType.Source).Count;

                int paddingSize;

                // An odd step count leaves 16 over a multiple of 32, so one more step's 16 is
                // added. For example, 5 steps give 0x500 + 6 * 16 = 1376, and a limit of 8192
                // becomes (8192 - 1376) * 2 = 13632.
                if ((voiceStepCount * 16) % PaddingVoiceInByteOtp == 0)
                    paddingSize = 0x500 + voiceStepCount * 16;
                else
                    paddingSize = 0x500 + (voiceStepCount + 1) * 16;

                return (otpRomSize - paddingSize) * 2;
            }
            else
            {
                // Other OTP sizes are only doubled, with no padding.
                return otpRomSize * 2;
            }
        }

        #endregion Override
    }
}
