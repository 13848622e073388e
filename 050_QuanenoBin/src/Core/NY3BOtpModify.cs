/*
 * Builds the NY3B OTP buffer from the view's OTP bytes and applies the trim offset;
 * ChangeOptionAddress shifts an address by a body's option address offset.
 */
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    using Quaneno.Bin.Factory;

    internal class NY3BOtpModify : absOtpModify
    {
        public NY3BOtpModify(IBinFile binFile) : base(binFile)
        {
        }

        private NY3BViewBinFile ViewBinFile => this.BinFile as NY3BViewBinFile;

        internal override void Execute()
        {
            this.OtpBuffer = new NY3BOtpBuffer(this.ViewBinFile.OtpBuffer, 1, 0, OtpManager.GetBody(this.Id, this.Revision));
            OptionFactory.ChangeTrimOffset(this.OtpBuffer, this.Config);
        }

        /// <summary>
        /// Returns address plus OptionAddressOffset. When the body has no download information or
        /// no offset, GetValueOrDefault yields 0.
        /// </summary>
        protected int ChangeOptionAddress(Otp body, int address)
        {
            int? offsetOrDefault = body.OtpDownloadInformation?.OptionAddressOffset;
            return ((offsetOrDefault == null) ? null : (address + offsetOrDefault)).GetValueOrDefault();
        }
    }
}
