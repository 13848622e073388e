/*
 * Turns 16-bit sample arrays into packed byte streams for three codings: 10-bit sign-magnitude
 * PCM, and 5-bit or 4-bit ADPCM that chooses one of four two-tap predictors and a shift per frame.
 * Each coding has a word-based layout and an SPI layout that packs 10-bit fields end to end. Every
 * public Encode method runs the same three stages in order: split and quantise samples into
 * frames, add end codes to the tail, then pack frames into bytes. The SPI PCM path instead repacks
 * the finished PCM bytes. Predictor and noise-shaping histories are arrays created per call and
 * mutated by every frame, so frames are compressed strictly in sample order. The two
 * Decode...ToWave methods quantise a source, decode the frames straight back to 16-bit samples and
 * write them as a WAV file.
 */
using Quaneno.Audio.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.Audio.Wave;
using NAudio.Wave;
using WaveFileWriter = NAudio.Wave.WaveFileWriter;

namespace Quaneno.Audio.Encode.Core.NY6
{
    /// <summary>
    /// Holds only constants; all coding state lives in arrays created per call, so separate encode
    /// calls share no history.
    /// </summary>
    internal class EncoderNy6_14Bit
    {
        #region 編碼產生的byte陣列
        /// <summary>
        /// PCM一個frame的大小
        /// </summary>
        public const int PcmFrameSize = 32;

        /// <summary>
        /// 5Bit一個frame的大小
        /// </summary>
        public const int Bit5FrameSize = 16;

        /// <summary>
        /// 5Bit一個frame的大小
        /// </summary>
        public const int SPIBit5FrameSize = 16;

        /// <summary>
        /// 5Bit的Range最大值
        /// </summary>
        public const int Bit5Max = 15;

        /// <summary>
        /// 5Bit的Range最小值
        /// </summary>
        public const int Bit5Min = -15;

        /// <summary>
        /// 4Bit一個frame的大小
        /// </summary>
        public const int Bit4FrameSize = 20;

        /// <summary>
        /// 4Bit一個frame的大小
        /// </summary>
        public const int SPIBit4FrameSize = 20;

        /// <summary>
        /// 4Bit的Range最大值
        /// </summary>
        public const int Bit4Max = 7;

        /// <summary>
        /// 4Bit的Range最小值
        /// </summary>
        public const int Bit4Min = -7;

        /// <summary>
        /// 壓縮編碼ADPCM的5Bit模式
        /// </summary>
        /// <param name="totalSampleData"></param>
        /// <returns></returns>
        public List<Byte> Encode_ADPCM5Bit(short[] totalSampleData)
        {
            // Frames hold 16 samples; only the last may be shorter, and an odd short frame gets
            // one zero so codes stay in pairs.
            List<FrameData> frameDatas = CompressData_ADPCM5Bit(totalSampleData, Bit5FrameSize);
            // Changes the last frame in place or appends one, so the list passed on is the same
            // object.
            List<FrameData> endCodeDatas = Add_Bit5_EndCode(frameDatas);
            // Every frame reaches this step with exactly 16 codes, which become 16 bytes.
            return Permutation_ADPCM5_Bit(endCodeDatas);
        }

        /// <summary>
        /// 壓縮編碼ADPCM的4Bit模式
        /// </summary>
        /// <param name="totalSampleData"></param>
        /// <returns></returns>
        public List<Byte> Encode_ADPCM4Bit(short[] totalSampleData)
        {
            // Frames hold 20 samples; a short last frame is zero-padded to a multiple of 5 so the
            // five-code groups used by the packer line up.
            List<FrameData> frameDatas = CompressData_ADPCM4Bit(totalSampleData, Bit4FrameSize);
            List<FrameData> endCodeDatas = Add_Bit4EndCode(frameDatas);
            // Each group of five 4-bit codes becomes four bytes, so a 20-code frame yields 16
            // bytes.
            return Permutation_ADPCM4_Bit(endCodeDatas);
        }

        /// <summary>
        /// 編碼到PCM
        /// </summary>
        /// <param name="totalSampleData"></param>
        /// <returns></returns>
        public List<Byte> Encode_PCM(short[] totalSampleData)
        {
            // PCM frames of 32 samples carry 10-bit sign-magnitude values rather than prediction
            // residuals.
            List<FrameData> rawData = CompressData_PCM(totalSampleData);
            List<FrameData> endCodeDatas = Add_PCM_EndCode(rawData);
            // Two bytes per value, so n samples give 2n + 2 bytes once the end code is included.
            return Permutation_PCM(endCodeDatas);
        }

        /// <summary>
        ///  Encode to SPI PCM
        /// </summary>
        /// <param name="totalSampleData"></param>
        /// <returns></returns>
        internal List<Byte> Encode_SPI_PCM(short[] totalSampleData)
        {
            // The repacker reads this stream back as little-endian 16-bit words, which works
            // because Permutation_PCM writes each value's low byte first.
            List<Byte> encodeData = Encode_PCM(totalSampleData);
            // Drops the six unused bits of every word, so four values take five bytes instead of
            // eight.
            return Permutation_SPI_PCM_Bit(encodeData);
        }

        /// <summary>
        /// Encode to SPI ADPCM 5Bit
        /// </summary>
        /// <param name="totalSampleData"></param>
        /// <returns></returns>
        internal List<Byte> Encode_SPI_ADPCM5_Bit(short[] totalSampleData)
        {
            // Same quantisation as the word-based 5-bit path; only end-code handling and packing
            // differ.
            List<FrameData> frameDatas = CompressData_ADPCM5Bit(totalSampleData, Bit5FrameSize);
            // Unlike Add_Bit5_EndCode, no 0x3ff fill is added, so the last frame can hold fewer
            // than 16 codes.
            List<FrameData> endCodeDatas = Add_SPI_Bit5EndCode(frameDatas);
            return Permutation_SPI_ADPCM5_Bit(endCodeDatas);
        }

        /// <summary>
        /// Encode to SPI ADPCM 4Bit
        /// </summary>
        /// <param name="totalSampleData"></param>
        /// <returns></returns>
        internal List<Byte> Encode_SPI_ADPCM4_Bit(short[] totalSampleData)
        {
            // Same quantisation as the word-based 4-bit path with 20-sample frames.
            List<FrameData> frameDatas = CompressData_ADPCM4Bit(totalSampleData, Bit4FrameSize);
            // Leaves the last frame with 5k + 2 codes or exactly 5, which the SPI packer handles
            // in its last-frame branch.
            List<FrameData> endCodeDatas = Add_SPI_Bit4EndCode(frameDatas);
            return Permutation_SPI_ADPCM4_Bit(endCodeDatas);
        }
        #endregion

