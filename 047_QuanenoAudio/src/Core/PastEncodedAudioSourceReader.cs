/*
 * Base for readers of the older encoded formats, and all parsing happens in its constructor. The
 * whole source stream is read into one buffer and passed to Cryptor.Decrypt. It is then copied
 * into a memory stream and parsed as a RIFF file whose format id must equal the subclass's
 * FormatId. After that, the subclass's Init pulls chunks out of Chunks through BinaryReader.
 * Position and Length refer to the in-memory copy, and on any failure the reader disposes itself
 * before rethrowing.
 */
using System;
using System.IO;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    internal abstract class PastEncodedAudioSourceReader : IDisposable
    {
        protected BinaryReader BinaryReader;
        /// <summary>
        /// The in-memory copy that Position and Length use, as opposed to SrcStream.
        /// </summary>
        private Stream stream;

        protected Stream SrcStream { get; private set; }

        protected RiffFileHeader Header { get; private set; }

        protected RiffChunkCollection Chunks { get; private set; }

        /// <summary>
        /// 音声データのバイト配列
        /// </summary>
        protected internal byte[] Data { get; protected set; }

        /// <summary>
        /// Decides whether Dispose also closes SrcStream. The memory copy is always closed through
        /// BinaryReader.
        /// </summary>
        private readonly bool _releaseStream;

        public string FilePath { get; private set; }

        internal abstract IEncodedSource EncodedSource { get; }

        /// <summary>
        /// releaseStream keeps its default of true, so the reader owns the file stream it opens
        /// here and closes it in Dispose.
        /// </summary>
        protected PastEncodedAudioSourceReader(string fileName)
            : this(File.OpenRead(fileName)) {}

        readonly FormatException ErrorMessageException = new FormatException("not a past encoded audio source format.");

        /// <summary>
        /// Init runs from inside this constructor, before any subclass constructor body. Derived
        /// field initializers such as ErrorMessageException are already set by then. Subclass
        /// constructors must not reset state that Init assigns.
        /// </summary>
        protected PastEncodedAudioSourceReader(Stream inStream, bool releaseStream = true)
        {
            _releaseStream = releaseStream;

            var fileStream = inStream as FileStream;
            // FilePath stays null for any stream that is not a FileStream.
            if (fileStream != null)
                FilePath = fileStream.Name;

            Read(inStream);
        } //Ctor

        private void Read(Stream inStream)
        {
            try
            {
                SrcStream = inStream;

                var memStream = new MemoryStream();
                stream = memStream;
                // The whole source is buffered in one array sized from its Length, so the stream
                // must support Length.
                var size = inStream.Length;
                var buffer = new byte[size];

                inStream.Read(buffer, 0, (int) size);

                // Parsing works on the buffer as it stands after Cryptor.Decrypt, copied into
                // memStream. The source stream is not parsed directly.
                Cryptor.Decrypt(buffer);
                memStream.Write(buffer, 0, (int)size);
                // Rewound so the header parse starts at the first byte of the decrypted copy.
                memStream.Position = 0;

                BinaryReader = new BinaryReader(memStream);

                ReadHeader();

                // Subclass parsing runs only after the header and format id have been accepted.
                Init();
            }
            catch (Exception ex)
            {
                Dispose();

                // A FormatException from ReadHeader or Init reaches callers as the inner exception
                // of a plain Exception that carries the same message.
                throw new Exception(ex.Message, ex);
            } //try-catch
        } //Read()

        protected abstract void Init(); //Init()

        protected abstract string FormatId { get; }

        private void ReadHeader()
        {
            RiffFileHeader header;

            if (RiffFileManager.TryGetRiffFileHeader(BinaryReader.BaseStream, out header))
            {
                Header = header;
                Chunks = Header.Chunks;

                // FormatId values are four characters, for example "v5x " with a trailing space. A
                // mismatch ends in disposal through Read's catch, even though Header and Chunks
                // were already set.
                if (Header.FormatId != FormatId)
                    throw ErrorMessageException;
            }
            else
            {
                throw ErrorMessageException;
            }
        } //ReadHeader()

        public void Close()
        {
            Dispose();
        }

        /// <summary>
        /// Closing BinaryReader also closes the decrypted memory stream. Nulling it keeps a second
        /// call from touching it again. The source stream is closed only when releaseStream was
        /// true.
        /// </summary>
        public void Dispose()
        {
            if (BinaryReader != null)
            {
                BinaryReader.Close();
                BinaryReader = null;
            }

            if (SrcStream != null && _releaseStream)
            {
                SrcStream.Close();
                SrcStream.Dispose();
            }
        } //Dispose()

        /// <summary>
        /// 現在の Stream 内の位置を取得します。
        /// </summary>
        protected long Position
        {
            get { return stream.Position; }
            set { stream.Position = value; }
        }

        /// <summary>
        /// Stream の長さを取得します。
        /// </summary>
        public long Length => stream.Length;

        /// <summary>
        /// IntFormat の Scale を ShortFormat の Scale に変換して返します。
        /// </summary>
        protected Scale IntFormatScaleToShortFormatScale(Scale scale, int extension = 1)
        {
            BinaryWriter writer = new BinaryWriter(new MemoryStream());
            BinaryReader reader = new BinaryReader(new MemoryStream(scale.Data));

            // Reads the table as 32-bit little-endian integers, multiplies each by extension and
            // writes it as a 16-bit short. For example, 12 bytes holding 3, -2 and 7 become 6
            // bytes holding the same values. A trailing remainder under 4 bytes is dropped, and in
            // an unchecked context values outside the short range lose their high bits.
            while (reader.BaseStream.Position + 4 <= reader.BaseStream.Length)
            {
                writer.Write((short) (reader.ReadInt32() * extension));
            }

            // The converted bytes are copied out from position 0 into an exactly sized buffer, and
            // the input's ScaleVer is kept.
            var buffer = new byte[writer.BaseStream.Length];
            writer.BaseStream.Position = 0;
            writer.BaseStream.Read(buffer, 0, buffer.Length);
            return new Scale(scale.ScaleVer, buffer);
        } //IntFormatScaleToShortFormatScale()
    } //PastEncodedAudioSourceReader
}
