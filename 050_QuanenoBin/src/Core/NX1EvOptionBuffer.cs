/*
 * Pairs a byte buffer with its start address. It can be built zero-filled from a length, from a
 * byte array, or as an unpadded copy of another buffer.
 */
namespace Quaneno.Bin.Core
{
    internal class NX1EvOptionBuffer : ByteBuffer, IOffsetBuffer
    {
        public NX1EvOptionBuffer(long length, int startAddress) : base(length) => StartAddress = startAddress;

        public NX1EvOptionBuffer(byte[] datas, int startAddress) : base(datas) => StartAddress = startAddress;

        public NX1EvOptionBuffer(ByteBuffer buffer, int startAddress) : base(buffer) => StartAddress = startAddress;

        public int StartAddress { get; }
    }
}
