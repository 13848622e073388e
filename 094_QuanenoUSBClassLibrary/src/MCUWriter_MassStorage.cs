// Stand-in: the MCU writer in USB mass storage mode; the device protocol of this writer is not in the sources; every command answers that no device is there.
using System;
using Quaneno.Bin.Core;
using Quaneno.Util;

namespace Quaneno.USBClassLibrary
{
    public class MCUWriter_MassStorage : absDeviceBase
    {
        /// <summary>
        /// The driver GUID of this mode is not in the sources: the empty GUID, which no device
        /// carries, so the writer is never found.
        /// </summary>
        public static Guid CLASS_ID { get; } = Guid.Empty;

        public MCUWriter_MassStorage(IWritingTimeAction writingTimeAction, bool autoUpdateFirmware = true) : base(CLASS_ID, autoUpdateFirmware)
        {
        }

        public override string DeviceName { get; } = MessageFactory.Replace($"{DeviceType.MCU_Writer.GetDescription()}_Storage");

        public override DeviceType Type => DeviceType.MCU_Writer;
    }
}
