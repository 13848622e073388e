/*
 * Runs a program-only step on an OTP writer without checking the license rule. The writing-time
 * service is tried first; when it handles the job, its free-sample flag and remaining program
 * count are returned. Otherwise NormalActionBody issues a plain Program command with no OTP id or
 * revision. It reports whether the OTP config card should be shown, as CheckOtpConfigCard decides
 * from the device result.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.QWriter.Core;
using Quaneno.USBClassLibrary;

namespace Quaneno.QWriter.Actions
{
    public class OtpProgramAction : OtpDeviceActionBase
    {
        public OtpProgramAction(IDevice otpDevice, OtpSelectResult targetOtpResult) : base(otpDevice)
        {
            this.TargetOtpResult = targetOtpResult;
        }

        internal OtpSelectResult TargetOtpResult { get; }

        protected override ActionResult ActionBody(absBinFile binfile, WriterConfigData configData)
        {
            //1.檢查燒錄器是否存在
            if (!CheckOtpDeviceExist())
                return new ActionResult(MessageTable.OTP_WRITER_NOT_CONNECTED);

            //純Program不判斷License
            WritingTimeDeviceResult result = WritingTimeDeviceActionService.Program(this.OtpDevice, binfile, configData, this.TargetOtpResult.TargetOtp);
            if (result.ExecuteWritingTime)
                return new ActionResult(result.DeviceResult)
                {
                    //設定是否為Free Sample
                    IsFreeSample = result.IsFreeSampleProgram,
                    RemainProgramTimes = result.RemainProgramTimes
                };
            return NormalActionBody(binfile, configData);
        }

        private ActionResult NormalActionBody(absBinFile binfile, WriterConfigData configData)
        {
            IDeviceResult result = this.OtpDevice.Execute(ActionType.Program, OtpId.NONE, binfile, configData, ChipRevision.NONE);
            return new ActionResult(result)
            {
                ShowCheckOtpConfigCard = CheckOtpConfigCard(result)
            };
        }

    }
}
