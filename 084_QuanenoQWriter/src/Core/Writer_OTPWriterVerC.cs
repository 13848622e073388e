/*
 * Describes the third OTP writer, which is marked as phased out. Its hardware summary reads FPGA
 * details and the chip, and its rolling-code check turns the feature off for certain chips. Most
 * of its device-specific work goes through a cast to OTPWriterC. When the device is not that type,
 * HardwareInfo lists only the name and firmware, and the buzzer tone call does nothing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary;
using Quaneno.USBClassLibrary.Core;
using Quaneno.Util;

namespace Quaneno.QWriter.Core
{
    class Writer_OTPWriterVerC : AbstractWriter_Device
    {
        /// <summary>
        /// Kept for IsPhaseOut, which needs the device name.
        /// </summary>
        private readonly IDevice _device;
        public override int CurrentFirmwareVersion { get; } = OTPWriterC.CURRENT_FIRMWARE;
        public override bool SupportMultiBinCompare { get; } = true;
        public override bool SupportT9XChange { get; } = true;
        public override bool SupportLockSelectKey { get; } = true;
        public override bool SupportSpiFlash { get; } = true;
        public override bool SupportFreeSample { get; } = true;
        public override bool SupportCheckFirmwareVersion { get; } = true;
        public override bool SupportCpVersion { get; } = true;
        public override bool SupportShowRollingCodebit { get; } = true;
        public override bool SupportConfigSetting { get; } = true;
        internal Writer_OTPWriterVerC(IDevice device) : base(device)
        {
            _device = device;
        }
        public override bool SupportOtpWriter => true;
        public override bool SupportTrim => true;
        public override bool SupportReadOtpInfo => true;
        public override bool SupportWritingTimes => true;
        public override bool SupportTrimVdd => true;
        public override bool SupportOtpActionCommand => true;
        /// <summary>
        /// Has no initializer, so it stays at the default false.
        /// </summary>
        public override bool SupportEnforceProgramSetting { get; }
        /// <summary>
        /// Returns an empty list with no device. For an OTPWriterC it adds FPGA lines, the IC and
        /// the raw chip ID after the name and firmware version.
        /// </summary>
        public override List<string> HardwareInfo(bool showFdb)
        {
            List<string> tmp = new List<string>();
            if (Device == null || !Device.DeviceExist)
            {
                return tmp;
            }

            tmp.Add(Device.DeviceName);
            tmp.Add($@"Firmware Version: 0x{Device.FirmwareVersion:X}");
            if (Device is OTPWriterC device)
            {
                device.ReadFpgaVersion(out var fpgaVersion);
                // A value of -1 means the version read produced nothing, so the line is left out.
                if (fpgaVersion != -1)
                {
                    tmp.Add($@"FPGA Version: 0x{fpgaVersion:X}");
                }
                // Waits half a second after the first FPGA read before the second FPGA query.
                Thread.Sleep(500);
                var fpgaInfo = device.GetFpgaInfo();
                // When the FPGA info is not confirmed, a single failure line replaces the three
                // detail lines.
                if (fpgaInfo.ConfirmOk)
                {
                    tmp.Add($@"FPGA Version2: 0x{fpgaInfo.Version:X}");
                    tmp.Add($@"FPGA Type: {fpgaInfo.Type.GetDescription()}");
                    tmp.Add($@"FPGA Checksum: {fpgaInfo.Checksum:X}");
                }
                else
                {
                    tmp.Add(@"Read FPGA information fail.");
                }
                
                Otp otp;
                string strIc = "Unknown";
                IDeviceResult result = device.GetChip(out otp);
                if (result != null && result.Success)
                {
                    strIc = otp.ToString();
                }

                tmp.Add("IC: " + strIc);

                string strGetChipID = GetRawChipID(device);
                tmp.Add("Chip ID: " + strGetChipID);
            }
            return tmp;
        }
        public override void SpecialBuzzerTone(bool enable)
        {
            (Device as OTPWriterC)?.BuzzerSuccessTone(enable);
        }

        /// <summary>
        /// Returns true for a null bin. It returns false for the FC820 mask ROM and for any
        /// NYS-family chip, and true for everything else.
        /// </summary>
        public override bool SupportRollingCode(IBinFile binFile)
        {
            if (binFile == null)
            {
                return true;
            }
            if (binFile != null && binFile.Chip.ChipFamily == ChipFamily.MROM)
            {
                if (binFile?.Chip.ChipName == MaskRomId.FC820.ToString())
                {
                    return false;
                }
            }

            if (binFile == null)
            {
                return true;
            }

            return binFile.Chip.ChipFamily != ChipFamily.NYS;
        }
        /// <summary>
        /// Item1 is always true; Item2 names the device and Item3 is the download address shown
        /// with the message.
        /// </summary>
        public override Tuple<bool, string, string> IsPhaseOut => Tuple.Create(true, string.Format(MessageTable.DevicePhaseOut,
            _device.DeviceName, "5.10"), @"https://www.vendor.example/upload/2024_12_113/Q-Writer%205.10%20[Build%20220831.00].zip");
    }
}
