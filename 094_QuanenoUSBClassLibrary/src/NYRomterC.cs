/*
 * Defines the Romter VERC device variant on top of absNYRomter, with its own class GUID, device
 * type, name, size limit and bundled firmware image. The base class performs all device work; this
 * class only decides when firmware is rewritten, by comparing the device's reported version with
 * CURRENT_FIRMWARE.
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
    public class NYRomterC : absNYRomter
    {
        public NYRomterC(bool autoUpdateFirmware = true)
            : base(CLASS_ID, autoUpdateFirmware)
        {
        }

        /// <summary>
        /// Hides the base CLASS_ID; the constructor resolves CLASS_ID to this value and passes it
        /// to the base.
        /// </summary>
        public new static Guid CLASS_ID { get; } = new Guid(461267875u, 52753, 19440, 151, 202, 169, 155, 19, 72, 217, 196);

        public static int CURRENT_FIRMWARE
        {
            get
            {
                return 259;
            }
        }

        #region IDevice Members


        public override DeviceType Type
        {
            get
            {
                return DeviceType.ROMTER_VERC;
            }
        }

        public override string DeviceName { get; } = EnumEx.GetDescription(DeviceType.ROMTER_VERC);

        /// <summary>
        /// The base class rejects download buffers longer than this and passes it to WriteData and
        /// VerifyData.
        /// </summary>
        public override int SupportMaxSize { get; } = StringUtils.ParseInteger("8m", 1024);


        #endregion

        /// <summary>
        /// A device reporting version 258 receives the bundled image; 259 or higher returns true
        /// without any transfer.
        /// </summary>
        public override bool UpdateFirmware(bool isShowUi = true)
        {
            if (FirmwareVersion < CURRENT_FIRMWARE)
            {
                var firmware = Properties.Resources.Romter_c_firmware;
                return DownloadFirmware(firmware, isShowUi);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Always downloads the bundled image, whatever version the device reports.
        /// </summary>
        public override bool ManualUpdateFirmware(bool isShowUi = true)
        {
            var firmware = Properties.Resources.Romter_c_firmware;
            return DownloadFirmware(firmware, isShowUi);
        }
    }
}
