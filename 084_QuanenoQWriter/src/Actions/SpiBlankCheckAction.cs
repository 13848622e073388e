/*
 * Runs a single SPI blank check on the OTP writer and wraps the device's result as an
 * ActionResult.
 */
using Quaneno.USBClassLibrary;
using Quaneno.USBClassLibrary.Core;

namespace Quaneno.QWriter.Actions
{
    public class SpiBlankCheckAction : OtpDeviceActionBase
    {
        public SpiBlankCheckAction(IDevice device) : base(device)
        {

        }

        protected override ActionResult ActionBody(Core.absBinFile binfile, WriterConfigData configData)
        {
            if (!CheckOtpDeviceExist())
            {
                return new ActionResult(Core.MessageTable.OTP_WRITER_NOT_CONNECTED);
            }
            // The flash target comes from the bin file's recommendation, not from the caller.
            var targetSpi = binfile.RecommendedSpiFlash;
            return new ActionResult(this.OtpDevice.Execute(ActionType.SpiBlankCheck, targetSpi, binfile, configData));
        }
    }
}
