/*
 * Programs a rolling code on a connected OTP writer. If the device does not support rolling code
 * for the given bin file, it returns an unsupported-operation result instead.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.QWriter.Core;
using Quaneno.QWriter.Core.Factory;
using Quaneno.USBClassLibrary;

namespace Quaneno.QWriter.Actions
{
    public class OtpRollingCodeAction : OtpDeviceActionBase
    {
        public OtpRollingCodeAction(IDevice otpDevice) : base(otpDevice)
        {
        }
        protected override ActionResult ActionBody(absBinFile binfile, WriterConfigData configData)
        {
            //1.檢查燒錄器是否存在
            if (!CheckOtpDeviceExist())
                return new ActionResult(MessageTable.OTP_WRITER_NOT_CONNECTED);
            if (!DeviceFactory.GetDevice(OtpDevice).SupportRollingCode(binfile))
                return new ActionResult(MessageTable.DEVICE_NOT_SUPPORT_OPERATION);
            return OtpActionBody(configData);
        }
        private ActionResult OtpActionBody(WriterConfigData configData)
        {
            //Rolling Code Program每次只需要Program一次
            configData.WritingTimes.WritingTimes = 0;
            // WritingTimes was set to 0 on the shared configData just before this call and stays 0
            // afterwards. The bin file itself is not passed to Execute.
            IDeviceResult result = this.OtpDevice.Execute(ActionType.RollingCode, OtpId.NONE, null, configData, ChipRevision.NONE);
            //顯示Action結果
            return new ActionResult(result);
        }
    }
}
