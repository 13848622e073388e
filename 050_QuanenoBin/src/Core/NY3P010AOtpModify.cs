using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    using Quaneno.Bin.Factory;

    /// <summary>
    /// Builds the image of the P010A part from the view file's own P010A data, for the target OTP
    /// body, then applies the trim offset.
    /// </summary>
    internal class NY3P010AOtpModify : absOtpModify
    {
        public NY3P010AOtpModify(IBinFile binFile) : base(binFile)
        {
        }

        private NY3AViewBinFile ViewBinFile => this.BinFile as NY3AViewBinFile;

        internal override void Execute()
        {
            this.OtpBuffer = new NY3P010AOtpBuffer(this.ViewBinFile.NY3P010AOtpBuffer, 16, 0xFF, OtpManager.GetBody(this.Id, this.Revision));
            OptionFactory.ChangeTrimOffset(this.OtpBuffer, this.Config);
        }
    }
}
