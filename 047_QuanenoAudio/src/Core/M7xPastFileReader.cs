/*
 * Reads the older m7x format on top of PastEncodedAudioSourceReader. Only the data chunk is taken,
 * into Data. FileInfo is a default M7xFileInfo, because no format chunk is read.
 */
using Quaneno.Core;
using System;
using System.IO;
using System.Linq;

namespace Quaneno.Audio.Core
{
    internal class M7xPastFileReader : PastEncodedAudioSourceReader
    {
        public M7xPastFileReader(string fileName)
            : base(fileName) {}

        public M7xPastFileReader(Stream inStream, bool releaseStream = true)
            : base(inStream, releaseStream) {}

        internal M7xFileInfo FileInfo { get; private set; }

        internal override IEncodedSource EncodedSource => new M7xFile(this);

        readonly FormatException ErrorMessageException = new FormatException("not a past m7x encoded audio source format.");

        protected override void Init()
        {
            try
            {
                RiffChunk chunk;

                if (Chunks.TryGetChunk("data", out chunk))
                {
                    Data = new QuanenoRiffBytes(BinaryReader, chunk).Bytes;
                }

                // FileInfo is always a fresh default instance, so only a missing data chunk can
                // trip the null check in the finally block.
                FileInfo = new M7xFileInfo();
            }
            catch
            {
                // Any failure while reading chunks is replaced by this class's FormatException.
                // The base constructor then wraps it after disposing the reader.
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { Data, FileInfo }.Any(obj => obj == null))
                    throw ErrorMessageException;
            }
        } //Init()
        
        protected override string FormatId => "m7x ";
    } //M7xPastFileReader
}
