/*
 * Drives the version-A NY8 in-circuit emulator. Chip data is converted by the SiliconICECommand
 * held in com, and firmware updates use the embedded ICEFirmwareIII image with 267 as the current
 * version.
 */
using System;
using Quaneno.USBClassLibrary.NYDevices.ICE.Command;

using Properties = Quaneno.USBClassLibrary.Properties;

namespace Quaneno.USBClassLibrary
{
    public class NY8ICEDevice_VerA : NY8ICEDevice
    {
        public static Guid CLASS_ID { get; } = new Guid(0xB2FA5A25, 0x4DC1, 0x48F4, 0x85, 0x53, 0x42, 0xCA, 0xD0, 0xFC, 0x20, 0xB2);

        public NY8ICEDevice_VerA() : base(CLASS_ID) { }
        public NY8ICEDevice_VerA(bool updateFirmware) : base(CLASS_ID, updateFirmware) { }
        public static int CURRENT_FIRMWARE => 267;

        public override DeviceType Type => DeviceType.NY8_ICE;
        protected override byte[] GetConvertedData(byte[] data)
        {
            // Null is returned when no command is set or it is not a SiliconICECommand, so callers
            // must handle a null result.
            if (com == null)
            {
                return null;
            }
            SiliconICECommand sic = com as SiliconICECommand;
            if (sic == null)
            {
                return null;
            }

            return sic.ConvertToICData(data);
        }
        public static byte[] FirmwareData = Properties.Resources.ICEFirmwareIII;
        public override bool UpdateFirmware(bool isShowUI = true)
        {
            // Passes 267 as the current version, whereas ManualUpdateFirmware below passes the
            // image with no version to compare.
            return UpdateFirmwareInner(DeviceType.NY8_ICE, CURRENT_FIRMWARE, FirmwareData, isShowUI);
        }
        public override bool ManualUpdateFirmware(bool isShowUI = true)
        {
            return ManualUpdateFirmwareInner(DeviceType.NY8_ICE, FirmwareData, isShowUI);
        }
    }
}
