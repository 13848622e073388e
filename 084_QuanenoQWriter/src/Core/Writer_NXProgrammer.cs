/*
 * Describes the NX programmer to the rest of the program: which features it supports, what
 * hardware details it reports and whether a bin file may be written to the attached hardware.
 * WritePreview checks one of two routes. Flash-type bins, or a detected SPI flash chip, go through
 * the OTP device's chip query. Every other bin goes through the evaluation board's EV type query,
 * followed by the bin's own warnings. HardwareInfo builds display lines from the same device
 * queries. The FDB branch there can return early, so the IC, chip ID and SPI flash lines show up
 * only when that branch does not apply.
 */
using System;
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.USBClassLibrary;
using Quaneno.USBClassLibrary.Core;
using Quaneno.Util;

namespace Quaneno.QWriter.Core
{
    class Writer_NXProgrammer : AbstractWriter_Device
    {
        public override int CurrentFirmwareVersion { get; } = 375;
        public override bool SupportSpiFlash { get; } = true;
        public override bool SupportFreeSample { get; } = true;
        public override bool CheckDeviceLock { get; } = true;
        public override bool SupportCpVersion { get; } = true;
        public override bool SupportOutputVoltage { get; } = true;
        public override bool SupportFdbEraseStatus { get; } = true;
        public Writer_NXProgrammer(IDevice device) : base(device)
        {
        }
        public override bool SupportOtpWriter => true;
        public override bool SupportTrim => true;
        public override bool SupportReadOtpInfo { get; } = true;
        public override bool SupportEvWriter { get; } = true;
        public override bool SupportWritingTimes { get; } = true;
        public override bool SupportOtpActionCommand { get; } = true;
        public override bool SupportRepeatRollingCode { get; } = true;
        public override bool SupportReadSPIFlashData { get; } = true;
        public override string GetEvName(Ev ev)
        {
            return ChipInformationService.EV_FDB_HardwareName(ev.Family, false);
        }
        /// <summary>
        /// Rolling code is allowed for every bin on this programmer; the bin is never inspected.
        /// </summary>
        public override bool SupportRollingCode(IBinFile binFile)
        {
            return true;
        }
        /// <summary>
        /// A null bin counts as unsupported, not as an error; any other bin is decided by its own
        /// flash-type flag.
        /// </summary>
        public override bool SupportFlashType(absBinFile binFile)
        {
            if (binFile == null)
            {
                return false;
            }
            return binFile.IsFlashType;
        }

        /// <summary>
        /// Returns an empty string for a missing bin or an unknown chip family. In EV mode,
        /// non-SPI-flash bins show the recommended FDB title and SPI flash bins show the
        /// recommended SPI flash text. Outside EV mode the bin's plain recommended IC text is used.
        /// </summary>
        public override string GetRecommandIc(absBinFile binFile, bool isEv)
        {
            if (binFile == null || binFile.Chip.ChipFamily == ChipFamily.Unknown)
            {
                return string.Empty;
            }
            if (isEv)
            {
                if (binFile.Chip.ChipFamily != ChipFamily.SPI_FLASH)
                {
                    return binFile.RecommendedFDB.ChangeDisplayBodyTitleName();
                }
                return binFile.RecommendedSpiFlashText.ChangeDisplayBodyName();
            }
            return binFile.RecommendIcText;
        }
        /// <summary>
        /// Both conditions must hold, so a non-flash bin never offers FDB writing-time handling,
        /// even if it carries writing-time data.
        /// </summary>
        public override bool SupportFdbWritingTime(absBinFile binFile)
        {
            return binFile.IsFlashType && binFile.IsWritingTime();
        }

