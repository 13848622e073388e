/*
 * Reads the older ad5 layout. Init copies the sample bytes from the "data" chunk into Data. It
 * builds Scales from the "ndtb" and "dtb " tables and takes the sample rate from the first 32-bit
 * integer of the "fmt " chunk. EncodedSource wraps this reader in a new Ad5File on each access.
 * Any exception while parsing, or Data, Scales or FileInfo left null afterwards, comes out as the
 * same FormatException.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// past用Ad5ファイルリーダ
    /// </summary>
    internal class Ad5PastFileReader 
        : PastEncodedAudioSourceReader
    {
        /// <summary>
        /// 内部スケールコレクション
        /// </summary>
        internal Dictionary<ScaleType, Scale> Scales { get; private set; }
        /// <summary>
        /// ファイル情報
        /// </summary>
        internal Ad5FileInfo FileInfo { get; private set; }
        /// <summary>
        /// エラーメッセージ
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a past ad5 encoded audio source format.");

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fileName">past波形データファイルパス</param>
        public Ad5PastFileReader(string fileName) : base(fileName) { }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="inStream">ストリーム</param>
        /// <param name="releaseStream">ストリームのリリースを遅延させるための変数。</param>
        public Ad5PastFileReader(System.IO.Stream inStream, bool releaseStream = true) : base(inStream, releaseStream) { }

        /// <summary>
        /// 波形データファイル
        /// </summary>
        internal override IEncodedSource EncodedSource { get { return new Ad5File(this); } }
        /// <summary>
        /// 実装フォーマット固有の情報の展開
        /// </summary>
        protected override void Init()
        {
            // Every failure inside this block, whether a stream read or a duplicate scale key, is
            // replaced by the one stored FormatException, so callers see no other exception type
            // from Init.
            try
            {
                #region DWRDフォーマットで一つのチャンクにつなげられた音声データの展開
                RiffChunk chunk;
                // A missing "data" chunk is not an error here; it leaves Data null and the finally
                // check rejects the file.
                if (Chunks.TryGetChunk("data", out chunk))
                {
                    Data = new QuanenoRiffBytes(BinaryReader, chunk).Bytes;
                }
                #endregion
                #region DWRDフォーマットでencodeされた音声データに使用されるndtb、dtbスケールの展開
                // Each raw table is passed through IntFormatScaleToShortFormatScale with 1 before
                // storing; one table alone is enough for Scales to become non-null.
                if (Chunks.TryGetChunk("ndtb", out chunk))
                {
                    if (Scales == null) Scales = new Dictionary<ScaleType, Scale>();
                    Scales.Add(ScaleType.Non_Differential, this.IntFormatScaleToShortFormatScale(new QuanenoRiffScale(BinaryReader, chunk).Scale, 1));
                }
                if (Chunks.TryGetChunk("dtb ", out chunk))
                {
                    if (Scales == null) Scales = new Dictionary<ScaleType, Scale>();
                    Scales.Add(ScaleType.Differential, this.IntFormatScaleToShortFormatScale(new QuanenoRiffScale(BinaryReader, chunk).Scale, 1));
                }
                #endregion
                #region レート情報fmtチャンクの展開
                // Without an "fmt " chunk FileInfo stays null, which the finally check treats as a
                // format error.
                if (Chunks.TryGetChunk("fmt ", out chunk))
                {
                    FileInfo = new Ad5FileInfo();
                    // The current position is saved and restored after reading, so the sample rate
                    // can be read straight from the chunk offset without disturbing later reads.
                    var pos = BinaryReader.BaseStream.Position;
                    BinaryReader.BaseStream.Position = chunk.StreamPosition;
                    FileInfo.SamplesPerSecond = BinaryReader.ReadInt32();
                    chunk.EndChunk = true;
                    BinaryReader.BaseStream.Position = pos;
                }
                #endregion
            }
            catch { throw ErrorMessageException; }
            finally
            {
                // This runs after success and failure alike; a file with "data" and "fmt " but
                // neither scale chunk still fails because Scales is null.
                if (new object[]
                {
                    Data,
                    Scales,
                    FileInfo, FileInfo?.SamplesPerSecond,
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
        protected override string FormatId { get { return "ad5 "; } }
    }
}
