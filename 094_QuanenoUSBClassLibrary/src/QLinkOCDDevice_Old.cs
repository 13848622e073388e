/*
 * Adapts the shared QLinkOCDDevice base to the older Q-Link device, with its own driver class
 * GUID. The same firmware image and version 270 fill all three firmware slots, and automatic
 * update is always requested from the base.
 */
using System;
using Quaneno.Bin.Core;
using Quaneno.Globalization;
using Quaneno.USBClassLibrary.Properties;
using Quaneno.Util;

namespace Quaneno.USBClassLibrary
{
    public class QLinkOCDDevice_Old : QLinkOCDDevice
    {
        // GUID of the driver, as specified in the .inf file
        public static Guid CLASS_ID { get; } = new Guid(0x9F36FD3A, 0x4DB0, 0x446B, 0x94, 0xDA,
                                               0x9E, 0x2A, 0xF5, 0x3B, 0x45, 0x7A );

        public static int CURRENT_FIRMWARE { get { return 270; } }

        protected override byte[] FirmwareData { get; } = Properties.Resources.QLINK_Firmware;
        protected override byte[] FirmwareData_NY8_16Bit { get; } = Properties.Resources.QLINK_Firmware;
        protected override byte[] FirmwareData_NY8F9 { get; } = Properties.Resources.QLINK_Firmware;

        internal override int CurrentFirmware { get; } = CURRENT_FIRMWARE;
        internal override int CurrentFirmware_NY8_16Bit { get; } = CURRENT_FIRMWARE;
        internal override int CurrentFirmware_NY8F9 { get; } = CURRENT_FIRMWARE;

        public QLinkOCDDevice_Old(IWritingTimeAction writingTimeAction) : base(CLASS_ID, writingTimeAction, true) { }

        /// <summary>
        /// Reports success without sending anything, so callers treat the device as up to date.
        /// </summary>
        public override bool UpdateFirmware(bool isShowUI = true)
        {
            //目前暂不开放OCDW025C及其以下版本更新固件功能
            return true;
        }

        /// <summary>
        /// Manual updates likewise return true with no action.
        /// </summary>
        public override bool ManualUpdateFirmware(bool isShowUI = true)
        {
            //旧机种不提供更新固件
            return true;
        }

        /// <summary>
        /// The display name is the QLink description passed through ResourceModeHelper.Replace.
        /// </summary>
        public override string DeviceName
        {
            get { return new ResourceModeHelper().Replace(EnumEx.GetDescription(DeviceType.QLink)); }
        }

        public override DeviceType Type
        {
            get { return DeviceType.QLink; }
        }
    }
}
