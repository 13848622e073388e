/*
 * Reads the used and maximum ROM sizes, in words, for the OTP and mask targets of a bin file. The
 * used-size methods return -1 when the option is missing.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.Bin.Html.Core.Util
{
    class RomSizeInWord
    {
        public static int GetOtpUsed(IBinFileWarp binfile)
        {
            IResult result;
            // On a mask chip, the OTP figure comes from the in-mask option. GetMaskUsed reads the
            // two options the opposite way round, so each method gets the other target's size.
            if (binfile.GetChip().IsMaskChip)
            {
                result = binfile.GetOption(OptionItem.OTP_ROM_SIZE_IN_WORD_IN_MASK);
            }
            else
            {
                result = binfile.GetOption(OptionItem.OTP_ROM_SIZE_IN_WORD);
            }
            if (result == null)
            {
                return -1;
            }
            return result.GetValue();
        }

        public static int GetMaskUsed(IBinFileWarp binfile)
        {
            IResult result;
            if (binfile.GetChip().IsMaskChip)
            {
                result = binfile.GetOption(OptionItem.OTP_ROM_SIZE_IN_WORD);
            }
            else
            {
                result = binfile.GetOption(OptionItem.OTP_ROM_SIZE_IN_WORD_IN_MASK);
            }
            if (result == null)
            {
                return -1;
            }
            return result.GetValue();
        }

        public static int GetMaskMax(IBinFileWarp binfile)
        {
            IMaskRom body;
            // The maximum comes from the body of the bin file's recommended mask. That body is
            // tried as two types in turn, and -1 is returned if it is neither.
            body = MaskRomManager.GetBody(BinFileManager.RecommendedMask(binfile.BinFile));
            var mask = body as IMicronMaskRom;
            if (mask != null)
            {
                return mask.RomSizeInWord;
            }
            var mask2 = body as AsicMaskRomBase;
            if (mask2 != null)
            {
                return mask2.RomSizeInWord;
            }
            return -1;
        }

        public static int GetOtpMax(IBinFileWarp binfile, IConfig config)
        {
            // The size comes directly from the body of the recommended OTP, with no -1 fallback.
            return OtpManager.GetBody(binfile.GetRecommendedOtp()).RomSizeInWord;
        }
    }



}
