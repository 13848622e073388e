/*
 * Reads the older v4x layout. Init copies the "data" chunk into Data and converts the "b4tb" and
 * "b5tb" tables into Scales. It decodes seven consecutive 32-bit integers from the "fmt " chunk
 * into a V4xFileInfo, two of which are skipped. The nested converters map the raw factor and
 * frame-size bytes to enum values and fall back to a default on unknown bytes. A parsing
 * exception, or missing data, scales or fmt, surfaces as one FormatException.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// past用v4xファイルリーダ
    /// </summary>
    internal class V4xPastFileReader
        : PastEncodedAudioSourceReader
    {
        /// <summary>
        /// 内部スケールコレクション
        /// </summary>
        internal Dictionary<ScaleType, Scale> Scales { get; private set; }
        /// <summary>
        /// ファイル情報
        /// </summary>
        internal V4xFileInfo FileInfo { get; private set; }
        /// <summary>
        /// エラーメッセージ
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a past v4x encoded audio source format.");

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fileName">past波形データファイルパス</param>
        public V4xPastFileReader(string fileName) : base(fileName) { }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="inStream">ストリーム</param>
        /// <param name="releaseStream">ストリームのリリースを遅延させるための変数。</param>
        public V4xPastFileReader(System.IO.Stream inStream, bool releaseStream = true) : base(inStream, releaseStream) { }

        /// <summary>
        /// 波形データファイル
        /// </summary>
        internal override IEncodedSource EncodedSource { get { return new V4xFile(this); } }
        /// <summary>
        /// 実装フォーマット固有の情報の展開
        /// </summary>
        protected override void Init()
        {
            // Any exception in the block, such as a short fmt chunk running off the stream end,
            // becomes the stored FormatException.
            try
            {
                #region DWRDフォーマットで一つのチャンクにつなげられた音声データの展開
                RiffChunk chunk;
                // A missing "data" chunk leaves Data null for the finally check to reject.
                if (Chunks.TryGetChunk("data", out chunk))
                {
                    Data = new QuanenoRiffBytes(BinaryReader, chunk).Bytes;
                }
                #endregion
                #region DWRDフォーマットでencodeされた音声データに使用されるb4tb、b5tbスケールの展開
                // These tables use the argument 2 in IntFormatScaleToShortFormatScale, where the
                // ad5 reader uses 1.
                if (Chunks.TryGetChunk("b4tb", out chunk))
                {
                    if (Scales == null) Scales = new Dictionary<ScaleType, Scale>();
                    // Bit4 and Bit5 go under separate keys, so either table alone makes Scales
                    // non-null.
                    Scales.Add(ScaleType.Bit4, this.IntFormatScaleToShortFormatScale(new QuanenoRiffScale(BinaryReader, chunk).Scale, 2));
                }
                if (Chunks.TryGetChunk("b5tb", out chunk))
                {
                    if (Scales == null) Scales = new Dictionary<ScaleType, Scale>();
                    Scales.Add(ScaleType.Bit5, this.IntFormatScaleToShortFormatScale(new QuanenoRiffScale(BinaryReader, chunk).Scale, 2));
                }
                #endregion
                #region レート情報fmtチャンクの展開
                // The chunk body is read as a fixed sequence of seven Int32 values: rate, factor,
                // a skipped value, another skipped value, frame size, noise filter and
                // differential mode.
                if (Chunks.TryGetChunk("fmt ", out chunk))
                {
                    FileInfo = new V4xFileInfo();
                    // The stream position is saved here and restored at the end, so these direct
                    // reads leave the position unchanged for the caller.
                    var pos = BinaryReader.BaseStream.Position;
                    BinaryReader.BaseStream.Position = chunk.StreamPosition;
                    FileInfo.SamplesPerSecond = BinaryReader.ReadInt32();
                    // Only the low byte of the integer is kept by the cast; for example 0x0000010A
                    // becomes 0x0A and maps to v10.
                    FileInfo.Factor = VoiceEncodingFactorConverter.Convert((byte)BinaryReader.ReadInt32());
                    // The third integer is read only to advance past it.
                    BinaryReader.ReadInt32();
                    // HasQio is always false for this layout, whatever the skipped fields hold.
                    FileInfo.HasQio = false;
                    BinaryReader.ReadInt32();
                    // An empty channel list is assigned, so consumers never see null here.
                    FileInfo.SoftwareQioUsedChannel = new List<int>();
                    // The low byte selects the frame size: 0x40 gives Ns, and 0x20 or any unlisted
                    // byte gives Fs.
                    FileInfo.FrameSize = NY4VoiceFrameSizeConverter.Convert((byte)BinaryReader.ReadInt32());
                    // Only exactly 1 enables the filter; 0, 2 or -1 all give false.
                    FileInfo.NoiseFilter = BinaryReader.ReadInt32() == 1;
                    // The EQ flag has no field of its own in this layout and mirrors NoiseFilter.
                    FileInfo.NoiseFilterEq = FileInfo.NoiseFilter;
                    // As with the noise filter, only the value 1 turns differential mode on.
                    FileInfo.IsDifferentialMode = BinaryReader.ReadInt32() == 1;
                    chunk.EndChunk = true;
                    BinaryReader.BaseStream.Position = pos;
                }
                #endregion
            }
            catch { throw ErrorMessageException; }
            finally
            {
                // The enum and bool entries can only be null when FileInfo is null. The real
                // failures are therefore a missing "data", "fmt ", or both scale chunks.
                if (new object[]
                {
                    Data,
                    Scales,
                    FileInfo, FileInfo?.SamplesPerSecond, FileInfo?.Factor, FileInfo?.FrameSize,FileInfo?.NoiseFilter,FileInfo?.IsDifferentialMode,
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
        protected override string FormatId { get { return "v4x "; } }

        #region ファイル情報スロットライタ用ヘルパークラス
        /// <summary>
        /// 音声圧縮係数変換
        /// </summary>
        private static class VoiceEncodingFactorConverter
        {
            /// <summary>
            /// The search is linear over the table and returns the first factor whose byte matches.
            /// </summary>
            public static VoiceEncodingFactor Convert(byte value)
            {
                foreach (var pair in COLLECTION)
                {
                    if (pair.Value == value) return pair.Key;
                }
                // Unknown bytes such as 0x00 or 0x0e fall back to v06 instead of failing, so a
                // damaged factor field is not reported as a format error.
                return VoiceEncodingFactor.v06;
            }

            /// <summary>
            /// Bytes 0x01 through 0x0d map in order to v01 through v13.
            /// </summary>
            private static readonly Dictionary<VoiceEncodingFactor, byte> COLLECTION = new Dictionary<VoiceEncodingFactor, byte>
            {
                { VoiceEncodingFactor.v01, 0x01 },
                { VoiceEncodingFactor.v02, 0x02 },
                { VoiceEncodingFactor.v03, 0x03 },
                { VoiceEncodingFactor.v04, 0x04 },
                { VoiceEncodingFactor.v05, 0x05 },
                { VoiceEncodingFactor.v06, 0x06 },
                { VoiceEncodingFactor.v07, 0x07 },
                { VoiceEncodingFactor.v08, 0x08 },
                { VoiceEncodingFactor.v09, 0x09 },
                { VoiceEncodingFactor.v10, 0x0a },
                { VoiceEncodingFactor.v11, 0x0b },
                { VoiceEncodingFactor.v12, 0x0c },
                { VoiceEncodingFactor.v13, 0x0d },
            };
        }
        /// <summary>
        /// フレームサイズ変換
        /// </summary>
        private static class NY4VoiceFrameSizeConverter
        {
            /// <summary>
            /// The frame-size lookup works the same way as the factor lookup, comparing each stored
            /// byte to the input.
            /// </summary>
            public static NY4VoiceFrameSize Convert(byte value)
            {
                foreach (var pair in COLLECTION)
                {
                    if (pair.Value == value) return pair.Key;
                }
                // Any byte other than 0x40, for example 0x30, yields Fs.
                return NY4VoiceFrameSize.Fs;
            }

            private static readonly Dictionary<NY4VoiceFrameSize, byte> COLLECTION = new Dictionary<NY4VoiceFrameSize, byte>
            {
                {NY4VoiceFrameSize.Fs,0x20},
                {NY4VoiceFrameSize.Ns,0x40},
            };
        }
        #endregion
    }
}
