/*
 * Adds 16-bit word indexing to ByteBuffer, with constructors that take an existing buffer, a
 * length, bytes or ushort words.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Bin.Core
{
    internal class WordBuffer : ByteBuffer, IWordBuffer
    {
        internal WordBuffer(ByteBuffer buffer, int padding = 1, byte fill = 0) : base(buffer, padding, fill)
        {
        }

        internal WordBuffer(long length) : base(length)
        {
        }

        internal WordBuffer(byte[] datas) : base(datas)
        {
        }

        internal WordBuffer(ushort[] datas) : base(UshortDataToByteData(datas))
        {
        }

        internal WordBuffer(ByteBuffer buffer) : base(buffer, 1, 0)
        {
        }

        // by Word
        int IWordBuffer.this[long index]
        {
            get
            {
                Stream.Position = index * 2;
                byte[] buffer = new byte[2];
                Stream.Read(buffer, 0, buffer.Length);

                return BitConverter.ToUInt16(buffer, 0);
            }

            set
            {
                // Writes the low byte first at byte offset index * 2, regardless of host byte
                // order.
                Stream.Position = index * 2;
                Stream.WriteByte((byte)(value & 0xFF));
                Stream.WriteByte((byte)((value >> 8) & 0xFF));
            }
        }

        /// <summary>
        /// Copies the raw memory of the ushort array, so each word lands in host byte order. On a
        /// little-endian host, 0x1234 becomes 0x34, 0x12, the same layout the word setter writes.
        /// </summary>
        private static IEnumerable<byte> UshortDataToByteData(ushort[] datas)
        {
            byte[] bytes = new byte[datas.Length * 2];
            Buffer.BlockCopy(datas, 0, bytes, 0, bytes.Length);

            return bytes;
        }
    }
}
