/*
 * Holds the flash chip's JEDEC manufacturer and device IDs, its size in bytes and its address
 * mode, as found by IceAdapterController.
 */
using System;

namespace NxpWriter.Domain
{
    struct FlashInfo
    {
        public byte ManufactureId { get; internal set; }
        public UInt16 DeviceId { get; internal set; }
        public Int32 Size { get; internal set; }
        public AddressMode AddressMode { get; internal set; }
    }
}
