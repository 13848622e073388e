/*
 * Builds the NY1 OTP buffer from the view bin file's OTP bytes and the OTP body for this id and
 * revision, then applies the trim offset from Config; Execute patches no option bytes itself.
 */
namespace Quaneno.Bin.Core
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.Bin.Factory;
    using Quaneno.Core;

    internal class NY1OtpModify : absOtpModify
    {
        public NY1OtpModify(IBinFile binFile) : base(binFile)
        {
        }

        private NY1ViewBinFile ViewBinFile =>
            (base.BinFile as NY1ViewBinFile);

        internal override void Execute()
        {
            this.OtpBuffer = new NY1OtpBuffer(this.ViewBinFile.OtpBuffer, OtpManager.GetBody(this.Id, this.Revision));
            OptionFactory.ChangeTrimOffset(this.OtpBuffer, this.Config);
        }

        /// <summary>
        /// Each of these three checks returns true when id differs from the chip's MaskPN.
        /// </summary>
        private bool IsNotChipMaskPN(MaskRomId id)
        {
            return (id != base.BinFile.Chip.MaskPN);
        }

        private bool IsOtherThanChipMask(MaskRomId id)
        {
            return (id != base.BinFile.Chip.MaskPN);
        }

        private bool IsNotChipMask(MaskRomId id)
        {
            return (id != base.BinFile.Chip.MaskPN);
        }
    }
}
