/*
 * Returns raw 16-bit PCM samples, optionally after a header that supplies the data offset, sample
 * count and rate.
 */
using System;
namespace Quaneno.Audio.Decode.NX1.Core
{
    /// <summary>
    /// PCM解码类
    /// </summary>
    class PCM_Decode : IDecode
    {
        /// <summary>
        /// PCM解码器
        /// </summary>
        /// <param name="configure">解码配置</param>
        /// <returns></returns>
        public DecodingResult Decode(NX1DecodingConfigure configure)
        {
            Int32 offset = configure.HasHeader ? configure.EncodeData[3] : 0;
            // Without a header, a nonzero requested count is used if enough bytes remain;
            // otherwise the count is half the data length.
            Int32 SampleCount = configure.HasHeader ? BitConverter.ToInt32(configure.EncodeData, 8) :
                configure.SampleCount != 0 && ((configure.EncodeData.Length - offset) / 2) >= configure.SampleCount ? configure.SampleCount : configure.EncodeData.Length / 2;
            // Int32.MaxValue is returned as the rate when there is no header.
            Int32 SamplesPerSecond = configure.HasHeader ? BitConverter.ToUInt16(configure.EncodeData, 22) : Int32.MaxValue;
            Byte[] psrc = new byte[configure.EncodeData.Length - offset];
            Buffer.BlockCopy(configure.EncodeData, offset, psrc, 0, psrc.Length);

            SampleCount = Math.Max(0, Math.Min(SampleCount, psrc.Length / 2));

            Int16[] data = new Int16[SampleCount];
            // Bytes are copied directly, so sample values follow the platform byte order.
            Buffer.BlockCopy(psrc, 0, data, 0, data.Length * 2);

            DecodingResult result = new DecodingResult();
            result.Success = true;
            result.SampleDatas = data;
            result.SamplesPerSecond = SamplesPerSecond;

            return result;
        }
    }
}
