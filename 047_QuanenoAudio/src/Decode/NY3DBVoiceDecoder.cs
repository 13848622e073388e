/*
 * Decodes NY-3DB voice data into 16-bit PCM samples, and through the protected static Decode it
 * also decodes NY-3PE data. The byte stream is a series of blocks, each opened by a 0x1F escape
 * and a command byte that sets sign (the block kind) and scaleNumber. A block holds either
 * table-coded samples, which CalculatePcmData turns into values, or raw two-byte samples. Every
 * sample is first kept as a value with bit 9 as its sign, and SimulatePWM converts the list to
 * signed samples at the end. The QIoType from the configuration changes how scale rows and
 * in-block escapes are read.
 */
using Quaneno.Audio.Core;

namespace Quaneno.Audio.Decode
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Quaneno.Audio.Encode;
    using Quaneno.Audio.Encode.NY3;
    using Quaneno.Core;

    /// <summary>
    /// 聲紋資料的解碼器 For NY-3DB
    /// </summary>
    internal class NY3DBVoiceDecoder : IVoiceDecoder
    {
        #region IVoiceDecoder 成員

        /// <summary>
        /// 聲音解碼
        /// </summary>
        /// <param name="iconfigure">解碼參數</param>
        /// <returns>聲音解碼結果</returns>
        public virtual IDecodingResult Decode(IDecodingConfigure iconfigure)
        {
            try
            {
                var configure = iconfigure as NY3DBRawDataDecodingConfigure;
                if ((object)configure == null)
                {
                    throw new Exception("set configure not support this function.");
                }
                DecodingResult result = new DecodingResult(null, 0);

                result.SamplesPerSecond = configure.SamplesPerSecond;
                // The chip series passed here selects the scale tables, so the same parser can
                // serve another chip through this argument.
                IDecodingResult decoded = NY3DBVoiceDecoder.Decode(configure.Data, configure.QIoType, ChipSeries.NY3DB);

                if (!decoded.Success)
                {
                    return result;
                }

                result.SampleDatas = decoded.SampleDatas;
                result.Success = true;
                return result;
            }
            catch
            {
                // Any exception, including a read past the end of the data inside a block, returns
                // a fresh result without the sample rate.
                return new DecodingResult(null, 0);
            }
        }

        /// <summary>
        /// 聲音解碼
        /// </summary>
        /// <param name="data">聲音原始資料</param>
        /// <param name="qIoType">QIO</param>
        /// <param name="series">晶片系列號碼</param>
        /// <returns>聲音解碼結果</returns>
        protected static IDecodingResult Decode(Byte[] data, QIoType qIoType, ChipSeries series)
        {
            using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
            {
                List<Int16> outWaveData = new List<Int16>();

                Dictionary<ScaleType, UInt16[,]> scaler = VoiceEncodeManager.GetScale<Dictionary<ScaleType, UInt16[,]>>(series);
                Byte scaleNumber = 0xFF;
                // Block kind: -1 for 5-bit codes, 0 and 1 for 6-bit table values without and with
                // the sign flag, and 2 for raw samples. It holds -0x80 before the first command.
                SByte sign = -0x80;
                // Holds the last low byte read in a raw block; bit 0 of that byte ends the block.
                Byte isPlayFirst = 0xFF;

                while (binaryReader.BaseStream.Position < binaryReader.BaseStream.Length)
                {
                    Byte oneByte = binaryReader.ReadByte();
                    // Outside a block, only the 0x1F escape starts a command. Sign stays 2 after a
                    // raw block, so the next byte read is taken as the command with no escape.
                    if (oneByte == 0x1F || sign == 0x02)
                    {
                        if (sign == 0x02)
                        {
                            if (isPlayFirst == (oneByte & 0xFE))
                            {
                                oneByte = 0x1E;
                            }
                        }
                        else
                        {
                            oneByte = binaryReader.ReadByte();
                        }

                        switch (oneByte)
                        {
                            case 0x1E:
                                sign = 0x02;
                                break;
                            case 0x1B:
                                sign = 0x01;
                                scaleNumber = binaryReader.ReadByte();
                                break;
                            case 0x19:
                                sign = 0x00;
                                scaleNumber = binaryReader.ReadByte();
                                break;

                            case 0x1A:
                                sign = -0x01;
                                // 0x1A takes the next byte as a row offset: plus 8 with
                                // QIoType.Second, and plus 15 otherwise.
                                scaleNumber = (Byte)(binaryReader.ReadByte() + ((qIoType == QIoType.Second) ? 0x08 : 0x0F));
                                break;
                            // An escape followed by 0x1F ends the stream, returning the samples
                            // decoded so far.
                            case 0x1F:
                                return new DecodingResult(null, 0)
                                {
                                    Success = true,
                                    SampleDatas = SimulatePWM(outWaveData)
                                };
                            default:
                                sign = -0x01;
                                // Other command bytes carry the row themselves: minus 0x10 with
                                // QIoType.Second, and minus 9 otherwise. For example, 0x0C gives
                                // row 3, and with Second, 0x12 gives row 2.
                                scaleNumber = (Byte)(oneByte - ((qIoType == QIoType.Second) ? 0x10 : 0x09));
                                break;
                        }

                        switch (sign)
                        {
                            case -1:
                            case 0:
                            case 1:
                                // Table-coded block: each byte is a sample code until an escape
                                // that starts a new command. There is no extra shift here, because
                                // CalculatePcmData already puts the sign flag at 0x200.
                                Byte scaleData = binaryReader.ReadByte();
                                while (scaleData != 0x1F)
                                {
                                    outWaveData.Add(CalculatePcmData(scaleData, scaler, scaleNumber, sign));
                                    scaleData = binaryReader.ReadByte();
                                    // An escape followed by a byte below the QIoType limit (9 for
                                    // First, 0x10 for Second), or by 0x1C or 0x1D, is skipped as a
                                    // pair and the block goes on.
                                    while (scaleData == 0x1F)
                                    {
                                        scaleData = binaryReader.ReadByte();
                                        // Any other byte after the escape means a real command.
                                        // Stepping back two here, and one more after the loop,
                                        // leaves the stream on the last sample byte. The outer
                                        // loop passes over that byte before rereading the escape.
                                        if ((scaleData >= 0x09 && qIoType == QIoType.First) || (scaleData >= 0x10 && qIoType == QIoType.Second))
                                        {
                                            if (scaleData != 0x1D && scaleData != 0x1C)
                                            {
                                                scaleData = 0x1F;
                                                binaryReader.BaseStream.Position -= 2;
                                                break;
                                            }
                                        }

                                        scaleData = binaryReader.ReadByte();
                                    }
                                }
                                // This step also handles a block that opens with the escape,
                                // leaving the stream on that escape.
                                binaryReader.BaseStream.Position -= 1;
                                break;
                            case 2:
                                {
                                    // Raw block: pairs of bytes, high then low, until a low byte
                                    // with bit 0 set. For example, 0x09 and 0x21 give 0x21 + (0x09
                                    // << 5) = 0x141 with no further shift, and bit 0 of 0x21 ends
                                    // the block.
                                    isPlayFirst = 0x00;
                                    while ((isPlayFirst & 0x01) == 0)
                                    {
                                        Byte isPlayFirstHigh = binaryReader.ReadByte();
                                        isPlayFirst = binaryReader.ReadByte();
                                        Int16 isPlayFirstLow = isPlayFirst;
                                        isPlayFirstLow = (Int16)(isPlayFirstLow + (isPlayFirstHigh << 0x05));
                                        outWaveData.Add(isPlayFirstLow);
                                    }
                                    break;
                                }
                        }
                    }
                }
                return new DecodingResult(null, 0)
                {
                    Success = true,
                    SampleDatas = SimulatePWM(outWaveData)
                };
            }

        }

        /// <summary>
        /// 將data轉成PCM value
        /// </summary>
        /// <param name="data">聲音原始資料</param>
        /// <param name="scaler">scaler</param>
        /// <param name="scaleNumber">scale編號</param>
        /// <param name="sign">正負號</param>
        /// <returns>PCM資料</returns>
        private static Int16 CalculatePcmData(Byte data, Dictionary<ScaleType, UInt16[,]> scaler, Int32 scaleNumber, Int32 sign)
        {
            // Builds a value whose 0x200 bit is the sign flag read by SimulatePWM and whose low
            // bits come from the scale tables.
            switch (sign)
            {
                case (-1):
                    // For 5-bit codes, the low four bits plus one, kept to four bits, pick the
                    // column, so 0xF and 0x1F both read column 0. Bit 4 adds the 0x200 flag. For
                    // example, code 0x13 reads column 4 with the flag set.
                    Int32 column = (data == 0xF) ? 0 : (data + 1) & 0x0F;
                    var a = scaler[ScaleType.Bit5][scaleNumber, column];
                    return (Int16)(((data & 0x10) == 0x10) ? (a + 0x200) : a);
                case (1):
                    // 6-bit values index the Bit6 table directly; the command byte chose the sign
                    // for the whole block.
                    return (Int16)(scaler[ScaleType.Bit6][scaleNumber, data] + 0x200);
                case (0):
                    return (Int16)scaler[ScaleType.Bit6][scaleNumber, data];
                default:
                    return 0x80;
            }
        }

        /// <summary>
        /// PWM模擬
        /// </summary>
        private static Int16[] SimulatePWM(List<Int16> outWaveData)
        {
            // Works on a new array. Bit 9 set gives a positive sample and clear gives a negative
            // one, the low nine bits are the magnitude scaled by 64, and higher bits are ignored.
            // For example, 0x241 gives +0x41 << 6 = 4160.
            Int16[] simulatePWMData = outWaveData.ToArray();

            for (Int32 idx = 0; idx < simulatePWMData.Length; idx++)
            {
                Int16 data = simulatePWMData[idx];
                Int32 sign = data & 0x0200;
                Int16 value = (Int16)(data & 0x1FF);
                if (sign == 0x00)
                {
                    value *= -1;
                }

                simulatePWMData[idx] = (Int16)(value << 6);
            }

            return simulatePWMData;
        }
        #endregion

    }
}
