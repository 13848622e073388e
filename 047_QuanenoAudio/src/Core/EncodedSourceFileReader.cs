/*
 * Reads Quaneno RIFF-based encoded audio files. The abstract reader's Init walks the parsed chunk
 * table in a fixed order: reader version limits, file info, data, scales, then tool version
 * limits. Format-specific chunks go to the subclasses through GetChunkInfo, GetChunkScale and the
 * InitializationInformation hook. Each concrete reader decodes its own info chunk type and wraps
 * itself in a matching encoded-source object through EncodedSource. Limit records collect in
 * ExternChunk and the payload lands in Data. A missing info or data chunk, or any failure in the
 * hook, ends Init with the same FormatException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Util;
using Quaneno.Core;
using Quaneno.Audio.Wave;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using System.IO;

namespace Quaneno.Audio.Core
{
    internal abstract class EncodedSourceReader : QuanenoRiffFileReader
    {
        /// <summary>
        /// One exception instance per reader, thrown for every format failure in Init, so callers
        /// see the same message whichever chunk was missing.
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno encoded audio source file format.");

        internal abstract IEncodedSource EncodedSource { get; }
        /// <summary>
        /// Holds both reader-limit and tool-limit records in the order they are read; Init only
        /// appends to it.
        /// </summary>
        internal List<IExternalRiffSerializable> ExternChunk { get; } = new List<IExternalRiffSerializable>();

        protected abstract void GetChunkScale(RiffChunk chunk);
        protected abstract void GetChunkInfo(RiffChunk chunk);

        internal byte[] Data { get; private set; }

        #region Initialization
        protected EncodedSourceReader(string filePath) : base(filePath) { }
        protected EncodedSourceReader(System.IO.Stream stream, bool releaseStream = true) : base(stream, releaseStream) { }

        /// <summary>
        /// Fixed at 0, so any reader-limit chunk whose LimitVersion is above 0 makes Init reject
        /// the file.
        /// </summary>
        internal UInt64 ReaderDefaultVersion => 0;
        /// <summary>
        /// Most passes look up a plain and an encrypted id for the same role; when both chunks
        /// exist, the one later in the id list is applied last and overwrites the earlier result.
        /// </summary>
        protected override void Init()
        {
            // Limit 체크
            {
                // Tracks the highest limit over all reader-limit chunks, plain and encrypted;
                // limits 0 and 3 leave 3, which exceeds ReaderDefaultVersion 0 and throws
                // START_NOT_FOUND.
                UInt64 limitVersion = 0;
                foreach (var id in new[]
                {
                    // EXEC VERSION
                    ChunkId.ReaderVersionLimit,
                    ChunkId.ReaderVersionLimit_Encrypt
                })
                {
                    if (Chunks.TryGetChunks(id.GetDescription(), out var findChunks))
                    {
                        foreach (var findChunk in findChunks)
                        {
                            var limit = new QuanenoRiffEncodedSourceReaderLimitInformation(BinaryReader, findChunk);
                            if (limit.LimitVersion > limitVersion)
                                limitVersion = limit.LimitVersion;

                            // Every limit record is added, including one that triggers the throw
                            // below.
                            ExternChunk.Add(limit);
                        }
                    }
                }
                // 현제 버전제한 버전보다 낮으면서 DATA / SCALE 청크가 없을 수 있기 때문에 DATA / SCALE 체크보다 먼저 체크함.
                if (ReaderDefaultVersion < limitVersion)
                    throw new FaultException<Quaneno.Core.Files.FileFormatErrorCode>(Quaneno.Core.Files.FileFormatErrorCode.START_NOT_FOUND);
            }
            foreach (var id in new[]
            {
                // FILE INFO
                ChunkId.Info,
                ChunkId.Info_Encrypt
            })
            {
                // If both plain and encrypted info chunks exist, GetChunkInfo runs twice and the
                // encrypted one, handled second, replaces the plain result.
                if (Chunks.TryGetChunk(id.GetDescription(), out var findChunk))
                    GetChunkInfo(findChunk);
            }

            // Fails before any data is read when the info pass left Info unset.
            if (Info == null) throw ErrorMessageException;
            foreach (var id in new[]
            {
                // DATA
                ChunkId.Data,
                ChunkId.Data_Encrypt
            })
            {
                // Encrypted data, looked up second, overwrites plain data when both exist.
                if (Chunks.TryGetChunk(id.GetDescription(), out var findChunk))
                    Data = GetChunkData(findChunk);
            }
            foreach (var id in new[]
            {
                // SCALE
                ChunkId.Scale0,
                ChunkId.Scale0_Encrypt,
                ChunkId.Scale1,
                ChunkId.Scale1_Encrypt
            })
            {
                // Every scale chunk found is passed on; each subclass decides which ones to keep.
                if (Chunks.TryGetChunk(id.GetDescription(), out var findChunk))
                    GetChunkScale(findChunk);
            }
            foreach (var id in new[]
            {
                // EXEC VERSION
                ChunkId.ToolVersionLimit,
                ChunkId.ToolVersionLimit_Encrypt
            })
            {
                // Tool limits are only recorded, never compared against a version, unlike the
                // reader limits above.
                if (Chunks.TryGetChunks(id.GetDescription(), out var findChunks))
                {
                    foreach (var findChunk in findChunks)
                        ExternChunk.Add(new QuanenoRiffToolVersionLimitInfo(BinaryReader, findChunk));
                }
            }
            // Checked after the scale and tool passes, so those have already run when a missing
            // data chunk fails Init.
            if (Data == null) throw ErrorMessageException;


            // Any exception from the hook, including a FaultException, is replaced by the shared
            // FormatException, so the original cause is not passed on.
            try
            {
                InitializationInformation();
            }
            catch
            {
                throw ErrorMessageException;
            }

        }

        /// <summary>
        /// Runs last in Init, once Data is known to be set; the base version does nothing.
        /// </summary>
        protected virtual void InitializationInformation()
        {
        }

        /// <summary>
        /// Only Data is reset here.
        /// </summary>
        protected override void Initialization()
        {
            Data = null;
        }

        #endregion
    }

    /// <summary>
    /// Scales is created empty in both constructors and GetChunkScale ignores every chunk, so it
    /// stays empty; file info is stored in QioFileInfo.
    /// </summary>
    internal class VnxFileReader : QioEncodedAudioSourceReader
    {
        internal Dictionary<ScaleType, Scale> Scales { get; private set; }

        /// <summary>
        /// Null when QioFileInfo holds anything other than a VnxFileInfo, because of the as cast.
        /// </summary>
        internal VnxFileInfo FileInfo => QioFileInfo as VnxFileInfo;

        internal VnxFileReader(string filePath) : base(filePath)
        {
            Scales = new Dictionary<ScaleType, Scale>();
        }
        internal VnxFileReader(Stream stream, bool releaseStream = true) : base(stream, releaseStream)
        {
            Scales = new Dictionary<ScaleType, Scale>();
        }

        /// <summary>
        /// Each read builds a new VnxFile around this reader.
        /// </summary>
        internal override IEncodedSource EncodedSource => new VnxFile(this);

        protected override void GetChunkScale(RiffChunk chunk)
        {
        }

        protected override void GetChunkInfo(RiffChunk chunk)
        {
            QioFileInfo = new QuanenoRiffVnxFileInfo(BinaryReader, chunk).FileInfo;
        }
    }

    internal class V4xFileReader : QioEncodedAudioSourceReader
    {
        /// <summary>
        /// Not created in the constructors; GetChunkScale creates it on the first scale chunk, so
        /// it stays null for a file with none.
        /// </summary>
        internal Dictionary<ScaleType, Scale> Scales { get; private set; }

        internal V4xFileInfo FileInfo => QioFileInfo as V4xFileInfo;

        internal V4xFileReader(string filePath) : base(filePath)
        {
        }
        internal V4xFileReader(Stream stream, bool releaseStream = true) : base(stream, releaseStream)
        {
        }

        internal override IEncodedSource EncodedSource => new V4xFile(this);


        protected override void GetChunkScale(RiffChunk chunk)
        {
            if (Scales == null) Scales = new Dictionary<ScaleType, Scale>();
            // 제작툴에서 nyx 의 VersionLimit을 7(24bit+scale)로 정하여 비암호화 데이터로 정상 파일을 만들 수 있어 비암호화 데이터 호환을 막음
            foreach (ChunkId scale in ((ChunkId[])Enum.GetValues(typeof(ChunkId))).Where(scale => scale.GetDescription() == chunk.IdentifierAsString))
            {
                // Only the first enum value whose description equals the chunk id is handled,
                // since every branch returns; plain Scale0 and Scale1 ids fall to default and are
                // dropped.
                switch (scale)
                {
                    // 암호화 데이터
                    // The writer stores the 4-bit table as scale 0 and the 5-bit table as scale 1.
                    // Dictionary.Add throws on a duplicate key, so two chunks mapping to Bit4 (or
                    // to Bit5) make Init fail.
                    case ChunkId.Scale0_Encrypt:
                        Scales.Add(ScaleType.Bit4, new QuanenoRiffScale(BinaryReader, chunk).Scale);
                        break;
                    case ChunkId.Scale1_Encrypt:
                        Scales.Add(ScaleType.Bit5, new QuanenoRiffScale(BinaryReader, chunk).Scale);
                        break;
                    default:
                        return;
                }
                return;
            }
        }

        protected override void GetChunkInfo(RiffChunk chunk)
        {
            QioFileInfo = new QuanenoRiffV4xFileInfo(BinaryReader, chunk).FileInfo;
        }
    }

    /// <summary>
    /// Keeps its own FileInfo rather than QioFileInfo and reads an extra OTP data chunk after the
    /// main data.
    /// </summary>
    internal class T2xFileReader : EncodedSourceReader
    {
        internal T2xFileInfo FileInfo { get; private set; }

        // 데이터
        internal byte[] OtpData { get; private set; }

        internal T2xFileReader(string filePath) : base(filePath)
        {
        }
        internal T2xFileReader(Stream stream, bool releaseStream = true) : base(stream, releaseStream)
        {
        }

        internal override IEncodedSource EncodedSource { get { return new T2xFile(this); } }
        protected override void GetChunkScale(RiffChunk chunk)
        {
        }
        protected override void GetChunkInfo(RiffChunk chunk)
        {
            FileInfo = new QuanenoRiffT2xFileInfo(BinaryReader, chunk).FileInfo;
        }

        /// <summary>
        /// Runs inside Init's guarded hook, so a failing OTP read surfaces as the shared
        /// FormatException; a missing OTP chunk leaves OtpData null, and an encrypted chunk
        /// overrides a plain one.
        /// </summary>
        protected override void InitializationInformation()
        {
            foreach (var id in new[]
            {
                // OtpData Chunk
                ChunkId.OtpData,
                ChunkId.OtpData_Encrypt
            })
            {
                if (Chunks.TryGetChunk(id.GetDescription(), out var findChunk))
                    OtpData = GetChunkData(findChunk);
            }
        }

    }

    /// <summary>
    /// Differs from FnxFileReader only in the info chunk type it decodes and the encoded-source
    /// object it builds; both ignore scale chunks.
    /// </summary>
    internal class MnxFileReader : EncodedSourceReader
    {
        internal MnxFileInfo FileInfo { get; private set; }

        internal MnxFileReader(string filePath) : base(filePath)
        {
        }
        internal MnxFileReader(Stream stream, bool releaseStream = true) : base(stream, releaseStream)
        {
        }

        internal override IEncodedSource EncodedSource { get { return new MnxFile(this); } }
        protected override void GetChunkScale(RiffChunk chunk)
        {
        }
        protected override void GetChunkInfo(RiffChunk chunk)
        {
            FileInfo = new QuanenoRiffMnxFileInfo(BinaryReader, chunk).FileInfo;
        }
    }

    internal class FnxFileReader : EncodedSourceReader
    {
        internal FnxFileInfo FileInfo { get; private set; }

        internal FnxFileReader(string filePath) : base(filePath)
        {
        }
        internal FnxFileReader(Stream stream, bool releaseStream = true) : base(stream, releaseStream)
        {
        }

        internal override IEncodedSource EncodedSource { get { return new FnxFile(this); } }
        protected override void GetChunkScale(RiffChunk chunk)
        {
        }
        protected override void GetChunkInfo(RiffChunk chunk)
        {
            FileInfo = new QuanenoRiffFnxFileInfo(BinaryReader, chunk).FileInfo;
        }
    }
}
