/*
 * Configures the shared QLinkOCDDevice base for the NY-Link device: its driver class GUID, three
 * embedded firmware images, and the firmware version paired with each image. The base constructor
 * receives the GUID, and the image and version overrides are what it sees for the standard, NY8
 * 16-bit and NY8F9 cases. The constructor turns power detection off after base setup.
 */
using System;
using Quaneno.Bin.Core;
using Quaneno.Globalization;
using Quaneno.USBClassLibrary.Properties;
using Quaneno.Util;

namespace Quaneno.USBClassLibrary
{
    public class NYLinkOCDDevice : QLinkOCDDevice
    {
        // GUID of the driver, as specified in the .inf file
        public new static Guid CLASS_ID { get; } = new Guid(0x37A67E80, 0xAA7D, 0x4D2D, 0xB7, 0xEB,
            0xA0, 0xFE, 0x80, 0x33, 0x18, 0xD7);

        public static int CURRENT_FIRMWARE { get { return 303; } }

        public static int CURRENT_FIRMWARE_NY8_16BIT { get { return 0x305; } }

        public static int CURRENT_NY8F9_FIRMWARE { get { return 0x0000091A; } }

        protected override byte[] FirmwareData { get; } = Properties.Resources.NYLink_Firmware;
        protected override byte[] FirmwareData_NY8_16Bit { get; } = Properties.Resources.NYLink_NY8_16Bit_Firmware;
        protected override byte[] FirmwareData_NY8F9 { get; } = Properties.Resources.NY_Link_VerB_NY8F9_Firmware;

        /// <summary>
        /// Each internal version mirrors the public static value, so callers can read the version
        /// without an instance.
        /// </summary>
        internal override int CurrentFirmware { get; } = CURRENT_FIRMWARE;
        internal override int CurrentFirmware_NY8_16Bit { get; } = CURRENT_FIRMWARE_NY8_16BIT;
        internal override int CurrentFirmware_NY8F9 { get; } = CURRENT_NY8F9_FIRMWARE;

        /// <summary>
        /// Constructor for class NYLinkOCDDevice.
        /// </summary>
        /// <param name="autoUpdateFirmware">if set to <c>true</c> [automatic update firmware].</param>
        public NYLinkOCDDevice(IWritingTimeAction writingTimeAction, bool autoUpdateFirmware = true)
            : base(CLASS_ID, writingTimeAction, autoUpdateFirmware)
        {
            // Set after the base constructor has run, so it takes effect over any value assigned
            // during base construction.
            PowerDetect = false;
        }//NYLinkOCDDevice

        /// <summary>
        /// 设备名称。
        /// </summary>
        public override string DeviceName
        {
            get { return new ResourceModeHelper().Replace(EnumEx.GetDescription(DeviceType.NY_Link)); }
        }

        public override DeviceType Type
        {
            get { return DeviceType.NY_Link; }
        }
    }//NYLinkOCDDevice
}
