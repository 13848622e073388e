using System;
using System.IO;
using System.Linq;

namespace Quaneno.Core
{
    /// <summary>
    /// Base for Quaneno writers. Construction immediately writes a RIFF header of form "MIVIRIA" with
    /// a 0 size placeholder, followed by the "nfmt" info chunk; Dispose fills in the size.
    /// </summary>
    public abstract class QuanenoRiffFileWriter : IDisposable
    {
        private readonly RiffFileWriter writer;

        private bool disposed;

        protected QuanenoRiffFileWriter(Stream outStream)
            : this(outStream, new QuanenoRiffFileInfo())
        {
        }

        protected QuanenoRiffFileWriter(Stream outStream, QuanenoRiffFileInfo info)
        {
            writer = new RiffFileWriter(outStream);
            WriteRiffHeaderChunk(0, "MIVIRIA");
            WriteChunkBy("nfmt", info);
        }

        /// <summary>
        /// FileMode.Create truncates any existing file. The stream is owned by this writer and
        /// closed on Dispose.
        /// </summary>
        protected QuanenoRiffFileWriter(string path)
            : this(new FileStream(path, FileMode.Create))
        {
        }

        protected QuanenoRiffFileWriter(string path, QuanenoRiffFileInfo info)
            : this(new FileStream(path, FileMode.Create), info)
        {
        }

        #region IDisposable Members

        public virtual void Dispose()
        {
            if (writer != null && !disposed)
            {
                disposed = true;
                // The RIFF size counts what follows the size field: the form type and the chunks.
                if (writer.BaseStream.CanSeek && writer.BaseStream.CanWrite)
                {
                    writer.Position = 4;
                    writer.WriteValue32(writer.Length - RiffFileManager.CHUNK_HEADER_SIZE);
                    writer.Position = writer.Length;
                }
                writer.Close();
            }
        }

        #endregion

        protected virtual long Position
        {
            get { return writer.Position; }
            set { writer.Position = value; }
        }

        protected int WriteRiffHeaderChunk(int size, string format)
        {
            return writer.WriteRiffHeaderChunk(size, format);
        }

        protected int WriteId(string id)
        {
            return writer.WriteId(id);
        }

        protected int WriteValue32(int value)
        {
            return writer.WriteValue32(value);
        }

        protected int WriteValue32(bool value)
        {
            return writer.WriteValue32(value);
        }

        protected int WriteValue32(long value)
        {
            return writer.WriteValue32(value);
        }

        protected int WriteBy(IRiffFormatSerializable serializableObj)
        {
            return writer.WriteBy(serializableObj);
        }

        protected int WriteChunkHeader(string id, int size)
        {
            return writer.WriteChunkHeader(id, size);
        }

        /// <summary>
        /// 若chunkId以"x"開頭，chunk會被加密。
        /// </summary>
        protected internal int WriteChunkBy(string chunkId, IRiffFormatSerializable value)
        {
            // Ids starting with "x" are written in plain form first, then their body is encrypted
            // in place. The 8-byte id and size header stays readable.
            if (chunkId.StartsWith("x") == false)
            {
                return writer.WriteChunkBy(chunkId, value);
            }

            long begin = writer.Position;
            int length = writer.WriteChunkBy(chunkId, value);

            // The underlying stream must support reading and seeking for this re-read. The reader
            // is not disposed, which would close the shared stream.
            BinaryReader reader = new BinaryReader(writer.BaseStream) { BaseStream = { Position = begin + 8 } }; //8 = "WlLi" + { chunk size }
            byte[] infoBytes = reader.ReadBytes(length - 8); //8 = "WlLi" + { chunk size }
            Encrypt(chunkId, infoBytes);

            // Encrypt is assumed to keep the length, since the same count is written back over the
            // plain bytes.
            writer.Position = begin + 8; //8 = "WlLi" + { chunk size }

            writer.Write(infoBytes, 0, infoBytes.Length);
            return length;
        }

        /// <summary>
        /// Writes the chunk as WriteChunkBy does and gives the checksum a reader computes over its
        /// stored data bytes (encrypted for an "x" id): their sum kept to the low 24 bits, as six
        /// hex digits.
        /// </summary>
        protected internal int WriteChunkBy(string chunkId, IRiffFormatSerializable value, out string checksum)
        {
            long begin = writer.Position;
            int length = WriteChunkBy(chunkId, value);
            long end = writer.Position;

            BinaryReader reader = new BinaryReader(writer.BaseStream) { BaseStream = { Position = begin + 8 } }; //8 = id + { chunk size }
            byte[] data = reader.ReadBytes(length - 8);
            checksum = string.Format("{0:X6}", data.Aggregate<byte, ulong>(0, (current, b) => current + b) & 0xFFFFFF);

            writer.Position = end;
            return length;
        }

        /// <summary>
        /// Encrypts the body of an "x" chunk in place. A writer whose chunks need another key
        /// overrides this.
        /// </summary>
        protected virtual void Encrypt(string chunkId, byte[] chunkData)
        {
            Cryptor.Encrypt(chunkData);
        }

        /// <summary>
        /// 若listType以"x"開頭，chunk會被加密。
        /// </summary>
        internal int WriteListChunkBy(string listType, IRiffFormatSerializable serializableObj)
        {
            if (listType.StartsWith("x") == false)
            {
                return writer.WriteListChunkBy(listType, serializableObj);
            }

            long begin = writer.Position;
            int length = writer.WriteListChunkBy(listType, serializableObj);

            // List chunks also leave the list type unencrypted, so 12 header bytes are skipped
            // instead of 8.
            BinaryReader reader = new BinaryReader(writer.BaseStream) { BaseStream = { Position = begin + 12 } }; //chunk body { "xlIl" + chunk size + chunk element id }
            byte[] infoBytes = reader.ReadBytes(length - 12); //chunk body { "xlIl" + chunk size + chunk element id }
            Cryptor.Encrypt(infoBytes);

            writer.Position = begin + 12; //chunk { "xlIl" + chunk size + chunk element id }
            writer.Write(infoBytes, 0, infoBytes.Length);
            return length;
        }

        protected int WriteStream(Stream inStream)
        {
            return writer.WriteStream(inStream);
        }

        protected int WriteStream(Stream inStream, int length)
        {
            return writer.WriteStream(inStream, length);
        }

        protected void Write(byte[] buffer, int offset, int count)
        {
            writer.Write(buffer, offset, count);
        }

        protected int WriteListChunkHeader(string listType, int size)
        {
            return writer.WriteListChunkHeader(listType, size);
        }

        protected int WriteText(string text)
        {
            return writer.WriteText(text);
        }

        public virtual long Length
        {
            get { return writer.Length; }
        }

        public virtual void Close()
        {
            // Close and Dispose are equivalent. Either one closes the underlying stream.
            Dispose();
        }
    }
}
