/*
 * Reads the older m5x layout, where only the concatenated "data" chunk is taken from the file.
 * FileInfo is always a fresh default M5xFileInfo, because no rate or settings chunk is read.
 * EncodedSource wraps this reader in a new M5xFile on each access.
 */
using Quaneno.Core;
using System;
using System.Linq;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// past用m5xファイルリーダ
    /// </summary>
    internal class M5xPastFileReader 
        : PastEncodedAudioSourceReader
    {
        /// <summary>
        /// ファイル情報
        /// </summary>
        internal M5xFileInfo FileInfo { get; private set; }
        /// <summary>
        /// エラーメッセージ
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a past m5x encoded audio source format.");

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fileName">past波形データファイルパス</param>
        public M5xPastFileReader(string fileName) : base(fileName) { }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="inStream">ストリーム</param>
        /// <param name="releaseStream">ストリームのリリースを遅延させるための変数。</param>
        public M5xPastFileReader(System.IO.Stream inStream, bool releaseStream = true) : base(inStream, releaseStream) { }

        /// <summary>
        /// 波形データファイル
        /// </summary>
        internal override IEncodedSource EncodedSource { get { return new M5xFile(this); } }
        /// <summary>
        /// 実装フォーマット固有の情報の展開
        /// </summary>
        protected override void Init()
        {
            // Any exception here is replaced by the reader's single FormatException instance.
            try
            {
                #region DWRDフォーマットで一つのチャンクにつなげられた音声データの展開
                RiffChunk chunk;
                // When there is no "data" chunk, Data stays null and the finally check throws.
                if (Chunks.TryGetChunk("data", out chunk))
                {
                    Data = new QuanenoRiffBytes(BinaryReader, chunk).Bytes;
                }
                #endregion
                // FileInfo is created without reading the stream, so it can only be null in the
                // finally check when an exception came before this line.
                FileInfo = new M5xFileInfo();
            }
            catch { throw ErrorMessageException; }
            finally
            {
                // In practice this rejects a file whose "data" chunk is missing, because FileInfo
                // is set on every normal path.
                if (new object[]
                {
                    Data,FileInfo
                }.Any(obj => obj == null))
                {
                    //エンコードに必要な情報がひとつでも足りなかったら、フォーマットエラー
                    throw ErrorMessageException;
                }
            }
        }
        /// <summary>
        /// サポートするフォーマットラベルの文字配列
        /// </summary>
        protected override string FormatId { get { return "m5x "; } }
    }
}
