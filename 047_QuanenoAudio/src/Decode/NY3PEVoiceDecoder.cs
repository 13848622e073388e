/*
 * Decodes NY-3PE voice data by reusing the NY-3DB block parser and PWM conversion. Only the
 * configuration type and the chip series passed to the shared static Decode differ, so the same
 * byte format is read with the NY-3PE scale tables.
 */
namespace Quaneno.Audio.Decode
{
    using System;
    using Quaneno.Audio.Core;
    using Quaneno.Audio.Encode;
    using Quaneno.Audio.Encode.NY3;
    using Quaneno.Core;

    /// <summary>
    /// 聲紋資料的解碼器 For NY-3PE
    /// </summary>
    internal class NY3PEVoiceDecoder : NY3DBVoiceDecoder
    {
        #region IVoiceDecoder 成員

        /// <summary>
        /// 聲音解碼
        /// </summary>
        /// <param name="iconfigure">解碼參數</param>
        /// <returns>聲音解碼結果</returns>
        public override IDecodingResult Decode(IDecodingConfigure iconfigure)
        {
            try
            {
                var configure = iconfigure as NY3PERawDataDecodingConfigure;
                if ((object)configure == null)
                {
                    throw new Exception("set configure not support this function.");
                }
                DecodingResult result = new DecodingResult(null, 0);

                result.SamplesPerSecond = configure.SamplesPerSecond;
                // Passing NY3PE selects its scale tables inside the shared parser; QIoType shifts
                // rows and escapes as it does for NY-3DB.
                IDecodingResult decoded = NY3DBVoiceDecoder.Decode(configure.Data, configure.QIoType, ChipSeries.NY3PE);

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

        #endregion
    }
}
