/*
 * Runs an NY3 demo round trip. It encodes a file with fixed settings (no QIO, Option4_1), decodes
 * the result back to PCM and appends the samples to the inherited PcmDatas buffer. WriterFile
 * later pads that buffer and passes it to WriterDatas, so Demo must run first or there is nothing
 * to write.
 */
using Quaneno.Audio.Decode;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;
using System.Linq;

namespace Quaneno.QSpeech.Core.Demo.NY3
{
    internal class NY3ABDemoDecoder : AbstractDemoDecoder
    {
        internal override IEncodingResult Demo(NY3DemoDecodeConfigure configure)
        {
            Initialization();
            var audiosource = EncodeFactory.AudioSourceSearch(configure.FilePath);
            // A cached raw audio source is preferred; when none could be read, the encoder is
            // given the file path instead.
            var encode_result = VoiceEncodeManager.Encode(audiosource != null ?
                 new NY3EncodingConfigure(audiosource, configure.Series, configure.Factor, Quaneno.Audio.Encode.NY3.QIoType.None, Quaneno.Audio.Encode.NY3.OptionType.Option4_1) :
                 new NY3EncodingConfigure(configure.FilePath, configure.Series, configure.Factor, Quaneno.Audio.Encode.NY3.QIoType.None, Quaneno.Audio.Encode.NY3.OptionType.Option4_1)) as NY3EncodingResult;
            var decode_result = VoiceDecodeManager.Decode(new NY3ABRawDataDecodingConfigure(encode_result.EvData.ToArray(), encode_result.AlignmentAddressCount, configure.PlaySpeed));
            PcmDatas.AddRange(decode_result.SampleDatas);
            return encode_result;
        }

        internal override bool WriterFile(string filePath, int playspeed, int mute, Trim trim)
        {
            try
            {
                var datas = PcmDatas.ToList();
                // Zero-pads the copied samples to a multiple of 16, e.g. 33 samples become 48.
                while (datas.Count % 16 != 0)
                {
                    datas.Add(0);
                }

                // Trailing silence of exactly `mute` zero samples is added after the padding.
                for (int i = 0; i < mute; i++)
                {
                    datas.Add(0);
                }
                return WriterDatas(filePath, datas, playspeed, trim);
            }
            catch
            {
                // Any exception while copying or writing is reported as false rather than thrown.
                return false;
            }
        }
    }
}
