/*
 * Runs a Verify command on a connected OTP writer against the bin file, passing no chip id or
 * revision, and returns the result along with whether the OTP config card should be shown.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.QWriter.Core;
using Quaneno.USBClassLibrary;

namespace Quaneno.QWriter.Actions
{
    public class OtpVerifyAction : OtpDeviceActionBase
    {
        public OtpVerifyAction(IDevice otpDevice):base(otpDevice)
        {
        }
        #region Function
        protected override ActionResult ActionBody(absBinFile binfile, WriterConfigData configData)
        {
            //1.檢查燒錄器是否存在
            if (!CheckOtpDeviceExist())
                return new ActionResult(MessageTable.OTP_WRITER_NOT_CONNECTED);

            IDeviceResult result=this.OtpDevice.Execute(ActionType.Verify, OtpId.NONE, binfile, configData, ChipRevision.NONE);
            return new ActionResult(result)
            {
                ShowCheckOtpConfigCard = CheckOtpConfigCard(result)
            };
        }
        #endregion
    }
}
