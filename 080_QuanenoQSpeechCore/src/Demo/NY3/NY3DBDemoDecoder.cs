/*
 * Encodes the configured audio with the NY3 encoder using the QIoType taken from the
 * configuration, then decodes the EvData with the NY3DB raw decoder and appends the PCM to
 * PcmDatas. File writing uses the base class WriterFile.
 */
using Quaneno.Audio.Decode;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Encode.NY3;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Demo.NY3
{
    /// <summary>
    /// NY3DB 模擬 Decoder
    /// </summary>
    internal class NY3DBDemoDecoder : AbstractDemoDecoder
    {
        internal override IEncodingResult Demo(NY3DemoDecodeConfigure configure)
        {
            Initialization();

            var datasrc = EncodeFactory.AudioSourceSearch(configure.FilePath);
            NY3EncodingResult result = (NY3EncodingResult)VoiceEncodeManager.Encode
                                                            (datasrc != null
                                                            ? new NY3EncodingConfigure(datasrc, configure.Series, configure.Factor, configure.QIoType, OptionType.AddressAlignment)
                                                            : new NY3EncodingConfigure(configure.FilePath, configure.Series, configure.Factor, configure.QIoType, OptionType.AddressAlignment));

            // The same configure.QIoType is given to both the encoder and the decoder, so the
            // decoder reads the data with the QIO mode it was encoded in.
            IDecodingResult decodingResult = VoiceDecodeManager.Decode(new NY3DBRawDataDecodingConfigure(result.EvData.ToArray(), configure.QIoType, configure.PlaySpeed));
            PcmDatas.AddRange(decodingResult.SampleDatas);

            return result;
        }
    }
}
