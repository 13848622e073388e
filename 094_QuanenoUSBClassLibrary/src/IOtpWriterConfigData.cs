/*
 * Internal read-only view of writer config: chip, hardware checksum, trim frequency and its
 * counter.
 */
using Quaneno.Core;
using Quaneno.Bin.Core;

namespace Quaneno.USBClassLibrary
{
    internal interface IOtpWriterConfigData
    {
        Otp Chip { get; }

        int HardwareChecksum { get; }

        int TrimFreq { get; }

        int TrimFreqCounter { get; }
    }
}
