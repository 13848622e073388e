/*
 * Decodes NY-3CB voice data, a stream of escape-coded blocks, into 16-bit PCM samples. The private
 * Decode reads a 0x0F escape and then a command byte, which sets sign (the block kind) and
 * scaleNumber. It then decodes the block, either as table-coded samples through CalculatePcmData
 * or as raw two-byte samples. Both kinds are first collected as values whose bit 9 is the sign and
 * whose low nine bits are the magnitude, and SimulatePWM turns the list into signed samples at the
 * end. An escape followed by 0x0F ends decoding, and so does running out of bytes between blocks.
 * Running out inside a block throws, and the public Decode then returns a bare result.
 */
using Quaneno.Audio.Core;

namespace Quaneno.Audio.Decode
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Quaneno.Audio.Encode;
    using Quaneno.Core;

    /// <summary>
    /// 聲紋資料的解碼器 For NY-3CB
    /// </summary>
    internal class NY3CBVoiceDecoder : IVoiceDecoder
    {
        #region IVoiceDecoder 成員

        /// <summary>
        /// 聲音解碼
        /// </summary>
        /// <param name="iconfigure">解碼參數</param>
        /// <returns>聲音解碼結果</returns>
        public IDecodingResult Decode(IDecodingConfigure iconfigure)
        {
            try
            {
                var configure = iconfigure as NY3CBRawDataDecodingConfigure;
                if ((object)configure == null)
                {
                    throw new Exception("set configure not support this function.");
                }
                DecodingResult result = new DecodingResult(null, 0);

                result.SamplesPerSecond = configure.SamplesPerSecond;
                // The whole data array is decoded; no trailing bytes are trimmed here.
                IDecodingResult decoded = NY3CBVoiceDecoder.Decode(configure.Data);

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
        /// <returns>聲音解碼結果</returns>
        private static IDecodingResult Decode(Byte[] data)
        {
            using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
            {
                List<Int16> outWaveData = new List<Int16>();

                Dictionary<ScaleType, UInt16[,]> scaler = VoiceEncodeManager.GetScale<Dictionary<ScaleType, UInt16[,]>>(ChipSeries.NY3CB);
                Byte scaleNumber = 0xff;
                // Block kind: -1 for 4-bit codes, 0 and 1 for 5-bit table values without and with
                // the sign flag, and 2 for raw samples. It holds -0x80 until the first command.
                SByte sign = -0x80;
                // Holds the last low byte read in a raw block; bit 0 of that byte ends the block.
                Byte isPlayFirst = 0xff;

                while (binaryReader.BaseStream.Position < binaryReader.BaseStream.Length)
                {
                    Byte oneByte = binaryReader.ReadByte();
                    // Outside a block, any byte other than the 0x0F escape is passed over. Sign
                    // stays 2 after a raw block, so the next byte read is itself the command and
                    // needs no escape.
                    if (oneByte == 0x0f || sign == 0x02)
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
                            case 0xE:
                                sign = 0x02;
                                break;
                            case 0xB:
                                sign = 0x01;
                                // 0xB and 0x09 take the next byte as the row directly. 0xA takes
                                // it as a big-scale index, which DataToScaleIndex offsets by 6.
                                scaleNumber = binaryReader.ReadByte();
                                break;
                            case 0x09:
                                sign = 0x00;
                                scaleNumber = binaryReader.ReadByte();
                                break;

                            case 0xA:
                                sign = -0x01;
                                Byte scaleByte = binaryReader.ReadByte();
                                scaleNumber = DataToScaleIndex(scaleByte, true);
                                break;
                            case 0x0F:
                                // 0x0F after the escape ends the stream, and the samples decoded
                                // so far are converted and returned.
                                return new DecodingResult(null, 0)
                                {
                                    Success = true,
                                    SampleDatas = SimulatePWM(outWaveData)
                                };
                            default:
                                // Any other command byte is itself a small-scale index; for
                                // example, 5 selects row 1.
                                sign = -0x01;
                                scaleNumber = DataToScaleIndex(oneByte, false);
                                break;
                        }

                        switch (sign)
                        {
                            case -1:
                            case 0:
                            case 1:
                                // Table-coded block: each byte is a sample code until an escape
                                // that starts the next command.
                                Byte scaleData = binaryReader.ReadByte();
                                while (scaleData != 0x0F)
                                {
                                    // The shift by one moves the 0x100 sign flag from
                                    // CalculatePcmData up to bit 9, where SimulatePWM looks for
                                    // it.
                                    outWaveData.Add((Int16)(CalculatePcmData(scaleData, scaler, scaleNumber, sign) << 1));
                                    scaleData = binaryReader.ReadByte();
                                    // An escape followed by a byte from 0 to 3 is skipped as a
                                    // pair, and the block goes on with the byte after them.
                                    while (scaleData == 0x0F)
                                    {
                                        scaleData = binaryReader.ReadByte();
                                        // Any other byte after the escape means a real command.
                                        // Stepping back two here, and one more after the loop,
                                        // leaves the stream on the last sample byte. The outer
                                        // loop reads and passes over that byte, then rereads the
                                        // escape and the command.
                                        if (scaleData != 0 && scaleData != 1 && scaleData != 2 && scaleData != 3)
                                        {
                                            scaleData = 0x0F;
                                            binaryReader.BaseStream.Position -= 2;
                                            break;
                                        }
                                        scaleData = binaryReader.ReadByte();
                                    }
                                }
                                // This step also handles a block whose first byte is already the
                                // escape, leaving the stream on that escape.
                                binaryReader.BaseStream.Position -= 1;
                                break;
                            case 2:
                                {
                                    // Raw block: pairs of bytes, high then low, until a low byte
                                    // with bit 0 set. For example, 0x12 and 0x35 give (0x35 +
                                    // (0x12 << 4)) << 2 = 0x554, and bit 0 of 0x35 ends the block.
                                    isPlayFirst = 0x00;
                                    while ((isPlayFirst & 0x01) == 0)
                                    {
                                        Byte isPlayFirstHigh = binaryReader.ReadByte();
                                        isPlayFirst = binaryReader.ReadByte();
                                        Int16 isPlayFirstLow = isPlayFirst;
                                        isPlayFirstLow = (Int16)(isPlayFirstLow + (isPlayFirstHigh << 4));
                                        outWaveData.Add((Int16)(isPlayFirstLow << 2));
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
        /// 將索引值轉成音量索引
        /// </summary>
        /// <param name="index">Data</param>
        /// <param name="isBigScale">大音量</param>
        /// <returns>音量索引值</returns>
        private static Byte DataToScaleIndex(Byte index, Boolean isBigScale)
        {
            // Small-scale command bytes 4–7 map to rows 0–3, and 12–13 map to rows 4–5; any other
            // byte gives row 0.
            if (!isBigScale)
            {
                switch (index)
                {
                    case 4:
                        return 0;
                    case 5:
                        return 1;
                    case 6:
                        return 2;
                    case 7:
                        return 3;
                    case 12:
                        return 4;
                    case 13:
                        return 5;
                    default:
                        return 0;
                }
            }
            // Big-scale indexes come after the small rows, so index 0 is row 6.
            return (Byte)(index + 0x6);
        }

        /// <summary>
        /// 將data轉成PCM value
        /// </summary>
        /// <param name="data">PCM資料</param>
        /// <param name="scaler">scaler</param>
        /// <param name="scaleNumber">scale編號</param>
        /// <param name="sign">scale正負號</param>
        /// <returns>PCM資料</returns>
        private static Int16 CalculatePcmData(Byte data, IDictionary<ScaleType, UInt16[,]> scaler, Int32 scaleNumber, Int32 sign)
        {
            // Builds a value whose 0x100 bit is the sign flag and whose low bits come from the
            // scale tables.
            switch (sign)
            {
                case (-1):
                    // For 4-bit codes, the low three bits plus one, kept to three bits, pick the
                    // column, so 7 and 0xF both read column 0. Bit 3 adds the 0x100 flag. For
                    // example, code 0xA reads column 3 with the flag set.
                    var d = (data == 0x7) ? 0 : ((data + 1) & 0x07);
                    var a = scaler[ScaleType.Bit4][scaleNumber, d];
                    return (Int16)(((data & 0x08) == 0x08) ? (a + 0x100) : a);
                case (1):
                    // 5-bit codes index the Bit5 table directly; the command byte chose the sign
                    // for the whole block.
                    return (Int16)(scaler[ScaleType.Bit5][scaleNumber, data] + 0x100);
                case (0):
                    return (Int16)scaler[ScaleType.Bit5][scaleNumber, data];
                default:
                    return 0x100;
            }
        }

        /// <summary>
        /// PWM模擬
        /// </summary>
        private static Int16[] SimulatePWM(List<Int16> outWaveData)
        {
            // Works on a new array. Bit 9 set gives a positive sample and clear gives a negative
            // one, the low nine bits are the magnitude, and higher bits are ignored. The result is
            // scaled by 64: 0x280 gives +0x80 << 6 = 8192, 0x080 gives -8192, and the largest
            // magnitude 0x1FF becomes ±32704, which fits in Int16.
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
