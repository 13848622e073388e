/*
 * Adds a T2xFile's info chunk followed by an OTP data chunk, which is written with no emptiness
 * check. The path constructor swaps the extension for the source's file type.
 */
using System.IO;
using Quaneno.Audio;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Core
{
    internal class T2xFileWriter : EncodedAudioSourceWriter
    {
        /// <summary>
        /// Null for a source of another type; TryWrite then throws and Dispose reports the generic
        /// format error.
        /// </summary>
        protected T2xFile AudioFile => EncodedSource as T2xFile;

        public T2xFileWriter(Stream outStream, IEncodedSource encodedSource) : base(outStream, encodedSource)
        {
        }

        public T2xFileWriter(string path, IEncodedSource encodedSource) 
            : this(new FileStream(Path.ChangeExtension(path, encodedSource.FileType.GetFileTypeExtension()), FileMode.Create), encodedSource)
        {
        }

        protected override void TryWrite()
        {
            WriteInfoChunk(new QuanenoRiffT2xFileInfo(AudioFile.FileInfo));
            WriteOtpDataChunk(new QuanenoRiffBytes(AudioFile.GetOTPData()));
        }
    }
}