        #region 加入結束編碼
        /// <summary>
        /// 加入5Bit結束編碼
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <returns></returns>
        private List<FrameData> Add_Bit5_EndCode(List<FrameData> frameDatas)
        {
            // An empty sample array produces no frames, so indexing the last one throws
            // ArgumentOutOfRangeException.
            List<short> lastPoints = frameDatas[frameDatas.Count - 1].DataList;
            // 0x10 in five bits is the two's-complement pattern for -16, which the quantiser's
            // clamp to [-15, 15] never emits, so two of them cannot be mistaken for codes.
            IEnumerable<short> endCodes = Bit5EndCode();

            // The compressor makes a short last frame even and full frames hold 16, so codes
            // arrive in pairs.
            if (lastPoints.Count % 2 != 0)
            {
                //編碼後的Data應該要是2的倍數
                throw new Exception("編碼後結束碼的位置錯誤");
            }

            // A full last frame has no room, so the end codes start a new frame: 2 end codes plus
            // 14 fill values make 16.
            if (lastPoints.Count == 16)
            {
                //如果資料的個數剛好滿16個
                //再新增一個filter時則filter等於0,scale等於0的frame
                List<short> temp = new List<short>();
                temp.AddRange(endCodes);
                for (int i = 0; i < Bit5FrameSize - 2; i++)
                {
                    // Only the low five bits of this fill value survive the 5-bit packer.
                    temp.Add(0x3ff);
                }

                // A frame holding only end codes and fill gets filter 0 and shift 0 in its header.
                FrameData endCodeFrame = new FrameData()
                {
                    Filter = 0,
                    ShiftScale = 0,
                    DataList = temp
                };

                frameDatas.Add(endCodeFrame);
            }
            else if (lastPoints.Count < 16)
            {
                //否則補足量再加入結束編碼
                lastPoints.AddRange(endCodes);
                // Example: 6 codes plus 2 end codes is 8, so 8 fill values bring it to 16; 14
                // codes plus 2 is already 16 and get no fill.
                if (lastPoints.Count % 16 != 0)
                {
                    int diff = lastPoints.Count % 16;
                    for (int i = 0; i < 16 - diff; i++)
                    {
                        lastPoints.Add(0x3ff);
                    }
                }
            }

            return frameDatas;
        }

        /// <summary>
        /// 加入5Bit結束編碼
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <returns></returns>
        private List<FrameData> Add_SPI_Bit5EndCode(List<FrameData> frameDatas)
        {
            // The last frame's filter and shift are copied into any new end frame so its SPI
            // header matches.
            FrameData lastFrameData = frameDatas[frameDatas.Count - 1];
            List<short> lastPoints = lastFrameData.DataList;
            IEnumerable<short> endCodes = Bit5EndCode();

            if (lastPoints.Count % 2 != 0)
            {
                //編碼後的Data應該要是2的倍數
                throw new Exception("編碼後結束碼的位置錯誤");
            }

            // A full frame is followed by a frame holding just the two end codes, which the SPI
            // packer turns into a header byte plus two data bytes.
            if (lastPoints.Count == 16)
            {
                //如果資料的個數剛好滿16個
                //再新增一個沿用前一個frame的filter與shiftscale的frame
                List<short> temp = new List<short>();
                temp.AddRange(endCodes);
                FrameData endCodeFrame = new FrameData()
                {
                    Filter = lastFrameData.Filter,
                    ShiftScale = lastFrameData.ShiftScale,
                    DataList = temp
                };

                frameDatas.Add(endCodeFrame);
            }
            else if (lastPoints.Count < 16)
            {
                //否則補足量再加入結束編碼
                lastPoints.AddRange(endCodes);
                if (lastPoints.Count > 16)
                {
                    // SPI模式不補足來拆成兩個frame
                    List<short> temp = lastPoints.GetRange(16, lastPoints.Count % 16);

                    lastFrameData.DataList = lastPoints.GetRange(0, 16);
                    FrameData endCodeFrame = new FrameData()
                    {
                        Filter = lastFrameData.Filter,
                        ShiftScale = lastFrameData.ShiftScale,
                        DataList = temp
                    };

                    frameDatas.Add(endCodeFrame);
                }
            }

            return frameDatas;
        }

        /// <summary>
        /// 加入4Bit結束編碼
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <returns></returns>
        private List<FrameData> Add_Bit4EndCode(List<FrameData> frameDatas)
        {
            // As in the 5-bit version, an empty input leaves no last frame to index.
            List<short> lastPoints = frameDatas[frameDatas.Count - 1].DataList;
            // 0x8 in four bits is the pattern for -8, outside the [-7, 7] clamp, so it cannot
            // occur as a code.
            IEnumerable<short> endCodes = Bit4EndCode();

            // Four-bit codes travel in groups of five, and the compressor pads a short last frame
            // to a multiple of 5.
            if (lastPoints.Count % 5 != 0)
            {
                //編碼後的Data應該要是5的倍數
                throw new Exception("編碼後結束碼的位置錯誤");
            }

            // A full last frame is followed by a new one: 2 end codes plus 18 fill values make 20.
            if (lastPoints.Count == 20)
            {
                //如果資料的個數剛好滿20個
                //再新增一個filter時則filter等於0,scale等於0的frame
                List<short> temp = new List<short>();
                temp.AddRange(endCodes);
                for (int i = 0; i < Bit4FrameSize - 2; i++)
                {
                    temp.Add(0x3ff);
                }

                FrameData endCodeFrame = new FrameData()
                {
                    Filter = 0,
                    ShiftScale = 0,
                    DataList = temp
                };

                frameDatas.Add(endCodeFrame);
            }
            else if (lastPoints.Count < 20)
            {
                //否則補足量再加入結束編碼
                lastPoints.AddRange(endCodes);
                // Example: 15 codes plus 2 end codes is 17, so 3 fill values reach 20; 5 codes
                // become 7 and take 13.
                if (lastPoints.Count % 20 != 0)
                {
                    int diff = lastPoints.Count % 20;
                    for (int i = 0; i < 20 - diff; i++)
                    {
                        lastPoints.Add(0x3ff);
                    }
                }
            }

            return frameDatas;
        }

        /// <summary>
        /// 加入4Bit結束編碼
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <returns></returns>
        private List<FrameData> Add_SPI_Bit4EndCode(List<FrameData> frameDatas)
        {
            FrameData lastFrameData = frameDatas[frameDatas.Count - 1];
            List<short> lastPoints = lastFrameData.DataList;
            IEnumerable<short> endCodes = Bit4EndCode();

            if (lastPoints.Count % 5 != 0)
            {
                //編碼後的Data應該要是5的倍數
                throw new Exception("編碼後結束碼的位置錯誤");
            }

            // The new frame holds 2 end codes and 3 zeros, exactly one five-code group for the SPI
            // packer.
            if (lastPoints.Count == 20)
            {
                //如果資料的個數剛好滿20個
                //再新增一個沿用前一個frame的filter與scale的frame
                List<short> temp = new List<short>();
                temp.AddRange(endCodes);
                temp.AddRange(new short[3]);
                FrameData endCodeFrame = new FrameData()
                {
                    Filter = lastFrameData.Filter,
                    ShiftScale = lastFrameData.ShiftScale,
                    DataList = temp
                };

                frameDatas.Add(endCodeFrame);
            }
            else if (lastPoints.Count < 20)
            {
                //否則補足量再加入結束編碼
                lastPoints.AddRange(endCodes);
                if (lastPoints.Count > 20)
                {
                    //SPI模式不補足來拆成兩個frame
                    List<short> temp = lastPoints.GetRange(20, lastPoints.Count % 20);

                    lastFrameData.DataList = lastPoints.GetRange(0, 20);
                    FrameData endCodeFrame = new FrameData()
                    {
                        Filter = lastFrameData.Filter,
                        ShiftScale = lastFrameData.ShiftScale,
                        DataList = temp
                    };

                    frameDatas.Add(endCodeFrame);
                }
            }

            return frameDatas;
        }

