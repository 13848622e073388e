/*
 * Encodes frames in the differential 4-bit mode, where each sample is a quantised step from the
 * previously reconstructed sample. Every scale row is tried and the one with the lowest total
 * squared error is kept. Encode drops any scale whose running error passes DSelectedFactor and
 * returns -1 when all are dropped. ForceInto has no such cutoff. ForceNextFrameInto chooses the
 * frame length from the QIO flags, calls ForceInto and appends the frame to the shared mute and
 * QIO lists.
 */
using Quaneno.Audio.Encode.Util;
using System;
using System.Collections.Generic;

namespace Quaneno.Audio.Encode.NY5
{
    internal class NY5EncodeD4 : Abstract_NY5Encode
    {
        #region コンストラクタ
        internal NY5EncodeD4(VoiceSource voiceSource, List<short> decodedVector, double dSelectedFactor, List<bool> checkMuteFrameArray, List<short> qIOCountInFrameArray)
            : base(voiceSource, decodedVector, dSelectedFactor, checkMuteFrameArray, qIOCountInFrameArray) { }
        #endregion

        #region インスタンスメソッド
        /// <summary>
        /// If you can encode 4D ~ [out] minimum error. [Ref] encode result. [Ref] decode result Return the winning scale
        /// </summary>
        /// <param name="startIndex">PCM start index</param>
        /// <param name="frameSize">フレームサイズ</param>
        /// <param name="minFrameError">Returns the minimum error in the frame</param>
        /// <param name="encoded">Encoded byte array D4</param>
        /// <param name="decoded">Decoded byte array D4</param>
        /// <returns>Returns the winning scale if it can be encoded</returns>
        public override int Encode(int startIndex, int frameSize, out double minFrameError, ref short[] encoded, ref short[] decoded)
        {
            // Per scale row of ScalerD4 this keeps a running error, a dropped flag and a row of
            // codes.
            short[] pScrean = new short[frameSize];
            double[] dErrorVector = new double[Scale.ScalerD4.GetLength(0)];
            bool[] checkErrNow = new bool[dErrorVector.Length];
            short[,] encodeBufferVector = new short[dErrorVector.Length, frameSize];

            #region PCMVoiceBufferに当該フレームサイズ分を左詰めでコピー
            // Buffer.BlockCopy works in bytes, so sample counts and offsets are doubled for
            // two-byte shorts.
            Buffer.BlockCopy(VoiceData.PCM10BitVector, startIndex * 2, pScrean, 0, frameSize * 2);
            #endregion

            minFrameError = Double.MaxValue;
            int success = -1;

            for (int i = 0; i < dErrorVector.Length; i++)
            {
                short[] scrn = new short[frameSize];
                // Prediction starts from 512 at the very start of the signal, and otherwise from
                // the last decoded sample before the frame, so decoding runs on across frame
                // boundaries.
                short oldscrn = (short)(startIndex == 0 ? 512 : DecodedVector[startIndex - 1]);

                for (int j = 0; j < frameSize; j++)
                {
                    short a = (short)(pScrean[j] - oldscrn);
                    short sign = 0;
                    short a1 = a < 0 ? (short)(-a) : a;
                    // Stops at the first column whose threshold exceeds the step magnitude. A step
                    // beyond every threshold leaves sign equal to the column count.
                    for (; sign < Scale.ScalerD4.GetLength(1); sign++)
                    {
                        if (a1 < Scale.ScalerD4[i, sign])
                            break;
                    }

                    // A negative step that rounds to code 0 takes the addition branch, so code 0
                    // always reconstructs upward by the column-0 table entry.
                    if (a < 0 && sign != 0)
                    {
                        // The table is read at twice the code, and the result is clamped to
                        // 0..1023. The clamped value, not the source sample, becomes the next
                        // prediction, matching what a decoder would produce.
                        scrn[j] = (short)(oldscrn - Scale.DifferentialTable[i, sign * 2]);
                        if (scrn[j] < 0)
                            scrn[j] = 0;
                        sign = (short)(-sign);
                    }
                    else
                    {
                        scrn[j] = (short)(oldscrn + Scale.DifferentialTable[i, sign * 2]);
                        if (scrn[j] > 1023)
                            scrn[j] = 1023;
                    }

                    encodeBufferVector[i, j] = sign;
                    oldscrn = scrn[j];
                    dErrorVector[i] += Math.Pow(pScrean[j] - scrn[j], 2);
                    // Once the running error passes DSelectedFactor, the scale is marked dropped
                    // with error -1 and the rest of the frame is skipped.
                    if (dErrorVector[i] > DSelectedFactor)
                    {
                        dErrorVector[i] = -1;
                        checkErrNow[i] = true;
                        break;
                    }

                }
                // Only a scale that was not dropped and has a strictly lower error wins, so ties
                // keep the lower index. decoded is overwritten at each new best and ends holding
                // the winner's reconstruction.
                if (!checkErrNow[i] && dErrorVector[i] < minFrameError)
                {
                    minFrameError = dErrorVector[i];
                    success = i;
                    Buffer.BlockCopy(scrn, 0, decoded, 0, frameSize * 2);
                }
            }

            if (success != -1)
            {
                // The 2D buffer is stored row after row, so the winning row starts at success ×
                // frameSize × 2 bytes; scale 3 with 20 samples starts at byte 120. When every
                // scale was dropped, encoded is left untouched, minFrameError stays
                // Double.MaxValue and -1 is returned.
                Buffer.BlockCopy(encodeBufferVector, success * encodeBufferVector.GetLength(1) * 2, encoded, 0, frameSize * 2);
            }
            return success;
        }

