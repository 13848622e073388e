/*
 * Loads a RIFF-based nyw file entirely into memory and decrypts it. It then reads the format, info
 * and cue chunks and, unless only the format is wanted, the sample data, sections, segments and
 * envelope. A missing required piece (empty stream, failed decryption, wrong RIFF form id, or
 * absent fmt, info or data chunk) is reported as a fault with NOT_NYW_FILE; version mismatches in
 * the info chunk use their own codes. The private chunk classes each seek to their chunk, read,
 * and restore the reader's position, so the chunk readers can run in any order. Their element
 * counts pass through ReadElementCount before arrays are allocated.
 */
namespace Quaneno.Audio.Core
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Speech.AudioFormat;
    using Quaneno.Audio.Encode;
    using Quaneno.Audio.Nyw;
    using Quaneno.Audio.Wave;
    using Quaneno.Core;
    using Quaneno.Util;
    using WaveFormat = NAudio.Wave.WaveFormat;
    using Quaneno.Audio.Wave.WaveCue;

    internal class NywFilePastReader : IDisposable
    {
        public AudioSourceFormat Format { get; internal set; }

        public NywFileInfo FileInfo { get; internal set; }

        public short[] SampleDatas { get; private set; } = new short[0];

        public string FilePath { get; internal set; }

        public WaveCuePoint[] CuePoints { get; internal set; } = new WaveCuePoint[0];

        /// <summary>
        /// Opens the file itself and passes true for disposedStream, so the stream this overload
        /// creates is closed when construction ends.
        /// </summary>
        internal NywFilePastReader(string filePath, bool isReadFormat = false) : this(File.OpenRead(filePath), isReadFormat, true)
        { }

        internal NywFilePastReader(Stream stream, bool isReadFormat = false, bool disposedStream = false)
        {
            // Saved because the whole stream is read from offset 0 below; the finally block puts
            // it back.
            var position = stream.Position;

            try
            {
                if (stream is FileStream fileStream)
                {
                    this.FilePath = fileStream.Name;
                }

                stream.Position = 0;
                // Sized to the entire stream, since reading starts at offset 0 whatever the
                // caller's position was.
                byte[] bytes = new byte[stream.Length];

                if (bytes.Length == 0)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_NYW_FILE);
                }

                stream.Read(bytes, 0, bytes.Length);

                // Parsing below only starts once Cryptor.Decrypt reports success on this array; a
                // false result rejects the file.
                if (!Cryptor.Decrypt(bytes, null))
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_NYW_FILE);
                }

                using (var br = new BinaryReader(new MemoryStream(bytes)))
                {
                    if (!RiffFileManager.TryGetRiffFileHeader(br.BaseStream, out var fileHeader))
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_NYW_FILE);
                    }

                    // The form id is lowercased before the comparison, so any casing of it matches
                    // the registered type's description.
                    if (fileHeader.FormatId.ToLower() != FileType.Registered1.GetDescription())
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_NYW_FILE);
                    }

                    if (fileHeader.Chunks.TryGetChunk(ChunkId.WaveFormat.GetDescription(), out var fmtChunk) == false)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_NYW_FILE);
                    }

                    // Format is read before the isReadFormat exit and also looks up the data
                    // chunk, so a file without a data chunk fails even in format-only mode.
                    this.Format = this.GetChunkWaveFormat(br, fileHeader.Chunks, fmtChunk);
                    this.FileInfo = GetFileInfoChunk(br, fileHeader.Chunks);
                    this.CuePoints = GetCuePointChunk(br, fileHeader.Chunks);

                    // In format-only mode SampleDatas keeps its empty array, and Sections,
                    // SegmentInfo and Envelope are not set by this reader; the finally block still
                    // runs.
                    if (isReadFormat)
                    {
                        return;
                    }

                    this.SampleDatas = GetDataChunk(br, fileHeader.Chunks);
                    // These three are stored on the FileInfo object read above, so FileInfo must
                    // be set before them.
                    this.FileInfo.Sections = GetSectionChunk(br, fileHeader.Chunks);
                    this.FileInfo.SegmentInfo = GetSegmentChunk(br, fileHeader.Chunks);
                    this.FileInfo.Envelope = GetEnvelopeChunk(br, fileHeader.Chunks);
                }
            }
            finally
            {
                stream.Position = position;
                if (disposedStream)
                {
                    stream.Close();
                }
            }
        }

        private static NywFileInfo GetFileInfoChunk(BinaryReader reader, RiffChunkCollection chunks)
        {
            // Unlike segments, sections, envelope and cues, the info chunk is required.
            if (chunks.TryGetChunk(FileInfoChunk.CHUNK_ID, out var chunk) == false)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_NYW_FILE);
            }

            var fileInfoChunk = new FileInfoChunk(reader, chunk);

            return fileInfoChunk.FileInfo;
        }

        private static List<PointF> GetEnvelopeChunk(BinaryReader reader, RiffChunkCollection chunks)
        {
            if (chunks.TryGetChunk(EnvelopeChunk.CHUNK_ID, out var chunk) == false)
            {
                return new List<PointF>();
            }

            var envelopeChunk = new EnvelopeChunk(reader, chunk);

            return envelopeChunk.Envelope;
        }

        /// <summary>
        /// The cue chunk is optional. When it is present, the reader is moved to the chunk's start
        /// for WaveCueChunk, and this method does not restore that position.
        /// </summary>
        private static WaveCuePoint[] GetCuePointChunk(BinaryReader reader, RiffChunkCollection chunks)
        {
            if (chunks.TryGetChunk(ChunkId.WaveCue.GetDescription(), out var chunk))
            {
                reader.BaseStream.Position = chunk.StreamPosition;
                WaveCueChunk cue = new WaveCueChunk(reader);

                var cuePoints = cue.CuePoints;

                // Noteラベルが重複するとToolStripmenuのIDが不正になるため、キューポイント配列が小さい順に採番する。
                if (cuePoints.Any(cuePoint => cuePoints.Any(loopCuePoint => cuePoint.Equals(loopCuePoint) == false && cuePoint.ID == loopCuePoint.ID)))
                {
                    // Two points count as duplicates only when they differ by Equals yet share an
                    // ID. In that case every ID is replaced by its array index; for example, IDs
                    // 3, 3, 5 become 0, 1, 2.
                    for (var i = 0; i < cuePoints.Length; i++)
                    {
                        cuePoints[i].ID = i;
                    }
                }

                return cuePoints;
            }
            return new WaveCuePoint[0];
        }

        /// <summary>
        /// A missing segt chunk gives an empty array rather than a fault.
        /// </summary>
        private int[] GetSegmentChunk(BinaryReader reader, RiffChunkCollection chunks)
        {
            if (chunks.TryGetChunk(SegmentChunk.CHUNK_ID, out var chunk) == false)
            {
                return new int[0];
            }

            var sectionChunk = new SegmentChunk(reader, chunk);
            return sectionChunk.Indexs;
        }

        /// <summary>
        /// A missing sect chunk gives an empty array rather than a fault.
        /// </summary>
        private Section[] GetSectionChunk(BinaryReader reader, RiffChunkCollection chunks)
        {
            if (chunks.TryGetChunk(SectionChunk.CHUNK_ID, out var chunk) == false)
            {
                return new Section[0];
            }

            var sectionChunk = new SectionChunk(reader, chunk);
            return sectionChunk.Sections;
        }

        /// <summary>
        /// Looks up the chunk with id data. Both the format's sample count and GetDataChunk depend
        /// on it, so its absence is a NOT_NYW_FILE fault.
        /// </summary>
        private RiffChunk SelectDataChunk(RiffChunkCollection chunks)
        {
            if (chunks.TryGetChunk("data", out var chunk))
            {
                return chunk;
            }
            throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_NYW_FILE);
        }

        private short[] GetDataChunk(BinaryReader reader, RiffChunkCollection chunks)
        {
            var chunk = this.SelectDataChunk(chunks);

            // QuanenoRiffBytes supplies the chunk's raw bytes, which are reinterpreted as 16-bit
            // samples in the host's byte order.
            var bytes = new QuanenoRiffBytes(reader, chunk).Bytes;
            // The count divides by the size of a short, as BlockCopy copies every byte, so it fits
            // whatever BlockAlign is; with 4000 bytes this gives 2000 shorts.
            var src = new short[bytes.Length / sizeof(short)];
            Buffer.BlockCopy(bytes, 0, src, 0, bytes.Length);

            return src;
        }

        /// <summary>
        /// Reads the fmt chunk through NAudio's WaveFormat.FromFormatChunk and always labels the
        /// result Pcm. The sample count is the data chunk's byte length divided by BlockAlign; for
        /// example, 4000 bytes with BlockAlign 4 gives 1000.
        /// </summary>
        protected AudioSourceFormat GetChunkWaveFormat(BinaryReader reader, RiffChunkCollection chunks, RiffChunk chunk)
        {
            reader.BaseStream.Position = chunk.StreamPosition;
            WaveFormat fmt = WaveFormat.FromFormatChunk(reader, chunk.Length);

            return new AudioSourceFormat(
                EncodingFormat.Pcm,
                fmt.SampleRate,
                fmt.BitsPerSample,
                fmt.Channels,
                fmt.AverageBytesPerSecond,
                fmt.BlockAlign,
                this.SelectDataChunk(chunks).Length / fmt.BlockAlign);
        }

        /// <summary>
        /// Reads a 32-bit count and rejects it unless it lies between 0 and the bytes left in the
        /// whole decrypted buffer divided by elementSize. For example, 100 bytes left with
        /// elementSize 8 allows at most 12. This stops a corrupt count from sizing a huge array.
        /// The bound uses the end of the buffer, not the end of the chunk.
        /// </summary>
        private static int ReadElementCount(BinaryReader br, int elementSize)
        {
            var count = br.ReadInt32();
            if (count < 0 || count > (br.BaseStream.Length - br.BaseStream.Position) / elementSize)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_NYW_FILE);
            }
            return count;
        }

        public void Close()
        {
            this.Dispose();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Drops the references to the read results. The stream was already handled in the
        /// constructor, so nothing else is released here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing) return;

            this.SampleDatas = null;
            this.Format = null;

            this.SampleDatas = null;
            this.FileInfo = null;
            this.CuePoints = null;
        }

        private class SectionChunk
        {
            internal const string CHUNK_ID = "sect";

            public SectionChunk(BinaryReader br, RiffChunk chunk)
            {
                var position = br.BaseStream.Position;

                try
                {
                    br.BaseStream.Position = chunk.StreamPosition;
                    // With element size 1, the check only assumes that each Section takes at least
                    // one byte.
                    var count = ReadElementCount(br, 1);
                    this.Sections = new Section[count];

                    for (var i = 0; i < count; i++)
                    {
                        this.Sections[i] = new Section(br);
                    }
                }
                finally
                {
                    br.BaseStream.Position = position;
                }
            }

            internal Section[] Sections { get; }
        }

        private class SegmentChunk
        {
            internal const string CHUNK_ID = "segt";

            public SegmentChunk(BinaryReader br, RiffChunk chunk)
            {
                var position = br.BaseStream.Position;

                try
                {
                    br.BaseStream.Position = chunk.StreamPosition;
                    // Each index is a 32-bit integer, so the count is checked against 4-byte
                    // elements.
                    var count = ReadElementCount(br, sizeof(int));
                    this.Indexs = new int[count];

                    for (var i = 0; i < count; i++)
                    {
                        this.Indexs[i] = br.ReadInt32();
                    }
                }
                finally
                {
                    br.BaseStream.Position = position;
                }
            }

            internal int[] Indexs { get; }
        }

        private class EnvelopeChunk
        {
            internal const string CHUNK_ID = "elst";

            internal List<PointF> Envelope { get; } = new List<PointF>();

            public EnvelopeChunk(BinaryReader br, RiffChunk chunk)
            {
                var position = br.BaseStream.Position;

                try
                {
                    br.BaseStream.Position = chunk.StreamPosition;

                    // Each point is two Int32 values, x then y, hence the 8-byte element size.
                    // They are stored as float coordinates.
                    var length = ReadElementCount(br, sizeof(int) * 2);
                    for (var i = 0; i < length; i++)
                    {
                        this.Envelope.Add(new PointF(br.ReadInt32(), br.ReadInt32()));
                    }
                }
                finally
                {
                    br.BaseStream.Position = position;
                }
            }
        }

        private class FileInfoChunk
        {
            internal const string CHUNK_ID = "info";

            internal NywFileInfo FileInfo { get; } = new NywFileInfo();

            public FileInfoChunk(BinaryReader br, RiffChunk chunk)
            {
                var position = br.BaseStream.Position;

                try
                {
                    br.BaseStream.Position = chunk.StreamPosition;

                    // Sub-chunks are listed up to the end of the info chunk, and each holds one
                    // Int32 value at its start.
                    foreach (var each in RiffFileManager.ReadChunks(br, chunk.StreamPosition + chunk.Length))
                    {
                        br.BaseStream.Position = each.StreamPosition;
                        var value = br.ReadInt32();

                        // A value of -1 marks a field as unset, so the value already in FileInfo
                        // is kept; this applies to iver too.
                        if (value == -1)
                        {
                            continue;
                        }

                        // Ids not listed below are skipped without error.
                        switch (each.IdentifierAsString)
                        {
                            case "iver":
                                // The file's number is wrapped in a Version, and only its Major is
                                // compared with the Major of the fresh NywFileInfo's Version. A
                                // higher value gives TOO_MANY_VERSION and a lower one gives
                                // FEW_VERSION.
                                var version = new Quaneno.Core.Version(0, value, 0, 0);
                                if (version.Major > this.FileInfo.Version.Major)
                                {
                                    throw new FaultException<Quaneno.Core.Files.FileFormatErrorCode>(Quaneno.Core.Files.FileFormatErrorCode.TOO_MANY_VERSION);
                                }
                                if (version.Major < this.FileInfo.Version.Major)
                                {
                                    throw new FaultException<Quaneno.Core.Files.FileFormatErrorCode>(Quaneno.Core.Files.FileFormatErrorCode.FEW_VERSION);
                                }
                                break;
                            // 基本音高
                            case "bapc":
                                this.FileInfo.BasePitch = (int)value;
                                break;
                            // 音高上限
                            case "mxpc":
                                this.FileInfo.MaxPitch = (int)value;
                                break;
                            // 音高下限
                            case "mnpc":
                                this.FileInfo.MinPitch = (int)value;
                                break;
                            // 読み上げ時間比
                            case "fact":
                                this.FileInfo.Facotr = (int)value;
                                break;
                            // テンポ
                            case "tmpo":
                                this.FileInfo.Tempo = (int)value;
                                break;
                            // 増減ステップ
                            case "step":
                                this.FileInfo.Step = (int)value;
                                break;
                            // サンプリング間隔
                            case "itvl":
                                this.FileInfo.Interval = (int)value;
                                break;
                        }
                    }
                }
                finally
                {
                    br.BaseStream.Position = position;
                }
            }
        }
    }
}
