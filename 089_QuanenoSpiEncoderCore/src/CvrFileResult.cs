/*
 * Internal holder that pairs a byte buffer with its SwitchType and two strings, a checksum and a
 * user; all four values are fixed at construction.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.SpiEncoder.Core
{
    internal class CvrFileResult
    {
        internal CvrFileResult(byte[] data, SwitchType adapt, string fileChecksum, string fileUser)
        {
            Data = data;
            Adapt = adapt;
            FileChecksum = fileChecksum;
            FileUser = fileUser;
        }

        internal byte[] Data { get; }

        internal SwitchType Adapt { get; }

        internal string FileChecksum { get; }

        internal string FileUser { get; }
    }
}