        /// <summary>
        /// Runs the same search as Encode without dropping any scale. Steps are quantised through
        /// OptimumValueD, so steps beyond the top threshold clamp to code ±7. The lowest total
        /// error wins, and its codes and reconstruction are both copied out.
        /// </summary>
        public override int ForceInto(int startIndex, int frameSize, ref short[] encoded, ref short[] decoded)
        {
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
                    // scrn holds the raw step from the last reconstruction here, not a decoded
                    // sample.
                    scrn[j] = (short)(pScrean[j] - oldscrn);
                    encodeBufferVector[i, j] = OptimumValueD(scrn[j], i, 4, true);
                    if (encodeBufferVector[i, j] < 0)
                    {
                        decodeBufferVector[i, j] = (short)(oldscrn - Scale.DifferentialTable[i, -encodeBufferVector[i, j] * 2]);
                        if (decodeBufferVector[i, j] < 0)
                            decodeBufferVector[i, j] = 0;
                    }
                    else
                    {
                        decodeBufferVector[i, j] = (short)(oldscrn + Scale.DifferentialTable[i, encodeBufferVector[i, j] * 2]);
                        if (decodeBufferVector[i, j] > 1023)
                            decodeBufferVector[i, j] = 1023;
                    }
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
        /// Sizes the next frame from startIndex and force-encodes it as differential 4-bit. The
        /// frame length, mode, flag and chosen scale go back through the out and ref parameters.
        /// </summary>
        public override int ForceNextFrameInto(int startIndex, out int frameSize, ref int bitMode, ref bool differential, ref int scale, ref short[] encoded, ref short[] decoded)
        {
            int ret = -1;
            int fsize;

            short qioCount = 0;
            short size = 0;
            #region フレームサイズ
            // A flagged sample counts twice toward the 20-unit budget, and the scan stops as soon
            // as samples plus flags reach 20. For example, 16 samples holding 4 flags give 16 + 4
            // = 20 and a frame of 16. This branch needs more than 20 samples left.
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
                // At or past the end nothing is encoded: frameSize is 0, -1 is returned, and the
                // arrays and lists are left unchanged.
                fsize = 0;
            }
            #endregion

            if (fsize > 0)
            {
                // The outputs are reallocated to the frame length before ForceInto fills them.
                encoded = new short[fsize];
                decoded = new short[fsize];
                ret = scale = ForceInto(startIndex, fsize, ref encoded, ref decoded);
                bitMode = 4;
                differential = true;
                // Each forced frame appends one entry to both shared lists, so frames must be
                // forced in signal order for the lists to line up with them.
                CheckMuteFrameArray.Add(false);
                QIOCountInFrameArray.Add(qioCount);
            }

            frameSize = fsize;

            return ret;
        }
        #endregion
    }
}
