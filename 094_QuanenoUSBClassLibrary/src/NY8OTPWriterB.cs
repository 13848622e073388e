/*
 * Drives one OTP writer device model over USB. It reads the device's firmware version through
 * Kernel, sorts that version into a firmware family by numeric range, and picks the matching
 * embedded firmware image to download. CheckFirmwareUpdate compares the version against the
 * current build for its family. UpdateFirmware downloads only when the device is behind,
 * ManualUpdateFirmware always reflashes the family's image, and the Download*Firmware methods and
 * SwitchFirmware move the device to a named family. FirmwareVersion is shared state that is
 * refreshed by each GetFirmwareType or CheckFirmwareUpdate call and read by the update methods.
 * RecallWritingTimesEvent is raised with true before downloads.
 */
using System;
using Quaneno.Bin.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Properties;
using Quaneno.USBClassLibrary.Util;
using Quaneno.Util;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// Quaneno OTP Writer device class.
    /// </summary>
    public class NY8OTPWriterB : NY8OTPWriterBase, IWritingTimeDevice
    {
        #region Overrides of USBClass
        /// <summary>
        /// Quaneno OTP Writer device name
        /// </summary>
        public override string DeviceName { get; }
            = MessageFactory.Replace(DeviceType.NY8_OTP_WRITER_VERB.GetDescription());

        /// <summary>
        /// The NY8 OTP Writer's device type.
        /// </summary>
        public override DeviceType Type => DeviceType.NY8_OTP_WRITER_VERB;


        /// <summary>
        /// Quaneno OTP Writer device's class GUID
        /// </summary>
        public static Guid CLASS_ID { get; }
            = new Guid(0x02D86245, 0xDBB3, 0x425C, 0xBD, 0x2F, 0x4D, 0xF6, 0x67, 0x0F, 0x0F, 0x08);

        #endregion

        #region Constructors

        /// <inheritdoc />
        public NY8OTPWriterB(IWritingTimeAction writingTimeAction, bool autoUpdateFirmware = true) : base(CLASS_ID, autoUpdateFirmware)
        {
            // The injected action is kept as-is, and the 31000 size cap is assigned after the base
            // constructor has run; the property is sealed, so subclasses cannot redefine it.
            WritingTimeAction = writingTimeAction;
            FirmwareMaxSize = 31000;
        }

        #endregion

        #region Internal Firmware Version

        /// <summary>
        /// Latest build number for each family. Each one lies inside its family's range from the
        /// Support* bounds below: 400 ≤ 767 is OTP, 854 is in 768..1535 for MTP, 1540 is in
        /// 1536..2303 for NY9UP, and 3328 &gt; 3327 is NY8V2.
        /// </summary>
        public static int CURRENT_FIRMWARE => 400;
        public static int CurrentMtpFirmware => 854;
        public static int CurrentNY9UFirmware => 1540;
        public static int CurrentNY8BM72AFirmware => 2340;
        public static int CurrentNY8A054EFirmware => 2592;
        public static int CurrentNY8B16bitFirmware => 2836;
        public static int CurrentNY8V2Firmware => 3328;
        /// <summary>
        /// Inclusive upper bounds of the family ranges. Each family starts one above the previous
        /// bound, so the ranges follow each other with no gaps.
        /// </summary>
        private static int SupportMtpFirmwareVersion => 767;
        private static int SupportNY9UFirmwareVersion => 1535;
        private static int SupportNY8BM72AFirmwareVersion => 2303;
        private static int SupportNY8A054EFirmwareVerstion => 2559;
        private static int SupportNY8B16bitFirmwareVerstion => 2815;
        private static int SupportNY8V2FirmwareVerstion => 3327;
        /// <summary>
        /// Sstart support of serial flash
        /// </summary>
        private static int StartSupportSerialFlashVersion => 267;

        #endregion

        #region Properties

        /// <summary>
        /// Ny8 OTP Writer B max firmware size
        /// </summary>
        protected sealed override int FirmwareMaxSize { get; set; }

        /// <summary>
        /// Writing time action.
        /// </summary>
        public IWritingTimeAction WritingTimeAction { get; }

        #endregion

        #region Events

        /// <summary>
        /// Recall writing times event.
        /// </summary>
        public event RecallWritingTimesEventHandle RecallWritingTimesEvent;

        #endregion

        #region Functions

        /// <summary>
        /// Gets the OTP Writer firmware type.
        /// </summary>
        public override NY8WriterFirmwareType GetFirmwareType()
        {
            // Queries the device on every call and overwrites FirmwareVersion, so each
            // GetFirmwareType call in the update methods is a fresh hardware read.
            FirmwareVersion = Kernel.GetFirmwareVersion();

            // Ranges are tested from low to high. For example, 2600 fails ≤ 767, ≤ 1535 and ≤
            // 2303, fails ≤ 2559, then passes 2559 < 2600 ≤ 2815 and yields NY8A054E. Any value at
            // or below 767, including -1, yields OTP, and anything above 3327 yields NY8V2.
            if (FirmwareVersion <= SupportMtpFirmwareVersion) return NY8WriterFirmwareType.OTP;
            if (FirmwareVersion > SupportMtpFirmwareVersion && FirmwareVersion <= SupportNY9UFirmwareVersion)
                return NY8WriterFirmwareType.MTP;
            if (FirmwareVersion > SupportNY9UFirmwareVersion && FirmwareVersion <= SupportNY8BM72AFirmwareVersion)
                return NY8WriterFirmwareType.NY9UP;

            if (FirmwareVersion > SupportNY8BM72AFirmwareVersion && FirmwareVersion <= SupportNY8A054EFirmwareVerstion)
                return NY8WriterFirmwareType.NY8BM72A;

            if (FirmwareVersion > SupportNY8A054EFirmwareVerstion && FirmwareVersion <= SupportNY8B16bitFirmwareVerstion)
                return NY8WriterFirmwareType.NY8A054E;

            if (FirmwareVersion > SupportNY8B16bitFirmwareVerstion &&
                FirmwareVersion <= SupportNY8V2FirmwareVerstion)
                return NY8WriterFirmwareType.NY8B16Bit;

            if (FirmwareVersion > SupportNY8V2FirmwareVerstion) return NY8WriterFirmwareType.NY8V2;

            return NY8WriterFirmwareType.Unknown;
        }

        /// <summary>
        /// Checks and updates the firmware.
        /// NOTE: Must be 'Uninitialized' state.
        /// </summary>
        /// <exception cref="UsbException">USB Exception.</exception>
        public override bool UpdateFirmware(bool isShowUI = true)
        {
            // USB reset does not immediately complete, so wait some time.
            System.Threading.Thread.Sleep(500);
            // GetFirmwareType has not run yet in this method, so this test reads the
            // FirmwareVersion stored by an earlier call. Subscribers are notified only when that
            // version is at least 267.
            if (RecallWritingTimesEvent != null && FirmwareVersion >= StartSupportSerialFlashVersion)
                RecallWritingTimesEvent(true);

            // Families are checked from newest to oldest, and each test re-reads the version
            // before comparing. A download happens only when the version is below the family's
            // current build, and the chip-existence check runs first. For example, 2310 is
            // NY8BM72A and below 2340, so the NY8BM72A image is flashed; 2400 is NY8BM72A but not
            // below 2340, so no branch matches.
            if (GetFirmwareType() == NY8WriterFirmwareType.NY8V2 && FirmwareVersion < CurrentNY8V2Firmware)
            {
                OtpUtils.CheckChipExistBeforeFirmwareUpdate(this);
                return DownloadFirmwareScreen(Properties.Resources.ny8_otp_writer_b_ny8v2_firmware, isShowUI);
            }

            if (GetFirmwareType() == NY8WriterFirmwareType.NY8B16Bit && FirmwareVersion < CurrentNY8B16bitFirmware)
            {
                OtpUtils.CheckChipExistBeforeFirmwareUpdate(this);
                return DownloadFirmwareScreen(Properties.Resources.ny8_otp_writer_b_ny8b16bit_firmware, isShowUI);
            }

            if (GetFirmwareType() == NY8WriterFirmwareType.NY8A054E && FirmwareVersion < CurrentNY8A054EFirmware)
            {
                OtpUtils.CheckChipExistBeforeFirmwareUpdate(this);
                return DownloadFirmwareScreen(Properties.Resources.ny8_otp_writer_b_ny8a054e_firmware, isShowUI);
            }

            if (GetFirmwareType() == NY8WriterFirmwareType.NY8BM72A && FirmwareVersion < CurrentNY8BM72AFirmware)
            {
                OtpUtils.CheckChipExistBeforeFirmwareUpdate(this);
                return DownloadFirmwareScreen(Properties.Resources.ny8_otp_writer_b_ny8bm72a_firmware, isShowUI);
            }

            if (GetFirmwareType() == NY8WriterFirmwareType.NY9UP && FirmwareVersion < CurrentNY9UFirmware)
            {
                OtpUtils.CheckChipExistBeforeFirmwareUpdate(this);
                return DownloadFirmwareScreen(Properties.Resources.ny8_otp_writer_b_ny9u_firmware, isShowUI);
            }

            if (GetFirmwareType() == NY8WriterFirmwareType.MTP && FirmwareVersion < CurrentMtpFirmware)
            {
                OtpUtils.CheckChipExistBeforeFirmwareUpdate(this);
                return DownloadFirmwareScreen(Properties.Resources.ny8_otp_writer_b_mtp_firmware, isShowUI);
            }

            if (GetFirmwareType() == NY8WriterFirmwareType.OTP && FirmwareVersion < CURRENT_FIRMWARE)
            {
                OtpUtils.CheckChipExistBeforeFirmwareUpdate(this);
                return DownloadFirmwareScreen(Properties.Resources.ny8_otp_writer_b_firmware, isShowUI);
            }

            // Reached when the device already runs its family's current build or newer, so nothing
            // is downloaded and the method reports success.
            return true;
        }

        /// <inheritdoc />
        public override bool ManualUpdateFirmware(bool isShowUI = true)
        {
            // Counter support is captured before any GetFirmwareType call refreshes
            // FirmwareVersion, so it reflects the previously stored version. Here the chip check
            // runs before the event, which is the reverse of UpdateFirmware's order.
            var isSupportCounter = FirmwareVersion >= StartSupportSerialFlashVersion;
            OtpUtils.CheckChipExistBeforeFirmwareUpdate(this);
            if (RecallWritingTimesEvent != null && isSupportCounter) RecallWritingTimesEvent(true);

            // Unlike UpdateFirmware, there is no version comparison: the image for the detected
            // family is always written, even when the device is already current.
            if (GetFirmwareType() == NY8WriterFirmwareType.NY8V2)
                return DownloadFirmwareScreen(Properties.Resources.ny8_otp_writer_b_ny8v2_firmware, isShowUI);

            if (GetFirmwareType() == NY8WriterFirmwareType.NY8B16Bit)
                return DownloadFirmwareScreen(Properties.Resources.ny8_otp_writer_b_ny8b16bit_firmware, isShowUI);

            if (GetFirmwareType() == NY8WriterFirmwareType.NY8A054E)
                return DownloadFirmwareScreen(Properties.Resources.ny8_otp_writer_b_ny8a054e_firmware, isShowUI);

            if (GetFirmwareType() == NY8WriterFirmwareType.NY8BM72A)
                return DownloadFirmwareScreen(Properties.Resources.ny8_otp_writer_b_ny8bm72a_firmware, isShowUI);

            if (GetFirmwareType() == NY8WriterFirmwareType.NY9UP)
                return DownloadFirmwareScreen(Properties.Resources.ny8_otp_writer_b_ny9u_firmware, isShowUI);

            if (GetFirmwareType() == NY8WriterFirmwareType.MTP)
                return DownloadFirmwareScreen(Properties.Resources.ny8_otp_writer_b_mtp_firmware, isShowUI);

            // OTP falls through to here. This call refreshes FirmwareVersion, but its result is
            // not used, and the OTP image is flashed.
            GetFirmwareType();
            return DownloadFirmwareScreen(Properties.Resources.ny8_otp_writer_b_firmware, isShowUI);
        }

        /// <inheritdoc />
        public bool DownloadOtpFirmware()
        {
            // The event is raised without the version ≥ 267 test that the update paths apply. The
            // OTP and MTP labels are passed as literals, while the chip-model labels below go
            // through MessageFactory.Replace.
            RecallWritingTimesEvent?.Invoke(true);
            return SwitchFirmware(Properties.Resources.ny8_otp_writer_b_firmware, "OTP");
        }

        /// <inheritdoc />
        public bool DownloadMtpFirmware()
        {
            RecallWritingTimesEvent?.Invoke(true);
            return SwitchFirmware(Properties.Resources.ny8_otp_writer_b_mtp_firmware, "MTP");
        }

        /// <inheritdoc />
        public bool DownloadNY9UFirmware()
        {
            RecallWritingTimesEvent?.Invoke(true);
            // Same pattern as the OTP and MTP switches: notify subscribers, then switch to the
            // NY9UP image, with its label passed through MessageFactory.Replace.
            return SwitchFirmware(Properties.Resources.ny8_otp_writer_b_ny9u_firmware, MessageFactory.Replace("NY9UP02A"));
        }

        /// <inheritdoc />
        public bool DownloadNY8BM72AFirmware()
        {
            RecallWritingTimesEvent?.Invoke(true);
            return SwitchFirmware(Properties.Resources.ny8_otp_writer_b_ny8bm72a_firmware, MessageFactory.Replace("NY8BM72A"));
        }

        /// <inheritdoc />
        public bool DownloadNY8A054EFirmware()
        {
            RecallWritingTimesEvent?.Invoke(true);
            return SwitchFirmware(Properties.Resources.ny8_otp_writer_b_ny8a054e_firmware, MessageFactory.Replace("NY8A054E"));
        }

        /// <inheritdoc />
        public bool DownloadNY8B16BitFirmware()
        {
            RecallWritingTimesEvent?.Invoke(true);
            return SwitchFirmware(Properties.Resources.ny8_otp_writer_b_ny8b16bit_firmware, MessageFactory.Replace("NY8_16_Bit"));
        }

        /// <inheritdoc />
        public bool DownloadNY8V2Firmware()
        {
            RecallWritingTimesEvent?.Invoke(true);
            return SwitchFirmware(Properties.Resources.ny8_otp_writer_b_ny8v2_firmware, MessageFactory.Replace("NY8TM53D"));
        }

        /// <summary>
        /// Switch firmware.
        /// </summary>
        /// <param name="firmwareType">Firmware type enumeration.</param>
        internal override bool SwitchFirmware(NY8WriterFirmwareType firmwareType)
        {
            // Maps the enum to its embedded image and calls DownloadFirmware with false as the
            // second argument, rather than a caller-supplied UI flag. The finally block clears
            // Kernel's download flag whether the download returns or throws.
            try
            {
                if (firmwareType == NY8WriterFirmwareType.OTP)
                    return DownloadFirmware(Properties.Resources.ny8_otp_writer_b_firmware, false);

                if (firmwareType == NY8WriterFirmwareType.MTP)
                    return DownloadFirmware(Properties.Resources.ny8_otp_writer_b_mtp_firmware, false);

                if (firmwareType == NY8WriterFirmwareType.NY9UP)
                    return DownloadFirmware(Properties.Resources.ny8_otp_writer_b_ny9u_firmware, false);

                if (firmwareType == NY8WriterFirmwareType.NY8BM72A)
                    return DownloadFirmware(Properties.Resources.ny8_otp_writer_b_ny8bm72a_firmware, false);

                if (firmwareType == NY8WriterFirmwareType.NY8A054E)
                    return DownloadFirmware(Properties.Resources.ny8_otp_writer_b_ny8a054e_firmware, false);

                if (firmwareType == NY8WriterFirmwareType.NY8B16Bit)
                    return DownloadFirmware(Properties.Resources.ny8_otp_writer_b_ny8b16bit_firmware, false);

                if (firmwareType == NY8WriterFirmwareType.NY8V2)
                    return DownloadFirmware(Properties.Resources.ny8_otp_writer_b_ny8v2_firmware, false);

                // Any value not matched above, including Unknown, falls back to the OTP image.
                return DownloadFirmware(Properties.Resources.ny8_otp_writer_b_firmware, false);
            }
            finally
            {
                Kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// Returns the current version alongside a flag. The flag is true only when the version
        /// exactly equals the current build for its family, so a version older or newer than that
        /// build gives false.
        /// </summary>
        public override (bool FirmwareUpdate, int LatestVersion) CheckFirmwareUpdate(object devicePath)
        {
            // The argument is cast to string, so a non-string path throws InvalidCastException.
            // The path is stored in Kernel.Info before the version read, and that read uses it.
            Kernel.Info.DevicePath = (string)devicePath;
            // A result of -1 would otherwise classify as OTP, so it is returned before
            // classification as (false, -1). That early return happens before the try block, so
            // Cancel_Download_Flag is not called on this path.
            FirmwareVersion = Kernel.GetFirmwareVersion();

            // Maybe firmware erasing.
            if (FirmwareVersion == -1) return (false, FirmwareVersion);

            try
            {
                var type = GetFirmwareType();
                // Exactly one family matches the classified type. The tuple is false when that
                // family's current build differs from the device version. For example, 2836 as
                // NY8B16Bit matches 2836 and goes on to return true.
                if (type == NY8WriterFirmwareType.NY8V2 && FirmwareVersion != CurrentNY8V2Firmware ||
                    type == NY8WriterFirmwareType.NY8B16Bit && FirmwareVersion != CurrentNY8B16bitFirmware ||
                    type == NY8WriterFirmwareType.NY8A054E && FirmwareVersion != CurrentNY8A054EFirmware ||
                    type == NY8WriterFirmwareType.NY8BM72A && FirmwareVersion != CurrentNY8BM72AFirmware || 
                    type == NY8WriterFirmwareType.NY9UP && FirmwareVersion != CurrentNY9UFirmware ||
                    type == NY8WriterFirmwareType.MTP && FirmwareVersion != CurrentMtpFirmware ||
                    type == NY8WriterFirmwareType.OTP && FirmwareVersion != CURRENT_FIRMWARE)
                    return (false, FirmwareVersion);

                return (true, FirmwareVersion);
            }
            finally
            {
                // The download flag is cleared on both the true and false returns and if
                // classification throws.
                Kernel.Cancel_Download_Flag();
            }
        }

        #endregion
    }
}