        /// <summary>
        /// 加入PCM編碼結束碼
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <returns></returns>
        private List<FrameData> Add_PCM_EndCode(List<FrameData> frameDatas)
        {
            // The end code lands after the last sample, so the last PCM frame may hold 33 values;
            // nothing here requires full frames.
            List<short> lastPoints = frameDatas[frameDatas.Count - 1].DataList;
            // 0x200 is 512, which CompressFrame_PCM10 never produces because it maps values to
            // 0..511 or 513..1023, and Decode_PCM rejects it as data.
            IEnumerable<short> endCode = PcmEndCode();
            lastPoints.AddRange(endCode);

            return frameDatas;
        }
        #endregion

        #region 編碼Data，程式硬碟中的編碼是16進位的byte array
        /// <summary>
        ///  重新編碼5Bit成Byte陣列
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <returns></returns>
        private List<Byte> Permutation_ADPCM5_Bit(List<FrameData> frameDatas)
        {
            List<Byte> allData = new List<byte>();

            foreach (var d in frameDatas)
            {
                int filter = d.Filter;
                int scale = d.ShiftScale;
                List<short> dataList = d.DataList;
                int dataCount = dataList.Count;

                // Filter keeps two bits and shift four; 5-bit shifts reach at most 9, so no header
                // bits are lost.
                byte b1 = (byte)(filter & 0x3);
                byte b2_7 = (byte)(scale & 0xf);
                // Places the shift's low three bits at bits 2 to 4 of a high byte, bits 10 to 12
                // of the 16-bit word it completes.
                byte filterMask = (byte)((b2_7 & 7) << 2); //共用的mask
                // Filter times two plus the shift's bit 3 forms a three-bit value, also placed at
                // bits 2 to 4 of a high byte.
                byte scaleMask = (byte)((((b1 << 1) | (b2_7 >> 3)) & 0xf) << 2); //共用的mask
                // Each pass turns four codes into two little-endian words, each holding two 5-bit
                // codes in bits 0 to 9 and a three-bit header field above, so every four codes
                // repeat the whole header.
                for (int i = 0; i < dataCount; i += 4)
                {
                    // First byte: code 0 in bits 0 to 4 and the low three bits of code 1 in bits 5
                    // to 7.
                    byte temp = (byte)(dataList[i] & 0x1f);
                    byte temp1 = (byte)((byte)((dataList[i + 1] & 0x7) << 5) | temp);
                    allData.Add(temp1);

                    // The top two bits of code 1 finish the word under the header field.
                    int temp2_int = ((dataList[i + 1] >> 3) & 0x3);
                    // Example: filter 2, shift 5 give masks 0x14 and 0x10; codes 3 and -1 give
                    // bytes 0xE3 and 0x17, since -1 keeps all five bits set.
                    byte temp2 = (byte)(filterMask | temp2_int);
                    allData.Add(temp2);

                    byte temp3 = (byte)(dataList[i + 2] & 0x1f);
                    byte temp4 = (byte)((byte)((dataList[i + 3] & 0x7) << 5) | temp3);
                    allData.Add(temp4);

                    int temp5_int = ((dataList[i + 3] >> 3) & 0x3);
                    byte temp5 = (byte)(scaleMask | temp5_int);
                    allData.Add(temp5);
                }
            }

            return allData;
        }

        /// <summary>
        /// 重新編碼4Bit成Byte陣列
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <returns></returns>
        private List<Byte> Permutation_ADPCM4_Bit(List<FrameData> frameDatas)
        {
            List<Byte> allData = new List<byte>();

            foreach (var d in frameDatas)
            {
                int filter = d.Filter;
                int scale = d.ShiftScale;
                List<short> dataList = d.DataList;
                int dataCount = dataList.Count;

                byte b1 = (byte)(filter & 0x3);
                // Bit5Max is 15, so this is the four-bit mask 0xF; 4-bit shifts reach 10, which
                // still fits.
                byte b2_7 = (byte)(scale & Bit5Max);
                byte filterMask = (byte)((b2_7 & 7) << 2); //共用的mask
                byte scaleMask = (byte)((((b1 << 1) | (b2_7 >> 3)) & 0xf) << 2); //共用的mask
                // Five codes per pass give four bytes: codes 0 and 1 share the first byte, codes 2
                // and 3 the third, and code 4 is split two bits into each header byte.
                for (int i = 0; i < dataCount; i += 5)
                {
                    // Bit5Max again acts as the mask 0xF, keeping one 4-bit code.
                    byte temp = (byte)(dataList[i] & Bit5Max);
                    byte temp1 = (byte)((byte)((dataList[i + 1] & Bit5Max) << 4) | temp);
                    allData.Add(temp1);

                    // The low two bits of code 4 sit under the shift field; its upper two bits go
                    // into the fourth byte.
                    int temp2_int = (dataList[i + 4] & 0x3);
                    byte temp2 = (byte)(filterMask | temp2_int);
                    allData.Add(temp2);

                    byte temp3 = (byte)(dataList[i + 2] & Bit5Max);
                    byte temp4 = (byte)((byte)((dataList[i + 3] & Bit5Max) << 4) | temp3);
                    allData.Add(temp4);

                    int temp5_int = ((dataList[i + 4] >> 2) & 0x3);
                    byte temp5 = (byte)(scaleMask | temp5_int);
                    allData.Add(temp5);
                }
            }

            return allData;
        }

        /// <summary>
        /// 重新編碼PCM成Byte陣列
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <returns></returns>
        private List<Byte> Permutation_PCM(List<FrameData> frameDatas)
        {
            List<Byte> allData = new List<Byte>();

            foreach (var d in frameDatas)
            {
                foreach (short sample in d.DataList)
                {
                    // Low eight bits of the 10-bit sign-magnitude value go first.
                    byte low = (byte)(sample & 0xFF);
                    allData.Add(low);

                    // Bits 8 and 9 follow in a byte of their own; bit 9 is the sign flag set by
                    // CompressFrame_PCM10.
                    byte height = (byte)((sample >> 8) & 0x3);
                    allData.Add(height);
                }
            }

            return allData;
        }

