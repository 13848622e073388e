/*
 * Holds fixed device type lists. The first list's order ranks devices when they are sorted. The
 * second list holds only MCU_Writer.
 */
using Quaneno.USBClassLibrary;
using System.Collections.Generic;

namespace Quaneno.CALVAVO.Device
{
    public static class DeviceUtil
    {
        #region 欄位/屬性
        /// <summary>
        /// List order sets sort order in QuanenoConnectionDevice.CompareTo.
        /// </summary>
        public static readonly List<DeviceType> DEVICE_COLLECTION = new List<DeviceType>()
        {
            DeviceType.QuanenoManagedDevice_Bluetooth, DeviceType.QuanenoManagedDevice_USB, DeviceType.MCU_Writer
        };

        public static readonly DeviceType[] SUPPORT_PROGRAM_DEVICE_COLLECTION = new DeviceType[]
        {
            DeviceType.MCU_Writer,
        };
        #endregion
    }
}
