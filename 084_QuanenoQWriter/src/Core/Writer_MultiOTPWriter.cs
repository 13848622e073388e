/*
 * Wraps the multi OTP writer. It turns on OTP writing, trim, trim VDD, writing times and firmware
 * version checks, turns off the OTP action command, and narrows the OTP download modes a bin file
 * offers.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary;
using Quaneno.Util;
using System.Collections.Generic;

namespace Quaneno.QWriter.Core
{
    internal class Writer_MultiOTPWriter : AbstractWriter_Device
    {
        public override int CurrentFirmwareVersion { get; } = MultiOTPWriter.CURRENT_FIRMWARE;
        public override bool SupportCheckFirmwareVersion { get; } = true;
        internal Writer_MultiOTPWriter(IDevice device) : base(device)
        {
        }
        public override bool SupportOtpWriter => true;
        public override bool SupportTrim => true;
        public override bool SupportTrimVdd => true;
        public override bool SupportWritingTimes => true;
        public override bool SupportOtpActionCommand => false;
        public override List<string> SupportOtpDownloadList(absBinFile binFile)
        {
            List<string> result = new List<string>();
            if (0 == binFile.SupportOtpList.Length)
            {
                return result;
            }

            foreach (var body in binFile.SupportOtpList)
            {
                var otpData = OtpManager.GetBody(body);
                // 去掉NM3的部分
                if (otpData.Generation != ChipGeneration._3 
                    || (otpData.Family != ChipFamily.NM3 && otpData.Family != ChipFamily.NY3))
                {
                    result.Add(body.GetDescription());
                }
            }
            return result;
        }
    }
}
