/*
 * Turns 16-bit audio samples into a byte stream in one of three layouts: 5-bit ADPCM, 4-bit ADPCM
 * or 10-bit sign-magnitude PCM. Each public Encode method runs the same three stages. It splits
 * the samples into fixed-size frames and quantizes them, appends a format-specific end marker to
 * the last frame with padding, then packs each frame's codes into bytes. ADPCM frames go through a
 * block-adaptive coder that picks one of four predictors and a shift per frame. Its predictor and
 * error histories are arrays shared by all frames of one call, so frames must be coded in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Audio.Encode.NY6
{
    internal class EncoderNy6_12Bit
    {
        /// <summary>
        /// Each PCM code packs into two bytes on its own, so PCM frames need no size alignment
        /// beyond this split.
        /// </summary>
        public const int PcmFrameSize = 32;
        public const int Bit5FrameSize = 32;
        /// <summary>
        /// The 5-bit range is symmetric, so code -16 (five-bit pattern 0x10) is never produced and
        /// stays free for the end marker.
        /// </summary>
        public const int Bit5Max = 15;
        public const int Bit5Min = -15;

        public const int Bit4FrameSize = 40;
        /// <summary>
        /// The 4-bit range is symmetric, so code -8 (four-bit pattern 0x8) is never produced and
        /// stays free for the end marker.
        /// </summary>
        public const int Bit4Max = 7;
        public const int Bit4Min = -7;

        public List<byte> Encode_ADPCM5Bit(short[] totalSampleData)
        {
            // Samples are cut into 32-sample frames, the last frame gets the marker and zero
            // padding, then every four codes are packed into four bytes.
            var frameDatas = CompressData_ADPCM5Bit(totalSampleData);
            var frameDatas_EndCode = AddBit5EndCode(frameDatas);
            return Permutation_ADPCM5Bit(frameDatas_EndCode);
        }
        public List<byte> Encode_ADPCM4Bit(short[] totalSampleData)
        {
            var frameDatas = CompressData_ADPCM4Bit(totalSampleData);
            var frameDatas_EndCode = AddBit4EndCode(frameDatas);
            return Permutation_ADPCM4Bit(frameDatas_EndCode);
        }
        public List<byte> Encode_PCM(short[] totalSampleData)
        {
            // PCM quantizes the raw 16-bit samples, while both ADPCM paths first drop the low four
            // bits.
            var frameDatas = CompressData_PCM(totalSampleData);
            var frameDatas_EndCode = AddPcmEndCode(frameDatas);
            return Permutation_PCM(frameDatas_EndCode);
        }

        /// <summary>
        /// 插入5Bit编码结束标志
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <returns></returns>
        private List<FrameData> AddBit5EndCode(List<FrameData> frameDatas)
        {
            // An empty input yields no frames, so this index throws.
            var lastFrame = frameDatas[frameDatas.Count - 1];
            var Datas = lastFrame.DataList;

            var endCode = Bit5EndCode();
            // A full last frame has no room for the marker, so a new frame carries it with the
            // same header fields, followed by 30 zeros to make 32 codes.
            if (Datas.Count == 32)
            {
                var endDatas = new List<short>();
                endDatas.AddRange(endCode);
                endDatas.AddRange(new short[30]);
                var frame_lf = new FrameData
                {
                    Filter = lastFrame.Filter,
                    ShiftScale = lastFrame.ShiftScale,
                    DataList = endDatas,
                };
                frameDatas.Add(frame_lf);
            }
            else if (Datas.Count < 32)
            {
                // Packing pairs codes (0,1) and (2,3) of each group of four. Repeating the last
                // code of an odd count makes both marker codes share one pair. Example: 5 codes
                // become 6, the marker fills positions 6 and 7, and zeros pad the frame to 32.
                if (Datas.Count % 2 != 0)
                {
                    var lastData = Datas[Datas.Count - 1];
                    Datas.Add(lastData);
                }
                Datas.AddRange(endCode);
                // Pads to the next multiple of 32, which can reach 64: 31 codes become 32, the
                // marker makes 34, and padding gives 64.
                if (Datas.Count % 32 != 0)
                {
                    int div = Datas.Count % 32;
                    for (int i = 0; i < (32 - div); i++)
                    {
                        Datas.Add(0);
                    }
                }
            }
            return frameDatas;
        }

        /// <summary>
        /// 插入4Bit编码结束标志
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <returns></returns>
        private List<FrameData> AddBit4EndCode(List<FrameData> frameDatas)
        {
            var lastFrame = frameDatas[frameDatas.Count - 1];
            var Datas = lastFrame.DataList;

            var endCode = Bit4EndCode();
            // A full last frame has no room, so a new 40-code frame holds the marker and 38 zeros,
            // with the same header fields.
            if (Datas.Count == Bit4FrameSize)
            {
                var endDatas = new List<short>();
                endDatas.AddRange(endCode);
                endDatas.AddRange(new short[Bit4FrameSize - 2]);
                var frame_lf = new FrameData
                {
                    Filter = lastFrame.Filter,
                    ShiftScale = lastFrame.ShiftScale,
                    DataList = endDatas,
                };
                frameDatas.Add(frame_lf);
            }
            else if (Datas.Count < Bit4FrameSize)
            {
                // Packing groups five codes: codes 0,1 share one byte, codes 2,3 another, and code
                // 4 is split across the header bytes. The repeats move the marker so both codes
                // share one byte. A remainder of 1 or 2 puts the marker at positions 2,3. A
                // remainder of 3, 4 or 0 completes the group, so the marker starts the next group
                // at 0,1.
                int div5 = Datas.Count % 5;
                if (div5 != 0)
                {//补充结束码
                    var lastData = Datas[Datas.Count - 1];
                    if (div5 == 1 || div5 == 4)
                    {//补1个结束码
                        Datas.Add(lastData);
                    }
                    if (div5 == 3)
                    {//补2个结束码
                        Datas.Add(lastData);
                        Datas.Add(lastData);
                    }
                }
                Datas.AddRange(endCode);

                // Padding to a multiple of 40 also keeps the count divisible by five for packing.
                // For example, 39 codes become 40, the marker makes 42, and padding gives 80.
                if (Datas.Count % Bit4FrameSize != 0)
                {
                    int div = Datas.Count % Bit4FrameSize;
                    for (int i = 0; i < (Bit4FrameSize - div); i++)
                    {
                        Datas.Add(0);
                    }
                }
            }
            return frameDatas;
        }

        /// <summary>
        /// 插入Pcm编码结束标志
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <returns></returns>
        private List<FrameData> AddPcmEndCode(List<FrameData> frameDatas)
        {
            var lastFrame = frameDatas[frameDatas.Count - 1];
            var Datas = lastFrame.DataList;

            var endCode = PcmEndCode();
            // One marker code is enough here, since each PCM code fills its own two bytes.
            Datas.AddRange(endCode);

            return frameDatas;
        }

        /// <summary>
        /// 5位重排
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <returns></returns>
        private List<byte> Permutation_ADPCM5Bit(List<FrameData> frameDatas)
        {
            List<byte> newList = new List<byte>();

            foreach (FrameData fd in frameDatas)
            {
                int filter = fd.Filter;
                int shiftScale = fd.ShiftScale;
                var datas = fd.DataList;

                int fDataLength = datas.Count;//数据长度
                // The frame header is split. head1 puts the shift's low three bits in bits 2-4.
                // head2 puts shift bit 3 in bit 2 and the two filter bits in bits 3-4. Both are
                // repeated in every four-byte group.
                byte byte_filter = (byte)(filter & 0x03);
                byte byte_ss = (byte)(shiftScale & Bit5Max);
                byte head1 = (byte)((byte_ss & 0x07) << 2);//头部1
                byte head2 = (byte)((byte_filter << 1 | byte_ss >> 3) << 2);//头部2

                // Reads four codes per step, so the frame length must be a multiple of four.
                // Frames are 32 codes, and the padded last frame is a multiple of 32. Example:
                // codes -3 and 5 with shift 6 give bytes 0xBD and 0x18.
                for (int j = 0; j < fDataLength; j += 4)
                {
                    byte a11 = (byte)(datas[j + 0] & 0x1F);
                    // Byte 0 holds code0 bits 0-4 and code1 bits 0-2 in bits 5-7. Code1's
                    // remaining bits 3-4 go into the low two bits of the head1 byte.
                    byte b11 = (byte)((byte)((byte)((datas[j + 1] & 0x07) << 5) | a11) & 0xFF);
                    newList.Add(b11);

                    byte a12 = (byte)(datas[j + 1] >> 3 & 0x03);
                    byte b12 = (byte)(head1 | a12);
                    newList.Add(b12);

                    byte a21 = (byte)(datas[j + 2] & 0x1F);
                    byte b21 = (byte)((byte)((byte)((datas[j + 3] & 0x07) << 5) | a21) & 0xFF);
                    newList.Add(b21);

                    byte a22 = (byte)(datas[j + 3] >> 3 & 0x03);
                    byte b22 = (byte)(head2 | a22);
                    newList.Add(b22);
                }
            }
            return newList;
        }
        /// <summary>
        /// 4位重排
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <returns></returns>
        private List<byte> Permutation_ADPCM4Bit(List<FrameData> frameDatas)
        {
            List<byte> newList = new List<byte>();

            foreach (FrameData fd in frameDatas)
            {
                int filter = fd.Filter;
                int shiftScale = fd.ShiftScale;
                var datas = fd.DataList;

                int fDataLength = datas.Count;//数据长度
                byte byte_filter = (byte)(filter & 0x03);
                // Bit5Max acts here as a four-bit mask (15). Shifts from the 4-bit coder stay
                // within 0-8, so they fit.
                byte byte_ss = (byte)(shiftScale & Bit5Max);
                byte head1 = (byte)((byte_ss & 0x07) << 2);//头部1
                byte head2 = (byte)((byte_filter << 1 | byte_ss >> 3) << 2);//头部2

                // Five codes become four bytes. Codes 0 and 1 fill the low and high nibbles of
                // byte 0. Code 4's bits 0-1 go under head1 in byte 1. Codes 2 and 3 fill byte 2.
                // Code 4's bits 2-3 go under head2 in byte 3. Frame lengths of 40 and its
                // multiples divide by five.
                for (int j = 0; j < fDataLength; j += 5)
                {
                    byte a11 = (byte)(datas[j + 0] & Bit5Max);
                    byte b11 = (byte)((byte)((byte)((datas[j + 1] & Bit5Max) << 4) | a11) & 0xFF);
                    newList.Add(b11);

                    byte a12 = (byte)(datas[j + 4] & 0x03);
                    byte b12 = (byte)(head1 | a12);
                    newList.Add(b12);

                    byte a21 = (byte)(datas[j + 2] & Bit5Max);
                    byte b21 = (byte)((byte)((byte)((datas[j + 3] & Bit5Max) << 4) | a21) & 0xFF);
                    newList.Add(b21);

                    byte a22 = (byte)(datas[j + 4] >> 2 & 0x03);
                    byte b22 = (byte)(head2 | a22);
                    newList.Add(b22);
                }
            }
            return newList;
        }

        /// <summary>
        /// 10位重排
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <returns></returns>
        private List<byte> Permutation_PCM(List<FrameData> frameDatas)
        {
            List<byte> newList = new List<byte>();
            foreach (FrameData fd in frameDatas)
            {
                var datas = fd.DataList;
                foreach (var data in datas)
                {
                    // Low eight bits come first, then bits 8-9 in the low two bits of the second
                    // byte. For example, the marker 512 gives 0x00, 0x02.
                    var d1 = (byte)(data & 0xFF);
                    newList.Add(d1);
                    var d2 = (byte)(data >> 8 & 0x03);
                    newList.Add(d2);
                }
            }
            return newList;
        }

        private short[] Bit5EndCode()
        {
            // 0x10 is the five-bit pattern for -16, which the coder's clamp to -15..15 never
            // emits.
            return new short[] { 0x0010, 0x0010 };
        }

        private short[] Bit4EndCode()
        {
            // 0x8 is the four-bit pattern for -8, which the clamp to -7..7 never emits.
            return new short[] { 0x0008, 0x0008 };
        }

        private short[] PcmEndCode()
        {
            // Positive PCM codes are 0-511 and negatives 513-1023, so 512 never occurs in the
            // data.
            return new short[] { 0x0200 };
        }

        /// <summary>
        /// 数据压缩 5位深度
        /// </summary>
        /// <param name="totalSampleData"></param>
        /// <returns></returns>
        private List<FrameData> CompressData_ADPCM5Bit(short[] totalSampleData)
        {
            List<FrameData> newList = new List<FrameData>();

            var data = totalSampleData;
            int index = 0;
            // pdly holds two history samples for each of four predictors, and ndly holds the two
            // latest quantization errors. Both outlive the loop, so each frame continues from the
            // previous frame's state.
            short[] pdly = new short[8];
            short[] ndly = new short[2];

            try
            {
                while (index < data.Length)
                {
                    // The last frame takes whatever remains; for example, 70 samples give frames
                    // of 32, 32 and 6.
                    int length = 32 + index <= data.Length ? 32 : data.Length - index;
                    var sampleDatas = new short[length];
                    Array.Copy(data, index, sampleDatas, 0, length);
                    for (int i = 0; i < sampleDatas.Length; i++)
                    {
                        // The arithmetic shift keeps the sign and reduces samples to the 12-bit
                        // range -2048..2047.
                        sampleDatas[i] = (short)(sampleDatas[i] >> 4);
                    }

                    FrameData frameData = CompressFrame_ADPCM_12Bit(sampleDatas.ToList(), pdly, ndly, Bit5Max, Bit5Min, 5);
                    newList.Add(frameData);
                    index += length;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return newList;
        }
        /// <summary>
        /// 数据压缩 4位深度
        /// </summary>
        /// <param name="totalSampleData"></param>
        /// <returns></returns>
        private List<FrameData> CompressData_ADPCM4Bit(short[] totalSampleData)
        {
            List<FrameData> newList = new List<FrameData>();

            var data = totalSampleData;
            int index = 0;
            short[] pdly = new short[8];
            short[] ndly = new short[2];

            try
            {
                while (index < data.Length)
                {
                    // Same split with 40-sample frames; for example, 100 samples give 40, 40 and
                    // 20.
                    int length = Bit4FrameSize + index <= data.Length ? Bit4FrameSize : data.Length - index;
                    var sampleDatas = new short[length];
                    Array.Copy(data, index, sampleDatas, 0, length);
                    for (int i = 0; i < sampleDatas.Length; i++)
                    {
                        sampleDatas[i] = (short)(sampleDatas[i] >> 4);
                    }
                    FrameData frameData = CompressFrame_ADPCM_12Bit(sampleDatas.ToList(), pdly, ndly, Bit4Max, Bit4Min, 4);
                    newList.Add(frameData);
                    index += length;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return newList;
        }

        /// <summary>
        /// 数据压缩 10位深度
        /// </summary>
        /// <param name="totalSampleData"></param>
        /// <returns></returns>
        private static List<FrameData> CompressData_PCM(short[] totalSampleData)
        {
            List<FrameData> newList = new List<FrameData>();

            var data = totalSampleData;
            int index = 0;
            while (index < data.Length)
            {
                int length = PcmFrameSize + index <= data.Length ? PcmFrameSize : data.Length - index;
                var sampleDatas = new short[length];
                Array.Copy(data, index, sampleDatas, 0, length);

                FrameData frameData = CompressFrame_PCM10(sampleDatas.ToList());
                newList.Add(frameData);
                index += length;
            }
            return newList;
        }

        /// <summary>
        /// 每帧数据压缩 10位深度
        /// </summary>
        /// <param name="samples"></param>
        /// <returns></returns>
        private static FrameData CompressFrame_PCM10(IEnumerable<short> samples)
        {
            FrameData fd = new FrameData();
            foreach (short sam in samples)
            {
                // Rounds to the nearest multiple of 64, halves away from zero, since integer
                // division truncates. For example, 100 gives 2, -100 gives -2, and 32767 gives
                // 512, which is clamped to 511.
                int quant = sam > 0 ? (sam + 32) / 64 : (sam - 32) / 64;
                quant = quant > 511 ? 511 : quant;
                quant = quant < -511 ? -511 : quant;
                // Negatives become sign-magnitude with bit 9 set, so -2 is stored as 514 and -511
                // as 1023.
                quant = quant < 0 ? 512 - quant : quant;
                fd.DataList.Add((short)quant);
            }
            return fd;
        }

        /// <summary>
        /// 每帧数据压缩 12位深度
        /// </summary>
        /// <param name="sampleDatas"></param>
        /// <param name="predictDly"></param>
        /// <param name="noShpDly"></param>
        /// <param name="max"></param>
        /// <param name="min"></param>
        /// <returns></returns>
        private FrameData CompressFrame_ADPCM_12Bit(List<short> sampleDatas, short[] predictDly, short[] noShpDly, int max, int min, int mode)
        {
            // Codes one frame in stages. It takes a block exponent from the peak sample and forms
            // each sample's residual under all four filters. It then keeps the filter with the
            // smallest peak residual, derives a shift from that peak, and quantizes with feedback
            // from past quantization errors. predictDly and noShpDly are updated in place.
            int nrbit = max;
            int nlbit = min;
            var sample = sampleDatas;
            int left_counter = sample.Count;
            int bitmode = mode;
            // ftratio is -7 for 5-bit and -8 for 4-bit. A peak of 2047 shifted by 7 gives 15, and
            // shifted by 8 gives 7: the top code of each width.
            int ftratio = -12 + bitmode;
            int fshift = 6;
            int fshift2 = 4;

            int[] bMax = new int[fshift2];
            short[] chargeData = new short[left_counter];

            short[] noloop = noShpDly;

            short maxData = MaxData(sample);
            // -2048 is the only 12-bit sample with magnitude 2048. It is capped so the exponent
            // input stays within 11 bits.
            if (maxData == 2048)
            {
                maxData = 2047;
            }
            // xop is 0 when the peak needs 11 bits, and one lower for each bit fewer, down to -10
            // for a peak of 1. A silent frame gives 0.
            int xop = Exp16Bit(maxData);

            short bitOutMax;
            short bitOutMin;

            Array.Clear(bMax, 0, bMax.Length);

            // Entries 2f and 2f+1 are filter f's coefficients, so the table needs eight entries.
            // Mode 4 picks the 4-bit table; any other mode picks the 5-bit one.
            short[] table = bitmode == 4 ? Scale.Bit4Table : Scale.Bit5Table;

            var datasss = new int[left_counter * fshift2];
            int indexX = 0;

            for (int samIndex = 0; samIndex < left_counter; samIndex++)
            {
                for (int fty = 0; fty < fshift2; fty++)
                {
                    int di = fty * 2;

                    // The sample is scaled up by 2^6, and the filter terms are added to form the
                    // residual for this predictor. The result is then rescaled by fshift and
                    // the block exponent xop.
                    int over_reg32 = (sample[samIndex] << fshift) + (predictDly[di] * table[di]) + (predictDly[di + 1] * table[di + 1]);
                    // A negative xop shrinks the right shift, scaling quiet frames up by 2^-xop.
                    // For example, xop -3 shifts right by 3 instead of 6. Below -6 this becomes a
                    // left shift of up to 4.
                    over_reg32 = fshift + xop >= 0 ? over_reg32 >> (fshift + xop) : over_reg32 << -(fshift + xop);
                    // Residuals are stored four per sample, at index sample*4 + filter, for the
                    // quantizer to read back.
                    datasss[indexX++] = over_reg32;
                    int cx1 = Math.Abs(over_reg32);
                    if (cx1 > bMax[fty])
                    {
                        bMax[fty] = cx1;
                    }
                    // Each filter keeps its own copy of the last two samples in slots 2f and 2f+1,
                    // and all four receive the same input.
                    predictDly[di + 1] = predictDly[di];
                    predictDly[di] = sample[samIndex];
                }
            }

            int dl = bMax[0];
            int fidx = 0;
            int lop;
            int bitshift;

            for (int index = 1; index < fshift2; index++)
            {
                // Strict less-than keeps the lowest filter index on ties.
                if (bMax[index] < dl)
                {
                    dl = bMax[index];
                    fidx = index;
                }
            }

            if (dl > 2047)
            {
                dl = 2047;
            }
            // Example with xop 0 in 5-bit mode: a peak of 100 gives exponent -4, so lop is -4 and
            // bitshift is 3. Then 100 >> 3 = 12, which fits within 15.
            lop = Exp16Bit((short)dl);
                        
            lop += xop;

            // The exponent and xop are never positive, so after this clamp bitshift stays within
            // 0-7 (5-bit) or 0-8 (4-bit).
            if (lop < ftratio)
            {
                lop = ftratio;
            }
            bitshift = lop - ftratio;

            for (int sampleIndex = 0; sampleIndex < left_counter; sampleIndex++)
            {
                // Applies the chosen filter to the last two quantization errors, scaled back by
                // 2^6. Subtracting it feeds past error into the current residual.
                int x1 = -noloop[0] * table[fidx * 2] - noloop[1] * table[fidx * 2 + 1];
                x1 >>= fshift; //予測
                int x2 = datasss[sampleIndex * fshift2 + fidx];
                x2 -= x1;
                short xsat = Sat16Bit(x2);

                short xoutt;

                if (bitshift >= 1)
                {
                    // Shift binds looser than subtraction, so this adds 1 << (bitshift - 1) before
                    // the downshift.
                    x2 = xsat + (1 << bitshift - 1);
                    xoutt = Sat16Bit(x2);
                }
                else
                {
                    xoutt = xsat;
                }
                // bitshift - xop is never negative, because xop is at most 0.
                short outt = (short)(xoutt >> bitshift - xop); //指数変換

                bitOutMax = (short)nrbit;
                bitOutMin = (short)nlbit;

                // Clamping keeps codes inside the symmetric range, which leaves the end marker's
                // pattern unused.
                if (outt > bitOutMax)
                {
                    outt = bitOutMax;
                }
                else
                {
                    if (outt < bitOutMin)
                    {
                        outt = bitOutMin;
                    }
                }

                chargeData[sampleIndex] = outt;//データ入力

                noloop[1] = noloop[0];
                // The error is the reconstructed value minus the saturated target. It becomes the
                // newest feedback entry.
                x2 = (outt << (bitshift - xop)) - xsat;//量子化
                noloop[0] = Sat16Bit((short)x2);
            }
            // Filter is 0-3 and ShiftScale is bitshift; the packers write both into the header
            // bits.
            FrameData frameData = new FrameData
            {
                DataList = chargeData.ToList(),
                Filter = fidx,
                ShiftScale = bitshift,
            };

            return frameData;
        }

        private short Abs16Bit(short xop)
        {
            if (xop < 0)
            {
                xop = (short)-xop;
            }
            return xop;
        }

        private int Exp16Bit(short xop)
        {
            // Counts left shifts until the sign bit flips. For a positive value with top set bit
            // p, the loop runs 15 - p times, leaving idx = p - 14. Adding 4 gives p - 10, capped
            // at 0. Examples: 1000 gives -1, 1 gives -10, and 2047 gives 0.
            int idx = 1;
            // Zero gets a sign matching neither loop result, so the loop runs once and returns 0.
            int sign = xop > 0 ? 1 : xop < 0 ? -1 : Bit5Min;
            int i = sign;

            while (sign == i)
            {
                xop <<= 1;
                if (xop >= 0)
                {
                    i = 1; //∵符号つき
                }
                else
                {
                    i = -1;
                }
                idx--;
            }
            idx += 4;
            if (idx > 0)
            {
                idx = 0;
            }

            return idx;
        }

        private short Sat16Bit(int reg32)
        {
            // Clamps an int into the short range before narrowing.
            if (reg32 >= 0 && reg32 > 32767)
            {
                return 32767;
            }
            if (reg32 < 0 && reg32 < -32768)
            {
                return (-32768);
            }
            return (short)reg32;
        }

        private short MaxData(IEnumerable<short> sampleDatas)
        {
            // Returns the largest magnitude, or 0 for an empty sequence.
            short maxValue = 0;
            foreach (short data in sampleDatas)
            {
                var absData = Abs16Bit(data);
                if (absData > maxValue)
                {
                    maxValue = absData;
                }
            }
            return maxValue;
        }
    }
}
