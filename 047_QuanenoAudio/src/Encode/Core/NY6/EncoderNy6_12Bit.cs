/*
 * Turns signed 16-bit audio samples into a packed byte stream in one of three formats: 5-bit
 * ADPCM, 4-bit ADPCM or 10-bit sign-magnitude PCM. Each public Encode method runs three stages in
 * order. A CompressData step slices the input into fixed-size frames and quantizes them. An
 * end-code step appends a marker value that the quantizer never emits and pads the last frame. A
 * Permutation step packs the frames into bytes. The ADPCM paths carry predictor and error-feedback
 * history from frame to frame through two arrays created once per call, so frames must be
 * compressed in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Audio.Encode.Core.NY6 {
    class EncoderNy6_12Bit {
        /// <summary>
        /// Samples per PCM frame. Each sample becomes two bytes, so a full frame packs to 64 bytes.
        /// </summary>
        public const int PcmFrameSize = 32;


        /// <summary>
        /// Samples per 5-bit ADPCM frame. Four samples pack into four bytes, so a full frame packs
        /// to 32 bytes.
        /// </summary>
        public const int Bit5FrameSize = 32;
        /// <summary>
        /// Clamp range for 5-bit codes. The end-code value 16 lies outside it, so it never appears
        /// among the encoded samples.
        /// </summary>
        public const int Bit5Max = 15;
        public const int Bit5Min = -15;

        /// <summary>
        /// Samples per 4-bit ADPCM frame. Five samples pack into four bytes, so a full frame is
        /// also 32 bytes. The end-code value 8 lies outside the ±7 range below.
        /// </summary>
        public const int Bit4FrameSize = 40;
        public const int Bit4Max = 7;
        public const int Bit4Min = -7;

        /// <summary>
        /// The end code is added after compression, so it never passes through the quantizer or
        /// changes the predictor state. An empty input yields no frames, and the end-code step then
        /// throws when it indexes the last frame.
        /// </summary>
        public List<byte> Encode_ADPCM5Bit(short[] totalSampleData) {
            var frameDatas = CompressData_ADPCM5Bit(totalSampleData);
            var result = AddBit5EndCode(frameDatas);
            return Permutation_ADPCM5Bit(result);
        }

        public List<byte> Encode_ADPCM4Bit(short[] totalSampleData) {
            var frameDatas = CompressData_ADPCM4Bit(totalSampleData);
            var result = AddBit4EndCode(frameDatas);
            return Permutation_ADPCM4Bit(result);
        }

        public List<byte> Encode_PCM(short[] totalSampleData) {
            var frameDatas = CompressData_PCM(totalSampleData);
            var result = AddPcmEndCode(frameDatas);
            return Permutation_PCM(result);
        }

        #region EndCode
        /// <summary>
        /// Marks the end of the stream and leaves every frame a whole multiple of 32 entries, which
        /// the 4-sample packing loop needs. It edits the last frame's list in place and returns the
        /// same list object.
        /// </summary>
        private List<FrameData> AddBit5EndCode(List<FrameData> frameDatas) {
            FrameData lastFrameData = frameDatas[frameDatas.Count - 1];
            var samples = lastFrameData.DataList;
            short[] endCode = Bit5EndCode();
            // A full last frame gets a whole new frame: the two end-code entries plus 30 zeros.
            // The new frame reuses the last frame's filter and shift scale, so its header bits
            // match.
            if (samples.Count == Bit5FrameSize) {
                var dataList = new List<short>();
                dataList.AddRange(endCode);
                dataList.AddRange(new short[Bit5FrameSize - 2]);

                var newFrame = new FrameData()
                {
                    Filter = lastFrameData.Filter,
                    ShiftScale = lastFrameData.ShiftScale,
                    DataList = dataList
                };
                frameDatas.Add(newFrame);
            }
            else if (samples.Count < Bit5FrameSize) {
                // Makes the count even by repeating the last sample, so the end code starts at an
                // even position.
                if (samples.Count % 2 != 0) {
                    short extraData = samples[samples.Count - 1];
                    samples.Add(extraData);
                }
                samples.AddRange(endCode);
                // Pads up to the next multiple of 32. Example: 7 samples become 8, then 10 with
                // the end code, and 22 zeros make 32. A 31-sample frame grows to 34 and is padded
                // to 64, so the last FrameData can hold two frames' worth under one header.
                if (samples.Count % Bit5FrameSize != 0) {
                    // 補0
                    int numOfZeros = samples.Count % Bit5FrameSize;
                    for (int i = 0; i < Bit5FrameSize - numOfZeros; i++) {
                        samples.Add(0x0);
                    }
                }
            }

            return frameDatas;
        }

        /// <summary>
        /// Does the same for 4-bit frames, keeping every frame a whole multiple of 40 entries so
        /// the 5-sample packing loop never reads past the list.
        /// </summary>
        private List<FrameData> AddBit4EndCode(List<FrameData> frameDatas) {
            FrameData lastFrameData = frameDatas[frameDatas.Count - 1];
            var samples = lastFrameData.DataList;
            short[] endCode = Bit4EndCode();
            if (samples.Count == Bit4FrameSize) {
                var dataList = new List<short>();
                dataList.AddRange(endCode);
                dataList.AddRange(new short[Bit4FrameSize - 2]);

                var newFrame = new FrameData()
                {
                    Filter = lastFrameData.Filter,
                    ShiftScale = lastFrameData.ShiftScale,
                    DataList = dataList
                };
                frameDatas.Add(newFrame);
            }
            else if (samples.Count < Bit4FrameSize) {
                // Repeats the last sample based on the count modulo 5: one copy for remainder 1 or
                // 4, two copies for 3, none for 0 or 2. Example: 13 samples (remainder 3) become
                // 15, then 17 with the end code, and 23 zeros make 40.
                int numOfExtraFrame = samples.Count % 5;
                if (numOfExtraFrame != 0) {
                    short lastData = samples[samples.Count - 1];
                    if (numOfExtraFrame == 1 || numOfExtraFrame == 4)
                        samples.Add(lastData);
                    if (numOfExtraFrame == 3) {
                        samples.Add(lastData);
                        samples.Add(lastData);
                    }
                }
                samples.AddRange(endCode);
                if (samples.Count % Bit4FrameSize != 0) {
                    // 補0
                    int numOfZeros = samples.Count % Bit4FrameSize;
                    for (int i = 0; i < Bit4FrameSize - numOfZeros; i++) {
                        samples.Add(0x0);
                    }
                }
            }

            return frameDatas;
        }

        /// <summary>
        /// PCM needs no alignment, so the single end-code entry is appended to the last frame
        /// without padding.
        /// </summary>
        private List<FrameData> AddPcmEndCode(List<FrameData> frameDatas) {
            var samples = frameDatas[frameDatas.Count - 1].DataList;
            short[] endCode = PcmEndCode();
            samples.AddRange(endCode);
            return frameDatas;
        }
        #endregion

        #region Permutation
        /// <summary>
        /// Packs each group of four 5-bit codes into four bytes. Bytes 1 and 3 hold one code in
        /// bits 0-4 and the low three bits of the next code in bits 5-7. Bytes 2 and 4 hold that
        /// next code's top two bits in bits 0-1 and a 3-bit header field in bits 2-4, leaving bits
        /// 5-7 zero. Every group repeats the frame header.
        /// </summary>
        private List<byte> Permutation_ADPCM5Bit(List<FrameData> frameDatas) {
            var result = new List<byte>();
            foreach (FrameData frame in frameDatas) {
                // frame header
                int filter = frame.Filter;
                int shiftScale = frame.ShiftScale;
                var dataList = frame.DataList;
                int SampleSize = dataList.Count;
                byte frameHeader1 = (byte)(filter & 0x3);
                byte ssTmp = (byte)(shiftScale & 0xF);
                // The 2-bit filter and 4-bit shift scale are split into two 3-bit fields at bits
                // 2-4. Example: filter 2 and shift scale 11 (binary 1011) give frameHeader3 = 3<<2
                // = 0x0C and frameHeader2 = (2<<1|1)<<2 = 0x14.
                byte frameHeader3 = (byte)((ssTmp & 0x7) << 2);
                byte frameHeader2 = (byte)(((frameHeader1 << 1 | ssTmp >> 3) << 2));
                // frame data
                for (int i = 0; i < SampleSize; i += 4) {
                    byte s1toData = (byte)(dataList[i] & 0x1F);
                    byte output1 = (byte)(((byte)((dataList[i + 1] & 0x7) << 5)) | s1toData);
                    result.Add(output1);

                    byte s2todata =  (byte)((dataList[i+1] >> 3) & 0x3);
                    byte output2 = (byte)(frameHeader3 | s2todata);
                    result.Add(output2);

                    byte s3toData = (byte)(dataList[i + 2] & 0x1F);
                    byte output3 = (byte)(((byte)((dataList[i + 3] & 0x7) << 5)) | s3toData);
                    result.Add(output3);

                    byte s4todata = (byte)((dataList[i + 3] >> 3) & 0x3);
                    byte output4 = (byte)(frameHeader2 | s4todata);
                    result.Add(output4);
                }
            }
            return result;
        }

        /// <summary>
        /// Packs each group of five 4-bit codes into four bytes. Byte 1 holds codes 1 and 2 as low
        /// and high nibbles, and byte 3 holds codes 3 and 4. The fifth code is split: bits 0-1 go
        /// to byte 2 and bits 2-3 go to byte 4, beside the same header fields as the 5-bit layout.
        /// </summary>
        private List<byte> Permutation_ADPCM4Bit(List<FrameData> frameDatas) {
            var result = new List<byte>();
            foreach (FrameData frame in frameDatas) {
                // frame header
                int filter = frame.Filter;
                int shiftScale = frame.ShiftScale;
                var dataList = frame.DataList;
                int SampleSize = dataList.Count;
                byte frameHeader1 = (byte)(filter & 0x3);
                byte ssTmp = (byte)(shiftScale & 0xF);
                byte frameHeader3 = (byte)((ssTmp & 0x7) << 2);
                byte frameHeader2 = (byte)(((frameHeader1 << 1 | ssTmp >> 3) << 2));
                // frame data
                for (int i = 0; i < SampleSize; i += 5) {
                    byte s1toData = (byte)(dataList[i] & 0xF);
                    byte output1 = (byte)((((byte)((dataList[i+1] & 0xF) << 4))) | s1toData);
                    result.Add(output1);

                    byte s2todata = (byte)((dataList[i + 4]) & 0x3);
                    byte output2 = (byte)(frameHeader3 | s2todata);
                    result.Add(output2);

                    byte s3toData = (byte)(dataList[i + 2] & 0xF);
                    byte output3 = (byte)((((byte)((dataList[i + 3] & 0xF) << 4))) | s3toData);
                    result.Add(output3);

                    byte s4todata = (byte)((dataList[i + 4] >> 2) & 0x3);
                    byte output4 = (byte)(frameHeader2 | s4todata);
                    result.Add(output4);
                }
            }
            return result;
        }

        /// <summary>
        /// Writes each 10-bit code as two bytes: the low eight bits first, then bits 8-9 in the low
        /// two bits of the second byte. Example: 514 (sample -2) becomes 0x02, 0x02, and the end
        /// code 512 becomes 0x00, 0x02.
        /// </summary>
        private List<byte> Permutation_PCM(List<FrameData> frameDatas) {
            var result = new List<byte>();
            foreach (FrameData frame in frameDatas) {
                foreach (var item in frame.DataList) {
                    byte output1 = (byte)(item & 0xFF);
                    result.Add(output1);

                    byte output2 = (byte)((item >> 8) & 0x3);
                    result.Add(output2);
                }
            }
            return result;
        }
        #endregion

        #region Build EndCode Data
        /// <summary>
        /// 16 is one past the 5-bit clamp maximum, so the pair cannot be mistaken for quantized
        /// data.
        /// </summary>
        private short[] Bit5EndCode() {
            short[] result = new short[] { 16,16};
            return result;
        }

        private short[] Bit4EndCode() {
            short[] result = new short[] { 8, 8 };
            return result;
        }

        /// <summary>
        /// PCM10 maps positive samples to 0..511 and negative samples to 513..1023, so data never
        /// produces 512.
        /// </summary>
        private short[] PcmEndCode() {
            short[] result = new short[] { 512 };
            return result;
        }
        #endregion

        #region Compress Core
        /// <summary>
        /// Slices the input into 32-sample frames (the last may be shorter) and compresses them in
        /// order. predictDly and noShpDly are created once here and changed by every
        /// CompressFrame_ADPCM_12Bit call, so each frame starts from the history left by the
        /// previous one.
        /// </summary>
        private List<FrameData> CompressData_ADPCM5Bit(short[] totalSampleData) {
            var result = new List<FrameData>();
            var totalSamples = totalSampleData;
            int index = 0;
            short[] predictDly = new short[8];
            short[] noShpDly = new short[2];
            try {
                while (index < totalSamples.Length) {
                    int frameSampleSize = (index + Bit5FrameSize <= totalSamples.Length) ? Bit5FrameSize : totalSamples.Length - index;

                    var frameSample = new short[frameSampleSize];
                    Array.Copy(totalSamples, index, frameSample, 0, frameSampleSize);

                    // modify sample to best quality sample data
                    for (int i = 0; i < frameSample.Length; i++) {
                        // The arithmetic right shift by 4 drops the low four bits, bringing 16-bit
                        // samples into the 12-bit range -2048..2047.
                        frameSample[i]= (short)(frameSample[i] >> 4);
                    }

                    var frameData = CompressFrame_ADPCM_12Bit(frameSample.ToList(),
                        predictDly, noShpDly, Bit5Max, Bit5Min, 5);

                    result.Add(frameData);

                    index += frameSampleSize;
                }
            } catch (Exception ex) {
                throw new Exception(ex.Message);
            }

            return result;
        }

        private List<FrameData> CompressData_ADPCM4Bit(short[] totalSampleData) {
            var result = new List<FrameData>();
            var totalSamples = totalSampleData;
            int index = 0;
            short[] predictDly = new short[8];
            short[] noShpDly = new short[2];
            try {
                while (index < totalSamples.Length) {
                    int frameSampleSize = (index + Bit4FrameSize <= totalSamples.Length) ? Bit4FrameSize : totalSamples.Length - index;

                    var frameSample = new short[frameSampleSize];
                    Array.Copy(totalSamples, index, frameSample, 0, frameSampleSize);

                    // modify sample to best quality sample data
                    for (int i = 0; i < frameSample.Length; i++) {
                        frameSample[i] = (short)(frameSample[i] >> 4);
                    }

                    var frameData = CompressFrame_ADPCM_12Bit(frameSample.ToList(),
                        predictDly, noShpDly, Bit4Max, Bit4Min, 4);

                    result.Add(frameData);

                    index += frameSampleSize;
                }
            } catch (Exception ex) {
                throw new Exception(ex.Message);
            }

            return result;
        }

        private List<FrameData> CompressData_PCM(short[] totalSampleData) {
            var result = new List<FrameData>();
            var totalSamples = totalSampleData;
            int index = 0;
            while (index < totalSamples.Length) {
                int frameSampleSize = (index + PcmFrameSize <= totalSamples.Length) ? PcmFrameSize : totalSamples.Length - index;

                var frameSample = new short[frameSampleSize];
                Array.Copy(totalSamples, index, frameSample, 0, frameSampleSize);

                var frameData = CompressFrame_PCM10(frameSample.ToList());
                result.Add(frameData);

                index += frameSampleSize;
            }
            return result;
        }

        /// <summary>
        /// Converts samples to 10-bit sign-magnitude codes. Each sample is divided by 64, rounding
        /// half away from zero, clamped to ±511, and a negative result is stored as 512 plus its
        /// magnitude.
        /// </summary>
        private FrameData CompressFrame_PCM10(List<short> samples) {
            var frameData = new FrameData();
            foreach (var item in samples) {
                // Integer division truncates toward zero, so adding or subtracting 32 first rounds
                // to nearest. Example: 100 gives 132/64 = 2, -100 gives -2, and 32767 gives 512
                // before the clamp.
                int sample = (item > 0) ? (item + (1 << 5)) / (1 << 6) : (item - (1 << 5)) / (1 << 6);
                sample = (sample > 511) ? 511 : sample;
                sample = (sample < -511) ? -511 : sample;
                // Example: -2 becomes 514. -32768 rounds to -512, is clamped to -511, and becomes
                // 1023.
                sample = (sample < 0) ? 512 - sample : sample;
                frameData.DataList.Add((short)sample);
            }
            return frameData;
        }

        /// <summary>
        /// Quantizes one frame. It normalizes by the frame's peak and runs four candidate two-tap
        /// predictors over every sample, keeping the one with the smallest peak residual. It then
        /// derives a shift scale from that peak and quantizes the chosen residuals with two-tap
        /// error feedback, clamping each code to [min, max]. predictDly and noShpDly are updated in
        /// place.
        /// </summary>
        private FrameData CompressFrame_ADPCM_12Bit(List<short> sampleDatas, short[] predictDly, short[] noShpDly,int max,int min,int mode) {
            int SUP_DATA = max; // 5bit 4bit mode 15 7
            int SDN_DATA = min; // 5bit 4bit mode -15 -7
            var samples = sampleDatas;
            int frameSampleSize = samples.Count;
            int MODE = mode;   // 5bit 4bit mode
            // Lowest value allowed for size. It keeps shiftScale = size - retry_coef non-negative,
            // at most 7 in mode 5 and 8 in mode 4, which fits the 4-bit header field.
            int retry_coef = MODE - 12;
            int CN = 6;
            int DIV = 4;
            int[] maxData = new int[DIV];
            short[] outputData = new short[frameSampleSize];
            int bsf;
            int scale;
            int size;
            int itmp;
            // Arrays are reference types, so this names the same array as noShpDly, and a write
            // through either name is seen by both.
            short[] noShpDlyCopy = noShpDly;
            var maxSampleData = MaxData(samples);
            // 0x800 only arises from a 12-bit sample of -2048, so it is capped to the largest
            // 11-bit magnitude.
            if (maxSampleData == 0x800)
                maxSampleData = 0x7FF;
            // bsf is 0 for peaks of 0x400 and above, drops by one for each halving down to -10 for
            // a peak of 1, and is 0 for an all-zero frame.
            bsf = Exp16Bit(maxSampleData);
            Array.Clear(maxData, 0, maxData.Length);

            var coef = (mode == 4) ? Scale.Bit4Table : Scale.Bit5Table;

            // encoder loop
            int[] temp_reg32 = new int[frameSampleSize * DIV];
            int j = 0;
            for (var i = 0; i < frameSampleSize; i++) {
                for (var h = 0; h < DIV; h++) {
                    int delayIndex = h * 2;
                    // Filter h applies coefficient pair coef[2h], coef[2h+1] to its two previous
                    // samples. The current sample is scaled by 2^CN before the products are added.
                    int reg32 = (samples[i] << CN) + predictDly[delayIndex] * coef[delayIndex] + predictDly[delayIndex + 1] * coef[delayIndex + 1];
                    // The shift CN + bsf runs from -4 to 6. When bsf is below -6 the value is
                    // shifted left instead, so quiet frames keep more residual bits.
                    reg32 = (CN + bsf >= 0) ? reg32 >> (CN + bsf) : reg32 << -(CN + bsf);
                    // Stored at i*DIV + h so the output loop can read the chosen filter's value
                    // with j1*DIV + scale.
                    temp_reg32[j] = reg32;
                    j++;

                    var tmpValue = Math.Abs(reg32);
                    if (tmpValue > maxData[h]) {
                        maxData[h] = tmpValue;
                    }

                    // All four histories receive the same raw sample, and they carry into the next
                    // frame through predictDly.
                    predictDly[delayIndex + 1] = predictDly[delayIndex];
                    predictDly[delayIndex] = samples[i];
                }
            }

            // filternum set 
            itmp = maxData[0];
            scale = 0;

            for (var i = 1; i < DIV; i++) {
                if (maxData[i] < itmp) {
                    itmp = maxData[i];
                    scale = i;
                }
            }

            if (itmp > 0x7Ff) {
                itmp = 0x7Ff;
            }

            // size adds bsf to the residual peak's exponent. Example in mode 5: bsf 0 and a peak
            // of 0x100 give Exp16Bit = -2, size -2, and shiftScale = -2 - (-7) = 5. A very small
            // peak is floored at retry_coef, giving shiftScale 0.
            size = Exp16Bit((short)itmp);
            size = (size + bsf);
            if (size < retry_coef)
                size = retry_coef;

            var shiftScale = (size - retry_coef);
            var tmpCoef = (mode == 4) ? Scale.Bit4Table : Scale.Bit5Table;

            // produce Data 
            for (var j1 = 0; j1 < frameSampleSize; j1++) {
                // Error feedback: the previous two quantization errors are weighted by the chosen
                // filter's coefficient pair and scaled back down by CN.
                int reg32 = ((-noShpDly[0]) * tmpCoef[scale * 2] - noShpDlyCopy[1] * tmpCoef[scale * 2 + 1]) >> CN;

                reg32 = (temp_reg32[j1 * DIV + scale] - reg32);
                short reg16 = Sat16Bit(reg32);

                short Fe16;
                // Adds 2^(shiftScale-1) before the shift below, saturating to 16 bits. With
                // shiftScale 0 nothing is added.
                if ((shiftScale) >= 1) {
                    reg32 = (reg16 + (1 << ((shiftScale) - 1)));
                    Fe16 = Sat16Bit(reg32);
                }
                else Fe16 = reg16;

                // The shift amount shiftScale - bsf is never negative because bsf is at most 0.
                short output = (short)(Fe16 >> ((shiftScale) - bsf));


                if (output > SUP_DATA) {
                    output = (short)SUP_DATA;
                }
                else if (output < SDN_DATA) {
                    output = (short)SDN_DATA;
                }
                outputData[j1] = output;

                noShpDly[1] = noShpDlyCopy[0];
                // The difference between the code scaled back up and reg16 becomes the newest
                // feedback entry, after the older entry moved to index 1.
                reg32 = (output << (shiftScale - bsf)) - reg16;
                noShpDly[0] = Sat16Bit((short)reg32);
            }

            FrameData frameData = new FrameData()
            {
                DataList = outputData.ToList(),
                Filter = scale,
                ShiftScale = shiftScale,
            };

            return frameData;
        }

        /// <summary>
        /// Two's-complement negation. In the default unchecked context -32768 stays -32768, a value
        /// the &gt;&gt;4 input scaling keeps out of reach.
        /// </summary>
        private short Abs16Bit(short xop) {
            if (xop < 0)
                xop = (short)(~xop + 1);
            return xop;
        }

        /// <summary>
        /// Counts left shifts of the 16-bit value until its sign flips, giving the position of the
        /// highest set bit of a positive value minus 10, capped at 0. Example: 0x3FF needs 6
        /// shifts, so 1 - 6 + 4 = -1. A value of 1 gives -10, anything from 0x400 up gives 0, and 0
        /// also gives 0.
        /// </summary>
        int Exp16Bit(short xop) {
            int reg16;
            var con1 = (xop > 0) ? 1 : ((xop < 0) ? -1 : Bit5Min);
            var shiftedSign = con1;

            reg16 = 1;
            while (con1 == shiftedSign) {
                xop <<= 1;
                if (xop >= 0) {
                    shiftedSign = 1;
                }
                else {
                    shiftedSign = -1;
                }
                reg16--;
            }
            reg16 += 4;
            if (reg16 > 0)
                reg16 = 0;
            return reg16;
        }

        /// <summary>
        /// Clamps an int to the short range -32768..32767.
        /// </summary>
        short Sat16Bit(int reg32) {
            if (reg32 >= 0) {
                if (reg32 > 32767) {
                    return 32767;
                }
            }
            else {
                if (reg32 < -32768) {
                    return -32768;
                }
            }
            return (short)reg32;
        }

        /// <summary>
        /// Returns the largest magnitude, or 0 for an empty sequence. Callers pass 12-bit samples,
        /// so the result is at most 0x800.
        /// </summary>
        short MaxData(IEnumerable<short> sampleDatas) {
            short Max_Data = 0;
            foreach (short item in sampleDatas) {
                short xop = Abs16Bit(item);
                if (xop > Max_Data) {
                    Max_Data = xop;
                }
            }
            return Max_Data;
        }
        #endregion
    }
}
