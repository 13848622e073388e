/*
 * Wraps the Lapis OTP writer. It turns on OTP writing, trim, trim VDD, OTP info reading and the
 * OTP action command, and accepts rolling code for every bin file.
 */
using Quaneno.Bin.Core;
using Quaneno.USBClassLibrary;

namespace Quaneno.QWriter.Core
{
    internal class Writer_LapisOTPWriter : AbstractWriter_Device
    {
        internal Writer_LapisOTPWriter(IDevice device) : base(device)
        {
        }

        /// <summary>
        /// With no initializer, this reports 0.
        /// </summary>
        public override int CurrentFirmwareVersion { get; }
        public override bool SupportOtpWriter => true;
        public override bool SupportTrim => true;
        public override bool SupportReadOtpInfo => true;
        public override bool SupportTrimVdd => true;
        public override bool SupportOtpActionCommand => true;
        public override bool SupportRollingCode(IBinFile binFile)
        {
            return true;
        }
    }

}
