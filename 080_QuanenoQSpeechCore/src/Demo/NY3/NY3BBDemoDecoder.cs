/*
 * Encodes with the NY3 encoder at the configured factor, dynamic QIO and address alignment, then
 * decodes the EvData with the NY3BB raw decoder and appends the PCM to PcmDatas. WriterFile pads
 * the samples to a multiple of 16 and adds silence before writing.
 */
using Quaneno.Audio.Decode;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Encode.NY3;
using Quaneno.QSpeech.Core.Factory;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QSpeech.Core.Demo.NY3
{
    /// <summary>
    /// NY3BB 模擬 Decoder
    /// </summary>
    internal class NY3BBDemoDecoder : AbstractDemoDecoder
    {
        internal override IEncodingResult Demo(NY3DemoDecodeConfigure configure)
        {
            Initialization();

            var datasrc = EncodeFactory.AudioSourceSearch(configure.FilePath);
            NY3EncodingResult result = (NY3EncodingResult)VoiceEncodeManager.Encode
                                                            (datasrc != null
                                                            ? new NY3EncodingConfigure(datasrc, configure.Series, configure.Factor, QIoType.DynamicIO, OptionType.AddressAlignment)
                                                            : new NY3EncodingConfigure(configure.FilePath, configure.Series, configure.Factor, QIoType.DynamicIO, OptionType.AddressAlignment));

            // Unlike the other NY3 decoders, this one also takes the encoder's
            // AlignmentAddressCount, so the encoder must have run with AddressAlignment.
            IDecodingResult decodingResult = VoiceDecodeManager.Decode(new NY3BBRawDataDecodingConfigure(result.EvData.ToArray(), result.AlignmentAddressCount, configure.PlaySpeed));
            PcmDatas.AddRange(decodingResult.SampleDatas);

            return result;
        }

        /// <summary>
        /// Copies PcmDatas first so padding never touches the stored samples; any exception makes
        /// the method return false.
        /// </summary>
        internal override bool WriterFile(string filePath, int playspeed, int mute, Trim trim)
        {
            try
            {
                List<short> datas = PcmDatas.ToList();

                // Pads with zeros up to the next multiple of 16 before the mute silence, e.g. 1000
                // samples become 1008 and then 1008 plus mute.
                while (datas.Count % 16 != 0)
                {
                    datas.Add((short)0);
                }


                for (int i = 0; i < mute; i++)
                {
                    datas.Add((short)0);
                }

                return WriterDatas(filePath, datas, playspeed, trim);
            }
            catch
            {
                return false;
            }
        }
    }
}
