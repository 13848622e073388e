/*
 * Encodes the configured audio with the NY3 encoder at the configured factor, dynamic QIO and
 * address alignment, decodes the EvData with the NY3PE raw decoder and appends the samples to
 * PcmDatas. The base class WriterFile writes the file.
 */
using Quaneno.Audio.Decode;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Encode.NY3;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Demo.NY3
{
    /// <summary>
    /// NY3PE 模擬 Decoder
    /// </summary>
    internal class NY3PEDemoDecoder : AbstractDemoDecoder
    {
        internal override IEncodingResult Demo(NY3DemoDecodeConfigure configure)
        {
            Initialization();

            var datasrc = EncodeFactory.AudioSourceSearch(configure.FilePath);
            NY3EncodingResult result = (NY3EncodingResult)VoiceEncodeManager.Encode
                                                            (datasrc != null
                                                            ? new NY3EncodingConfigure(datasrc, configure.Series, configure.Factor, QIoType.DynamicIO, OptionType.AddressAlignment)
                                                            : new NY3EncodingConfigure(configure.FilePath, configure.Series, configure.Factor, QIoType.DynamicIO, OptionType.AddressAlignment));

            // Only the encoded EvData and the play speed reach the decoder; the encoding result is
            // returned as it is.
            IDecodingResult decodingResult = VoiceDecodeManager.Decode(new NY3PERawDataDecodingConfigure(result.EvData.ToArray(), configure.PlaySpeed));

            PcmDatas.AddRange(decodingResult.SampleDatas);

            return result;
        }
    }
}
