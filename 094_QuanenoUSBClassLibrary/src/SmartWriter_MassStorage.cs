using Quaneno.Bin.Core;
using System;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// <para>PE_Writer USB大量儲值裝置類別</para>
    /// <para>PE_Writer_Mass Storage device Class</para>
    /// </summary>
    public class SmartWriter_MassStorage : SmartWriterBase_MassStorage
    {
        /// <summary>
        /// <para>PE_Writer的NMP裝置唯一成份DLL裝置碼</para>
        /// <para>The PE_Writer_NMP device only component DLL device code</para>
        /// </summary>
        public static Guid CLASS_ID { get; } = new Guid(0x36FC9E60, 0xC465, 0x11CF, 0x80, 0x56, 0x44, 0x45, 0x53, 0x54, 0x00, 0x00);

        /// <summary>
        /// <para>PE_Writer舊版的硬體QN值</para>
        /// <para>PE_Writer old version of the hardware QN value</para>
        /// </summary>
        public static string VID_PID_Old { get; } = "VID_0097&PID_0D11";

        /// <summary>
        /// <para>PE_Writer的硬體QN值</para>
        /// <para>PE_Writer hardware QN value</para>
        /// </summary>
        public static string VID_PID { get; } = "VID_0097&PID_0D41";

        /// <summary>
        /// <para>PE_Writer目前最新版本成份韌體索引值</para>
        /// <para>PE_Writer current latest version of the composition of firmware index value</para>
        /// </summary>
        public static int CurrentFirmware { get { return 393; } }

        /// <summary>
        /// 設定韌體資料
        /// <para>Set the firmware data</para>
        /// </summary>
        internal override byte[] FirmwareData { get; } = Properties.Resources.smart_writer_a_firmware;

        /// <summary>
        /// <para>PE_Writer目前最新版本成份韌體索引值</para>
        /// <para>PE_Writer current latest version of the composition of firmware index value</para>
        /// </summary>
        internal override int CurrentFirmwareVersion { get; } = CurrentFirmware;

        /// <summary>
        /// 設定裝置名稱屬性值
        /// <para>Sets the device name attribute value.</para>
        /// </summary>
        public override string DeviceName { get; } = MessageFactory.Replace($"{Quaneno.Util.EnumEx.GetDescription(DeviceType.SMART_WRITER_VERA)}_Storage");

        /// <summary>
        /// <para>PE_Writer的大量儲值裝置類別，為USB裝置通用類型</para>
        /// <para>Devices of PE_Writer's mass storage, USB device generic type</para>
        /// </summary>
        public SmartWriter_MassStorage(IWritingTimeAction writingTimeAction, bool autoUpdateFirmware = true) : base(CLASS_ID, writingTimeAction, autoUpdateFirmware)
        {
            // Sets the base class's shared static Name, so the most recently built instance
            // decides the name every instance sees.
            SmartWriterBase_MassStorage.Name = DeviceName;
        }

        /// <summary>
        /// 設定裝置類型屬性值
        /// <para>Sets the device type attribute value.</para>
        /// </summary>
        public override DeviceType Type { get { return DeviceType.SMART_WRITER_VERA; } }

        /// <summary>
        /// 設定裝置品項解釋名稱屬性值
        /// <para>Sets the device item explanation name attribute value.</para>
        /// </summary>
        public static string DeviceDescriptionName { get { return "Smart_Writer.A"; } }

        /// <summary>
        /// 設定裝置品項解釋名稱屬性值
        /// <para>Sets the device item explanation name attribute value.</para>
        /// </summary>
        public override string DeviceDescription
        {
            get
            {
                return DeviceDescriptionName;
            }
        }

        internal override string DeviceSystemName
        {
            // Fixed system name for this device; it is not built from DeviceName or the
            // identifiers.
            get
            {
                return "Quaneno Smart_Writer.A USB Device";
            }
        }
    }
}
