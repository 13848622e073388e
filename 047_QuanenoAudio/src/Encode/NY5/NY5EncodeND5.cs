/*
 * Encodes frames in the non-differential 5-bit mode. Each sample is quantised independently as an
 * offset from 512, with codes up to ±15 and a table indexed by the code itself. Encode tries every
 * ScalerND5 row with an error cutoff at DSelectedFactor. ForceInto tries every row with no cutoff.
 * ForceNextFrameInto uses a 16-unit budget and may move a QIO flag inside VoiceData so the frame
 * fits exactly, then appends to the shared lists.
 */
using Quaneno.Audio.Encode.Util;
using System;
using System.Collections.Generic;

namespace Quaneno.Audio.Encode.NY5
{
    internal class NY5EncodeND5 : Abstract_NY5Encode
    {
        #region コンストラクタ
        internal NY5EncodeND5(VoiceSource voiceSource, List<short> decodedVector, double dSelectedFactor, List<bool> checkMuteFrameArray, List<short> qIOCountInFrameArray)
            : base(voiceSource, decodedVector, dSelectedFactor, checkMuteFrameArray, qIOCountInFrameArray) { }
        #endregion

        #region インスタンスメソッド
        /// <summary>
        /// 非差分5ビットでエンコード可能な場合は[out]最小エラー。[ref]エンコード結果。[ref]デコード結果を返す 採用したスケール番号を返す。
        /// </summary>
        /// <param name="startIndex">VoiceBuffer の開始インデックス</param>
        /// <param name="frameSize">フレームサイズ</param>
        /// <param name="minFrameError">フレーム内の最小エラーを返す</param>
        /// <param name="encoded">エンコード済みのバイト配列 ND5</param>
        /// <param name="decoded">デコード済みのバイト配列 ND5</param>
        /// <returns>エンコード可能なら採用したスケールを返す</returns>
        public override int Encode(int startIndex, int frameSize, out double minFrameError, ref short[] encoded, ref short[] decoded)
        {
            short[] pScrean = new short[frameSize];
            short[] processFrame = new short[frameSize];
            double[] dErrorVector = new double[Scale.ScalerND5.GetLength(0)];
            bool[] checkErrNow = new bool[dErrorVector.Length];
            short[,] encodeBufferVector = new short[dErrorVector.Length, frameSize];

            #region PCMVoiceBufferに当該フレームサイズ分を左詰めでコピー
            // BlockCopy offsets and lengths are in bytes, twice the sample counts.
            Buffer.BlockCopy(VoiceData.PCM10BitVector, startIndex * 2, pScrean, 0, frameSize * 2);
            #endregion

            for (int j = 0; j < frameSize; j++)
            {
                // Centres samples on 512, so the codes are symmetric around the midpoint.
                processFrame[j] = (short)(pScrean[j] - 512);
            }

            minFrameError = Double.MaxValue;
            int success = -1;

            for (int scale = 0; scale < dErrorVector.Length; scale++) // すべてのスケールを試す。
            {
                short[] scrn = new short[frameSize];

                for (int i = 0; i < frameSize; i++) // フレームサイズ回まわす
                {
                    #region エンコード処理
                    int sign;
                    // The code is the first column whose threshold exceeds the sample's magnitude;
                    // a magnitude beyond every threshold leaves the column count.
                    for (sign = 0; sign < Scale.ScalerND5.GetLength(1); sign++)
                    {
                        if (Math.Abs(processFrame[i]) < Scale.ScalerND5[scale, sign])
                        {
                            break;
                        }
                    }

                    // Negative samples get negative codes, except that a negative sample rounding
                    // to 0 keeps code 0.
                    if (processFrame[i] < 0)
                    {
                        sign = -sign;
                    }
                    encodeBufferVector[scale, i] = (short)(sign);
                    #endregion
                    #region デコード処理
                    // NonDifferentialTable is read at the code itself, not twice it as in 4-bit
                    // mode: code -3 gives 511 minus column 3, and code 3 gives 512 plus column 3.
                    if (encodeBufferVector[scale, i] < 0)
                        scrn[i] = (short)(511 - Scale.NonDifferentialTable[scale, -encodeBufferVector[scale, i]]);
                    else
                        scrn[i] = (short)(512 + Scale.NonDifferentialTable[scale, encodeBufferVector[scale, i]]);
                    #endregion
                    #region エラー演算
                    dErrorVector[scale] += Math.Pow(pScrean[i] - scrn[i], 2);
                    #endregion
                    #region 枝狩り
                    // Once the running error passes DSelectedFactor, this scale is set to -1,
                    // flagged as dropped, and the rest of the frame is skipped.
                    if (dErrorVector[scale] > DSelectedFactor)
                    {
                        dErrorVector[scale] = -1;
                        checkErrNow[scale] = true;
                        break;
                    }
                    #endregion
                }

                // A strictly lower error is needed, so ties keep the lower scale; decoded is
                // rewritten at each new best.
                if (!checkErrNow[scale] && dErrorVector[scale] < minFrameError)
                {
                    minFrameError = dErrorVector[scale];
                    success = scale;
                    Buffer.BlockCopy(scrn, 0, decoded, 0, frameSize * 2);
                }

            }

            if (success != -1)
            {
                // The winning row begins success × frameSize × 2 bytes into the row-ordered
                // buffer. With no winner, -1 is returned and encoded is untouched.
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
            // Forced search over every row of NonDifferentialTable with no cutoff, keeping the
            // lowest total squared error.
            short[] pScrean = new short[frameSize];
            short[] processFrame = new short[frameSize];
            double[] dErrorVector = new double[Scale.NonDifferentialTable.GetLength(0)];
            short[,] encodeBufferVector = new short[dErrorVector.Length, frameSize];
            short[,] decodeBufferVector = new short[dErrorVector.Length, frameSize];

            #region PCMVoiceBufferに当該フレームサイズ分を左詰めでコピー
            Buffer.BlockCopy(VoiceData.PCM10BitVector, startIndex * 2, pScrean, 0, frameSize * 2);
            #endregion

            for (int j = 0; j < frameSize; j++)
            {
                processFrame[j] = (short)(pScrean[j] - 512);
            }
            double minFrameError = Double.MaxValue;
            int success = -1;

            for (int i = 0; i < dErrorVector.Length; i++)
            {
                for (int j = 0; j < frameSize; j++)
                {
                    // With bitMode 5 and differential false, OptimumValueD reads ScalerND5 and
                    // clamps codes to ±15.
                    encodeBufferVector[i, j] = OptimumValueD(processFrame[j], i, 5, false);
                    if (encodeBufferVector[i, j] < 0)
                    {
                        // Negative codes decode down from 511 and the rest up from 512, with the
                        // result clamped to 0..1023.
                        decodeBufferVector[i, j] = (short)(511 - Scale.NonDifferentialTable[i, -encodeBufferVector[i, j]]);
                        if (decodeBufferVector[i, j] < 0)
                            decodeBufferVector[i, j] = 0;
                    }
                    else
                    {
                        decodeBufferVector[i, j] = (short)(512 + Scale.NonDifferentialTable[i, encodeBufferVector[i, j]]);
                        if (decodeBufferVector[i, j] > 1023)
                            decodeBufferVector[i, j] = 1023;
                    }

                    dErrorVector[i] += Math.Pow(pScrean[j] - decodeBufferVector[i, j], 2);
                }
                // Ties keep the lower scale index, because the comparison is strict.
                if (dErrorVector[i] < minFrameError)
                {
                    minFrameError = dErrorVector[i];
                    success = i;
                }
            }

            // Both the code row and the decoded row of the winner are copied out.
            Buffer.BlockCopy(encodeBufferVector, success * encodeBufferVector.GetLength(1) * 2, encoded, 0, frameSize * 2);
            Buffer.BlockCopy(decodeBufferVector, success * decodeBufferVector.GetLength(1) * 2, decoded, 0, frameSize * 2);
            return success;
        }

        /// <summary>
        /// Sizes the next frame from startIndex with a 16-unit budget, force-encodes it as
        /// non-differential 5-bit, and reports length, mode, flag and scale.
        /// </summary>
        public override int ForceNextFrameInto(int startIndex, out int frameSize, ref int bitMode, ref bool differential, ref int scale, ref short[] encoded, ref short[] decoded)
        {
            int ret = -1;
            int fsize;

            short qioCount = 0;
            short size = 0;
            #region フレームサイズ
            // This branch needs more than 16 samples left. Each sample adds 1 and each flagged
            // sample a further 1, and the scan stops once the sum reaches 16.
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
                // The sum overshoots to 17 only when the last sample is flagged. Its flag then
                // moves to the nearest earlier unflagged sample and the sample leaves the frame.
                // E.g., 12 samples with 2 flags make 14, 13 with 3 make 16; but 10 samples with 5
                // flags then a flagged 11th give 17, so the frame becomes 10 samples with 6 flags.
                if (qioCount + size > Constants.FrameSize5Bit)
                {
                    if (VoiceData.QIOVector[startIndex + size - 1])
                    {
                        // This changes VoiceData.QIOVector in place, so every later reader of the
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
                // shorter.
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
                // The chosen scale is both returned and written to scale.
                ret = scale = ForceInto(startIndex, fsize, ref encoded, ref decoded);
                bitMode = 5;
                differential = false;
                // Appends one entry per forced frame to each shared list, in frame order.
                CheckMuteFrameArray.Add(false);
                QIOCountInFrameArray.Add(qioCount);
            }
            frameSize = fsize;
            return ret;
        }
        #endregion
    }
}