        /// <summary>
        /// 重新編碼ADPCM5Bit成Byte陣列
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <returns></returns>
        private List<Byte> Permutation_SPI_ADPCM5_Bit(List<FrameData> frameDatas)
        {
            List<Byte> allData = new List<Byte>();

            foreach (var d in frameDatas)
            {
                int filter = d.Filter;
                int scale = d.ShiftScale;
                List<short> dataList = d.DataList;
                int dataCount = dataList.Count;

                // One header byte per frame: bits 0 to 2 hold the shift's low three bits, bits 3
                // to 5 hold filter times two plus the shift's bit 3. Example: filter 1, shift 9
                // give 0x19.
                byte b1 = (byte)(filter & 0x3);
                byte b2_7 = (byte)(scale & Bit5Max);
                byte low3Bit1 = (byte)(b2_7 & 0x7);
                byte low3Bit2 = (byte)((((b1 << 1) | (b2_7 >> 3))) & 0x7);
                allData.Add((byte)((low3Bit2 << 3) | low3Bit1));

                List<Byte> allSample = new List<Byte>();
                // Pairs two 5-bit codes into one 10-bit word with code 1 above code 0; the
                // end-code step keeps counts even so i + 1 stays in range.
                for (int i = 0; i < dataCount; i += 2)
                {
                    allSample.AddRange(BitConverter.GetBytes((ushort)(dataList[i] & 0x1F | (dataList[i + 1] & 0x1F) << 5)));
                }

                // low3Bit counts the bits waiting at the top of saveBits (0, 2, 4 or 6); it
                // restarts at 0 per frame, so each frame's data begins on a byte boundary after
                // its header.
                byte low3Bit = 0, saveBits = 0, nextWrite = 0;
                using (BinaryReader reader = new BinaryReader(new MemoryStream(allSample.ToArray())))
                {
                    // Reads one word per pass while at least two bytes remain.
                    while (reader.BaseStream.Position < reader.BaseStream.Length - 1)
                    {
                        // Keeps just the 10 data bits.
                        int data = reader.ReadUInt16() & 0x3FF;
                        // move is how many low bits of the word are left over once its high bits
                        // complete the pending byte: 2, 4, 6, then 8 as the pending count goes 0,
                        // 2, 4, 6.
                        int move = 10 + low3Bit - 8;

                        // The word's top 10 - move bits complete the byte under construction,
                        // which is written at once.
                        saveBits |= (byte)(data >> move);
                        nextWrite = (byte)(8 - move);
                        allData.Add(saveBits);

                        int newData = 0;
                        // Builds a mask of the low move bits, e.g. move 4 gives 0xF.
                        for (int i = 0; i < move; i++)
                        {
                            newData |= ((int)Math.Pow(2, i));
                        }

                        low3Bit = (byte)nextWrite;
                        // Left-aligns the leftover bits in the next byte; with move 8 they fill it
                        // completely.
                        saveBits = (byte)((data & newData) << low3Bit);

                        // Turns the free-bit count into the pending count; a full byte maps to 0
                        // and is written immediately, so four words become exactly five bytes and
                        // a 16-code frame takes 10 bytes after its header.
                        low3Bit = (byte)(((8 - low3Bit) == 8) ? 0 : 8 - low3Bit);
                        if (low3Bit == 0)
                        {
                            allData.Add(saveBits);
                            saveBits = 0;
                        }
                    }
                }
                // Flushes a final partial byte whose low bits are zero. Example: a frame with only
                // the two end codes is one 10-bit word, giving one full byte and a flushed byte
                // holding 2 bits.
                if (low3Bit != 0 && allSample.Count != 0)
                {
                    allData.Add(saveBits);
                }
            }
            return allData;
        }

        /// <summary>
        /// 重新編碼ADPCM4Bit成Byte陣列
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <returns></returns>
        private List<Byte> Permutation_SPI_ADPCM4_Bit(List<FrameData> frameDatas)
        {
            List<byte> allData = new List<byte>();

            foreach (var d in frameDatas)
            {
                int filter = d.Filter;
                int scale = d.ShiftScale;
                List<short> dataList = d.DataList;
                int dataCount = dataList.Count;

                // Same one-byte header layout as the SPI 5-bit packer.
                byte b1 = (byte)(filter & 0x3);
                byte b2_7 = (byte)(scale & Bit5Max);
                byte low3Bit1 = (byte)(b2_7 & 0x7);
                byte low3Bit2 = (byte)((((b1 << 1) | (b2_7 >> 3))) & 0x7);
                allData.Add((byte)((low3Bit2 << 3) | low3Bit1));

                List<byte> allSample = new List<byte>();
                // Every frame but the last holds a multiple of 5 codes; the last may hold 5k + 2
                // after the SPI end codes, so it is read through a zero-filled buffer.
                if (d != frameDatas[frameDatas.Count - 1])
                {
                    for (int i = 0; i < dataCount; i += 5)
                    {
                        // First 10-bit word: codes 0 and 1 in bits 0 to 7 and the low two bits of
                        // code 4 in bits 8 and 9.
                        allSample.AddRange(BitConverter.GetBytes((ushort)((dataList[i] & Bit5Max) | ((dataList[i + 1] & Bit5Max) << 4) | ((dataList[i + 4] & 0x3) << 8))));//前10Bit
                        // Second word: codes 2 and 3 in bits 0 to 7, and bits 2 and 3 of code 4,
                        // shifted by 6, in bits 8 and 9.
                        allSample.AddRange(BitConverter.GetBytes((ushort)((dataList[i + 2] & Bit5Max) | ((dataList[i + 3] & Bit5Max) << 4) | ((dataList[i + 4] & 0xC) << 6))));//rest4Bit 4Bit
                    }
                }
                else
                {
                    for (int i = 0; i < dataCount; i += 5)
                    {
                        // Allocated for every group, so positions past the end of the data read as
                        // 0.
                        short[] temp = new short[5];
                        for (int j = 0; j < temp.Length; j++)
                        {
                            if ((i + j) >= dataCount)
                            {
                                break;
                            }
                            else
                            {
                                temp[j] = dataList[i + j];
                            }
                        }
                        allSample.AddRange(
                            BitConverter.GetBytes(
                            (ushort)((temp[0] & Bit5Max) | ((temp[1] & Bit5Max) << 4) | ((temp[4] & 0x3) << 8))));//前10Bit
                        // The second word is written only if the group has a third code. Example:
                        // 7 codes give two words for the first group and one for the second, 30
                        // bits packed into 4 bytes after the header.
                        if ((i + 2) < dataCount)
                        {
                            allSample.AddRange(BitConverter.GetBytes((ushort)((temp[2] & Bit5Max) | ((temp[3] & Bit5Max) << 4) | ((temp[4] & 0xC) << 6))));//rest4Bit 4Bit
                        }
                    }
                }

                // The same 10-bit packer as the SPI 5-bit path, restarted per frame; saveBits is a
                // short, but only its low byte is written.
                short low3Bit = 0, saveBits = 0, nextWrite = 0;
                using (BinaryReader reader = new BinaryReader(new MemoryStream(allSample.ToArray())))
                {
                    while (reader.BaseStream.Position < reader.BaseStream.Length - 1)
                    {
                        int val = reader.ReadUInt16() & 0x3FF;
                        int move = 10 + low3Bit - 8;

                        saveBits |= (byte)(val >> move);
                        nextWrite = (byte)(8 - move);
                        allData.Add((byte)saveBits);

                        int newVal = 0;
                        for (int i = 0; i < move; i++)
                            newVal |= (int)Math.Pow(2, i);

                        low3Bit = (byte)nextWrite;
                        saveBits = (byte)((val & newVal) << low3Bit);

                        low3Bit = (byte)(((8 - low3Bit) == 8) ? 0 : 8 - low3Bit);
                        if (low3Bit == 0)
                        {
                            allData.Add((byte)saveBits);
                            saveBits = 0;
                        }
                    }
                }
                // Flushes a trailing partial byte, as in the 5-bit version.
                if (low3Bit != 0 && allSample.Count != 0)
                {
                    allData.Add((byte)saveBits);
                }
            }
            return allData;
        }

