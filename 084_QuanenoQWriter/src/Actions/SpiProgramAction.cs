/*
 * Programs the recommended SPI flash from the bin file in one device call, after the presence
 * check.
 */
using Quaneno.USBClassLibrary;
using Quaneno.USBClassLibrary.Core;

namespace Quaneno.QWriter.Actions
{
    public class SpiProgramAction : OtpDeviceActionBase
    {
        public SpiProgramAction(IDevice device) : base(device)
        {

        }
        protected override ActionResult ActionBody(Core.absBinFile binfile, WriterConfigData configData)
        {
            if (!CheckOtpDeviceExist())
            {
                return new ActionResult(Core.MessageTable.OTP_WRITER_NOT_CONNECTED);
            }

            // The program step runs alone here: no erase or blank check is sent first, and the
            // result is wrapped as-is.
            var targetSpi = binfile.RecommendedSpiFlash;
            return new ActionResult(OtpDevice.Execute(ActionType.SpiProgram, targetSpi, binfile, configData));
        }
    }
}
