// Stand-in: the base of the writers in USB mass storage mode; the device protocol of this writer is not in the sources; every command answers that no device is there.
using System;
using Quaneno.Bin.Core;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// The models supply their firmware, names and the system name of their disk; the writer is
    /// found as any device is and offers no action.
    /// </summary>
    public abstract class SmartWriterBase_MassStorage : absDeviceBase
    {
        protected SmartWriterBase_MassStorage(Guid classId, IWritingTimeAction writingTimeAction, bool autoUpdateFirmware = true)
            : base(classId, autoUpdateFirmware)
        {
        }

        /// <summary>
        /// The name the writer is shown with, shared by all mass storage writers.
        /// </summary>
        public static string Name { get; set; }

        internal abstract byte[] FirmwareData { get; }

        internal abstract int CurrentFirmwareVersion { get; }

        public abstract string DeviceDescription { get; }

        /// <summary>
        /// The name the writer's disk reports to the system.
        /// </summary>
        internal abstract string DeviceSystemName { get; }
    }
}
