/*
 * Decodes NY3_AA raw bytes into 16-bit samples: each byte holds two 4-bit codes, and each code is
 * looked up in a fixed table and turned into a sample. The public Decode checks the configure type
 * and stamps its sample rate on the result. Any exception becomes an unsuccessful, empty result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Core;

namespace Quaneno.Audio.Decode
{
    internal class NY3AAVoiceDecoder : IVoiceDecoder
    {
        /// <summary>
        /// The keys cover every nibble value from 0x00 to 0x0F, so the masked codes passed from
        /// Decode always hit the table and the 0x07 fallback is not used for them.
        /// </summary>
        readonly Dictionary<byte, byte> InvertScaleCode = new Dictionary<byte, byte>
        {
            {0x0F, 32}, {0x03, 4}, {0x01, 11}, {0x00, 17}, {0x06, 22}, {0x02, 26}, {0x04, 29},{0x05, 31}, {0x07, 32}, {0x0D, 33}, {0x0C, 35}, {0x0A, 38}, {0x0E, 42}, {0x08, 47}, {0x09, 53}, { 0x0B, 60 }
        };

        public IDecodingResult Decode(IDecodingConfigure iconfigure)
        {
            try
            {
                var config = iconfigure as NY3AARawDataDecodingConfigure;
                if (config == null)
                {
                    throw new Exception("set configure not support this function.");
                }

                var result = new DecodingResult { SamplesPerSecond = config.SamplesPerSecond };
                var decodResult = Decode(config.Data);
                if (!decodResult.Success)
                {
                    return result;
                }
                result.SampleDatas = decodResult.SampleDatas;
                result.Success = true;
                return result;
            }
            catch (Exception)
            {
                return new DecodingResult();
            }
        }

        IDecodingResult Decode(byte[] data)
        {
            using (var br = new BinaryReader(new MemoryStream(data)))
            {
                var decodePcmDatas = new List<short>();
                // The low nibble comes out before the high nibble, so byte 0x31 yields the samples
                // for codes 1 then 3; empty data gives an empty, successful result.
                while (br.BaseStream.Position < br.BaseStream.Length)
                {
                    var item = (byte)br.BaseStream.ReadByte();
                    decodePcmDatas.Add(CalculatePcmData((byte)(item & 0x0F)));
                    decodePcmDatas.Add(CalculatePcmData((byte)(item >> 4 & 0x0f)));
                }
                return new DecodingResult { Success = true, SampleDatas = decodePcmDatas.ToArray() };
            }
        }

        private short CalculatePcmData(byte dataValue)
        {
            var scaleValue = InvertScaleCode[InvertScaleCode.ContainsKey(dataValue) ? dataValue : (byte)0x07];
            // Shift binds more loosely than subtraction, so (x - 64) << 10 is taken: code 0x00
            // maps to 17, bit 0x20 is clear, 17 + 32 - 64 = -15, and the shift gives -15360.
            return (short)(((scaleValue & 0x20) != 0x20 ? scaleValue + 32 : scaleValue - 96) - 64 << 10);
        }
    }
}