        /// <summary>
        /// 重新編碼PCM成Byte陣列
        /// </summary>
        /// <param name="encodeData"></param>
        /// <returns></returns>
        private List<Byte> Permutation_SPI_PCM_Bit(List<Byte> encodeData)
        {
            // Repacks the whole PCM byte stream as one run of 10-bit fields, most significant bit
            // first, with no headers and no per-frame alignment.
            List<Byte> allData = new List<Byte>();
            byte low3Bit = 0, saveBits = 0, nextWrite = 0;
            using (BinaryReader reader = new BinaryReader(new MemoryStream(encodeData.ToArray())))
            {
                // An odd trailing byte would be left unread; Permutation_PCM always writes an even
                // count.
                while (reader.BaseStream.Position < reader.BaseStream.Length - 1)
                {
                    // The mask drops the six zero bits Permutation_PCM leaves above bit 9.
                    int val = reader.ReadUInt16() & 0x3FF;
                    int move = 10 + low3Bit - 8;

                    saveBits |= (byte)(val >> move);
                    nextWrite = (byte)(8 - move);
                    allData.Add(saveBits);

                    int newVal = 0;
                    for (int i = 0; i < move; i++)
                        newVal |= (int)Math.Pow(2, i);

                    low3Bit = (byte)nextWrite;
                    saveBits = (byte)((val & newVal) << low3Bit);

                    low3Bit = (byte)(((8 - low3Bit) == 8) ? 0 : 8 - low3Bit);
                    if (low3Bit == 0)
                    {
                        allData.Add(saveBits);
                        saveBits = 0;
                    }
                }
            }
            // Example: 32 samples plus the end code are 33 values or 330 bits, giving 41 full
            // bytes and a flushed byte holding 2 bits.
            if (low3Bit != 0 && encodeData.Count != 0)
            {
                allData.Add(saveBits);
            }
            return allData;
        }

        /// <summary>
        /// 5位元的語音編碼
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <returns></returns>
        private List<Byte> Permutation_Eric5BitData(List<FrameData> frameDatas)
        {
            List<Byte> resultBytes = new List<byte>();
            // Always packs 16 codes per frame, so each frame needs at least 16 entries.
            int dataCount = 16;
            foreach (var d in frameDatas)
            {
                int filter = d.Filter;
                int scale = d.ShiftScale;
                List<short> dataList = d.DataList;

                // Header byte: filter in bits 4 to 6 and shift in bits 0 to 3.
                resultBytes.Add((byte)((((byte)(filter << 4)) & 0x70) | ((byte)scale & Bit5Max)));
                // Eight 5-bit codes fill 40 bits, so each pass emits five bytes packed most
                // significant bit first; a 16-code frame takes 11 bytes with its header.
                for (int i = 0; i < dataCount; i += 8)
                {
                    // Code 0 fills the top five bits and the top three bits of code 1 the rest.
                    resultBytes.Add((byte)(((byte)(dataList[i + 0] << 3) & 0xF8) | ((byte)(dataList[i + 1] >> 2) & 0x07)));
                    resultBytes.Add((byte)(((byte)(dataList[i + 1] << 6) & 0xC0) | ((byte)(dataList[i + 2] << 1) & 0x3E) | ((byte)(dataList[i + 3] >> 4) & 0x01)));
                    resultBytes.Add((byte)(((byte)(dataList[i + 3] << 4) & 0xF0) | ((byte)(dataList[i + 4] >> 1) & 0x0F)));
                    resultBytes.Add((byte)(((byte)(dataList[i + 4] << 7) & 0x80) | ((byte)(dataList[i + 5] << 2) & 0x7C) | ((byte)(dataList[i + 6] >> 3) & 0x03)));
                    resultBytes.Add((byte)(((byte)(dataList[i + 6] << 5) & 0xE0) | ((byte)(dataList[i + 7]) & 0x1F)));
                }
            }
            return resultBytes;
        }

        /// <summary>
        /// 取得編碼後的用來判斷ADPCM5結束的編碼
        /// </summary>
        /// <returns></returns>
        private IEnumerable<short> Bit5EndCode()
        {
            return new short[] { 0x10, 0x10 };
        }

        /// <summary>
        /// 取得編碼後的用來判斷ADPCM4結束的編碼
        /// </summary>
        /// <returns></returns>
        private IEnumerable<short> Bit4EndCode()
        {
            return new short[] { 0x8, 0x8 };
        }

        /// <summary>
        /// 取得PCM編碼結束碼
        /// </summary>
        /// <returns></returns>
        private IEnumerable<short> PcmEndCode()
        {
            return new short[] { 0x200 };
        }
        #endregion

        #region 壓縮成BiT的數據
        /// <summary>
        /// 壓縮語音資料5Bit
        /// </summary>
        /// <param name="totalSampleData"></param>
        /// <param name="frameSize"></param>
        /// <returns></returns>
        private List<FrameData> CompressData_ADPCM5Bit(short[] totalSampleData, int frameSize)
        {
            // Fresh zeroed histories per call: two noise-shaping taps and four two-sample
            // predictor histories, all updated by every frame so state carries across frame
            // boundaries.
            short[] outputNoShpDly = new short[] { 0, 0 };
            short[] predictDly = new short[] { 0, 0, 0, 0, 0, 0, 0, 0 };
            return Compress_ADPCM5Bit_FrameData(totalSampleData, frameSize, predictDly, outputNoShpDly);
        }

        /// <summary>
        /// 壓縮語音資料5Bit
        /// </summary>
        /// <param name="totalSampleData"></param>
        /// <param name="frameSize"></param>
        /// <param name="predictDly"></param>
        /// <param name="noShpDly"></param>
        /// <returns></returns>
        private List<FrameData> CompressData_ADPCM5Bit(short[] totalSampleData, int frameSize, short[] predictDly, short[] noShpDly)
        {
            // Lets a caller supply its own histories, which are changed in place.
            return Compress_ADPCM5Bit_FrameData(totalSampleData, frameSize, predictDly, noShpDly);
        }

