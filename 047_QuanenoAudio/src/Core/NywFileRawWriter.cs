/*
 * Turns a NywFile's info into chunks for the base writer, in a fixed order: an info chunk, a list
 * chunk of sections, a segment table and an envelope.
 */
using System.IO;
using System.Linq;
using Quaneno.Util;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Writes a NywFile in the form NywFileReader reads: info, sections, segments and envelope,
    /// then the wave data.
    /// </summary>
    internal class NywFileRawWriter : RawAudioSourceWriter
    {
        public NywFileRawWriter(Stream outStream, NywFile nywFile)
            : base(outStream, nywFile)
        {
        }

        protected override void TryWrite()
        {
            var fileInfo = ((NywFile)this.RawAudioSource).FileInfo;
            this.WriteInfoChunk(new QuanenoRiffNywFileInfo(fileInfo));
            // Missing sections or segment info are written as empty collections rather than
            // failing on null. The envelope is passed on as it is.
            this.WriteListChunkBy(ChunkId.Sections_Encrypt.GetDescription(), new QuanenoRiffNywFileSectons((fileInfo.Sections ?? new Section[0]).ToList()));
            this.WriteChunkBy(ChunkId.Segments_Encrypt.GetDescription(), new QuanenoRiffNywFileSegment((fileInfo.SegmentInfo ?? new int[0]).ToList()));
            this.WriteChunkBy(ChunkId.Envelopes_Encrypt.GetDescription(), new QuanenoRiffNywFileEnvelope(fileInfo.Envelope));
        }
    }
}
