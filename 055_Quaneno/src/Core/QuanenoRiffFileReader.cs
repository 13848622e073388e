using System;
using System.IO;

namespace Quaneno.Core
{
    /// <summary>
    /// Base of the readers of Quaneno's RIFF files ("MIVIRIA" form with an "nfmt" info chunk).
    /// The constructor loads the whole stream into memory, reads the header and the info chunk,
    /// decrypts the encrypted ("x") chunks of the top level in place and then calls Init, where
    /// the subclass reads its chunks.
    /// </summary>
    public abstract class QuanenoRiffFileReader : IDisposable
    {
        private const string InfoChunkId = "nfmt";

        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno file format.");

        private readonly bool releaseStream;

        private Stream srcStream;

        protected QuanenoRiffFileReader(string fileName)
            : this(File.OpenRead(fileName), true)
        {
        }

        /// <summary>
        /// With releaseStream the source stream is closed on Dispose; otherwise the caller keeps
        /// it.
        /// </summary>
        protected QuanenoRiffFileReader(Stream inStream, bool releaseStream)
        {
            this.releaseStream = releaseStream;
            srcStream = inStream;
            if (inStream is FileStream fileStream)
            {
                FilePath = fileStream.Name;
            }
            try
            {
                Initialization();
                Read(inStream);
                Init();
            }
            catch (Exception)
            {
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// The in-memory copy of the file; chunk positions are positions in it.
        /// </summary>
        protected BinaryReader BinaryReader { get; private set; }

        protected RiffFileHeader Header { get; private set; }

        /// <summary>
        /// The chunks of the top level.
        /// </summary>
        protected RiffChunkCollection Chunks { get; private set; }

        /// <summary>
        /// The file's info chunk: file type, tool, date, version and encryption flags.
        /// </summary>
        public QuanenoRiffFileInfo Info { get; private set; }

        /// <summary>
        /// The path of the file, when the stream was a file.
        /// </summary>
        public string FilePath { get; private set; }

        /// <summary>
        /// The length of the file in bytes.
        /// </summary>
        public long Length { get; private set; }

        /// <summary>
        /// Whether the constructor decrypts the encrypted chunks of the top level.
        /// </summary>
        protected virtual bool DecryptRootChunk
        {
            get { return true; }
        }

        /// <summary>
        /// Runs first in the constructor, before anything is read.
        /// </summary>
        protected virtual void Initialization()
        {
        }

        /// <summary>
        /// Reads the subclass's chunks; runs last in the constructor.
        /// </summary>
        protected abstract void Init();

        /// <summary>
        /// Decrypts one chunk's data in place.
        /// </summary>
        protected virtual void Decrypt(RiffChunk chunk, byte[] buffer)
        {
            Cryptor.Decrypt(buffer);
        }

        private void Read(Stream inStream)
        {
            var memoryStream = new MemoryStream();
            if (inStream.CanSeek)
            {
                inStream.Position = 0;
            }
            inStream.CopyTo(memoryStream);
            Length = memoryStream.Length;
            memoryStream.Position = 0;
            BinaryReader = new BinaryReader(memoryStream);

            Header = RiffFileManager.ReadHeader(memoryStream);
            if (Header.FormatId != RiffFileManager.QUANENO_FORMAT_ID)
            {
                throw ErrorMessageException;
            }
            Chunks = Header.Chunks;

            RiffChunk infoChunk;
            if (!Chunks.TryGetChunk(InfoChunkId, out infoChunk))
            {
                throw ErrorMessageException;
            }
            Info = new QuanenoRiffFileInfo(BinaryReader, infoChunk);

            if (Info.HasChunkEncrypt && DecryptRootChunk)
            {
                foreach (RiffChunk chunk in Chunks)
                {
                    if (chunk.IdentifierAsString.StartsWith("x") && !ChunkDecrypt(chunk))
                    {
                        throw ErrorMessageException;
                    }
                }
            }
            memoryStream.Position = 0;
        }

        /// <summary>
        /// Decrypts the chunk's data in place, once. A list chunk then gets its inner chunks.
        /// False when the data cannot be read.
        /// </summary>
        protected bool ChunkDecrypt(RiffChunk chunk)
        {
            if (chunk.FinallyDecrypt)
            {
                return true;
            }
            Stream stream = BinaryReader.BaseStream;
            long position = stream.Position;
            try
            {
                stream.Position = chunk.StreamPosition;
                byte[] buffer = BinaryReader.ReadBytes(chunk.Length);
                if (buffer.Length != chunk.Length)
                {
                    return false;
                }
                Decrypt(chunk, buffer);
                stream.Position = chunk.StreamPosition;
                stream.Write(buffer, 0, buffer.Length);
                chunk.FinallyDecrypt = true;
                if (chunk.IsListChunk)
                {
                    stream.Position = chunk.StreamPosition;
                    chunk.Chunks = new RiffChunkCollection(RiffFileManager.ReadChunks(BinaryReader, chunk.StreamPosition + chunk.Length));
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                stream.Position = position;
            }
        }

        /// <summary>
        /// Reads the inner chunks of the chunk (decrypting it first when it is an encrypted one
        /// not yet decrypted). False, with the chunk marked ended, when its data holds no valid
        /// chunks.
        /// </summary>
        protected bool ReadChunk(RiffChunk chunk)
        {
            Stream stream = BinaryReader.BaseStream;
            long position = stream.Position;
            try
            {
                if (chunk.IdentifierAsString.StartsWith("x") && !chunk.FinallyDecrypt && !ChunkDecrypt(chunk))
                {
                    return false;
                }
                stream.Position = chunk.StreamPosition;
                chunk.Chunks = new RiffChunkCollection(RiffFileManager.ReadChunks(BinaryReader, chunk.StreamPosition + chunk.Length));
                return true;
            }
            catch (Exception)
            {
                chunk.Chunks = new RiffChunkCollection(new RiffChunk[0]);
                chunk.EndChunk = true;
                return false;
            }
            finally
            {
                stream.Position = position;
            }
        }

        /// <summary>
        /// The data of the chunk (for a list chunk, what follows its list type), decrypting it
        /// first when it is an encrypted ("x") chunk not yet decrypted. Null when it cannot be
        /// read or decrypted.
        /// </summary>
        protected byte[] GetChunkData(RiffChunk chunk)
        {
            if (chunk.IdentifierAsString.StartsWith("x") && !chunk.FinallyDecrypt && !ChunkDecrypt(chunk))
            {
                return null;
            }
            Stream stream = BinaryReader.BaseStream;
            long position = stream.Position;
            try
            {
                stream.Position = chunk.StreamPosition;
                return BinaryReader.ReadBytes(chunk.Length);
            }
            finally
            {
                stream.Position = position;
            }
        }

        public virtual void Close()
        {
            Dispose();
        }

        public virtual void Dispose()
        {
            if (BinaryReader != null)
            {
                BinaryReader.Close();
                BinaryReader = null;
            }
            if (srcStream != null && releaseStream)
            {
                srcStream.Close();
            }
            srcStream = null;
        }
    }
}
