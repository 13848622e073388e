/*
 * Wraps one chunk's payload as raw bytes, taken either from an array or read at the chunk's stream
 * position for its length. On serialization it writes the bytes back unchanged and returns the
 * byte count.
 */
using System.IO;
using Quaneno.Core.Files;

namespace Quaneno.Core
{
    public class QuanenoRiffBytes : IRiffFormatSerializable
    {
        public QuanenoRiffBytes(byte[] bytes)
        {
            this.Bytes =bytes;
        }
        public QuanenoRiffBytes(BinaryReader reader, RiffChunk chunk)
        {
            // Moves the reader to the start of the chunk payload, so the read below does not
            // depend on where the reader was before.
            reader.BaseStream.Position = chunk.StreamPosition;
            this.Bytes = reader.ReadBytes(chunk.Length);
            // Marks the chunk as ended once its payload has been read in full.
            chunk.EndChunk = true;
        }

        public byte[] Bytes { get; private set; }
        public long Serialize(RiffFileWriter writer)
        {
            writer.Write(Bytes, 0, Bytes.Length);
            return Bytes.Length;
        }

        public override string ToString()
        {
            return string.Format("bytes length: {0}", Bytes.Length);
        }
    }
}
