/*
 * Runs the EEPROM verify operation on the OTP writer for all shipping OTP ids, passing the bin
 * file and configuration. It first fails with a message when no writer is connected or the writer
 * lacks EEPROM support.
 */
using Quaneno.QWriter.Core;
using Quaneno.QWriter.Core.Factory;
using Quaneno.USBClassLibrary;

namespace Quaneno.QWriter.Actions
{
    public class EepromVerifyAction : OtpDeviceActionBase
    {
        public EepromVerifyAction(IDevice device)
            : base(device)
        {
        }

        protected override ActionResult ActionBody(absBinFile binfile, WriterConfigData configData)
        {
            // The connection is checked before EEPROM support; the writer is called only when both
            // checks pass.
            if (!this.CheckOtpDeviceExist()) return new ActionResult(MessageTable.OTP_WRITER_NOT_CONNECTED);
            if (!DeviceFactory.GetDevice(this.OtpDevice).SupportEeprom) return new ActionResult(MessageTable.NotSupportEeprom);
            return new ActionResult(this.OtpDevice.Execute(ActionType.VerifyEeprom, Quaneno.Core.OtpId.AllShipping, binfile, configData));
        }
    }
}
