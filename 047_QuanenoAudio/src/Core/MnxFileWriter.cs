/*
 * Adds an MnxFile's info chunk to the shared chunk sequence. The path constructor replaces the
 * path's extension with the one for the source's file type.
 */
using System.IO;
using Quaneno.Audio;
using Quaneno.Util;

namespace Quaneno.Audio.Core
{
    internal class MnxFileWriter : EncodedAudioSourceWriter
    {
        /// <summary>
        /// Null when the source is not an MnxFile; TryWrite then throws and Dispose reports the
        /// generic format error.
        /// </summary>
        protected MnxFile AudioFile => EncodedSource as MnxFile;
        
        public MnxFileWriter(Stream outStream, IEncodedSource encodedSource) : base(outStream, encodedSource)
        {
        }

        public MnxFileWriter(string path, IEncodedSource encodedSource) 
            : this(new FileStream(Path.ChangeExtension(path, encodedSource.FileType.GetFileTypeExtension()), FileMode.Create), encodedSource)
        {
        }

        protected override void TryWrite()
        {
            WriteInfoChunk(new QuanenoRiffMnxFileInfo(AudioFile.FileInfo));
        }
    }
}
