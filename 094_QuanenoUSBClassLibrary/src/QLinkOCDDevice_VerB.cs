/*
 * Adapts the shared QLinkOCDDevice base to the Q-Link version B device: its driver class GUID, a
 * separate firmware image for each of the standard, NY8 16-bit and NY8F9 cases, and the version
 * number paired with each. The caller chooses whether automatic firmware update is enabled, and it
 * defaults to true.
 */
using System;
using Quaneno.Bin.Core;
using Quaneno.Globalization;
using Quaneno.USBClassLibrary.Properties;
using Quaneno.Util;

namespace Quaneno.USBClassLibrary
{
    public class QLinkOCDDevice_VerB : QLinkOCDDevice
    {
        // GUID of the driver, as specified in the .inf file
        public new static Guid CLASS_ID { get; } = new Guid(0xE7FF493B, 0x76A7, 0x4BBD, 0x85, 0xF5,
                                                   0x73, 0x46, 0xC2, 0xA6, 0x9D, 0xFA);

        /// <summary>
        /// The standard version is decimal 303 while the NY8 16-bit one is hex 0x303, so the two
        /// are different numbers.
        /// </summary>
        public static int CURRENT_FIRMWARE { get { return 303; } }
        public static int CURRENT_FIRMWARE_NY8_16BIT { get { return 0x303; } }
        public static int CURRENT_NY8F9_FIRMWARE { get { return 0x0000091A; } }

        protected override byte[] FirmwareData { get; } = Properties.Resources.QLINK_VerB_Firmware;
        protected override byte[] FirmwareData_NY8_16Bit { get; } = Properties.Resources.QLink_VerB_NY8_16Bit_Firmware;
        protected override byte[] FirmwareData_NY8F9 { get; } = Properties.Resources.Q_Link_VerB_NY8F9_Firmware;

        internal override int CurrentFirmware { get; } = CURRENT_FIRMWARE;
        internal override int CurrentFirmware_NY8_16Bit { get; } = CURRENT_FIRMWARE_NY8_16BIT;
        internal override int CurrentFirmware_NY8F9 { get; } = CURRENT_NY8F9_FIRMWARE;

        public QLinkOCDDevice_VerB(IWritingTimeAction writingTimeAction, bool autoUpdateFirmware = true)
            : base(CLASS_ID, writingTimeAction, autoUpdateFirmware) { }

        public override string DeviceName
        {
            // The name is the QLink_VERB description passed through ResourceModeHelper.Replace.
            get { return new ResourceModeHelper().Replace(EnumEx.GetDescription(DeviceType.QLink_VERB)); }
        }

        public override DeviceType Type
        {
            get { return DeviceType.QLink_VERB; }
        }
    }
}
