/*
 * Encodes frames in the differential 5-bit mode. It works like the 4-bit differential encoder but
 * with codes up to ±15, a table indexed by the code itself, and a 16-unit frame budget. Encode
 * tries every scale with an error cutoff at DSelectedFactor; ForceInto always picks one.
 * ForceNextFrameInto can move a QIO flag inside VoiceData so that a frame fits its budget exactly,
 * then forces the frame and appends to the shared mute and QIO lists.
 */
using Quaneno.Audio.Encode.Util;
using System;
using System.Collections.Generic;

namespace Quaneno.Audio.Encode.NY5
{
    internal class NY5EncodeD5 : Abstract_NY5Encode
    {
        #region コンストラクタ
        internal NY5EncodeD5(VoiceSource voiceSource, List<short> decodedVector, double dSelectedFactor, List<bool> checkMuteFrameArray, List<short> qIOCountInFrameArray)
            : base(voiceSource, decodedVector, dSelectedFactor, checkMuteFrameArray, qIOCountInFrameArray) { }
        #endregion

        #region インスタンスメソッド
        /// <summary>
        /// 差分5ビットでエンコード可能な場合は[out]最小エラー。[ref]エンコード結果。[ref]デコード結果を返す 採用したスケール番号を返す。
        /// </summary>
        /// <param name="startIndex">PCM の開始インデックス</param>
        /// <param name="frameSize">フレームサイズ</param>
        /// <param name="minFrameError">フレーム内の最小エラーを返す</param>
        /// <param name="encoded">エンコード済みのバイト配列 D5</param>
        /// <param name="decoded">デコード済みのバイト配列 D5</param>
        /// <returns>エンコード可能なら採用したスケールを返す</returns>
        public override int Encode(int startIndex, int frameSize, out double minFrameError, ref short[] encoded, ref short[] decoded)
        {
            // Per scale row of ScalerD5 this keeps a running error, a dropped flag and a row of
            // codes.
            short[] pScrean = new short[frameSize];
            double[] dErrorVector = new double[Scale.ScalerD5.GetLength(0)];
            bool[] checkErrNow = new bool[dErrorVector.Length];
            short[,] encodeBufferVector = new short[dErrorVector.Length, frameSize];

            #region PCMVoiceBufferに当該フレームサイズ分を左詰めでコピー
            // BlockCopy offsets and lengths are in bytes, so they are twice the sample counts.
            Buffer.BlockCopy(VoiceData.PCM10BitVector, startIndex * 2, pScrean, 0, frameSize * 2);
            #endregion

            minFrameError = Double.MaxValue;
            int success = -1;

            for (int scale = 0; scale < dErrorVector.Length; scale++) // すべてのスケールを試す。
            {
                short[] scrn = new short[frameSize];
                // Prediction starts from 512 at the start of the signal, and otherwise from the
                // decoded sample just before the frame.
                short oldscrn = (short)(startIndex == 0 ? 512 : DecodedVector[startIndex - 1]);

                for (int i = 0; i < frameSize; i++) // フレームサイズ回まわす
                {
                    int sign;
                    // The step from the current prediction is compared by magnitude with this
                    // scale's thresholds, taking the first column above it.
                    short a = (short)(pScrean[i] - oldscrn);
                    for (sign = 0; sign < Scale.ScalerD5.GetLength(1); sign++)
                    {
                        if (Math.Abs(a) < Scale.ScalerD5[scale, sign])
                            break;
                    }

                    // A negative step that rounds to code 0 goes to the addition branch, so code 0
                    // always steps upward.
                    if (a < 0 && sign != 0)
                    {
                        // DifferentialTable is read at the code itself, not twice it as in 4-bit
                        // mode. The result is clamped to 0..1023 and becomes the next prediction.
                        scrn[i] = (short)(oldscrn - Scale.DifferentialTable[scale, sign]);
                        if (scrn[i] < 0)
                            scrn[i] = 0;
                        sign = -sign;
                    }
                    else
                    {
                        scrn[i] = (short)(oldscrn + Scale.DifferentialTable[scale, sign]);
                        if (scrn[i] > 1023)
                            scrn[i] = 1023;
                    }
                    encodeBufferVector[scale, i] = (short)(sign);
                    oldscrn = scrn[i];

                    dErrorVector[scale] += Math.Pow(pScrean[i] - scrn[i], 2);

                    // Once the running error passes DSelectedFactor, this scale gets error -1, is
                    // flagged as dropped, and the rest of the frame is skipped.
                    if (dErrorVector[scale] > DSelectedFactor)
                    {
                        dErrorVector[scale] = -1;
                        checkErrNow[scale] = true;
                        break;
                    }

                }
                // A strictly lower error is needed to replace the best, so the lowest scale index
                // wins ties. decoded always holds the current best reconstruction.
                if (!checkErrNow[scale] && dErrorVector[scale] < minFrameError)
                {
                    minFrameError = dErrorVector[scale];
                    success = scale;
                    Buffer.BlockCopy(scrn, 0, decoded, 0, frameSize * 2);
                }
            }
            if (success != -1)
            {
                // The winning row starts success × frameSize × 2 bytes into the row-ordered
                // buffer. When every scale was dropped, encoded is unchanged and -1 is returned.
                Buffer.BlockCopy(encodeBufferVector, success * encodeBufferVector.GetLength(1) * 2, encoded, 0, frameSize * 2);
            }
            return success;
        }

