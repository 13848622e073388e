/*
 * Runs the EEPROM erase operation on the OTP writer for all shipping OTP ids. It first returns a
 * message-only failure when no writer is connected, or when the device factory reports that the
 * writer lacks EEPROM support.
 */
using Quaneno.QWriter.Core;
using Quaneno.QWriter.Core.Factory;
using Quaneno.USBClassLibrary;

namespace Quaneno.QWriter.Actions
{
    public class EepromEraseAction : OtpDeviceActionBase
    {
        public EepromEraseAction(IDevice device)
            : base(device)
        {
        }

        protected override ActionResult ActionBody(absBinFile binfile, WriterConfigData configData)
        {
            // The connection is checked before EEPROM support; the device is called only when both
            // checks pass.
            if (!this.CheckOtpDeviceExist()) return new ActionResult(MessageTable.OTP_WRITER_NOT_CONNECTED);
            if (!DeviceFactory.GetDevice(this.OtpDevice).SupportEeprom) return new ActionResult(MessageTable.NotSupportEeprom);
            return new ActionResult(this.OtpDevice.Execute(ActionType.EraseEeprom, Quaneno.Core.OtpId.AllShipping, binfile, configData));
        }
    }
}
