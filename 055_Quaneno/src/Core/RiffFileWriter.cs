using System;
using System.IO;
using System.Text;

namespace Quaneno.Core
{
    /// <summary>
    /// Writes RIFF streams: headers, chunks, plain values (little-endian) and text. Every write
    /// returns the number of bytes it wrote. Chunk sizes are filled in after the chunk data is
    /// written, so the stream must be seekable for WriteChunkBy and WriteListChunkBy.
    /// </summary>
    public class RiffFileWriter : IDisposable
    {
        private readonly BinaryWriter writer;

        public RiffFileWriter(Stream outStream)
        {
            writer = new BinaryWriter(outStream, Encoding.UTF8);
        }

        /// <summary>
        /// Creates (or truncates) the file, open for reading and writing.
        /// </summary>
        public RiffFileWriter(string path)
            : this(new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
        {
        }

        public Stream BaseStream => writer.BaseStream;

        public long Position
        {
            get { return writer.BaseStream.Position; }
            set { writer.Flush(); writer.BaseStream.Position = value; }
        }

        public long Length
        {
            get { writer.Flush(); return writer.BaseStream.Length; }
        }

        /// <summary>
        /// "RIFF", the size, then the form type.
        /// </summary>
        public int WriteRiffHeaderChunk(int size, string format)
        {
            return WriteChunkHeader("RIFF", size) + WriteId(format);
        }

        /// <summary>
        /// The id as ASCII characters.
        /// </summary>
        public int WriteId(string id)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(id);
            writer.Write(bytes);
            return bytes.Length;
        }

        public int WriteChunkHeader(string id, int size)
        {
            return WriteId(id) + WriteValue32(size);
        }

        /// <summary>
        /// "LIST", the size and the list type. Callers give the size of what follows the list type;
        /// the chunk's size counts the list type too, as the readers take it.
        /// </summary>
        public int WriteListChunkHeader(string listType, int size)
        {
            return WriteChunkHeader("LIST", size + 4) + WriteId(listType);
        }

        public int WriteValue8(byte value)
        {
            writer.Write(value);
            return 1;
        }

        public int WriteValue8(bool value)
        {
            return WriteValue8((byte)(value ? 1 : 0));
        }

        public int WriteValue8(int value)
        {
            return WriteValue8((byte)value);
        }

        public int WriteValue16(short value)
        {
            writer.Write(value);
            return 2;
        }

        public int WriteValue16(ushort value)
        {
            writer.Write(value);
            return 2;
        }

        public int WriteValue16(int value)
        {
            return WriteValue16((ushort)value);
        }

        public int WriteValue32(int value)
        {
            writer.Write(value);
            return 4;
        }

        public int WriteValue32(uint value)
        {
            writer.Write(value);
            return 4;
        }

        public int WriteValue32(bool value)
        {
            return WriteValue32(value ? 1 : 0);
        }

        /// <summary>
        /// The low 32 bits of the value.
        /// </summary>
        public int WriteValue32(long value)
        {
            return WriteValue32((int)value);
        }

        public int WriteValue64(long value)
        {
            writer.Write(value);
            return 8;
        }

        public int WriteValue64(ulong value)
        {
            writer.Write(value);
            return 8;
        }

        public int WriteDouble(double value)
        {
            writer.Write(value);
            return 8;
        }

        /// <summary>
        /// The UTF-8 bytes of the text, with no length and no terminator.
        /// </summary>
        public int WriteText(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
            writer.Write(bytes);
            return bytes.Length;
        }

        /// <summary>
        /// A 32-bit UTF-8 byte count followed by the UTF-8 bytes.
        /// </summary>
        public int WriteString(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
            return WriteValue32(bytes.Length) + Write(bytes, 0, bytes.Length);
        }

        public int Write(byte[] buffer, int offset, int count)
        {
            writer.Write(buffer, offset, count);
            return count;
        }

        /// <summary>
        /// Copies the stream from its position to its end.
        /// </summary>
        public int WriteStream(Stream inStream)
        {
            writer.Flush();
            long begin = writer.BaseStream.Position;
            inStream.CopyTo(writer.BaseStream);
            return (int)(writer.BaseStream.Position - begin);
        }

        /// <summary>
        /// Copies length bytes of the stream from its position.
        /// </summary>
        public int WriteStream(Stream inStream, int length)
        {
            byte[] buffer = new byte[81920];
            int total = 0;
            while (total < length)
            {
                int read = inStream.Read(buffer, 0, Math.Min(buffer.Length, length - total));
                if (read <= 0)
                {
                    break;
                }
                writer.Write(buffer, 0, read);
                total += read;
            }
            return total;
        }

        /// <summary>
        /// Lets the object write itself here.
        /// </summary>
        public int WriteBy(IRiffFormatSerializable serializableObj)
        {
            writer.Flush();
            long begin = writer.BaseStream.Position;
            serializableObj.Serialize(this);
            writer.Flush();
            return (int)(writer.BaseStream.Position - begin);
        }

        /// <summary>
        /// Writes the object as a chunk with the given id. Returns the chunk length with its
        /// 8-byte header.
        /// </summary>
        public int WriteChunkBy(string chunkId, IRiffFormatSerializable serializableObj)
        {
            long begin = Position;
            WriteChunkHeader(chunkId, 0);
            int size = WriteBy(serializableObj);
            PatchSize(begin + 4, size);
            return size + RiffFileManager.CHUNK_HEADER_SIZE;
        }

        /// <summary>
        /// Writes the object as a list chunk of the given type. Returns the chunk length with its
        /// 12-byte header.
        /// </summary>
        public int WriteListChunkBy(string listType, IRiffFormatSerializable serializableObj)
        {
            long begin = Position;
            WriteListChunkHeader(listType, 0);
            int size = WriteBy(serializableObj);
            PatchSize(begin + 4, size + 4);
            return size + RiffFileManager.CHUNK_HEADER_SIZE + 4;
        }

        private void PatchSize(long sizePosition, int size)
        {
            long end = Position;
            Position = sizePosition;
            WriteValue32(size);
            Position = end;
        }

        public void Flush()
        {
            writer.Flush();
        }

        /// <summary>
        /// Flushes and closes the stream.
        /// </summary>
        public virtual void Close()
        {
            writer.Close();
        }

        public void Dispose()
        {
            Close();
        }
    }
}
