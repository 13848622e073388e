/*
 * Internal extension adding data, buffer length, code checksum, rolling code and writing-times
 * details; only IsSpiFlashMode and DeviceAction can be set through it.
 */
using Quaneno.Bin.Core;

namespace Quaneno.USBClassLibrary
{
    internal interface IOtpWriterDetailConfig : IOtpWriterConfigData
    {
        bool HasData { get; }

        bool IsSpiFlashMode { get; set; }

        int BufferLength { get; }

        string CodeChecksum { get; }

        bool SupportEnforceProgram { get; }

        ConfigRollingCode RollingCodeConfig { get; }

        IWritingTimes WritingTimesInfo { get; }
        DeviceAction DeviceAction { get; set; }
    }
}
