using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    using Quaneno.Bin.Factory;

    /// <summary>
    /// Builds the NY8 image for the target OTP body from the view file's image, then applies the
    /// trim offset and trim VDD of the configuration.
    /// </summary>
    internal class NY8OtpModify : absOtpModify
    {
        public NY8OtpModify(IBinFile binFile) : base(binFile)
        {
        }

        internal override void Execute()
        {
            this.OtpBuffer = new NY8OtpBuffer(this.OtpBinFile.OtpBuffer, this.BinFile.Chip.OtpPN, OtpManager.GetBody(this.Id, this.Revision));
            OptionFactory.ChangeTrimOffset(this.OtpBuffer, this.Config);
            OptionFactory.ChangeTrimVDD(this.OtpBuffer, this.Config);
        }
    }
}
