/*
 * Reports used and maximum ROM sizes for a bin file, returning -1 when the needed option or mask
 * body is missing. Which used-ROM option counts as OTP and which as mask swaps with whether the
 * chip is a mask chip.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.Bin.Html.Util
{
    class RomSizeInWord
    {
        public static int GetOtpUsed(IBinFileWrap binfile)
        {
            IResult word;
            // On a mask chip, OTP use comes from RecommendedUsedRom; on other chips it comes from
            // UsedRom. GetMaskUsed does the reverse.
            if (binfile.GetChip().IsMaskChip)
            {
                word = binfile.GetOption(OptionItem.RecommendedUsedRom);
            }
            else
            {
                word = binfile.GetOption(OptionItem.UsedRom);
                
            }

            if (word == null)
            {
                return -1;
            }
            return word.GetValue();
        }

        public static int GetMaskUsed(IBinFileWrap binfile)
        {
            IResult word;
            if (binfile.GetChip().IsMaskChip)
            {
                word = binfile.GetOption(OptionItem.UsedRom);
            }
            else
            {
                word = binfile.GetOption(OptionItem.RecommendedUsedRom);
            }

            if (word == null)
            {
                return -1;
            }
            return word.GetValue();
        }

        public static int GetMaskMax(IBinFileWrap binfile)
        {
            // The body comes from the recommended mask for the raw bin file and is checked against
            // the two body kinds that expose RomSizeInWord.
            var maskBody = MaskRomManager.GetBody(BinFileManager.RecommendedMask(binfile.BinFile));

            var qtone = maskBody as IMicronMaskRom;
            if (qtone != null)
            {
                return qtone.RomSizeInWord;
            }

            var asicMask = maskBody as AsicMaskRomBase;
            if (asicMask != null)
            {
                return asicMask.RomSizeInWord;
            }

            return -1;
        }

        public static int GetOtpMax(IBinFileWrap binfile)
        {
            var otpId = binfile.GetRecommendedOtp();
            // NOTP gives 0 without looking up a body, unlike the -1 used elsewhere for missing
            // data.
            if (otpId == OtpId.NOTP)
            {
                return 0;
            }
            var otpBody = OtpManager.GetBody(otpId);
            // The value returned here is the body's RomSizeInByte.
            return otpBody.RomSizeInByte;
        }
    }
}
