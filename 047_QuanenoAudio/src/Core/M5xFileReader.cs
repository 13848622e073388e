using Quaneno.Core;
using System.Speech.AudioFormat;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// m5xファイルリーダ
    /// </summary>
    internal class M5xFileReader 
        : EncodedSourceReader
    {
        /// <summary>
        /// ファイル情報
        /// </summary>
        internal M5xFileInfo FileInfo { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        internal M5xFileReader(string filePath) : base(filePath) { }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="stream">ストリーム</param>
        /// <param name="releaseStream">ストリームのリリースを遅延させるための変数。</param>
        internal M5xFileReader(System.IO.Stream stream, bool releaseStream = true) : base(stream, releaseStream) { }

        /// <summary>
        /// 波形データファイル
        /// </summary>
        internal override IEncodedSource EncodedSource { get { return new M5xFile(this); } }

        /// <summary>
        /// 使用されるスケール長取得
        /// </summary>
        /// <param name="chunk">Chunk情報</param>
        protected override void GetChunkScale(RiffChunk chunk)
        {}
        /// <summary>
        /// 情報ファイル
        /// </summary>
        /// <param name="chunk">Chunk情報</param>
        protected override void GetChunkInfo(RiffChunk chunk) { FileInfo = new QuanenoRiffM5xFileInfo(BinaryReader,chunk).FileInfo; }
    }
}
