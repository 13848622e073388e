/*
 * Builds the NY2 OTP buffer from the view's OTP bytes and the body for this id and revision, then
 * applies the trim offset; Execute changes nothing else.
 */
namespace Quaneno.Bin.Core
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.Bin.Factory;
    using Quaneno.Core;

    internal class NY2OtpModify : absOtpModify
    {
        public NY2OtpModify(IBinFile binFile) : base(binFile)
        {
        }

        private NY2ViewBinFile ViewBinFile =>
            (base.BinFile as NY2ViewBinFile);

        internal override void Execute()
        {
            this.OtpBuffer = new NY2OtpBuffer(this.ViewBinFile.OtpBuffer, OtpManager.GetBody(this.Id, this.Revision));
            OptionFactory.ChangeTrimOffset(this.OtpBuffer, this.Config);
        }

        /// <summary>
        /// True when series equals the chip series recorded on BinFile.
        /// </summary>
        private bool IsChipSeries(ChipSeries series)
        {
            return (series == base.BinFile.Chip.ChipSeries);
        }
    }
}
