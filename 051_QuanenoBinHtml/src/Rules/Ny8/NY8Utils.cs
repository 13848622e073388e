/*
 * Helpers for NY8 rules that inspect the chip body behind a bin file.
 */
using Quaneno.Core;

namespace Quaneno.Bin.Html.Rules.Ny8
{
    internal static class NY8Utils
    {
        /// <summary>
        /// True only when an IMicronMaskRom body exists for the chip and at least one of its pins
        /// supports EX_CKI0.
        /// </summary>
        public static bool HasEX_CKI0_Pin(IBinFileWrap binfile)
        {
            var mm = MaskRomManager.GetBody(GetChipName(binfile)) as IMicronMaskRom;
            if (mm == null)
            {
                return false;
            }

            foreach (var pin in mm.Pins)
            {
                if (pin.Supports(MicronPinFunction.EX_CKI0))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Mask chips are looked up by mask part number, others by OTP part number, both as
        /// strings.
        /// </summary>
        private static string GetChipName(IBinFileWrap binfile)
        {
            var chip = binfile.GetChip();
            if (chip.IsMaskChip)
            {
                return chip.MaskPN.ToString();
            }
            return chip.OtpPN.ToString();
        }
    }
}
