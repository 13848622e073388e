/*
 * Base for the four NY5 frame encoders. It holds the source PCM samples and QIO flags, the running
 * decoded output, and the per-frame lists that subclasses read or append to. It also holds the
 * pruning threshold that Encode uses. The constructor stores the same list instances the caller
 * passes, so all encoders built from those lists share one frame sequence. OptimumValueD is the
 * shared quantiser that the ForceInto implementations use.
 */
using Quaneno.Audio.Encode.Util;
using System.Collections.Generic;

namespace Quaneno.Audio.Encode.NY5
{
    /// <summary>
    /// NY5 Encoder
    /// </summary>
    internal abstract class Abstract_NY5Encode : INY5Encode
    {
        #region プロパティ
        /// <summary>
        /// Source Voice data
        /// </summary>
        public VoiceSource VoiceData { get; }

        /// <summary>
        /// Decoded NX1 vector
        /// </summary>
        public List<short> DecodedVector { get; }

        /// <summary>
        /// 使用しているフレームのエラーベクトル目標値投影係数
        /// </summary>
        public double DSelectedFactor { get; }

        /// <summary>
        /// 無音フレームフラグのリスト
        /// </summary>
        public List<bool> CheckMuteFrameArray { get; }

        /// <summary>
        /// フレーム内のQIOのカウント
        /// </summary>
        public List<short> QIOCountInFrameArray { get; }
        #endregion プロパティ

        #region コンストラクタ
        /// <summary>
        /// The references are stored as given. DecodedVector must already hold decoded samples up
        /// to the start of any frame a differential subclass encodes, because those subclasses read
        /// the sample just before the frame.
        /// </summary>
        protected Abstract_NY5Encode(VoiceSource voiceSource, List<short> decodedVector, double dSelectedFactor, List<bool> checkMuteFrameArray, List<short> qIOCountInFrameArray)
        {
            VoiceData = voiceSource;
            DecodedVector = decodedVector;
            DSelectedFactor = dSelectedFactor;
            CheckMuteFrameArray = checkMuteFrameArray;
            QIOCountInFrameArray = qIOCountInFrameArray;
        }
        #endregion

        #region 抽象メソッド
        public abstract int Encode(int startIndex, int frameSize, out double minFrameError, ref short[] encoded, ref short[] decoded);

        public abstract int ForceInto(int startIndex, int frameSize, ref short[] encoded, ref short[] decoded);

        public abstract int ForceNextFrameInto(int startIndex, out int frameSize, ref int bitMode, ref bool differential, ref int scale, ref short[] encoded, ref short[] decoded);
        #endregion

        #region 共通メソッド
        /// <summary>
        /// Returns the signed code for value in row iScalerIndex of the scaler table chosen by
        /// bitMode (5, or anything else) and differential. The code is the smallest column whose
        /// threshold exceeds the magnitude, or the last allowed column when none does. For example,
        /// if a row began 4, 10, 20, a value of -12 would give -2.
        /// </summary>
        protected short OptimumValueD(short value, int iScalerIndex, int bitMode, bool differential)
        {
            short sign = 0;
            bool found = false;

            // スケーラフレームサイズ
            short scaleFrameSize = (short)(bitMode == 5 ? 16 : 8);

            // Vscaler
            double[,] vscaler = bitMode == 5 ? differential ? Scale.ScalerD5 : Scale.ScalerND5 : differential ? Scale.ScalerD4 : Scale.ScalerND4;

            short iValue = value < 0 ? (short)(-value) : value;

            while (!found && sign < scaleFrameSize)
            {
                // 符号なしの場合
                if (iValue < vscaler[iScalerIndex, sign])
                {
                    found = true;
                }
                else
                {
                    sign++;
                }
            }

            // 最大値を探している場合
            if (!found)
            {
                // If no threshold exceeded the magnitude, the loop left sign one past the last
                // column. This steps it back to 15 for 5-bit or 7 otherwise, so large values clamp
                // to the top code.
                sign--;
            }

            if (value < 0)
            {
                // Negating zero gives zero, so small negative and small positive values share code
                // 0.
                sign = (short)(-sign);
            }

            return sign;

        }
        #endregion
    }
}
