/*
 * Turns Int16 audio into frames and then into packed bytes. CompressData cuts the samples into
 * 32-sample chunks and, by factor, builds either PCM frames of offset 10-bit codes or scale
 * frames, where one of 64 rows of Scale.Scalar_Table_6Bit is chosen per frame and each sample is
 * kept as a 5-bit column plus a sign bit. PermutationToV7X packs those frames, ModifyFirstFrame
 * can nudge a frame's first code, and GetEndCode adds a terminator padded to a 32-byte boundary.
 * Decode rebuilds 16-bit samples from the same table. PermutationToV7X and ModifyFirstFrame change
 * the FrameData passed in.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Encode.VALRATRA
{
    /// <summary>
    /// Encodes 16-bit samples into VALRATRA frames of 32 samples, packs them into V7X bytes, builds end
    /// codes and decodes frames back.
    /// </summary>
    internal class Encoder_VALRATRA
    {

        /// <summary>
        /// Gain used only by GetEnvelope and GetMix when a listing is built; with 1, a magnitude is
        /// just shifted down by 5, so 64 lists as 2 before the 0x1000 offset.
        /// </summary>
        public int envelope = 1;
        /// <summary>
        /// Second gain used by GetMix after the envelope step, applied as mix/16 by multiply and
        /// shift; 15 turns an envelope value of 2 into 30 &gt;&gt; 4 = 1.
        /// </summary>
        public int mix = 15;

        #region Const

        /// <summary>
        /// Five-column layout of each listing line built in DecoderData: scale code, column, offset
        /// value, envelope, mix.
        /// </summary>
        public const string EXPRESS = "  {0}  {1}  {2}  {3}  {4}";
        public static readonly byte[] END_CODE_DPCM = new byte[] { 0x20, 0x08, 0x20, 0x08 };

        /// <summary>
        /// Marker OR'ed into the two low bits of a PCM word; PermutationToV7X leaves those bits
        /// zero by shifting each code left by 2.
        /// </summary>
        public const int END_CODE_PCM = 3;
        public const int FRAME_COUNT = 100;
        /// <summary>
        /// Samples per frame in CompressData and the byte alignment of end codes; it also serves as
        /// the half step when rounding by 64 and as the sign bit 0x20 in scale-frame codes.
        /// </summary>
        public const int FREME_SIZEE = 32;

        #region SPI_SCAL

        public const int SPI_BASE_INFORMATION_SIZE = 8;
        public const int SPI_SENTENCE_SIZE = 4;
        public const int SPI_STEP_SIZE = 4;

        #endregion
        #endregion

        #region Common Function

        /// <summary>
        /// Returns the column 0..31 of the given table row closest to a non-negative magnitude. A
        /// value above the row's column 31 maps straight to 31. Otherwise the scan stops as soon as
        /// the distance grows, so distances 9, 4, 2, 5 break at the 5 and return column 2. On equal
        /// distances the earlier column is kept.
        /// </summary>
        private int ScaleValueND32(int scaleIndex, int sample_PCM)
        {
            if (sample_PCM > Scale.Scalar_Table_6Bit[scaleIndex, 31])
            {
                return 31;
            }
            var idx = 0;
            var minDiff = 99999; //Nothing greater than 32767
            var prevDiff = 99999; //Nothing greater than 32767

            for (Int32 i = 0; i < FREME_SIZEE; i++)
            {
                var scale_value = Scale.Scalar_Table_6Bit[scaleIndex, i];
                var diff = Math.Abs(sample_PCM - scale_value);
                if (diff > prevDiff)
                {
                    break;
                }
                prevDiff = diff;
                if (diff < minDiff)
                {
                    idx = i;
                    minDiff = diff;
                }
            }
            return idx;
        }
        #endregion

        #region Compress Frame

        /// <summary>
        /// Encodes up to 32 samples against all 64 table rows at once, then keeps the row with the
        /// least summed squared error. The samples array is overwritten with offset values 0..1023,
        /// so callers must pass a copy, as CompressData does.
        /// </summary>
        internal FrameData CompressFrame_DPCM(int[] samples, CancellationToken cancellationToken)
        {
            double[] e = new double[64];
            List<int> data_ = new List<int>();
            for (int i = 0; i < samples.Length; i++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                // Rounds to the nearest multiple of 64, halves away from zero, since integer
                // division truncates: 100 gives 132 / 64 = 2 and -100 gives -132 / 64 = -2.
                int data = samples[i] > 0 ? (samples[i] + FREME_SIZEE) / 64 : (samples[i] - FREME_SIZEE) / 64;
                data = data > 511 ? 511 : data;
                data = data < -512 ? -512 : data;
                // Stored offset by 512, so any value below 512 marks a negative sample for the
                // sign test further down.
                samples[i] = data + 512;
                int temp = Math.Abs(data);
                // Quantizes the magnitude with every row; e[k] collects that row's squared error
                // across the whole frame.
                for (int k = 0; k < 64; k++)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    int scaleValueND32 = this.ScaleValueND32(k, temp);
                    int scaleValue = Scale.Scalar_Table_6Bit[k, scaleValueND32];
                    double d = temp - scaleValue;
                    e[k] += (d * d);
                    // The sign goes into bit 0x20 of the code; a zero column is left without the
                    // sign bit.
                    if (samples[i] < 512)
                    {
                        if (scaleValueND32 > 0)
                        {
                            scaleValueND32 = (ushort)(scaleValueND32 | FREME_SIZEE);
                        }
                    }
                    // Candidates are stored sample-major, 64 per sample: sample i's code for row k
                    // sits at i * 64 + k.
                    data_.Add(scaleValueND32);
                }
            }
            double min = Double.MaxValue;
            int size = 64;
            // Scanning down from 63 with <= leaves the lowest row index among equal errors.
            for (int j = 63; j >= 0; j--)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                if (e[j] <= min)
                {
                    size = j;
                    min = e[j];
                }
            }

            // EE keeps the winning error truncated to int; NumberOfQIO is zero since this method
            // produces no QIO data.
            FrameData frameData_1 = new FrameData
            {
                NumberOfQIO = 0,
                ScaleCode = (short)size,
                EE = (int)e[size],
                FrameType = NY7FrameType.TYPE_SCALE_ND_FRAME //VALRATRA Data
            };

            // data_.Count / 64 equals the number of samples in this frame: 32 samples leave 2048
            // candidates and 32 picks.
            var length = data_.Count / 64;
            for (int i = 0; i < length; i++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                var idx = (int)size + (i * 64);
                frameData_1.DataList.Add(data_[idx]);
            }

            return frameData_1;
        }
        /// <summary>
        /// Maps each sample to an unsigned 8-bit code by rounding to a multiple of 256 and adding
        /// 128, giving 0..254 because the upper clamp is 126; no cancellation check is made.
        /// </summary>
        internal FrameData CompressFrame_PCM8(IEnumerable<int> samples)
        {
            FrameData frameData_1 = new FrameData
            {
                NumberOfQIO = 0,
                ScaleCode = -1,
                EE = 0,
                FrameType = NY7FrameType.TYPE_PCM_FRAME //PCM Data
            };
            foreach (int sample in samples)
            {
                int data = sample > 0 ? (sample + 128) / 256 : (sample - 128) / 256;
                data = data > 126 ? 126 : data;
                data = data < -128 ? -128 : data;
                frameData_1.DataList.Add(data + 128);
            }
            return frameData_1;
        }

        /// <summary>
        /// Maps each sample to an unsigned 10-bit code: round to a multiple of 64, clamp to
        /// -512..511, add 512. 32767 becomes 512, is clamped to 511 and stored as 1023; -32768
        /// becomes -512 and is stored as 0.
        /// </summary>
        private FrameData CompressFrame_PCM10(IEnumerable<int> samples, CancellationToken cancellationToken)
        {
            FrameData frameData_1 = new FrameData
            {
                NumberOfQIO = 0,
                ScaleCode = -1,
                EE = 0,
                FrameType = NY7FrameType.TYPE_PCM_FRAME //PCM Data
            };

            foreach (int sample in samples)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                int data = sample > 0 ? (sample + 32) / 64 : (sample - 32) / 64;
                data = data > 511 ? 511 : data;
                data = data < -512 ? -512 : data;
                frameData_1.DataList.Add(data + 512);
            }
            return frameData_1;
        }
        /// <summary>
        /// Same scheme with a step of 16 and an offset of 2048, storing 0..4094 because the upper
        /// clamp is 2046.
        /// </summary>
        internal FrameData CompressFrame_PCM12(IEnumerable<int> samples)
        {
            FrameData frameData_1 = new FrameData
            {
                NumberOfQIO = 0,
                ScaleCode = -1,
                EE = 0,
                FrameType = NY7FrameType.TYPE_PCM_FRAME //PCM Data
            };
            foreach (int sample in samples)
            {
                int data = sample > 0 ? (sample + 8) / 16 : (sample - 8) / 16;
                data = data > 2046 ? 2046 : data;
                data = data < -2048 ? -2048 : data;
                frameData_1.DataList.Add(data + 2048);
            }
            return frameData_1;
        }

        /// <summary>
        /// Splits samples into frames of 32 and encodes each with the factor; only PCM10 and DPCM
        /// add frames, so any other factor leaves the list empty and returns 0. The result is
        /// frames × 32 for DPCM and twice that otherwise, matching the bytes PermutationToV7X
        /// writes for full frames: one per scale code, two per PCM code.
        /// </summary>
        public int CompressData(Int16[] samples, VoiceEncodingFactor factor, out List<FrameData> frameDataList, CancellationToken cancellationToken)
        {
            frameDataList = new List<FrameData>();
            var index = 0;
            while (index < samples.Length)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                // The last frame may be short: 70 samples give frames of 32, 32 and 6, yet the
                // returned count still treats each frame as 32.
                var sampleCount = (FREME_SIZEE + index) <= samples.Length ? FREME_SIZEE : (samples.Length - index);
                var shortSamples = new Int32[sampleCount];
                // Array.Copy widens the Int16 values into the new Int32 buffer, which
                // CompressFrame_DPCM then overwrites without touching the caller's samples.
                Array.Copy(samples, index, shortSamples, 0, sampleCount);

                switch (factor)
                {
                    case VoiceEncodingFactor.PCM10:
                        frameDataList.Add(CompressFrame_PCM10(shortSamples, cancellationToken));
                        break;

                    case VoiceEncodingFactor.DPCM:
                        frameDataList.Add(CompressFrame_DPCM(shortSamples, cancellationToken));
                        break;
                }
                index += sampleCount;
            }

            var data_count = frameDataList.Count * FREME_SIZEE;
            switch (factor)
            {
                case VoiceEncodingFactor.DPCM:
                    return data_count;

                default:
                    return data_count * 2;
            }
        }

        #endregion

        #region Permutation To V7X

        /// <summary>
        /// Concatenates the packed bytes of each frame in order; each frame's DataList may be
        /// padded in place.
        /// </summary>
        public byte[] PermutationToV7X(FrameData[] frameDataArray, CancellationToken cancellationToken)
        {
            List<byte> numArray_V7X = new List<byte>();
            foreach (FrameData frameData in frameDataArray)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                numArray_V7X.AddRange(PermutationToV7X(frameData, cancellationToken));
            }
            return numArray_V7X.ToArray();
        }

        /// <summary>
        /// Packs scale frames as two 6-bit codes per 2 bytes plus 3 bits of ScaleCode, and PCM
        /// frames as one 12-bit little-endian word per code; other frame types give an empty array.
        /// </summary>
        public byte[] PermutationToV7X(FrameData frameData, CancellationToken cancellationToken)
        {
            if (frameData.FrameType == NY7FrameType.TYPE_SCALE_ND_FRAME)
            {
                // An odd count gets the code 32 appended so codes pair up; this changes the
                // caller's frame, and a later end code sees the new count.
                if (frameData.DataList.Count % 2 > 0)
                {
                    frameData.DataList.Add(FREME_SIZEE);
                }

                byte[] buff = new byte[frameData.DataList.Count];
                for (int i = 0; i < buff.Length / 2; i++)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }

                    // Even pairs carry ScaleCode bits 0-2 and odd pairs bits 3-5, so every 4 bytes
                    // hold the whole 6-bit row index.
                    var addr = (i % 2 == 0) ? frameData.ScaleCode & 0x07 : (frameData.ScaleCode >> 3) & 0x07;
                    var pos = i * 2;
                    var M1 = frameData.DataList[pos] & 0x3f;
                    var M2 = frameData.DataList[pos + 1] & 0x3f;
                    // Byte 0 is M1 with M2's low 2 bits on top; byte 1 is M2's upper 4 bits with
                    // the 3-bit part of ScaleCode above them. With ScaleCode 42 on pair 0, M1 = 3
                    // and M2 = 37 give 0x43 and 0x29.
                    buff[pos] = (byte)(M1 | ((M2 & 0x3) << 6));
                    buff[pos + 1] = (byte)(((M2 >> 2) & 0xf) | (addr << 4));
                }
                return buff;
            }
            else if (frameData.FrameType == NY7FrameType.TYPE_PCM_FRAME)
            {
                byte[] buff = new byte[frameData.DataList.Count * 2];
                for (int i = 0; i < frameData.DataList.Count; i++)
                {
                    // Shifting by 2 leaves the low bits free for END_CODE_PCM; the 10-bit code
                    // 1023 becomes 0xFFC, written as 0xFC then 0x0F.
                    int value = frameData.DataList[i] << 2;
                    buff[i * 2] = (byte)(value & 0xff);
                    buff[i * 2 + 1] = (byte)((value >> 8) & 0xf);
                }
                return buff;
            }
            return new byte[0];
        }

        /// <summary>
        /// Same scale-frame packing and in-place padding as PermutationToV7X, without the FrameType
        /// test or cancellation checks.
        /// </summary>
        public byte[] PermutationToV7X_DPCM(FrameData frameData)
        {
            if (frameData.DataList.Count % 2 > 0)
            {
                frameData.DataList.Add(FREME_SIZEE);
            }

            byte[] buff = new byte[frameData.DataList.Count];
            for (int i = 0; i < buff.Length / 2; i++)
            {
                var addr = (i % 2 == 0) ? frameData.ScaleCode & 0x07 : (frameData.ScaleCode >> 3) & 0x07;
                var pos = i * 2;
                var M1 = frameData.DataList[pos] & 0x3f;
                var M2 = frameData.DataList[pos + 1] & 0x3f;
                buff[pos] = (byte)(M1 | ((M2 & 0x3) << 6));
                buff[pos + 1] = (byte)(((M2 >> 2) & 0xf) | (addr << 4));
            }
            return buff;
        }

        /// <summary>
        /// Same PCM packing as PermutationToV7X, again without a FrameType test.
        /// </summary>
        public byte[] PermutationToV7X_PCM10(FrameData frameData)
        {
            byte[] buff = new byte[frameData.DataList.Count * 2];
            for (int i = 0; i < frameData.DataList.Count; i++)
            {
                int value = frameData.DataList[i] << 2;
                buff[i * 2] = (byte)(value & 0xff);
                buff[i * 2 + 1] = (byte)((value >> 8) & 0xf);
            }
            return buff;
        }

        /// <summary>
        /// Adjusts the first code of a frame in place; a scale frame needs at least two codes,
        /// since the second one decides the direction.
        /// </summary>
        public void ModifyFirstFrame(FrameData frame)
        {
            if (frame.FrameType == NY7FrameType.TYPE_SCALE_ND_FRAME)
            {
                // Only columns whose low two bits are both set, such as 3, 7 or 31, are moved;
                // those are at least 3, so posi - 1 stays at 2 or above.
                if ((frame.DataList[0] & 3) == 3)
                {
                    Int32 posi = frame.DataList[0] & 0x1f;
                    int p = Scale.Scalar_Table_6Bit[frame.ScaleCode, posi - 1];
                    int n = Scale.Scalar_Table_6Bit[frame.ScaleCode, Math.Min(posi + 1, 31)];
                    if ((frame.DataList[0] & 0x20) > 0)
                    {
                        p = -p;
                        n = -n;
                    }

                    Int32 nextPosi = frame.DataList[1] & 0x1f;
                    int c = Scale.Scalar_Table_6Bit[frame.ScaleCode, nextPosi];
                    if ((frame.DataList[1] & 0x20) > 0)
                    {
                        c = -c;
                    }
                    frame.DataList[0] = frame.DataList[0] & 0x20;
                    // Keeps the sign bit and steps the column to whichever neighbour lies nearer
                    // the second sample's value, stepping down when posi is 31 or the distances
                    // tie.
                    frame.DataList[0] = (posi < 31 && Math.Abs(c - p) > Math.Abs(c - n)) ? (frame.DataList[0] | (posi + 1)) : (frame.DataList[0] | (posi - 1));
                }
            }
            else if (frame.FrameType == NY7FrameType.TYPE_PCM_FRAME)
            {
                // For PCM codes with bit 0x20 set, moves the code one step toward the midpoint
                // 512: 544 becomes 543 and 480 becomes 481.
                if ((frame.DataList[0] & 0x20) == 0x20)
                {
                    var value = frame.DataList[0] & 0x3ff;
                    value -= 512;

                    if (Math.Abs(value + 1) > Math.Abs(value - 1))
                    {
                        frame.DataList[0]--;
                    }
                    else
                    {
                        frame.DataList[0]++;
                    }
                }
            }
        }

        #endregion

        #region End Code

        /// <summary>
        /// Picks the terminator that matches the frame's packing; other frame types get no end
        /// code.
        /// </summary>
        public static byte[] GetEndCode(FrameData lastFrameData)
        {
            if (lastFrameData.FrameType == NY7FrameType.TYPE_SCALE_ND_FRAME)
            {
                return GetEndCode_DPCM(lastFrameData);
            }
            else if (lastFrameData.FrameType == NY7FrameType.TYPE_PCM_FRAME)
            {
                return GetEndCode_PCM(lastFrameData);
            }
            return new byte[0];
        }

        /// <summary>
        /// Builds the 4-byte scale-frame terminator with ScaleCode's two 3-bit halves in the high
        /// nibbles of bytes 1 and 3, then repeats it so the last frame plus terminator ends on a
        /// 32-byte boundary; here count is also the byte count, one per code.
        /// </summary>
        private static byte[] GetEndCode_DPCM(FrameData lastFrameData)
        {
            var count = lastFrameData.DataList.Count;
            var buff = new byte[END_CODE_DPCM.Length];
            Array.Copy(END_CODE_DPCM, buff, END_CODE_DPCM.Length);
            // count % 4 == 2 means an odd number of pairs were written, so the next pair is
            // odd-numbered and carries the high bits first, continuing the alternation used when
            // packing.
            if (count % 4 == 2)
            {
                int dpcm = (lastFrameData.ScaleCode >> 3) & 0x07;
                buff[1] = (byte)(END_CODE_DPCM[1] | (dpcm << 4));
                dpcm = lastFrameData.ScaleCode & 0x07;
                buff[3] = (byte)(END_CODE_DPCM[3] | (dpcm << 4));
            }
            else
            {
                int dpcm = lastFrameData.ScaleCode & 0x07;
                buff[1] = (byte)(END_CODE_DPCM[1] | (dpcm << 4));
                dpcm = (lastFrameData.ScaleCode >> 3) & 0x07;
                buff[3] = (byte)(END_CODE_DPCM[3] | (dpcm << 4));
            }

            if ((count + buff.Length) % FREME_SIZEE == 0)
            {
                return buff;
            }
            else
            {
                // Pads to the next multiple of 32 past one copy: 10 bytes get 32 - 14 + 4 = 22
                // (five copies plus two bytes), 28 bytes get only the 4-byte code, and a full
                // 32-byte frame gets 32. A partial last slot takes only the leading bytes of the
                // code.
                var endBuff = new byte[FREME_SIZEE - ((count + buff.Length) % FREME_SIZEE) + buff.Length];
                for (int i = 0; i < endBuff.Length; i += 4)
                {
                    var size = endBuff.Length - i > 4 ? 4 : endBuff.Length - i;
                    Array.Copy(buff, 0, endBuff, i, size);
                }
                return endBuff;
            }
        }

        /// <summary>
        /// Writes the last PCM code, shifted left 2 with END_CODE_PCM in the free bits, four times
        /// as 2-byte words, then repeats that 8-byte block to reach a 32-byte boundary; DataList
        /// must not be empty. A last code of 512 gives the word 0x803, bytes 0x03 and 0x08; 6 codes
        /// (12 bytes) get 20 bytes, a full frame of 32 codes gets 32.
        /// </summary>
        private static byte[] GetEndCode_PCM(FrameData lastFrameData)
        {
            var count = lastFrameData.DataList.Count * 2;
            var buff = new byte[8];
            int data = ((lastFrameData.DataList[lastFrameData.DataList.Count - 1] << 2) | END_CODE_PCM);
            for (int i = 0; i < buff.Length / 2; i++)
            {
                buff[i * 2] = (byte)(data & 0xff);
                buff[i * 2 + 1] = (byte)((data >> 8) & 0xf);
            }
            if ((count + buff.Length) % FREME_SIZEE == 0)
            {
                return buff;
            }
            else
            {
                var endBuff = new byte[FREME_SIZEE - ((count + buff.Length) % FREME_SIZEE) + buff.Length];
                for (int i = 0; i < endBuff.Length; i += 8)
                {
                    var size = endBuff.Length - i > 8 ? 8 : endBuff.Length - i;
                    Array.Copy(buff, 0, endBuff, i, size);
                }
                return endBuff;
            }
        }
        #endregion

        /// <summary>
        /// Turns one frame back into 16-bit samples and, when isOutputList is set, one text line
        /// per sample in the EXPRESS layout; PCM lines leave the scale and column fields blank.
        /// </summary>
        private Tuple<List<Int16>, List<String>> DecoderData(FrameData frame, bool isOutputList = false)
        {
            var shortDataList = new List<Int16>();
            var dataStringList = new List<String>();
            if (frame.FrameType == NY7FrameType.TYPE_PCM_FRAME)
            {
                foreach (var oriData in frame.DataList)
                {
                    var data = oriData & 0x3ff;
                    var d = data.ToString("X3");

                    data -= 512;

                    if (isOutputList)
                    {
                        var envelope_ = GetEnvelope(data);
                        var mix_ = GetMix(data);
                        dataStringList.Add(String.Format(EXPRESS, string.Empty.PadLeft(2), string.Empty.PadLeft(2),
                                                     d, envelope_.ToString("X4"), mix_.ToString("X4")));
                    }

                    // Shifting by 6 restores the 16-bit range: code 1023 is 511 here and 32704
                    // after the shift.
                    data <<= 6;
                    shortDataList.Add((Int16)data);
                }
            }
            else
            {
                foreach (int data in frame.DataList)
                {
                    // The low 5 bits select the column in the frame's table row; any bit above
                    // them, normally 0x20, marks a negative sample, while a zero table value stays
                    // unsigned.
                    int sft = data & 0x1f;
                    int datas_6Bit = Scale.Scalar_Table_6Bit[(int)frame.ScaleCode, sft];
                    if (datas_6Bit > 0 && (data >> 5) > 0)
                    {
                        datas_6Bit = -datas_6Bit;
                    }

                    if (isOutputList)
                    {
                        var envelope_ = GetEnvelope(datas_6Bit);
                        var mix_ = GetMix(datas_6Bit);
                        // The listing shows table values offset by 512, like PCM codes, in three
                        // hex digits.
                        var d = (datas_6Bit + 512).ToString("X3");
                        dataStringList.Add(String.Format(EXPRESS, frame.ScaleCode.ToString("X2"), sft.ToString("X2"),
                                                     d, envelope_.ToString("X4"), mix_.ToString("X4")));
                    }
                    datas_6Bit = datas_6Bit << 6;
                    shortDataList.Add((Int16)datas_6Bit);
                }
            }

            return Tuple.Create(shortDataList, dataStringList);
        }

        /// <summary>
        /// Scales a magnitude by envelope/32, keeps 12 bits and sets bit 12; negatives are then
        /// stored by flipping all 13 bits. With envelope 1, 64 gives 0x1002 and -64 gives 0x0FFD.
        /// </summary>
        private int GetEnvelope(int value)
        {
            var ret = ((Math.Abs(value) * envelope >> 5 & 0xfff) + 4096);
            ret = (value < 0 ? ret ^ 0x1fff : ret);
            return ret;
        }

        /// <summary>
        /// Applies mix/16 to the envelope result before the same offset and flip; with the
        /// defaults, 64 gives 0x1001 and -64 gives 0x0FFE.
        /// </summary>
        private int GetMix(int value)
        {
            var ret = (((Math.Abs(value) * envelope >> 5 & 0xfff) * mix >> 4 & 0xfff) + 4096);
            ret = (value < 0 ? ret ^ 0x1fff : ret);
            return ret;
        }

        /// <summary>
        /// Concatenates the decoded samples of every frame in order; no listing is built because
        /// isOutputList keeps its default of false.
        /// </summary>
        internal List<Int16> Decode(List<FrameData> frameDatas)
        {
            var decodeDatas = new List<Int16>();
            foreach (var frameData in frameDatas)
            {
                decodeDatas.AddRange(DecoderData(frameData).Item1);
            }
            return decodeDatas;
        }
    }
}