        /// <summary>
        /// 壓縮語音資料ADPCM5Bit
        /// </summary>
        /// <param name="totalSampleData"></param>
        /// <param name="frameSize"></param>
        /// <param name="predictDly"></param>
        /// <param name="noShpDly"></param>
        /// <returns></returns>
        private List<FrameData> Compress_ADPCM5Bit_FrameData(short[] totalSampleData, int frameSize, short[] predictDly, short[] noShpDly)
        {
            List<FrameData> frameDatas = new List<FrameData>();
            short[] temp = totalSampleData;
            int i = 0;

            try
            {
                while (i < temp.Length)
                {
                    // Takes a full frame or the remainder. Example: 40 samples in 16-sample frames
                    // give frames of 16, 16 and 8.
                    int takeSize = ((i + frameSize) <= temp.Length) ? frameSize : (temp.Length - i);
                    short[] frameTemp = new short[takeSize];
                    Array.Copy(temp, i, frameTemp, 0, takeSize);

                    // Scales 16-bit input to 14 bits with an offset of 3 before an arithmetic
                    // shift. Example: 100 becomes 103 >> 2 = 25, and -5 becomes -2 >> 2 = -1.
                    List<short> tempData = frameTemp.Select(t => ((short)((t + 3) >> 2))).ToList();
                    // Only a short last frame is padded, with one zero, so codes can later be
                    // paired.
                    if (tempData.Count < frameSize && tempData.Count % 2 != 0)
                    {
                        tempData.Add(0);
                    }
                    // predictDly and noShpDly are the same arrays for every frame, so frame order
                    // matters.
                    FrameData frameData = CompressFrame_ADPCM_14Bit(tempData, predictDly, noShpDly, EncoderNy6_14Bit.Bit5Max, EncoderNy6_14Bit.Bit5Min, 5);

                    frameDatas.Add(frameData);
                    i += takeSize;
                }
            }
            catch (Exception ex)
            {
                // Any failure surfaces as a plain Exception carrying the same message.
                throw new Exception(ex.Message);
            }

            return frameDatas;
        }

        /// <summary>
        /// 壓縮語音資料ADPCM4Bit
        /// </summary>
        /// <param name="totalSampleData"></param>
        /// <param name="frameSize"></param>
        /// <returns></returns>
        private List<FrameData> CompressData_ADPCM4Bit(short[] totalSampleData, int frameSize)
        {
            short[] outputNoShpDly = new short[] { 0, 0 };
            short[] predictDly = new short[] { 0, 0, 0, 0, 0, 0, 0, 0 };
            return Compress_ADPCM4Bit_FrameData(totalSampleData, frameSize, predictDly, outputNoShpDly);
        }

        /// <summary>
        /// 壓縮語音資料ADPCM4Bit
        /// </summary>
        /// <param name="totalSampleData"></param>
        /// <param name="frameSize"></param>
        /// <param name="predictDly"></param>
        /// <param name="noShpDly"></param>
        /// <returns></returns>
        private List<FrameData> CompressData_ADPCM4Bit(short[] totalSampleData, int frameSize, short[] predictDly, short[] noShpDly)
        {
            return Compress_ADPCM4Bit_FrameData(totalSampleData, frameSize, predictDly, noShpDly);
        }

