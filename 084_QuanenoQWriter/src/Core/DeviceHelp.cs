/*
 * Extension helpers that translate between the USB library's DeviceType, the DeviceEnum used here,
 * and chip-family support. GetDeviceEnum maps a device's reported type to the DeviceEnum member of
 * the same name. IsDeviceEnumSupports reads SupportsAttribute entries on that member by
 * reflection. GetDeviceType goes the other way, from an integer enum value to the DeviceType
 * stored in that member's DeviceEnumAttribute.
 */
using Quaneno.Core;
using Quaneno.USBClassLibrary;
using Quaneno.USBClassLibrary.Core;
using Quaneno.Util;
using System.Linq;

namespace Quaneno.QWriter.Core
{
    public static class DeviceHelp
    {
        /// <summary>
        /// 獲取裝置的複合模式
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static DeviceEnum GetDeviceEnum(this IDevice device)
        {
            // A null device, or any type without a case below, maps to DeviceEnum.Unknown, so a
            // new DeviceType also needs a case here.
            if (device == null) return DeviceEnum.Unknown;
            DeviceType type = device.Type;
            switch (type)
            {
                case DeviceType.FDB_WRITER:
                    return DeviceEnum.FDB_WRITER;
                case DeviceType.ROMTER:
                    return DeviceEnum.ROMTER;
                case DeviceType.QFDB_WRITER:
                    return DeviceEnum.QFDB_WRITER;
                case DeviceType.NX_Programmer:
                    return DeviceEnum.NX_Programmer;
                case DeviceType.OTP_WRITER_VERB:
                    return DeviceEnum.OTP_WRITER_VERB;
                case DeviceType.OTP_WRITER_VERC:
                    return DeviceEnum.OTP_WRITER_VERC;
                case DeviceType.NY8_OTP_WRITER_VERA:
                    return DeviceEnum.NY8_OTP_WRITER_VERA;
                case DeviceType.NY8_OTP_WRITER_VERB:
                    return DeviceEnum.NY8_OTP_WRITER_VERB;
                case DeviceType.ROMTER_NY3L:
                    return DeviceEnum.ROMTER_NY3L;
                case DeviceType.MULTI_OTP_WRITER:
                    return DeviceEnum.MULTI_OTP_WRITER;
                case DeviceType.LAPIS_OTP_WRITER:
                    return DeviceEnum.LAPIS_OTP_WRITER;
                case DeviceType.SMART_WRITER_VERA:
                    return DeviceEnum.SMART_WRITER_VERA;
                case DeviceType.ROMTER_VERC:
                    return DeviceEnum.ROMTER_VERC;
                case DeviceType.QLINK_DEVICE:
                    return DeviceEnum.QLINK_DEVICE;
                case DeviceType.QLINK_DEVICE_VERB:
                    return DeviceEnum.QLINK_DEVICE_VERB;
                case DeviceType.MCU_WRITER:
                    return DeviceEnum.MCU_WRITER;
                case DeviceType.NYLINK_DEVICE:
                    return DeviceEnum.NYLINK_DEVICE;
                default:
                    return DeviceEnum.Unknown;
            }
        }
        /// <summary>
        /// 是否支援晶片系列
        /// </summary>
        /// <param name="device"></param>
        /// <param name="family"></param>
        /// <returns></returns>
        public static bool IsDeviceEnumSupports(this IDevice device, ChipFamily family)
        {
            var deviceEnum = GetDeviceEnum(device);
            // Finds the enum field by its name so its attributes can be read; a device that maps
            // to Unknown is checked against Unknown's own attributes.
            var memInfo = typeof(DeviceEnum).GetMember(deviceEnum.ToString()).FirstOrDefault();
            if (memInfo != null)
            {
                var attrs = memInfo.GetCustomAttributes(typeof(SupportsAttribute), false);
                // A member may carry several SupportsAttribute entries; one with a matching Family
                // is enough, and a member with none gives false.
                if (attrs.Cast<SupportsAttribute>().Any(attr => attr.Family == family))
                {
                    return true;
                }
            }
            return false;
        }

        public static DeviceType GetDeviceType( int deviceIndex)
        {
            // Compares the index against each member's integer value; the first member matched in
            // iteration order wins, and no match returns DeviceType.Unknown.
            var devices=DeviceEnum.GetValues(typeof(DeviceEnum)).Cast<DeviceEnum>();
            foreach (var device in devices)
            {
                if(deviceIndex == (int)device)
                {
                    return device.GetAttributeOfType<DeviceEnumAttribute>().DeviceType;
                }
            }

            return DeviceType.Unknown;
        }

    }
}
