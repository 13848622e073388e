/*
 * Builds the NY3A OTP buffer, then rewrites bytes 8458 to 8463 according to chip id and revision,
 * sets byte 8460 to 255 for every part and applies the trim offset last. Most patches read from
 * ViewBinFile.OtpBuffer and write to OtpBuffer, so each one starts from the loaded value rather
 * than from an earlier patch. The exception is the second step on 8462 for the K26CI group.
 */
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    using Quaneno.Bin.Factory;

    internal class NY3AOtpModify : absOtpModify
    {
        public NY3AOtpModify(IBinFile binFile) : base(binFile)
        {
        }

        private NY3AViewBinFile ViewBinFile => this.BinFile as NY3AViewBinFile;

        internal override void Execute()
        {
            this.OtpBuffer = new NY3AOtpBuffer(this.ViewBinFile.OtpBuffer, 1, 0, OtpManager.GetBody(this.Id, this.Revision));
            switch (this.Id)
            {
            case OtpId.NY3AU02_K26CA_IOIO_QFN40:
                switch (this.Revision)
                {
                case ChipRevision.A:
                case ChipRevision.B:
                    // For revisions A and B, bit 7 of 8458 is flipped when
                    // ApplicationVersion.CompareTo(1, 42) is at least 0. Revision C flips it in
                    // the opposite case.
                    OtpBuffer[8458] = (this.ViewBinFile.ApplicationVersion.CompareTo(1, 42) >= 0) ? ((byte)(ViewBinFile.OtpBuffer[8458] ^ 0x80)) : ViewBinFile.OtpBuffer[8458];
                    OtpBuffer[8461] = 15;
                    // Keeps the low nibble of 8463 and sets the high nibble to 0xB (176 = 0xB0);
                    // revision C below uses 0xF (240).
                    OtpBuffer[8463] = (byte)((ViewBinFile.OtpBuffer[8463] & 15) + 176);
                    break;
                case ChipRevision.C:
                    OtpBuffer[8458] = (this.ViewBinFile.ApplicationVersion.CompareTo(1, 42) < 0) ? ((byte)(ViewBinFile.OtpBuffer[8458] ^ 0x80)) : ViewBinFile.OtpBuffer[8458];
                    OtpBuffer[8461] = 240;
                    OtpBuffer[8463] = (byte)((ViewBinFile.OtpBuffer[8463] & 15) + 240);
                    break;
                }
                // Tests the view's bytes, so it sees bit 7 of 8458 as loaded, before the flip
                // above. Bit 5 is set in 8462 only when both tested bits were clear.
                if (this.Revision == ChipRevision.C)
                {
                    bool highBitClear = (ViewBinFile.OtpBuffer[8458] & 0x80) == 0;
                    bool bit5Clear = (ViewBinFile.OtpBuffer[8462] & 0x20) == 0;
                    if (highBitClear & bit5Clear)
                    {
                        OtpBuffer[8462] = (byte)(ViewBinFile.OtpBuffer[8462] | 0x20);
                    }
                }
                break;
            case OtpId.NY3AU02_K26CI_IOIO_QFN40:
            case OtpId.NY3AU02_K27CI_SOP16:
            case OtpId.NY3AU02_K26PA_IQIQ_QFN40:
            case OtpId.NY3AU02_K27PA_SOP18:
                // Sets bit 6 and clears bit 5 of 8462. The second line reads OtpBuffer, so it
                // keeps the first line's result.
                OtpBuffer[8462] = (byte)(ViewBinFile.OtpBuffer[8462] | 0x40);
                OtpBuffer[8462] = (byte)(OtpBuffer[8462] & 0xDF);
                // The low two bits of the loaded 8462 pick the low nibble of 8463. Example: with
                // bits 0b10, the K26 ids get 8 and the K27 ids get 6; with values 0 or 1 they get
                // 4 and 2.
                switch (ViewBinFile.OtpBuffer[8462] & 0x03)
                {
                case 0x00:
                case 0x01:
                    OtpBuffer[8463] = new[] {OtpId.NY3AU02_K26CI_IOIO_QFN40, OtpId.NY3AU02_K26PA_IQIQ_QFN40}.Any(id => (id == this.Id)) ? (byte)((ViewBinFile.OtpBuffer[8463] & 0xF0) | 4) : (byte)((ViewBinFile.OtpBuffer[8463] & 0xF0) | 2);
                    break;
                case 0x02:
                case 0x03:
                    OtpBuffer[8463] = new[] {OtpId.NY3AU02_K26CI_IOIO_QFN40, OtpId.NY3AU02_K26PA_IQIQ_QFN40}.Any(id => (id == this.Id)) ? (byte)((ViewBinFile.OtpBuffer[8463] & 0xF0) | 8) : (byte)((ViewBinFile.OtpBuffer[8463] & 0xF0) | 6);
                    break;
                }
                OtpBuffer[8461] = 240;
                break;
            }
            // Applies to every id, including ids that match no case above.
            OtpBuffer[8460] = 255;
            OptionFactory.ChangeTrimOffset(OtpBuffer, Config);
        }
    }
}
