/*
 * Adjusts the section subtitle's ROM size and section count for this chip family. Voice, melody
 * and mute sections are counted together. The usable size is doubled. For the Ny_2p31 OTP, a fixed
 * amount and 16 bytes per step sentence (rounded to the padding unit) are taken off first.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields.Misc;
using Quaneno.Core;

namespace Quaneno.Bin.Html.OptionFields.Ny2
{
    class Ny2SectionSubTitle : SectionSubTitleField
    {
        /// <summary>
        /// Padding unit for the step-sentence area. That area's byte length is rounded up to a
        /// multiple of this value.
        /// </summary>
        private const int PaddingVoiceInByteOtp = 0x20;

        public Ny2SectionSubTitle(ConfigData config) : base(config, null)
        {
        }

        /// <summary>
        /// Sums voice, melody and mute sections. An empty bin file gives 0.
        /// </summary>
        protected override int GetSectionCount(IBinFileWrap binfile)
        {
            int count = 0;
            var voice = binfile.GetVoiceSection();
            count += voice.Count;
            var melody = binfile.GetMelodySection();
            count += melody.Count;
            var mute = binfile.GetMuteSection();
            count += mute.Count;
            return count;
        }

        protected override int FixOtpRomSize(int otpRomSize, ConfigData config, IBinFileWrap binfile)
        {
            if (binfile.GetRecommendedOtp() == OtpId.Ny_2p31)
            {
                int count = 0;
                count += binfile.GetSentences(SentencesModeType.Control, StepTableType.CodeByteStepTable).Count;
                count += binfile.GetSentences(SentencesModeType.Control, StepTableType.SectionDefineCode).Count;
                count += binfile.GetSentences(SentencesModeType.SaxMusic, StepTableType.CodeByteStepTable).Count;
                count += binfile.GetSentences(SentencesModeType.SaxMusic, StepTableType.SectionDefineCode).Count;
                int mod;
                // When count*16 is already a multiple of 0x20, it is used as it is. Otherwise one
                // more 16-byte slot is added. Example: count 2 gives 32 bytes, and count 3 gives
                // 64 bytes.
                if ((count * 16) % PaddingVoiceInByteOtp == 0)
                {
                    mod = 0x500 + (count * 16);
                } 
                else
                {
                    mod = 0x500 + ((count + 1) * 16);
                }
                // Example: size 0x1000 with count 3 gives (4096 - 1280 - 64) * 2 = 5504.
                otpRomSize = (otpRomSize - mod) * 2;
            }
            else
            {
                // For every other recommended OTP, the size is only doubled.
                otpRomSize = otpRomSize * 2;
            }

            return otpRomSize;
        }
    }
}
