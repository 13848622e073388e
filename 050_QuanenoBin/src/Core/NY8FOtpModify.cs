/*
 * Builds the modified OTP image for an NY8F view file. Execute looks up the OTP body for Id and
 * Revision and wraps the view file's buffer with it.
 */
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    class NY8FOtpModify : absOtpModify
    {
        private NY8FViewBinFile ViewBinFile
        {
            get { return BinFile as NY8FViewBinFile; }
        }

        public NY8FOtpModify(IBinFile binFile) 
            : base(binFile)
        {
        }

        internal override void Execute()
        {
            var otp = OtpManager.GetBody(Id, Revision);
            OtpBuffer = new NY8EOtpBuffer(ViewBinFile.OtpBuffer, otp);
        }
    }
}
