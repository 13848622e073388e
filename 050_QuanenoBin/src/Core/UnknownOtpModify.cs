/*
 * OTP modifier whose Execute sets an empty, zero-length OTP buffer whatever the file or settings.
 */
namespace Quaneno.Bin.Core
{
    internal class UnknownOtpModify : absOtpModify
    {
        public UnknownOtpModify(IBinFile binFile)
            : base(binFile)
        {
        }

        internal override void Execute()
        {
            OtpBuffer = new ByteBuffer(0);
        }
    }
}