        /// <summary>
        /// 強制的にエンコードする
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="frameSize"></param>
        /// <param name="encoded"></param>
        /// <param name="decoded"></param>
        /// <returns></returns>
        public override int ForceInto(int startIndex, int frameSize, ref short[] encoded, ref short[] decoded)
        {
            // Tries every row of DifferentialTable with no cutoff and keeps the lowest total
            // squared error, copying out both codes and reconstruction.
            short[] pScrean = new short[frameSize];
            short[] scrn = new short[frameSize];
            double[] dErrorVector = new double[Scale.DifferentialTable.GetLength(0)];
            short[,] encodeBufferVector = new short[dErrorVector.Length, frameSize];
            short[,] decodeBufferVector = new short[dErrorVector.Length, frameSize];

            #region PCMVoiceBufferに当該フレームサイズ分を左詰めでコピー
            Buffer.BlockCopy(VoiceData.PCM10BitVector, startIndex * 2, pScrean, 0, frameSize * 2);
            #endregion

            double minFrameError = Double.MaxValue;
            int success = -1;

            for (int i = 0; i < dErrorVector.Length; i++)
            {
                short oldscrn = (short)(startIndex == 0 ? 512 : DecodedVector[startIndex - 1]);

                for (int j = 0; j < frameSize; j++)
                {
                    // scrn holds the raw step from the previous reconstruction here.
                    scrn[j] = (short)(pScrean[j] - oldscrn);
                    // With bitMode 5, OptimumValueD allows codes up to ±15 and clamps larger steps
                    // to the top code.
                    encodeBufferVector[i, j] = OptimumValueD(scrn[j], i, 5, true);
                    if (encodeBufferVector[i, j] < 0)
                    {
                        decodeBufferVector[i, j] = (short)(oldscrn - Scale.DifferentialTable[i, -encodeBufferVector[i, j]]);
                        if (decodeBufferVector[i, j] < 0)
                            decodeBufferVector[i, j] = 0;
                    }
                    else
                    {
                        decodeBufferVector[i, j] = (short)(oldscrn + Scale.DifferentialTable[i, encodeBufferVector[i, j]]);
                        if (decodeBufferVector[i, j] > 1023)
                            decodeBufferVector[i, j] = 1023;
                    }
                    // Each scale chains from its own reconstruction, so every row is a
                    // self-consistent decode.
                    oldscrn = decodeBufferVector[i, j];
                    dErrorVector[i] += Math.Pow(pScrean[j] - decodeBufferVector[i, j], 2);
                }
                if (dErrorVector[i] < minFrameError)
                {
                    minFrameError = dErrorVector[i];
                    success = i;
                }
            }
            Buffer.BlockCopy(encodeBufferVector, success * encodeBufferVector.GetLength(1) * 2, encoded, 0, frameSize * 2);
            Buffer.BlockCopy(decodeBufferVector, success * decodeBufferVector.GetLength(1) * 2, decoded, 0, frameSize * 2);
            return success;
        }

