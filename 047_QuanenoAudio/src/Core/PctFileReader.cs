using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Speech.AudioFormat;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// pctファイルリーダ
    /// </summary>
    internal class PctFileReader 
        : EncodedSourceReader
    {
        /// <summary>
        /// 内部スケールコレクション
        /// </summary>
        internal Dictionary<ScaleType, Scale> Scales { get; private set; }
        /// <summary>
        /// ファイル情報
        /// </summary>
        internal PctFileInfo FileInfo { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        internal PctFileReader(string filePath) : base(filePath) { }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="stream">ストリーム</param>
        /// <param name="releaseStream">ストリームのリリースを遅延させるための変数。</param>
        internal PctFileReader(System.IO.Stream stream, bool releaseStream = true) : base(stream, releaseStream) { }

        /// <summary>
        /// 波形データファイル
        /// </summary>
        internal override IEncodedSource EncodedSource { get { return new PctFile(this); } }

        /// <summary>
        /// 使用されるスケール長取得
        /// </summary>
        /// <param name="chunk">Chunk情報</param>
        protected override void GetChunkScale(RiffChunk chunk)
        {
            // The dictionary is created before any id is matched, so a chunk with an unknown id
            // still leaves Scales non-null but empty.
            if (Scales == null) Scales = new Dictionary<ScaleType, Scale>();
            // Only the first enum value whose description equals the chunk id is handled; the
            // return stops the loop right after it.
            foreach (var id in Enum.GetValues(typeof(ChunkId)).Cast<ChunkId>().Where(scale => scale.GetDescription() == chunk.IdentifierAsString))
            {
                // The writer stores the differential table as scale 0 and the non-differential
                // table as scale 1; a file carrying both forms of one makes Add throw on the
                // duplicate key.
                if (id == ChunkId.Scale1 || id == ChunkId.Scale1_Encrypt) Scales.Add(ScaleType.Non_Differential, new QuanenoRiffScale(BinaryReader, chunk).Scale);
                else if (id == ChunkId.Scale0 || id == ChunkId.Scale0_Encrypt) Scales.Add(ScaleType.Differential, new QuanenoRiffScale(BinaryReader, chunk).Scale);
                return;
            }
        }
        /// <summary>
        /// 情報ファイル
        /// </summary>
        /// <param name="chunk">Chunk情報</param>
        protected override void GetChunkInfo(RiffChunk chunk) { FileInfo = new QuanenoRiffPctFileInfo(BinaryReader, chunk).FileInfo; }
    }
}
