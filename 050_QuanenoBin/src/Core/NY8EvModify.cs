/*
 * Builds the NY8 EV image. When the chip name resolves to a known OTP body, it runs NY8OtpModify
 * with the same Config and extra config data and uses that result; otherwise it uses the view's EV
 * bytes. The bytes are wrapped as words, and chip-specific bit patches are then applied to words
 * located relative to the last 32 bytes.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class NY8EvModify : absEvModify
    {
        public NY8EvModify(IBinFile binFile) : base(binFile) { }

        private AbstractNY8ViewBinFile ViewBinFile => BinFile as AbstractNY8ViewBinFile;

        internal override void Execute()
        {
            ByteBuffer temp = ViewBinFile.EvBuffer;
            Otp body = OtpManager.GetBody(BinFile.Chip.ChipName);
            if (body.Id != OtpId.Unknow)
            {
                // The OTP modifier must run Execute before its OtpBuffer is read on the next line.
                var otpModify = new NY8OtpModify(BinFile) { Id = body.Id, Revision = body.Revision, Config = Config, OtherConfigBlockData = OtherConfigBlockData };
                otpModify.Execute();
                temp = new ByteBuffer(otpModify.OtpBuffer, 1, 0x00);
            }
            EvBuffer = new WordBuffer(temp);

            // addr is (Length − 32) / 2. A length of 4096 gives word index 2032, and the patches
            // use offsets from it.
            long addr = (EvBuffer.Length - 32) / 2;
            if (BinFile.Chip.OtpPN == OtpId.N76E062)
            {
                ((IWordBuffer)EvBuffer)[addr + 0] &= 0xDFFF;
                ((IWordBuffer)EvBuffer)[addr + 1] &= 0xFFFE;
                ((IWordBuffer)EvBuffer)[addr + 1] |= 0x0002;
            }

            if (new[] { OtpId.N76E755 }.Any(id => OtpManager.GetRealSameGroup(id).Any(otp => BinFile.Chip.OtpPN == otp))
             || new[] { OtpId.N76E756 }.Any(otp => BinFile.Chip.OtpPN == otp))
            {
                ((IWordBuffer)EvBuffer)[addr + 5] |= 0xF0;
            }

            if (new[] { OtpId.N76E058 }.Any(otp => BinFile.Chip.OtpPN == otp))
            {
                ((IWordBuffer)EvBuffer)[addr + 5] |= 0x70;
            }

            // This check keys on the EV Id rather than the chip's OtpPN. When both low bits of
            // word 0 are set, they are cleared.
            if (Id == EvId.N76E064 && (((IWordBuffer)EvBuffer)[addr + 0] & 0x0003) == 0x0003)
            {
                ((IWordBuffer)EvBuffer)[addr + 0] &= 0xFFFC;
                ((IWordBuffer)EvBuffer)[addr + 0] |= 0x0000;
            }
        }
    }
}
