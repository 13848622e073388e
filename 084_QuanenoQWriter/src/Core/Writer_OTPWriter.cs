/*
 * Describes the first OTP writer and limits its download list to chips outside the NY16
 * generation.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary;
using Quaneno.Util;

namespace Quaneno.QWriter.Core
{
    class Writer_OTPWriter : AbstractWriter_Device
    {
        public override int CurrentFirmwareVersion { get; } = OTPWriter.CURRENT_FIRMWARE;
        public override bool SupportCheckFirmwareVersion { get; } = true;
        internal Writer_OTPWriter(IDevice device) : base(device)
        {
        }
        public override bool SupportOtpWriter => true;
        public override bool SupportTrim => true;
        public override bool SupportOtpActionCommand => true;
        /// <summary>
        /// Returns an empty list when the bin lists no OTPs. Otherwise it keeps the input order,
        /// drops each ID whose body is in the NY16 generation and returns the descriptions of the
        /// rest.
        /// </summary>
        public override List<string> SupportOtpDownloadList(absBinFile binFile)
        {
            var tmp = new List<string>();
            if (binFile.SupportOtpList.Length == 0)
            {
                return tmp;
            }

            foreach (var otpId in binFile.SupportOtpList)
            {
                if (OtpManager.GetBody(otpId).Generation != ChipGeneration.NY16)
                {
                    tmp.Add(otpId.GetDescription());
                }
            }
            return tmp;
        }
    }
}