        /// <summary>
        /// Sizes the next frame from startIndex with a 16-unit budget, force-encodes it as
        /// differential 5-bit, and reports length, mode, flag and scale.
        /// </summary>
        public override int ForceNextFrameInto(int startIndex, out int frameSize, ref int bitMode, ref bool differential, ref int scale, ref short[] encoded, ref short[] decoded)
        {
            int ret = -1;
            int fsize;

            short qioCount = 0;
            short size = 0;
            #region フレームサイズ
            // This branch needs more than 16 samples left. Each sample adds 1 to the budget count
            // and each flagged sample adds a further 1; the scan stops once the count reaches 16.
            if (startIndex + Constants.FrameSize5Bit < VoiceData.PCM10BitVector.Length)
            {
                for (int j = 0; j < Constants.FrameSize5Bit; ++j)
                {
                    size++;
                    if (VoiceData.QIOVector[startIndex + j])
                    {
                        qioCount++;
                    }
                    if (qioCount + size >= Constants.FrameSize5Bit)
                    {
                        break;
                    }
                }
                // Because a flagged sample adds 2, the count can overshoot to 17 only when the
                // last sample is flagged. Its flag then moves to the nearest earlier unflagged
                // sample and that last sample is dropped. E.g., 10 samples with 5 flags count 15;
                // a flagged 11th makes 17, so the frame shrinks to 10 samples with 6 flags, which
                // is 16, and qioCount stays 6.
                if (qioCount + size > Constants.FrameSize5Bit)
                {
                    if (VoiceData.QIOVector[startIndex + size - 1])
                    {
                        // This writes VoiceData.QIOVector itself, so every later reader of the
                        // flags sees the moved flag.
                        VoiceData.QIOVector[startIndex + size - 1] = false;
                        for (int k = startIndex + size - 2; k >= startIndex; k--)
                        {
                            if (!VoiceData.QIOVector[k])
                            {
                                VoiceData.QIOVector[k] = true;
                                break;
                            }
                        }
                        size--;
                    }

                }
                fsize = size;
            }
            else if (startIndex < VoiceData.PCM10BitVector.Length)
            {
                // Near the end only the remaining samples are scanned, so the last frame may be
                // shorter and needs no overshoot handling.
                for (int j = 0; j < VoiceData.PCM10BitVector.Length - startIndex; ++j)
                {
                    size++;
                    if (VoiceData.QIOVector[startIndex + j])
                    {
                        qioCount++;
                    }

                    if (qioCount + size >= Constants.FrameSize5Bit)
                    {
                        break;
                    }
                }
                fsize = size;
            }
            else
            {
                // At or past the end, frameSize is 0, -1 is returned and nothing is appended.
                fsize = 0;
            }
            #endregion

            if (fsize > 0)
            {
                encoded = new short[fsize];
                decoded = new short[fsize];
                ret = scale = ForceInto(startIndex, fsize, ref encoded, ref decoded);
                bitMode = 5;
                differential = true;
                // One entry per forced frame is appended to each shared list, in the order frames
                // are forced.
                CheckMuteFrameArray.Add(false);
                QIOCountInFrameArray.Add(qioCount);
            }
            frameSize = fsize;
            return ret;
        }
        #endregion
    }
}
