/*
 * Handles the second NY8 writer version. Its firmware can be switched between several variants,
 * each for a different group of chips. CurrentFirmwareVersion reports the expected version for
 * whichever variant is loaded. ChangeFirmware compares the bin's chip with the loaded variant and
 * downloads the matching one, either at once in enforce mode or after the user confirms a prompt.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.USBClassLibrary;

namespace Quaneno.QWriter.Core
{
    class Writer_NY8OTPWriterVerB : Writer_NY8OTPWriterBase
    {
        /// <summary>
        /// Holds the device cast to NY8OTPWriterB; it is null when the device is some other type.
        /// </summary>
        private readonly NY8OTPWriterB _ny8OtpWriterB;
        public override bool SupportBuzzer { get; } = true;
        public override bool SupportWriterDisplaySetting { get; } = true;
        public override bool SupportShowRollingCodebit { get; } = true;
        public override bool SupportEnforceProgramSetting { get; } = true;
        public override bool SupportConfigSetting { get; } = true;
        public override bool SupportEeprom { get; } = true;
        public override bool SupportCpVersion { get; } = true;
        public override bool SupportVerifyOnlySetting { get; } = true;
        public override bool SupportMultiDownload { get; } = true;
        public override bool SupportFreeSample { get; } = true;

        internal Writer_NY8OTPWriterVerB(IDevice device) : base(device)
        {
            _ny8OtpWriterB = device as NY8OTPWriterB;
        }
        /// <summary>
        /// Picks the expected firmware version that matches the variant now loaded, so version
        /// checks compare like with like. An unrecognised variant falls back to the normal firmware
        /// version.
        /// </summary>
        public override int CurrentFirmwareVersion
        {
            get
            {
                switch (_ny8OtpWriterB.GetFirmwareType())
                {
                    case NY8OTPWriterB.NY8WriterFirmwareType.NORMAL:
                        return NY8OTPWriterB.CURRENT_FIRMWARE;
                    case NY8OTPWriterB.NY8WriterFirmwareType.MTP:
                        return NY8OTPWriterB.CurrentMtpFirmware;
                    case NY8OTPWriterB.NY8WriterFirmwareType.NY9U:
                        return NY8OTPWriterB.CurrentNY9UFirmware;
                    case NY8OTPWriterB.NY8WriterFirmwareType.NY8BM72A:
                        return NY8OTPWriterB.CurrentNY8BM72AFirmware;
                    case NY8OTPWriterB.NY8WriterFirmwareType.NY8A054E:
                        return NY8OTPWriterB.CurrentNY8A054EFirmware;
                    case NY8OTPWriterB.NY8WriterFirmwareType.NY8B16bit:
                        return NY8OTPWriterB.CurrentNY8B16bitFirmware;
                    case NY8OTPWriterB.NY8WriterFirmwareType.NY8V2:
                        return NY8OTPWriterB.CurrentNY8V2Firmware;
                    default:
                        return NY8OTPWriterB.CURRENT_FIRMWARE;
                }
            }
        }
        public override bool SupportMtpErase => true;
        public override bool SupportExternalMemorySetting => true;
        public override bool SupportRepeatRollingCode => true;
        /// <summary>
        /// Returns false for every action, so no device action is treated as unsupported on this
        /// writer.
        /// </summary>
        public override bool UnsupportedtDeviceAction(DeviceAction device)
        {
            return false;
        }

        /// <summary>
        /// Item1 is true only when the user declines the change prompt. Item2 is the result of a
        /// firmware download, or false when none was attempted. Returns (false, false) when the
        /// device is not an NY8OTPWriterB or the right variant is already loaded.
        /// </summary>
        public override Tuple<bool, bool> ChangeFirmware(absBinFile binFile, bool enforce)
        {
            if (_ny8OtpWriterB == null)
            {
                return new Tuple<bool, bool>(false, false);
            }
            var body = OtpManager.GetBody(binFile.Chip.OtpPN);
            var firmwareType = _ny8OtpWriterB.GetFirmwareType();
            // NY8V2 is tested first. If the NY8V2 variant is already loaded, the call carries on
            // to the checks below, and the last else-if excludes NY8V2, so it ends with (false,
            // false).
            if (new[] { OtpId.NY8V2 }.Contains(binFile.Chip.OtpPN))
            {
                if (firmwareType != NY8OTPWriterB.NY8WriterFirmwareType.NY8V2)
                {
                    // Enforce mode downloads without asking; this pattern of enforce, prompt, then
                    // download repeats in every branch below.
                    if (enforce)
                    {
                        return new Tuple<bool, bool>(false, _ny8OtpWriterB.DownloadNY8V2Firmware());
                    }

                    if (!ShowMessage(MessageTable.ChangeFrmware))
                    {
                        return new Tuple<bool, bool>(true, false);
                    }

                    return new Tuple<bool, bool>(false, _ny8OtpWriterB.DownloadNY8V2Firmware());
                }
            }
            // Any chip whose body is in the NY16 generation needs the 16-bit variant. This test
            // sits outside the else-if chain below, so it runs before the part-number checks.
            if (body.Generation == ChipGeneration.NY16 && firmwareType != NY8OTPWriterB.NY8WriterFirmwareType.NY8B16bit)
            {

                if (enforce)
                {
                    return new Tuple<bool, bool>(false, _ny8OtpWriterB.DownloadNY8B16BitFirmware());
                }

                if (!ShowMessage(MessageTable.ChangeFrmware))
                {
                    return new Tuple<bool, bool>(true, false);
                }

                return new Tuple<bool, bool>(false, _ny8OtpWriterB.DownloadNY8B16BitFirmware());

            }
            // Starts a separate chain. NY8A054F and NY8A054FC share the NY8A054E variant, so they
            // never fall to the final branch even when that variant is already loaded.
            if (new[] { OtpId.NY8A054F, OtpId.NY8A054FC }.Contains(binFile.Chip.OtpPN))
            {
                if (firmwareType != NY8OTPWriterB.NY8WriterFirmwareType.NY8A054E)
                {
                    if (enforce)
                    {
                        return new Tuple<bool, bool>(false, _ny8OtpWriterB.DownloadNY8A054EFirmware());
                    }

                    if (!ShowMessage(MessageTable.ChangeFrmware))
                    {
                        return new Tuple<bool, bool>(true, false);
                    }

                    return new Tuple<bool, bool>(false, _ny8OtpWriterB.DownloadNY8A054EFirmware());
                }
            }
            else if (binFile.Chip.OtpPN == OtpId.NY8B081H && firmwareType != NY8OTPWriterB.NY8WriterFirmwareType.NY8BM72A)
            {
                if (enforce)
                {
                    return new Tuple<bool, bool>(false, _ny8OtpWriterB.DownloadNY8BM72AFirmware());
                }

                if (!ShowMessage(MessageTable.ChangeFrmware))
                {
                    return new Tuple<bool, bool>(true, false);
                }

                return new Tuple<bool, bool>(false, _ny8OtpWriterB.DownloadNY8BM72AFirmware());
            }
            else if (binFile.Chip.OtpPN == OtpId.NY9U024 && firmwareType != NY8OTPWriterB.NY8WriterFirmwareType.NY9U)
            {
                if (enforce)
                {
                    return new Tuple<bool, bool>(false, _ny8OtpWriterB.DownloadNY9UFirmware());
                }

                if (!ShowMessage(MessageTable.ChangeFrmware))
                {
                    return new Tuple<bool, bool>(true, false);
                }

                return new Tuple<bool, bool>(false, _ny8OtpWriterB.DownloadNY9UFirmware());
            }
            else if (binFile.Chip.OtpPN != OtpId.NY9U024 && binFile.Chip.OtpPN != OtpId.NY8B081H && binFile.Chip.OtpPN != OtpId.NY8A054F
                                                            && binFile.Chip.OtpPN != OtpId.NY8A054FC && binFile.Chip.OtpPN != OtpId.NY8V2
                                                            && body.Generation != ChipGeneration.NY16)
            {
                if (binFile.IsMtp)
                {
                    if (firmwareType != NY8OTPWriterB.NY8WriterFirmwareType.MTP)
                    {
                        if (enforce)
                        {
                            return new Tuple<bool, bool>(false, _ny8OtpWriterB.DownloadMtpFirmware());
                        }

                        if (!ShowMessage(MessageTable.ChangeFrmware))
                        {
                            return new Tuple<bool, bool>(true, false);
                        }

                        return new Tuple<bool, bool>(false, _ny8OtpWriterB.DownloadMtpFirmware());
                    }
                }
                else
                {
                    if (firmwareType != NY8OTPWriterB.NY8WriterFirmwareType.NORMAL)
                    {
                        if (enforce)
                        {
                            return new Tuple<bool, bool>(false, _ny8OtpWriterB.DownloadOtpFirmware());
                        }

                        if (!ShowMessage(MessageTable.ChangeFrmware))
                        {
                            return new Tuple<bool, bool>(true, false);
                        }

                        return new Tuple<bool, bool>(false, _ny8OtpWriterB.DownloadOtpFirmware());
                    }
                }
            }

            return new Tuple<bool, bool>(false, false);
        }
    }
}
