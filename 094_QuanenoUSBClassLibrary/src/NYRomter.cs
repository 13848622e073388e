/*
 * Defines the Romter device variant on top of absNYRomter by supplying its class GUID, device
 * type, display name, size limit and bundled firmware image. The base class does all device work;
 * this class only decides when the firmware is rewritten, by comparing the version read from the
 * device with CURRENT_FIRMWARE.
 */
using System;
using Quaneno.Core;
using Quaneno.Bin.Utils;
using Quaneno.Util;
using Quaneno.USBClassLibrary.NYDevices.Romter.Command;
using Quaneno.USBClassLibrary.USBClassBase;
using Quaneno.USBClassLibrary.Progress;
using Quaneno.USBClassLibrary.Dialog;
using Quaneno.USBClassLibrary.Util;
using Quaneno.USBClassLibrary.Properties;
using Quaneno.Bin.Core;

namespace Quaneno.USBClassLibrary
{
    public class NYRomter : absNYRomter
    {
        #region Properties

        public static int CURRENT_FIRMWARE
        {
            get
            {
                return 522;
            }
        }

        public override DeviceType Type
        {
            get
            {
                return DeviceType.ROMTER;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The base Initialize calls this when AutoUpdateFirmware is set. A device reporting 521
        /// gets the bundled image; 522 or higher returns true without touching the device.
        /// </summary>
        public override bool UpdateFirmware(bool isShowUI = true)
        {
            if (FirmwareVersion < CURRENT_FIRMWARE)
            {
                var firmware = Properties.Resources.Romter_firmware;
                return DownloadFirmware(firmware, isShowUI);
            }
            else
            {
                return true;
            }
        }

        public override bool ManualUpdateFirmware(bool isShowUI = true)
        {
            var firmware = Properties.Resources.Romter_firmware;
            return DownloadFirmware(firmware, isShowUI);
        }

        #endregion

        public NYRomter(bool autoUpdateFirmware = true)
            : base(CLASS_ID, autoUpdateFirmware)
        {
        }
        /// <summary>
        /// Hides the base CLASS_ID; the constructor above resolves CLASS_ID to this value and hands
        /// it to the base.
        /// </summary>
        public new static Guid CLASS_ID { get; } = new Guid(2056956503u, 50777, 18613, 190, 100, 12, 7, 206, 160, 90, 88);

        public override string DeviceName { get; } = EnumEx.GetDescription(DeviceType.ROMTER);

        /// <summary>
        /// The base class rejects download buffers longer than this and passes it to WriteData and
        /// VerifyData.
        /// </summary>
        public override int SupportMaxSize { get; } = StringUtils.ParseInteger("4m", 1024);
    }
}
