/*
 * Defines the shared behaviour of the NY8 OTP writer family and its first hardware version. That
 * version is flagged as phased out, and the flag carries a message naming the device.
 */
using System;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary;

namespace Quaneno.QWriter.Core
{
    class Writer_NY8OTPWriter : Writer_NY8OTPWriterBase
    {
        /// <summary>
        /// Kept for IsPhaseOut, which formats the phase-out message with this device's name.
        /// </summary>
        private readonly IDevice _device;
        public override int CurrentFirmwareVersion { get; } = NY8OTPWriter.CURRENT_FIRMWARE;
        internal Writer_NY8OTPWriter(IDevice device) : base(device)
        {
            _device = device;
        }
        /// <summary>
        /// Item1 is always true; Item2 is the formatted phase-out message and Item3 is the download
        /// address shown with it.
        /// </summary>
        public override Tuple<bool, string, string> IsPhaseOut => Tuple.Create(true, string.Format(MessageTable.DevicePhaseOut,
                _device.DeviceName, "3.00"), @"https://www.vendor.example/upload/2020_06_183/Q-Writer%203.00%20[Build%20053117.00].zip.zip");
    }
    /// <summary>
    /// Common base for the NY8 writers: OTP writing, info reading, writing counts, action commands
    /// and rolling code for any bin.
    /// </summary>
    abstract class Writer_NY8OTPWriterBase : AbstractWriter_Device
    {
        public override bool SupportMultiBinCompare { get; } = true;
        public override bool SupportLockSelectKey { get; } = true;
        public override bool SupportCheckFirmwareVersion { get; } = true;
        public override bool SupportDownloadWriterSetting { get; } = true;

        internal Writer_NY8OTPWriterBase(IDevice device) : base(device)
        {
        }
        public override bool SupportOtpWriter => true;
        public override bool SupportReadOtpInfo => true;
        public override bool SupportWritingTimes => true;
        public override bool SupportOtpActionCommand => true;
        public override bool SupportRollingCode(IBinFile binFile)
        {
            return true;
        }

        /// <summary>
        /// Stores the buzzer choice in the registry setting used by the NY8 writers rather than
        /// sending it to the device.
        /// </summary>
        public override void SetBuzzerReg(bool enable)
        {
            RegistryService.NY8WriterBuzzer = enable;
        }
        /// <summary>
        /// Stores the display choice in the registry in the same way as the buzzer setting.
        /// </summary>
        public override void SetWriterDisplayReg(bool enable)
        {
            RegistryService.WriterDisplay = enable;
        }
    }
}
