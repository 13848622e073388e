/*
 * Base reader for an encrypted RIFF file format. It copies the whole source into memory and
 * decrypts it in place. It then parses the RIFF header, checks the format id unless
 * isDefaultRiffFile is set, and requires an "info" chunk. Finally it hands off to the subclass's
 * Init. Subclasses supply FormatId and Init, may hook Initialization before parsing, and load
 * child chunks lazily through ReadChunk.
 */
namespace Quaneno.Signal.Core
{
    using System;
    using System.IO;
    using System.Linq;
    using Quaneno.Core;

    internal abstract class QuanenoPastRiffFileReader : IDisposable
    {
        /// <summary>
        /// One shared instance is thrown for both a format id mismatch and a missing info chunk.
        /// </summary>
        private readonly FormatException ErrorMessageException =
            new FormatException("not a Quaneno past file format.");

        private readonly bool _releaseStream;

        protected BinaryReader BinaryReader;

        /// <summary>
        /// Opening from a path marks the stream as owned, so Dispose closes it.
        /// </summary>
        protected QuanenoPastRiffFileReader(string filePath, SignalReadConfigure configure)
            : this(File.OpenRead(filePath), configure, true)
		{
		}

        protected QuanenoPastRiffFileReader(System.IO.Stream inStream, SignalReadConfigure configure)
            : this(inStream, configure, false)
        {
        }

        private QuanenoPastRiffFileReader(System.IO.Stream inStream, SignalReadConfigure configure, bool ownsStream)
        {
            // Set before reading, because a failed read calls Dispose, which
            // checks this flag.
            this._releaseStream = configure.ReleaseStream || ownsStream;
			// FilePath stays null for any stream that is not a FileStream.
			if (inStream is FileStream)
			{
				this.FilePath = (inStream as FileStream).Name;
			}
            this.Read(inStream);
        }

        public abstract string FormatId { get; }

        protected Stream SrcStream { get; private set; }

        protected RiffFileHeader Header { get; private set; }

        protected RiffChunkCollection Chunks { get; private set; }

        protected bool isDefaultRiffFile { get; set; }

        public string FilePath { get; private set; }

        private void Read(System.IO.Stream inStream)
        {
            try
            {
                // Runs before parsing, so a subclass can set isDefaultRiffFile here to skip the
                // format id check.
                this.Initialization();
                this.SrcStream = inStream;
                MemoryStream memoryStream = new MemoryStream();
                // The buffer is sized from Length, so the source must report its length.
                long bLength = inStream.Length;
                byte[] buffer = new byte[bLength];
                inStream.Read(buffer, 0, (int)bLength);
                // Decryption happens in place on the raw bytes; all parsing reads the decrypted
                // memory copy, never the source.
                Cryptor.Decrypt(buffer);
				memoryStream.Write(buffer, 0, (int)bLength);

				// Rewinds after writing so the header is parsed from the first byte.
				memoryStream.Position = 0L;
                this.BinaryReader = new BinaryReader(memoryStream);
                this.ReadHeader();
                this.Init();
            }
            catch (Exception)
            {
                // Releases the reader, and an owned source, before rethrowing, so a failed
                // constructor leaves nothing open.
                this.Dispose();
                throw;
            }
        }

        private void ReadHeader()
        {
            this.Header = RiffFileManager.ReadHeader(this.BinaryReader.BaseStream);
            this.Chunks = this.Header.Chunks;
            // The id comparison is skipped when isDefaultRiffFile is true.
            if (!this.isDefaultRiffFile && this.Header.FormatId != this.FormatId)
            {
                throw this.ErrorMessageException;
            }
            RiffChunk item;
            if (!this.Chunks.TryGetChunk("info", out item))
            {
                throw this.ErrorMessageException;
            }
        }

        protected virtual void Initialization()
        {
        }

        protected abstract void Init();

		public virtual void Close()
		{
			this.Dispose();
		}

		/// <summary>
		/// Close errors are swallowed so Dispose never throws; nulling BinaryReader lets a repeated
		/// call skip it.
		/// </summary>
		public void Dispose()
        {
            try
            {
                if (this.BinaryReader != null)
                {
                    this.BinaryReader.Close();
                    this.BinaryReader = null;
                }
                // The source stream is closed when the configure asked for it or when this reader
                // opened it from a path, so a caller-owned stream can stay open.
                if (this.SrcStream != null && this._releaseStream)
                {
                    this.SrcStream.Close();
                    this.SrcStream.Dispose();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        ///     讀取Chunk區域的子Chunk，讀取失敗時標記為結束並回傳False
        /// </summary>
        /// <returns> True或False </returns>
        protected bool ReadChunk(RiffChunk chunk)
        {
            Exception exception = new Exception("read search fail.");
            try
            {
                // A chunk already marked ended reports false at once.
                if (chunk.EndChunk)
				{
					throw exception;
				}
                // Children already loaded mean no re-read.
                if (chunk.Chunks.Count > 0) return true;
                {
                    // Saves the reader position so the caller's place is restored after the child
                    // scan.
                    long holder = this.BinaryReader.BaseStream.Position;

					// 移到chunk開始位置
					this.BinaryReader.BaseStream.Position = chunk.StreamPosition;
                    try
                    {
                        var chunks = RiffFileManager.ReadChunks(this.BinaryReader, chunk.StreamPosition + chunk.Length);
                        chunk.Chunks = new RiffChunkCollection(chunks);

						// List chunks carry a 12-byte header (id, size, list type) and plain
						// chunks 8: children of 100 and 50 data bytes total 166, which must equal
						// chunk.Length.
						int expectLength = chunk.Chunks
							.Sum(thisChunk =>thisChunk.Length + (thisChunk.IsListChunk ? 12 : 8));
						if (expectLength != chunk.Length)
						{
							throw exception;
						}
					}
                    catch
                    {
                        // On any failure the chunk gets an empty child list and is marked ended,
                        // so later calls return false without re-reading.
                        chunk.Chunks = new RiffChunkCollection(new RiffChunk[0]);
						chunk.EndChunk = true;
                        throw exception;
                    }
                    this.BinaryReader.BaseStream.Position = holder;
					return true;
				}
            }
            catch
			{
				return false;
			}
        }
    }
}
