/*
 * Locates a flag by its byte offset from the config block and its bit offset, along with the value
 * that enables it.
 */
namespace Quaneno.Core
{
    public interface ISwReservedBit : System.ICloneable
    {
        int AddressOffsetFromConfigBlockInByte { get; }
        int BitOffset { get; }
        int EnableValue { get; }
    }
}
