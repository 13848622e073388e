/*
 * Holds image bytes in a MemoryStream and exposes them through a byte indexer, a length and an
 * enumerator. The chip-specific OTP and option buffers derive from it and read or patch fields at
 * fixed offsets through the indexer. Every access first moves the shared stream position.
 */
using Quaneno.Bin.Core.Options;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class ByteBuffer : IBuffer, IEnumerable<byte>
    {
        protected MemoryStream Stream
        {
            get;
        }

        /// <summary>
        /// A MemoryStream over an existing array cannot grow, so writing at or past this length
        /// throws NotSupportedException.
        /// </summary>
        internal ByteBuffer(long length) => Stream = new MemoryStream(new byte[length]);

        internal ByteBuffer(IEnumerable<byte> datas) => Stream = new MemoryStream(datas.ToArray());

        /// <summary>
        /// Copies another buffer into a new, growable stream and extends it to a multiple of
        /// padding. A nonzero fill is appended byte by byte, while zero fill uses SetLength, which
        /// zero-extends. For example, 10 bytes with padding 4 become 12 bytes either way. With the
        /// default padding of 1 the copy is unchanged, and padding 0 throws DivideByZeroException.
        /// </summary>
        internal ByteBuffer(ByteBuffer buffer, int padding = 1, byte fill = 0x00)
        {
            if (buffer.Stream.Length % padding != 0)
            {
                Stream = new MemoryStream();
                buffer.Stream.WriteTo(Stream);

                if (fill != 0x00)
                {
                    while (Stream.Length % padding != 0)
                    {
                        Stream.WriteByte(fill);
                    }
                }
                else
                {
                    Stream.SetLength(Stream.Length + padding - Stream.Length % padding);
                }
            }
            else
            {
                Stream = new MemoryStream();
                buffer.Stream.WriteTo(Stream);
            }
        }

        public long Length => Stream.Length;

        /// <summary>
        /// Reading at or past the end gets -1 from ReadByte, which the cast turns into 0xFF.
        /// </summary>
        public virtual byte this[long index]
        {
            get
            {
                Stream.Position = index;
                return (byte)Stream.ReadByte();
            }
            internal set
            {
                Stream.Position = index;
                Stream.WriteByte(value);
            }
        }

        public IEnumerator<byte> GetEnumerator()
        {
            return Stream.ToArray().ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Stream.ToArray().ToList().GetEnumerator();
        }

        public void Dispose()
        {
            Stream?.Close();
            Stream?.Dispose();
        }

        ~ByteBuffer() => Dispose();
    }
}
