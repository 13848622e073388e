/*
 * Runs a blank check on the OTP writer for all shipping OTP ids, without a bin file or
 * configuration, once a connected writer is confirmed.
 */
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.USBClassLibrary;
using Quaneno.QWriter.Core.Factory;
using Quaneno.QWriter.Core;
using Quaneno.Bin.Core;

namespace Quaneno.QWriter.Actions
{
    public class OtpBlankCheckAction : OtpDeviceActionBase
    {
        public OtpBlankCheckAction(IDevice device)
            : base(device)
        {
        }

        protected override ActionResult ActionBody(absBinFile binfile, WriterConfigData configData)
        {
            if (!this.CheckOtpDeviceExist()) return new ActionResult(MessageTable.OTP_WRITER_NOT_CONNECTED);
            var deviceResult = this.OtpDevice.Execute(ActionType.BlankCheck, Quaneno.Core.OtpId.AllShipping, null, null);
            // ShowCheckOtpConfigCard is derived from the same device result by the base class
            // helper, so the caller can tell whether to show that card.
            return new ActionResult(deviceResult) { ShowCheckOtpConfigCard = CheckOtpConfigCard(deviceResult) };
        }
    }
}
