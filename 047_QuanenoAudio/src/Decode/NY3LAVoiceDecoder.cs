/*
 * Decodes NY-3LA voice data into 16-bit PCM samples, with two 4-bit codes per byte. The public
 * Decode may drop the last byte, and it passes the configured OptionType, which selects one of the
 * NY-3LA scale tables. The private Decode keeps the current table row in scaleNumber and uses
 * hasQSample to mark that the next byte opens with a new row. CalculatePcmData then maps each code
 * through that row.
 */
using Quaneno.Audio.Core;

namespace Quaneno.Audio.Decode
{
    using System;
    using System.Collections.Generic;
    using Quaneno.Audio.Encode;
    using Quaneno.Audio.Encode.NY3;
    using Quaneno.Core;

    /// <summary>
    /// 聲紋資料的解碼器 For NY-3LA
    /// </summary>
    internal class NY3LAVoiceDecoder : IVoiceDecoder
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
                var configure = iconfigure as NY3LARawDataDecodingConfigure;
                if ((object)configure == null)
                {
                    throw new Exception("set configure not support this function.");
                }
                Int32 length = configure.Data.Length;
                Int32 discountValue;
                // The last byte is kept only when its high nibble is 7; otherwise it is dropped,
                // so 10 bytes ending in 0x53 leave 9. Empty data makes this index throw, and the
                // catch turns that into a bare result.
                if ((configure.Data[configure.Data.Length - 1] & 0xF0) == 0x70)
                {
                    discountValue = 0;
                }
                else
                {
                    discountValue = 1;
                }
                Byte[] tmp = new Byte[length - discountValue];
                Buffer.BlockCopy(configure.Data, 0, tmp, 0, tmp.Length);
                DecodingResult result = new DecodingResult(null, 0);

                result.SamplesPerSecond = configure.SamplesPerSecond;
                IDecodingResult decoded = NY3LAVoiceDecoder.Decode(tmp, configure.OptionType);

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
                // Any exception, including an unsupported configuration type, returns a fresh
                // result without the sample rate.
                return new DecodingResult(null, 0);
            }
        }

        /// <summary>
        /// 聲音解碼
        /// </summary>
        /// <param name="data">聲音原始資料</param>
        /// <param name="optionType">Option</param>
        /// <returns>聲紋解碼結果</returns>
        private static IDecodingResult Decode(Byte[] data, OptionType optionType)
        {
            List<Int16> outWaveData = new List<Int16>();
            Dictionary<OptionType, Byte[,]> scaler = VoiceEncodeManager.GetScale<Dictionary<OptionType, Byte[,]>>(ChipSeries.NY3LA);
            // Set by a byte whose high nibble is 7. The next byte's high nibble is then a new
            // scale and its low nibble a sample.
            Boolean hasQSample = false;
            // Holds 0xFF until the first scale is read, so bytes before the first 0x7X byte
            // produce no samples.
            Byte scaleNumber = 0xFF;

            foreach (Byte oneByte in data)
            {
                if (hasQSample)
                {
                    // The scale nibble is inverted, so 0xC selects row 3. A value past the table's
                    // rows keeps the previous row.
                    Byte scale = (Byte)(0x0F - ((oneByte & 0xF0) >> 0x04));
                    if (scaler[optionType].GetLength(0) > scale)
                    {
                        scaleNumber = scale;
                    }
                    hasQSample = false;
                    outWaveData.Add(CalculatePcmData((Byte)(oneByte & 0x0F), scaler[optionType], scaleNumber));
                }
                else if (scaleNumber != 0xFF)
                {
                    // In an ordinary byte, the high nibble is a sample unless it is 7, and the low
                    // nibble is a sample either way.
                    if ((oneByte & 0xF0) != 0x70)
                    {
                        outWaveData.Add(CalculatePcmData((Byte)((oneByte & 0xF0) >> 0x04), scaler[optionType], scaleNumber));
                    }
                    else
                    {
                        hasQSample = true;
                    }
                    outWaveData.Add(CalculatePcmData((Byte)(oneByte & 0x0F), scaler[optionType], scaleNumber));
                }
                // Before the first scale, only a byte with high nibble 7 matters, and it arms the
                // next byte as the scale byte.
                if (scaleNumber == 0xFF)
                {
                    if ((oneByte & 0xF0) == 0x70)
                    {
                        hasQSample = true;
                    }
                }
            }
            return new DecodingResult(null, 0)
            {
                Success = true,
                SampleDatas = outWaveData.ToArray()
            };
        }

        /// <summary>
        /// 將data轉成PCM value
        /// </summary>
        /// <param name="orgData">聲音原始data</param>
        /// <param name="scaler">scaler</param>
        /// <param name="scale">scale編號</param>
        /// <returns>PCM資料</returns>
        private static Int16 CalculatePcmData(Byte orgData, Byte[,] scaler, Byte scale)
        {
            // Low three bits of 7 are silence, so 0x7 and 0xF both give 0, and 0 maps to column 7.
            // Bit 3 set makes the table value negative and clear makes it positive, scaled by 128.
            // For example, code 0xA with a table value of 20 gives -20 << 7 = -2560.
            Int32 data = orgData & 0x07;
            if (data == 0x07)
            {
                return 0;
            }
            Int32 newData = (data == 0) ? 0x07 : data;
            // The table holds bytes, so OR with 0x100 equals adding it, and both branches give
            // ±value before the shift.
            return (Int16)((((orgData & 0x08) == 0x08) ? 0x100 - scaler[scale, newData] : scaler[scale, newData] | 0x100) - 0x100 << 7);
        }
        #endregion
    }
}
