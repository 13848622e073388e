/*
 * Reads a file of unknown layout by trying four readers in turn on one shared read-only stream:
 * the chunked RIFF reader, a plain RIFF "data" chunk, the same after decrypting the whole file,
 * and finally the raw bytes. The first reader that succeeds sets Data and stops the chain. Only
 * the first path sets a file type; the others leave it Unknown.
 */
namespace Quaneno.Assembly.ResourceConverter.Files
{
    using System.IO;
    using Quaneno.Core;

    internal class GeneralFile : IVoiceFile
    {
        private const string DataChunkId = "data";

        private FileType _fileType = FileType.Unknown;

        public GeneralFile(string filename)
        {
            this.FileName = filename;

            using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                // ReadRiffFile runs first on the freshly opened stream at position 0; the later
                // attempts seek back to 0 themselves.
                if (this.ReadRiffFile(stream))
                {
                    return;
                }

                if (this.ReadOldRiffFile(stream))
                {
                    return;
                }

                if (this.ReadOldCryptedRiffFile(stream))
                {
                    return;
                }

                this.ReadUnCryptedFile(stream);
            }
        }

        public string FileName { get; private set; }

        public byte[] Data { get; private set; }

        public FileType GetFileType()
        {
            return this._fileType;
        }

        private bool ReadRiffFile(FileStream stream)
        {
            try {
                // Passing false keeps the stream open so later attempts can reuse it; any
                // exception, including the missing-chunk FormatException, counts as failure.
                var reader = new DataChunkReader(stream, false);
                this.Data = reader.Datas;
                this._fileType = reader.GetFileType();
                return true;
            } catch {
                return false;
            }
        }

        private void ReadUnCryptedFile(Stream stream)
        {
            // This is the last resort and checks no format: the whole stream is read into Data.
            stream.Seek(0, SeekOrigin.Begin);
            this.Data = new byte[stream.Length];

            stream.Read(this.Data, 0, this.Data.Length);
        }

        private bool ReadOldCryptedRiffFile(Stream srcStream)
        {
            srcStream.Seek(0, SeekOrigin.Begin);
            // The whole file is decrypted into memory and the plain RIFF parse is rerun on that
            // copy.
            using (MemoryStream destStream = new MemoryStream()) {
                Cryptor.Decrypt(srcStream, destStream, null);

                return this.ReadOldRiffFile(destStream);
            }
        }

        private bool ReadOldRiffFile(Stream stream)
        {
            try {
                this.TryReadRiffFile(stream);
                return true;
            } catch {
                return false;
            }
        }

        /// <summary>
        /// The return values of the header and chunk lookups are not checked; success depends only
        /// on whether some step throws, which ReadOldRiffFile turns into false.
        /// </summary>
        private void TryReadRiffFile(Stream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            RiffFileHeader fileHeader;
            RiffFileManager.TryGetRiffFileHeader(stream, out fileHeader);

            RiffChunk dataChunk;
            fileHeader.Chunks.TryGetChunk(DataChunkId, out dataChunk);

            stream.Seek(dataChunk.StreamPosition, SeekOrigin.Begin);
            this.Data = new byte[dataChunk.Length];

            stream.Read(this.Data, 0, this.Data.Length);
        }
    }
}
