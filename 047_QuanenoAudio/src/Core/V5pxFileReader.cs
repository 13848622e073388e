/*
 * Reads a v5px file through the QIO reader. The info chunk becomes QioFileInfo, which the base
 * class checks for a QIO table. Any scale chunk becomes the single Scale.
 */
using System.IO;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Core
{
    internal class V5pxFileReader : QioEncodedAudioSourceReader
    {
        /// <summary>
        /// Null when the stored info is not a V5pxFileInfo.
        /// </summary>
        internal V5pxFileInfo FileInfo => QioFileInfo as V5pxFileInfo;

        internal Scale Scale { get; private set; }

        internal V5pxFileReader(string filePath) : base(filePath) {}

        internal V5pxFileReader(Stream stream, bool releaseStream = true) : base(stream, releaseStream) {}

        internal override IEncodedSource EncodedSource { get { return new V5pxFile(this); } }

        protected override void GetChunkScale(RiffChunk chunk)
        {
            // Each scale chunk overwrites Scale, so the last one read is kept.
            Scale = new QuanenoRiffScale(BinaryReader, chunk).Scale;
        } //GetChunkScale()

        protected override void GetChunkInfo(RiffChunk chunk)
        {
            // Stored as QioFileInfo so QioEncodedAudioSourceReader.Init can read its HasQio flag.
            QioFileInfo = new QuanenoRiffV5pxFileInfo(BinaryReader, chunk).FileInfo;
        } //GetChunkInfo()
    } //V5pxFileReader
}
