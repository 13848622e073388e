/*
 * Sends a Protect command to a connected OTP writer with no bin file, config or chip selection,
 * and returns the result along with whether the OTP config card should be shown.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.QWriter.Core;
using Quaneno.USBClassLibrary;

namespace Quaneno.QWriter.Actions
{
    public class OtpProtectAction : OtpDeviceActionBase
    {
        public OtpProtectAction(IDevice otpDevice):base(otpDevice)
        {
        }
        #region Function
        protected override ActionResult ActionBody(absBinFile binfile, WriterConfigData configData)
        {
            //1.檢查燒錄器是否存在
            if (!CheckOtpDeviceExist())
                return new ActionResult(MessageTable.OTP_WRITER_NOT_CONNECTED);
            IDeviceResult result = OtpDevice.Execute(ActionType.Protect, OtpId.NONE, null, null, ChipRevision.NONE);
            return new ActionResult(result)
            {
                ShowCheckOtpConfigCard = CheckOtpConfigCard(result)
            };
        }
        #endregion
    }
}
