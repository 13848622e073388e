/*
 * Encodes frames in the non-differential 4-bit mode. Each sample is quantised on its own as an
 * offset from 512, so neither earlier samples nor DecodedVector affect the result. Encode tries
 * every scale row of ScalerND4 and drops any whose running error passes DSelectedFactor. ForceInto
 * searches with no cutoff. ForceNextFrameInto sizes the frame from QIO flags with a 20-unit
 * budget, forces it and appends to the shared lists.
 */
using Quaneno.Audio.Encode.Util;
using System;
using System.Collections.Generic;

namespace Quaneno.Audio.Encode.NY5
{
    internal class NY5EncodeND4 : Abstract_NY5Encode
    {
        #region コンストラクタ
        internal NY5EncodeND4(VoiceSource voiceSource, List<short> decodedVector, double dSelectedFactor, List<bool> checkMuteFrameArray, List<short> qIOCountInFrameArray)
            : base(voiceSource, decodedVector, dSelectedFactor, checkMuteFrameArray, qIOCountInFrameArray) { }
        #endregion

        #region インスタンスメソッド
        /// <summary>
        /// 非差分4ビットでエンコード可能な場合は[out]最小エラー。[ref]エンコード結果。[ref]デコード結果を返す 採用したスケール番号を返す。
        /// </summary>
        /// <param name="startIndex">VoiceBuffer の開始インデックス</param>
        /// <param name="frameSize">フレームサイズ</param>
        /// <param name="minFrameError">フレーム内の最小エラーを返す</param>
        /// <param name="encoded">エンコード済みのバイト配列 ND4</param>
        /// <param name="decoded">デコード済みのバイト配列 ND4</param>
        /// <returns>エンコード可能なら採用したスケールを返す</returns>
        public override int Encode(int startIndex, int frameSize, out double minFrameError, ref short[] encoded, ref short[] decoded)
        {
            short[] pScrean = new short[frameSize];
            short[] processFrame = new short[frameSize];
            double[] dErrorVector = new double[Scale.ScalerND4.GetLength(0)];
            bool[] checkErrNow = new bool[dErrorVector.Length];
            short[,] encodeBufferVector = new short[dErrorVector.Length, frameSize];

            #region PCMVoiceBufferに当該フレームサイズ分を左詰めでコピー
            // Offsets and lengths are in bytes, twice the sample counts.
            Buffer.BlockCopy(VoiceData.PCM10BitVector, startIndex * 2, pScrean, 0, frameSize * 2);
            #endregion

            // Centres the 10-bit samples on 512, so 0..1023 becomes -512..511 before quantising.
            for (int j = 0; j < frameSize; j++)
            {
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
                    short sign;
                    // The code is the first column whose threshold exceeds the sample's magnitude.
                    short absvalue = processFrame[i] < 0 ? (short)(-processFrame[i]) : processFrame[i];
                    for (sign = 0; sign < Scale.ScalerND4.GetLength(1); sign++)
                    {
                        if (absvalue < Scale.ScalerND4[scale, sign])
                            break;
                    }
                    // Negative samples get negative codes; a negative sample that rounds to 0
                    // stays code 0.
                    if (processFrame[i] < 0)
                    {
                        sign = (short)(-sign);
                    }
                    encodeBufferVector[scale, i] = sign;
                    #endregion
                    #region デコード処理
                    // Negative codes decode downward from 511, and zero or positive codes decode
                    // upward from 512. Both read NonDifferentialTable at twice the code: code -2
                    // gives 511 minus column 4, and code 2 gives 512 plus column 4.
                    if (encodeBufferVector[scale, i] < 0)
                        scrn[i] = (short)(511 - Scale.NonDifferentialTable[scale, -encodeBufferVector[scale, i] * 2]);
                    else
                        scrn[i] = (short)(512 + Scale.NonDifferentialTable[scale, encodeBufferVector[scale, i] * 2]);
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
                // Only a scale that was not dropped and has a strictly lower error replaces the
                // best, so ties keep the lower index; decoded tracks the current best.
                if (!checkErrNow[scale] && dErrorVector[scale] < minFrameError)
                {
                    minFrameError = dErrorVector[scale];
                    success = scale;
                    Buffer.BlockCopy(scrn, 0, decoded, 0, frameSize * 2);
                }
            }

            if (success != -1)
            {
                // Copies the winning row from success × frameSize × 2 bytes into the buffer. With
                // no winner, encoded is unchanged and -1 is returned.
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
            // Forced search with no cutoff. The loop below runs over a fixed 64 scale rows, so
            // NonDifferentialTable must have at least 64 rows for these buffers to hold them.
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
                // Same centring on 512 as Encode.
                processFrame[j] = (short)(pScrean[j] - 512);
            }
            double minFrameError = Double.MaxValue;
            int success = -1;

            for (int i = 0; i < 64; i++)
            {
                dErrorVector[i] = 0;
                for (int j = 0; j < frameSize; j++)
                {
                    // With bitMode 4 and differential false, OptimumValueD reads ScalerND4 and
                    // clamps codes to ±7.
                    encodeBufferVector[i, j] = OptimumValueD(processFrame[j], i, 4, false);
                    if (encodeBufferVector[i, j] < 0)
                    {
                        // Decodes from 511 or 512 using twice the code as the column, then clamps
                        // to 0..1023.
                        decodeBufferVector[i, j] = (short)(511 - Scale.NonDifferentialTable[i, -encodeBufferVector[i, j] * 2]);
                        if (decodeBufferVector[i, j] < 0)
                            decodeBufferVector[i, j] = 0;
                    }
                    else
                    {
                        decodeBufferVector[i, j] = (short)(512 + Scale.NonDifferentialTable[i, encodeBufferVector[i, j] * 2]);
                        if (decodeBufferVector[i, j] > 1023)
                            decodeBufferVector[i, j] = 1023;
                    }

                    dErrorVector[i] += Math.Pow(pScrean[j] - decodeBufferVector[i, j], 2);
                }
                // A strictly lower total error is needed, so ties keep the lower scale index.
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
        /// Sizes the next frame from startIndex, force-encodes it as non-differential 4-bit, and
        /// reports length, mode, flag and scale.
        /// </summary>
        public override int ForceNextFrameInto(int startIndex, out int frameSize, ref int bitMode, ref bool differential, ref int scale, ref short[] encoded, ref short[] decoded)
        {
            int ret = -1;
            int fsize;

            short qioCount = 0;
            short size = 0;
            #region フレームサイズ
            // This branch needs more than 20 samples left. A flagged sample counts twice, and the
            // scan stops once samples plus flags reach 20; for example, 18 samples with 2 flags
            // make a frame of 18.
            if (startIndex + Constants.FrameSize4Bit < VoiceData.PCM10BitVector.Length)
            {
                for (int j = 0; j < Constants.FrameSize4Bit; ++j)
                {
                    size++;
                    if (VoiceData.QIOVector[startIndex + j])
                    {
                        qioCount++;
                    }
                    if (qioCount + size >= Constants.FrameSize4Bit)
                    {
                        break;
                    }
                }
                fsize = size;
            }
            else if (startIndex < VoiceData.PCM10BitVector.Length)
            {
                // Near the end only the remaining samples are scanned, so the last frame may fall
                // short of the budget.
                for (int j = 0; j < VoiceData.PCM10BitVector.Length - startIndex; ++j)
                {
                    size++;
                    if (VoiceData.QIOVector[startIndex + j])
                    {
                        qioCount++;
                        if (qioCount + size >= Constants.FrameSize4Bit)
                        {
                            break;
                        }
                    }
                    if (qioCount + size >= Constants.FrameSize4Bit)
                    {
                        break;
                    }
                }
                fsize = size;
            }
            else
            {
                // At or past the end, frameSize is 0, -1 is returned and the lists are unchanged.
                fsize = 0;
            }
            #endregion

            if (fsize > 0)
            {
                encoded = new short[fsize];
                decoded = new short[fsize];
                ret = scale = ForceInto(startIndex, fsize, ref encoded, ref decoded);
                bitMode = 4;
                // Reported as non-differential, the opposite of the D4 encoder that shares this
                // budget.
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
