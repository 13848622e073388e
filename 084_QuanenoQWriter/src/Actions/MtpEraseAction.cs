/*
 * Erases MTP through the OTP writer for all shipping OTP ids once a connected writer is confirmed;
 * no bin file or configuration is passed to the device.
 */
using Quaneno.QWriter.Core;
using Quaneno.USBClassLibrary;

namespace Quaneno.QWriter.Actions
{
    public class MtpEraseAction : OtpDeviceActionBase
    {
        public MtpEraseAction(IDevice device)
            : base(device)
        {
        }

        protected override ActionResult ActionBody(absBinFile binfile, WriterConfigData configData)
        {
            if (!this.CheckOtpDeviceExist()) return new ActionResult(MessageTable.OTP_WRITER_NOT_CONNECTED);
            return new ActionResult(this.OtpDevice.Execute(ActionType.MtpErase, Quaneno.Core.OtpId.AllShipping, null, null));
        }
    }
}
