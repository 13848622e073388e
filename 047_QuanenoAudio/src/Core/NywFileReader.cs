/*
 * Specializes RawAudioSourceReader for nyw files. ReadChunkInfo stores the parsed info chunk as
 * FileInfo and reports success only when that result is non-null. ReadFile then fills FileInfo's
 * sections, segments and envelope from their chunks before reading the sample data, looking for
 * each chunk kind under both a plain and an encrypted id.
 */
namespace Quaneno.Audio.Core
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using Quaneno.Core;
    using Quaneno.Util;

    /// <summary>
    /// Nyw絵文字エンジン用Quanenoファイルデータモジュールクラス
    /// </summary>
    internal class NywFileReader : RawAudioSourceReader
    {
        /// <summary>
        /// A new exception is built on each access, so every throw gets a fresh instance.
        /// </summary>
        protected override FormatException ErrorMessageException
        {
            get
            {
                return new FormatException("not a Quaneno nyw file format.");
            }
        }

        /// <summary>
        /// Each access wraps this reader in a new NywFile.
        /// </summary>
        internal override IRawAudioSource RawAudioSource
        {
            get
            {
                return new NywFile(this);
            }
        }

        /// <summary>
        /// fileinfoチャンク情報
        /// </summary>
        internal NywFileInfo FileInfo { get; private set; }

        internal NywFileReader(string filePath, bool isReadFormat = false) : base(filePath, isReadFormat)
        { }

        internal NywFileReader(Stream stream, bool isReadFormat = false, bool releaseStream = true) : base(stream, isReadFormat, releaseStream)
        { }

        protected override bool ReadChunkInfo(RiffChunk chunk)
        {
            this.FileInfo = this.GetChunkInfo(chunk);

            return this.FileInfo != null;
        }

        /// <summary>
        /// Dereferences FileInfo throughout, so ReadChunkInfo must already have stored a non-null
        /// value.
        /// </summary>
        protected override void ReadFile()
        {
            // Sections are read only if SelectChunk reports a Section or encrypted Section entry
            // for the container. When both the plain and encrypted containers qualify, the
            // encrypted one is read last and its result is kept.
            foreach (var fsectionsId in new[] { ChunkId.Sections, ChunkId.Sections_Encrypt })
            {
                if (this.Chunks.TryGetChunk(fsectionsId.GetDescription(), out var sectionsChunk) &&
                    new[] { ChunkId.Section, ChunkId.Section_Encrypt }.Any(
                        id => this.SelectChunk(sectionsChunk, id.GetDescription(), out _)))
                {
                    this.FileInfo.Sections = new QuanenoRiffNywFileSectons(this.BinaryReader, sectionsChunk).VoiceSectons.ToArray();
                }
            }

            // The same overwrite rule holds here and for envelopes: a later encrypted chunk
            // replaces what the plain one set.
            foreach (var segmentsId in new[] { ChunkId.Segments, ChunkId.Segments_Encrypt })
            {
                if (this.Chunks.TryGetChunk(segmentsId.GetDescription(), out var segmentsChunk))
                {
                    this.FileInfo.SegmentInfo = this.GetChunkSegment(segmentsChunk);
                }
            }

            foreach (var envelopesId in new[] { ChunkId.Envelopes, ChunkId.Envelopes_Encrypt })
            {
                if (this.Chunks.TryGetChunk(envelopesId.GetDescription(), out var envelopesChunk))
                {
                    this.FileInfo.Envelope = this.GetChunkEnvelope(envelopesChunk);
                }
            }

            this.ReadDataChunk();
        }

        private List<PointF> GetChunkEnvelope(RiffChunk chunk)
        {
            return new QuanenoRiffNywFileEnvelope(this.BinaryReader, chunk).Envelopes;
        }

        private int[] GetChunkSegment(RiffChunk chunk)
        {
            return new QuanenoRiffNywFileSegment(this.BinaryReader, chunk).Segments.ToArray();
        }

        private NywFileInfo GetChunkInfo(RiffChunk chunk)
        {
            return new QuanenoRiffNywFileInfo(this.BinaryReader, chunk).FileInfo;
        }
    }
}
