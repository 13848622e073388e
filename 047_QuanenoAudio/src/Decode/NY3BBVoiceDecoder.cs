/*
 * Decodes NY-3BB voice data into 16-bit PCM samples. The public Decode first cuts trailing bytes
 * from the configured data, using a count derived from AlignmentAddressCount. It then hands the
 * rest to the private Decode, which walks the bytes as a two-mode state machine. In direct mode
 * each byte is one signed sample. In nibble mode each 4-bit code is looked up in the NY-3BB scale
 * table through CalculatePcmData. scaleNumber carries the mode from one pass to the next: 0xF
 * means direct mode, and any other value is the table row in use. Any exception returns a fresh
 * DecodingResult(null, 0).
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
    /// 聲紋資料的解碼器 For NY-3BB
    /// </summary>
    internal class NY3BBVoiceDecoder : IVoiceDecoder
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
                var configure = iconfigure as NY3BBRawDataDecodingConfigure;
                if ((object)configure == null)
                {
                    throw new Exception("set configure not support this function.");
                }
                // Drops three bytes from the end of the data, plus half of AlignmentAddressCount
                // rounded down to even. For example, 100 bytes with a count of 5 keep 100 - 3 -
                // 4/2 = 95 bytes. A negative length makes the array allocation throw, and the
                // catch below turns that into a bare result.
                int end = configure.Data.Length - 3 - (configure.AlignmentAddressCount - (configure.AlignmentAddressCount % 2)) / 2;
                Byte[] tmp = new Byte[end];
                Buffer.BlockCopy(configure.Data, 0, tmp, 0, tmp.Length);
                DecodingResult result = new DecodingResult(null, 0);

                result.SamplesPerSecond = configure.SamplesPerSecond;
                IDecodingResult decoded = NY3BBVoiceDecoder.Decode(tmp);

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
                // Every failure lands here, including an unsupported configuration type, and it
                // returns a fresh result without the sample rate set above.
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

                // Rows of this table are picked by scaleNumber, and columns by the 3-bit magnitude
                // code inside CalculatePcmData.
                Byte[,] scaler = VoiceEncodeManager.GetScale<Byte[,]>(ChipSeries.NY3BB);
                // 0xF marks direct mode; any other value is the row used for nibble-mode codes.
                Byte scaleNumber = 0xF;
                // Remembers the last scale row below 12, so that a scale nibble of 12 or more can
                // reuse it; it starts at 0xF.
                Byte isPlayFirst = 0xF;
                // Once an out-of-range scale nibble sets this, it stays set for the rest of the
                // stream and turns off the special handling of the final byte.
                Boolean isChangeScale = false;

                while (binaryReader.BaseStream.Position < binaryReader.BaseStream.Length)
                {
                    // The first byte decides the starting mode. A high nibble of 7 means its low
                    // nibble is the first sample and a scale byte follows in nibble mode.
                    // Otherwise its high nibble is the first sample and direct mode follows.
                    // Either way this first sample uses row 0.
                    if (binaryReader.BaseStream.Position == 0)
                    {
                        Int32 oneByte = binaryReader.BaseStream.ReadByte();
                        Int32 qSample = ((oneByte & 0xF0) == 0x70) ? oneByte & 0XF : ((oneByte >> 4) & 0XF);
                        scaleNumber = (Byte)(((oneByte & 0xF0) == 0x70) ? 0x00 : 0xF);
                        outWaveData.Add(CalculatePcmData(qSample, scaler, 0));
                    }
                    if (scaleNumber == 0xF)
                    {
                        while (binaryReader.BaseStream.Position < binaryReader.BaseStream.Length)
                        {
                            Byte oneByte = binaryReader.ReadByte();
                            // In direct mode, bits 1–6 are the magnitude, bit 7 is the sign and
                            // bit 0 is a continue flag. For example, 0x8B gives +0x0A << 7 = 1280
                            // and continues, while 0x0A gives -1280 and, with bit 0 clear,
                            // switches to nibble mode.
                            Int32 calData = oneByte & 0x7E;
                            if ((oneByte & 0x80) == 0x80)
                            {
                                calData += 0x100;
                            }
                            else
                            {
                                calData = 0x100 - calData;
                            }
                            outWaveData.Add((Int16)((calData - 0x100) << 7));
                            if ((oneByte & 0x01) == 0)
                            {
                                // Any row other than 0xF sends the next outer pass to the nibble
                                // branch, which reads a scale byte first.
                                scaleNumber = 0;
                                break;
                            }
                        }
                    }
                    else
                    {
                        Byte oneByte = binaryReader.ReadByte();
                        // A nibble-mode run opens with a byte whose high nibble is the scale row
                        // and whose low nibble is the first sample.
                        scaleNumber = (Byte)((oneByte >> 4) & 0xF);
                        if (scaleNumber >= 12)
                        {
                            scaleNumber = isPlayFirst;
                            isChangeScale = true;
                        }
                        else
                        {
                            isPlayFirst = scaleNumber;
                        }
                        outWaveData.Add(CalculatePcmData((oneByte & 0xF), scaler, scaleNumber));
                        while (binaryReader.BaseStream.Position < binaryReader.BaseStream.Length)
                        {
                            oneByte = binaryReader.ReadByte();
                            // The final byte of the stream becomes two samples and ends decoding,
                            // unless isChangeScale is set. In that case it goes through the marker
                            // check below like any other byte.
                            if (binaryReader.BaseStream.Position == binaryReader.BaseStream.Length)
                            {
                                if (!isChangeScale)
                                {
                                    outWaveData.Add(CalculatePcmData((oneByte >> 4) & 0xF, scaler, scaleNumber));
                                    outWaveData.Add(CalculatePcmData(oneByte & 0xF, scaler, scaleNumber));
                                    break;
                                }
                            }
                            // A 7 in either nibble ends the run, and the other nibble is its last
                            // sample. A high-nibble 7 stays in nibble mode, so the next byte is a
                            // new scale byte; otherwise the decoder switches to direct mode. For
                            // example, 0x73 emits code 3 and stays in nibble mode, while 0x57
                            // emits code 5 and goes to direct mode.
                            if ((oneByte & 0xF0) == 0x70 || (oneByte & 0xF) == 0x07)
                            {
                                if ((oneByte & 0xF0) == 0x70)
                                {
                                    outWaveData.Add(CalculatePcmData(oneByte & 0xF, scaler, scaleNumber));
                                }
                                if ((oneByte & 0xF) == 0x07)
                                {
                                    outWaveData.Add(CalculatePcmData((oneByte >> 4) & 0xF, scaler, scaleNumber));
                                }
                                scaleNumber = (Byte)(((oneByte & 0xF0) == 0x70) ? 0x00 : 0xF);
                                break;
                            }
                            else
                            {
                                // An ordinary byte carries two samples, high nibble first.
                                outWaveData.Add(CalculatePcmData((oneByte >> 4) & 0xF, scaler, scaleNumber));
                                outWaveData.Add(CalculatePcmData(oneByte & 0xF, scaler, scaleNumber));
                            }
                        }
                    }
                }
                return new DecodingResult(null, 0)
                {
                    Success = true,
                    SampleDatas = outWaveData.ToArray()
                };
            }
        }

        /// <summary>
        /// 將data轉成PCM value
        /// </summary>
        /// <param name="data">聲音原始資料</param>
        /// <param name="scaler">scaler</param>
        /// <param name="scaleNumber">scaleNumber</param>
        /// <returns>PCM資料</returns>
        private static Int16 CalculatePcmData(Int32 data, Byte[,] scaler, Int32 scaleNumber)
        {
            // Code 0xF is silence. For other codes the low three bits pick the column (7 maps to
            // column 0, and 0–6 map to columns 1–7), and bit 3 gives the sign.
            if (data == 0xF)
            {
                return 0x00;
            }
            var s = scaler[scaleNumber, ((data & 0x07) == 0x07) ? 0 : (data & 0x07) + 1];
            // Adding the table value to 0x100 or subtracting it from 0x100, then removing 0x100,
            // yields ±value scaled by 128. For example, code 0xA with a table value of 20 reads
            // column 3 and gives +20 << 7 = 2560, and code 0x2 gives -2560.
            return (Int16)((((data & 0x08) == 0x08) ? (s + 0x100) : (0x100 - s)) - 0x100 << 7);
        }

        #endregion

    }
}