        /// <summary>
        /// Each result carries a PreviewResultType of Error, Warning or Ok. On the flash route the
        /// detected Otp is attached to the Ok result. On the board route the detected Ev is
        /// attached to every result after the EV query.
        /// </summary>
        public override FdbPreviewResult WritePreview(absBinFile binfile, DateTime remindDate)
        {
            if (binfile == null)
            {
                return new FdbPreviewResult(PreviewResultType.Error, MessageTable.NO_BIN_FILE);
            }

            var iotpDevice = Device as IOTPDevice;
            // Starts from the Unknown body so that otp is never null in the route test below when
            // the device cannot report a chip.
            Otp otp = OtpManager.GetBody(OtpId.Unknown);
            IDeviceResult chipResult = null;
            if (iotpDevice != null)
            {
                chipResult = iotpDevice.GetChip(out otp);
            }

            // The route is chosen by either the bin type or the detected chip. For example, a
            // non-flash bin on a device that reports an SPI flash chip still takes the flash
            // route.
            if (binfile.IsFlashType || otp.Family == ChipFamily.SpiFlash)
            {
                // Checked only after the route is chosen, so a non-OTP device fails here only when
                // the bin or chip needs the flash route.
                if (iotpDevice == null)
                {
                    return new FdbPreviewResult(PreviewResultType.Error, MessageTable.FDB_WRITER_NOT_CONNECTED);
                }

                if (chipResult == null || !chipResult.Success)
                {
                    return new FdbPreviewResult(PreviewResultType.Error, chipResult.Messages);
                }
                // Only the TELREVAN022, TELREVAN023 and TELREVAN024 series pass the flash path. The board path
                // below drops TELREVAN024.
                if (binfile.BinFile.Chip.ChipSeries != ChipSeries.TELREVAN022 && binfile.BinFile.Chip.ChipSeries != ChipSeries.TELREVAN023 && binfile.BinFile.Chip.ChipSeries != ChipSeries.TELREVAN024)
                {
                    return new FdbPreviewResult(PreviewResultType.Error, MessageTable.DeviceNotSupportIC);
                }
                return new FdbPreviewResult(PreviewResultType.Ok, MessageTable.OK)
                {
                    GetOtp = otp
                };
            }
            else
            {
                // The board route needs EV support; without it the writer is reported as not
                // connected.
                if (Device is not IEVDevice iEvDevice)
                {
                    return new FdbPreviewResult(PreviewResultType.Error, MessageTable.FDB_WRITER_NOT_CONNECTED);
                }
                var result = iEvDevice.GetEvType(out var ev);

                if (!result.Success)
                {
                    return new FdbPreviewResult(PreviewResultType.Error, result.Messages, ev);
                }
                if (binfile.BinFile.Chip.ChipSeries != ChipSeries.TELREVAN022 && binfile.BinFile.Chip.ChipSeries != ChipSeries.TELREVAN023)
                {
                    return new FdbPreviewResult(PreviewResultType.Error, MessageTable.DeviceNotSupportIC, ev);
                }
                // The bin's own FDB warnings, checked against the remind date, win over the
                // recommended-IC check; Item1 set means its preview result is returned as it is.
                Tuple<bool, FdbPreviewResult> warningMsg = binfile.FdbWarningMessage(ev, remindDate);
                if (warningMsg.Item1)
                {
                    return warningMsg.Item2;
                }
                // A missing recommended IC is a Warning, not an Error, and names the bin's base
                // recommended FDB.
                if (!binfile.HasRecommendedIC)
                {
                    return new FdbPreviewResult(PreviewResultType.Warning, string.Format(MessageTable.NO_RECOMMENDED_IC_FDB, binfile.BaseRecommendedFDB), ev);
                }
                return new FdbPreviewResult(PreviewResultType.Ok, MessageTable.OK, ev);
            }
        }

        /// <summary>
        /// Returns an empty list when there is no device or it is absent. Otherwise the list starts
        /// with the device name and the firmware version in hex, for example 375 shows as "0x177".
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
            if (showFdb)
            {
                Ev tempEv = null;
                (Device as IEVDevice)?.GetEvType(out tempEv);
                // Only a non-OTP EV short-circuits. The list then ends with the FDB name, and IC
                // and chip ID are left out.
                if (tempEv != null && tempEv.IsOtp == false)
                {
                    tmp.Add("FDB: " + ConvertFdbName(tempEv));
                    return tmp;
                }
            }

            Otp otp = null;
            // Stays "Unknown" when the device is not an OTP device or its chip query fails.
            string strIc = "Unknown";
            IDeviceResult result = (Device as IOTPDevice)?.GetChip(out otp);
            if (result != null && result.Success)
            {
                strIc = otp.ToString();
            }

            tmp.Add("IC: " + strIc);

            string strGetChipID = GetRawChipID(Device as IOTPDevice);
            tmp.Add("Chip ID: " + strGetChipID);
            // SPI flash name and ID are added only when FDB display is off and a flash part was
            // found.
            if (showFdb == false)
            {
                (bool isFound, string flashName, string manufacturerID) = GetSPIFlashName(Device);
                if (isFound)
                {
                    tmp.Add($@"SPI Flash: {flashName}");
                    tmp.Add($@"SPI Flash ID: {manufacturerID}");
                }
            }

            return tmp;
        }
    }
}