        /// <summary>
        /// 壓縮語音資料ADPCM4Bit
        /// </summary>
        /// <param name="totalSampleData"></param>
        /// <param name="frameSize"></param>
        /// <param name="predictDly"></param>
        /// <param name="noShpDly"></param>
        /// <returns></returns>
        private List<FrameData> Compress_ADPCM4Bit_FrameData(short[] totalSampleData, int frameSize, short[] predictDly, short[] noShpDly)
        {
            List<FrameData> frameDatas = new List<FrameData>();
            short[] temp = totalSampleData;
            int i = 0;

            try
            {
                while (i < temp.Length)
                {
                    int takeSize = ((i + frameSize) <= temp.Length) ? frameSize : (temp.Length - i);
                    short[] frameTemp = new short[takeSize];
                    Array.Copy(temp, i, frameTemp, 0, takeSize);

                    List<short> tempData = frameTemp.Select(t => ((short)((t + 3) >> 2))).ToList();
                    // Example: a last chunk of 8 samples gets 2 zeros to make 10, two groups of
                    // five.
                    if (tempData.Count < frameSize)
                    {
                        int remin = tempData.Count % 5;
                        if (remin != 0)
                        {
                            int count = 5 - remin;
                            for (int j = 0; j < count; j++)
                            {
                                tempData.Add(0);
                            }
                        }
                    }
                    // Codes are clamped to [-7, 7] and the shift lower bound is set by mode 4.
                    FrameData frameData = CompressFrame_ADPCM_14Bit(tempData, predictDly, noShpDly, EncoderNy6_14Bit.Bit4Max, EncoderNy6_14Bit.Bit4Min, 4);

                    frameDatas.Add(frameData);
                    i += takeSize;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return frameDatas;
        }

        /// <summary>
        /// 壓縮語音資料PCM
        /// </summary>
        /// <param name="totalSampleData"></param>
        /// <returns></returns>
        private List<FrameData> CompressData_PCM(short[] totalSampleData)
        {
            List<FrameData> frameDatas = new List<FrameData>();
            short[] temp = totalSampleData;
            int i = 0;
            while (i < temp.Length)
            {
                // Frames of 32 samples; the last may be shorter and is not padded.
                int takeSize = ((i + PcmFrameSize) <= temp.Length) ? PcmFrameSize : (temp.Length - i);
                short[] frameTemp = new short[takeSize];
                Array.Copy(temp, i, frameTemp, 0, takeSize);
                FrameData frameData = CompressFrame_PCM10(frameTemp.ToList());

                frameDatas.Add(frameData);
                i += takeSize;
            }
            return frameDatas;
        }

        /// <summary>
        /// 壓縮PCM的Frame
        /// </summary>
        /// <param name="samples"></param>
        /// <returns></returns>
        private FrameData CompressFrame_PCM10(List<short> samples)
        {
            FrameData result = new FrameData();
            foreach (short t in samples)
            {
                // Divides by 64, rounding halves away from zero because C# integer division
                // truncates toward zero. Example: 100 gives 132 / 64 = 2, -100 gives -132 / 64 =
                // -2, and 0 gives 0.
                int t2 = t > 0 ? (t + 32) / 64 : (t - 32) / 64;

                // Clamps to ±511 so the magnitude fits nine bits.
                t2 = (t2 > 511) ? 511 : t2;
                t2 = (t2 < -511) ? -511 : t2;

                // Negatives become 512 plus their magnitude, setting bit 9 as a sign flag: -2
                // becomes 514 and -511 becomes 1023, so 512 itself is never produced.
                t2 = (t2 < 0) ? 512 - t2 : t2;
                result.DataList.Add((short)t2);
            }
            return result;
        }

        /// <summary>
        /// 壓縮ADPCM5Bit或ADPCM4Bit的Data
        /// </summary>
        /// <param name="sampleDatas"></param>
        /// <param name="predictDly"></param>
        /// <param name="noShpDly"></param>
        /// <param name="max"></param>
        /// <param name="min"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        private FrameData CompressFrame_ADPCM_14Bit(List<short> sampleDatas, short[] predictDly, short[] noShpDly, int max, int min, int mode)
        {
            int Max = max;
            int Min = min;
            List<short> samples = sampleDatas;
            int count = samples.Count;
            int Bits = mode;
            // Rl is the lowest exponent allowed: -9 in 5-bit and -10 in 4-bit mode, which caps the
            // shift at 9 or 10.
            int Rl = -14 + Bits;
            int[] DiffMaxArray = new int[4];
            short[] tempDataArr = new short[count];
            short[] noShpDly_temp = noShpDly;
            int bias = 0;
            Array.Clear(DiffMaxArray, 0, DiffMaxArray.Length);
            // Four coefficient pairs, one per candidate filter, at indexes 2j and 2j + 1.
            short[] scaleTable = (Bits == 4) ? Scale.Bit4Table : Scale.Bit5Table;

            // Residuals for all four filters, stored four per sample in filter order.
            int[] tmpdata_arr_14bit = new int[(count) * 4];
            int tmpIdx = 0;

            for (int i = 0; i < count; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    int uijn = j * 2;
                    // Residual for filter j: the 14-bit sample plus its two-tap prediction,
                    // computed at a scale of 64 and shifted back; + binds tighter than >>, so the
                    // shift is 6 + bias.
                    int uoutTemp = ((samples[i] << 6) + (predictDly[uijn] * scaleTable[uijn]) + (predictDly[uijn + 1] * scaleTable[uijn + 1])) >> 6 + bias;
                    tmpdata_arr_14bit[tmpIdx] = uoutTemp;
                    tmpIdx++;
                    int maxTemp = Math.Abs(uoutTemp);
                    if (maxTemp > DiffMaxArray[j])
                        DiffMaxArray[j] = maxTemp;

                    // Each pair is updated with the same input samples, so prediction runs on
                    // input values, not on reconstructed ones.
                    predictDly[uijn + 1] = predictDly[uijn];
                    predictDly[uijn] = samples[i];
                }

            }

            // Picks the filter whose largest residual magnitude is smallest; a tie keeps the lower
            // index because the comparison is strict.
            int MaxDiff = DiffMaxArray[0];
            int MinIdx = 0;
            for (int cpt = 1; cpt < 4; cpt++)
            {
                if (DiffMaxArray[cpt] < MaxDiff)
                {
                    MaxDiff = DiffMaxArray[cpt];
                    MinIdx = cpt;
                }
            }

            // Caps at 13 bits so Exp16Bit returns at most 0.
            if (MaxDiff > 8191)
            {
                MaxDiff = 8191;
            }

            // Exp16Bit gives the highest set bit minus 12, e.g. 100 (bit 6) gives -6; in 5-bit
            // mode Rl is -9, so the shift is 3 and residuals near 100 quantise inside ±15.
            int exp16Bit = Exp16Bit((short)MaxDiff);
            exp16Bit += bias;
            // Small residuals would need a negative shift; clamping makes the shift 0, so codes
            // equal residuals.
            if (exp16Bit < Rl)
            {
                exp16Bit = Rl;
            }
            int exp16BitRl = exp16Bit - Rl;

            for (int j = 0; j < count; j++)
            {
                short shortTemp1;
                // Noise-shaping feedback: the chosen filter applied to the last two quantisation
                // errors, negated here and so added to that filter's residual on the next line.
                int temp1 = (-noShpDly_temp[0] * scaleTable[(MinIdx * 2) + 0] + -noShpDly_temp[1] * scaleTable[(MinIdx * 2) + 1]) >> 6;
                int temp2 = tmpdata_arr_14bit[j * 4 + MinIdx] - temp1;

                short temp2B = (Sat16Bit(temp2));

                //                  11111111
                //0123456789012345 67890123
                //000000000000xxxx xxxx0000
                //00000xxxxxxxxxx  00000000
                if (exp16BitRl >= 1)
                {
                    // Adds half a step so the shift below rounds to nearest. Example with shift 3:
                    // 100 + 4 = 104, and 104 >> 3 = 13.
                    temp2 = temp2B + (1 << (exp16BitRl - 1));
                    shortTemp1 = Sat16Bit(temp2);
                }
                else
                {
                    shortTemp1 = temp2B;
                }

                // bias is 0, so this shifts by exp16BitRl.
                short temp3 = (short)(shortTemp1 >> (exp16BitRl - bias));
                // Clamps to the caller's code range: ±15 for 5-bit, ±7 for 4-bit.
                if (temp3 > Max)
                {
                    temp3 = (short)Max;
                }
                else if (temp3 < Min)
                {
                    temp3 = (short)Min;
                }

                tempDataArr[j] = temp3;

                noShpDly_temp[1] = noShpDly_temp[0];
                // New error sample: reconstructed value minus the value that was quantised, kept
                // as a short for the next two samples' feedback.
                temp2 = (temp3 << (exp16BitRl - bias)) - temp2B;
                noShpDly_temp[0] = (Sat16Bit((short)temp2));
            }
            // Filter 0 to 3 and shift 0 to 9 (5-bit) or 0 to 10 (4-bit) form the header the
            // packers write.
            return new FrameData()
            {
                DataList = tempDataArr.ToList(),
                Filter = MinIdx,
                ShiftScale = exp16BitRl
            };
        }

        /// <summary>
        /// 取得16Bit中數字的絕對值
        /// </summary>
        /// <param name="xop"></param>
        /// <returns></returns>
        private short Abs16Bit(short xop)
        {
            if (xop < 0)
            {
                xop = (short)(-1 * xop);
            }

            return xop;
        }

        /// <summary>
        /// 找出16Bit數字有幾個Bit沒有被使用
        /// </summary>
        /// <param name="xop"></param>
        /// <returns></returns>
        private int Exp16Bit(short xop)
        {
            // Counts left shifts until the sign bit changes; a positive value with highest set bit
            // b takes 15 - b shifts, giving 1 - (15 - b) + 2 = b - 12. Example: 8191 (bit 12)
            // gives 0 and 1 gives -12.
            int iTemp16bitEx = 1;
            // Zero gets a marker unlike either sign so the loop runs exactly once, giving 2 before
            // the cap and 0 after it.
            int cmp = xop > 0 ? 1 : (xop < 0 ? -1 : Bit5Min);
            int cmp1 = cmp;

            while (cmp == cmp1)
            {
                xop <<= 1;
                cmp1 = (xop >= 0) ? 1 : -1;
                iTemp16bitEx--;
            }

            iTemp16bitEx = iTemp16bitEx + 2;

            // Caps the result at 0, the value for 13-bit magnitudes.
            if (iTemp16bitEx > 0)
            {
                iTemp16bitEx = 0;
            }

            return iTemp16bitEx;
        }

        /// <summary>
        /// Convert to 16 Bit
        /// </summary>
        /// <param name="reg32"></param>
        /// <returns></returns>
        private short Sat16Bit(int reg32)
        {
            int temp;

            // Clamps to the short range [-32768, 32767]; values already inside are cast unchanged.
            if ((reg32 > 0x7FFF) || (reg32 < 0))
            {
                if ((reg32 > 0x7FFF) && (reg32 > 0))
                {
                    temp = 0x7FFF;
                }
                else if ((reg32 < -0x8000) && (reg32 < 0))
                {
                    temp = -0x8000;
                }
                else
                {
                    temp = (short)reg32;
                }
            }
            else
            {
                temp = (short)reg32;
            }

            return (short)temp;
        }

        /// <summary>
        /// 找出Data的最大值
        /// </summary>
        /// <param name="sampleDatas"></param>
        /// <returns></returns>
        private short MaxData(IEnumerable<short> sampleDatas)
        {
            // Largest magnitude in the sequence; empty input gives 0.
            short i, output = 0;
            foreach (short f in sampleDatas)
            {
                i = Abs16Bit(f);
                if (i > output)
                {
                    output = i;
                }
            }
            return output;
        }
        #endregion

        #region 直接解碼為Wav檔
        /// <summary>
        /// 解碼ADPCM5Bit為Wav檔
        /// </summary>
        /// <param name="source"></param>
        public void Decode_ADPCM5bitToWave(IRawAudioSource source)
        {
            // Quantises the source with the 5-bit coder and decodes the frames straight back, with
            // no end codes or packing, then writes the round-tripped samples as a WAV file.
            short[] totalSampleData = source.SampleDatas;
            AudioSourceFormat audioSourceFormat = source.Format;

            List<FrameData> frameDatas = CompressData_ADPCM5Bit(totalSampleData, Bit5FrameSize);
            // Decode_ADPCM's history starts at zero, matching the zeroed histories the compressor
            // starts with.
            List<Int16> data = Decode_ADPCM(frameDatas, 5);

            // Output goes in the source's folder, named after the source file with _Decode5Bit.wav
            // in place of its extension.
            string waveFileName = string.Format("{0}_Decode{1}Bit.wav", Path.GetFileNameWithoutExtension(source.FilePath), 5);
            string waveFilePath = Path.Combine(Path.GetDirectoryName(source.FilePath), waveFileName);
            // NAudio's WaveFormat(rate, channels) constructor describes 16-bit PCM, matching the
            // short samples written below.
            WaveFormat format = new WaveFormat(audioSourceFormat.SamplesPerSecond, audioSourceFormat.ChannelCount);
            using (WaveFileWriter waveWriter = new WaveFileWriter(waveFilePath, format))
            {
                waveWriter.WriteData(data.ToArray(), 0, data.Count);
            }
        }

        /// <summary>
        /// 解碼ADPCM4Bit為Wav檔
        /// </summary>
        /// <param name="source"></param>
        public void Decode_ADPCM4bitToWave(IRawAudioSource source)
        {
            // Same round trip as the 5-bit method using 20-sample frames and the 4-bit table,
            // written as _Decode4Bit.wav.
            short[] totalSampleData = source.SampleDatas;
            AudioSourceFormat audioSourceFormat = source.Format;

            List<FrameData> frameDatas = CompressData_ADPCM4Bit(totalSampleData, Bit4FrameSize);
            List<Int16> data = Decode_ADPCM(frameDatas, 4);

            string waveFileName = string.Format("{0}_Decode{1}Bit.wav", Path.GetFileNameWithoutExtension(source.FilePath), 4);
            string waveFilePath = Path.Combine(Path.GetDirectoryName(source.FilePath), waveFileName);
            WaveFormat format = new WaveFormat(audioSourceFormat.SamplesPerSecond, audioSourceFormat.ChannelCount);
            using (WaveFileWriter waveWriter = new WaveFileWriter(waveFilePath, format))
            {
                waveWriter.WriteData(data.ToArray(), 0, data.Count);
            }
        }

        /// <summary>
        /// 解碼PCM
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <returns></returns>
        private List<Int16> Decode_PCM(List<FrameData> frameDatas)
        {
            // Inverts CompressFrame_PCM10: values above 512 are negatives (514 becomes -2), and
            // each is multiplied by 64 back to 16 bits, so -2 returns as -128.
            List<Int16> sampleDatas = new List<Int16>();
            foreach (var d in frameDatas)
            {
                foreach (short s in d.DataList)
                {
                    // 512 is the PCM end code, so it is rejected as data.
                    if (s == 512)
                    {
                        throw new Exception("Data不能為512");
                    }
                    short temp = (short)((s > 512) ? 512 - s : s);
                    sampleDatas.Add((short)(temp << 6));
                }
            }
            return sampleDatas;
        }

        /// <summary>
        /// 解碼ADPCM
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <param name="bitMode"></param>
        /// <returns></returns>
        private List<Int16> Decode_ADPCM(List<FrameData> frameDatas, int bitMode)
        {
            // yVal 6 matches the encoder's coefficient scale of 64.
            int yVal = 6;
            List<short> yn = new List<short>();
            short[] scale = (bitMode == 4) ? Scale.Bit4Table : Scale.Bit5Table;
            // Two reconstructed samples of history, kept across frames.
            short[] temp_pcm = new short[2];

            foreach (var d in frameDatas)
            {
                int shiftScale = d.ShiftScale;
                int filter = d.Filter;
                List<short> frameData = d.DataList;

                // Shifting left by shift + 6 and then right by 6 scales the code by 2 to the power
                // of the shift while keeping coefficient products at the same scale.
                int expoShift = shiftScale + yVal;
                short o0 = scale[filter * 2];
                short o1 = scale[filter * 2 + 1];
                foreach (short s in frameData)
                {
                    // The encoder's residual was sample plus prediction, so the prediction is
                    // subtracted from the scaled code.
                    int r1 = s << expoShift;
                    r1 -= temp_pcm[0] * o0;
                    r1 -= temp_pcm[1] * o1;
                    r1 >>= yVal;

                    // Clamps to the 14-bit range.
                    if (r1 > 8191)
                    {
                        r1 = 8191;
                    }
                    else if (r1 < -8191)
                    {
                        r1 = -8191;
                    }

                    // History holds reconstructed values, not input samples.
                    temp_pcm[1] = temp_pcm[0];
                    temp_pcm[0] = (short)r1;
                    // Moves from 14 to 16 bits: >> 2 then << 4 multiplies by 4 with the low two
                    // bits cleared. Example: 1001 becomes 250, then 4000.
                    r1 = r1 >> 2;
                    yn.Add((short)(r1 << 4));
                }
            }

            return yn;
        }
        #endregion
    }
}
