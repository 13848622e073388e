/*
 * Sets up the NY8 OTP writer on top of NY8OTPWriterBase: its identity, a firmware size limit of
 * 0x5c00, a fixed OTP firmware type, and the way upgrades are delivered. A device at version 33 or
 * below is upgraded through two update-code images before the firmware; a newer one gets a plain
 * firmware download. From version 62, RecallWritingTimesEvent is raised before the upgrade
 * decision is acted on.
 */
using System;
using System.Threading;
using System.Windows;
using Quaneno.USBClassLibrary.NYDevices.OTP.Command;
using Quaneno.USBClassLibrary.Progress;
using Quaneno.USBClassLibrary.Util;
using Quaneno.USBClassLibrary.Dialog;
using MessageBox = System.Windows.MessageBox;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;

namespace Quaneno.USBClassLibrary
{
    public class NY8OTPWriter : NY8OTPWriterBase
    {
        #region 配置信息

        public static Guid CLASS_ID { get; } = new Guid("8f62a5af-2dd3-4fec-b416-6128eaa97916");

        public static int CURRENT_FIRMWARE => 62;

        private static int SpecialFirmware => 33;

        private static int StartSupportSerialFlashVersion => 62;
        #endregion

        public override string DeviceName { get; } = MessageFactory.Replace(Quaneno.Util.EnumEx.GetDescription(DeviceType.NY8_OTP_WRITER));

        public override DeviceType Type => DeviceType.NY8_OTP_WRITER;

        protected sealed override int FirmwareMaxSize { get; set; }

        public NY8OTPWriter(bool autoUpdateFirmware = true) : base(CLASS_ID, autoUpdateFirmware)
        {
            this.FirmwareMaxSize = 0x5c00;
        }

        public override NY8OTPWriterBase.NY8WriterFirmwareType GetFirmwareType()
        {
            return NY8OTPWriterBase.NY8WriterFirmwareType.OTP;
        }

        /// <summary>
        /// Example: version 30 is below 62 and at most 33, so the update-code path runs with no
        /// event; version 40 gets the plain download; version 62 raises the event with false and
        /// returns true.
        /// </summary>
        public override bool UpdateFirmware(bool isShowUI = true)
        {
            bool needUpgrade = (FirmwareVersion < CURRENT_FIRMWARE);
            Thread.Sleep(500);
            if (RecallWritingTimesEvent != null && FirmwareVersion >= StartSupportSerialFlashVersion)
            {
                this.RecallWritingTimesEvent(needUpgrade);
            }
            if (needUpgrade)
            {
                if (FirmwareVersion <= SpecialFirmware)
                {
                    return DownloadFirmwareWithUpdateCode(Properties.Resources.ny8_otp_writer_updatecode1, Properties.Resources.ny8_otp_writer_updatecode2, Properties.Resources.ny8_otp_writer_firmware, isShowUI);
                }
                return DownloadFirmwareScreen(Properties.Resources.ny8_otp_writer_firmware, isShowUI);
            }
            return true;
        }


        /// <summary>
        /// Always reflashes, so the event is passed true.
        /// </summary>
        public override bool ManualUpdateFirmware(bool isShowUI = true)
        {

            if (RecallWritingTimesEvent != null && FirmwareVersion >= StartSupportSerialFlashVersion)
            {
                this.RecallWritingTimesEvent(true);
            }
            
            if (FirmwareVersion <= SpecialFirmware)
            {
                return DownloadFirmwareWithUpdateCode(Properties.Resources.ny8_otp_writer_updatecode1, Properties.Resources.ny8_otp_writer_updatecode2, Properties.Resources.ny8_otp_writer_firmware, isShowUI);
            }
            return DownloadFirmwareScreen(Properties.Resources.ny8_otp_writer_firmware, isShowUI);
        }

        /// <summary>
        /// Returns true without sending any device command.
        /// </summary>
        internal override bool SwitchFirmware(NY8WriterFirmwareType firmwareType)
        {
            /*硬件只有一个了*/
            return true;
        }

        /// <summary>
        /// Raised with whether a firmware download follows; with no handler attached, nothing is
        /// called.
        /// </summary>
        public event RecallWritingTimesEventHandle RecallWritingTimesEvent;
    }
}
