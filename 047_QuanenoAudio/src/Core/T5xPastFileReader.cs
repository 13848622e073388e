/*
 * Reads the older t5x format on top of PastEncodedAudioSourceReader. Only the data chunk is taken,
 * into Data. FileInfo is a default T5xFileInfo, because no format chunk is read.
 */
using Quaneno.Core;
using System;
using System.IO;
using System.Linq;

namespace Quaneno.Audio.Core
{
    internal class T5xPastFileReader : PastEncodedAudioSourceReader
    {
        public T5xPastFileReader(string fileName)
            : base(fileName) {}

        public T5xPastFileReader(Stream inStream, bool releaseStream = true)
            : base(inStream, releaseStream) {}

        internal T5xFileInfo FileInfo { get; private set; }

        internal override IEncodedSource EncodedSource => new T5xFile(this);

      readonly FormatException ErrorMessageException = new FormatException("not a past t5x encoded audio source format.");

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
                FileInfo = new T5xFileInfo();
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
        
        protected override string FormatId => "t5x ";
    } //T5xPastFileReader
}
