/*
 * Encodes the configured audio with the NY3 encoder using the configured OptionType and dynamic
 * QIO, decodes the EvData with the NY3LA raw decoder and appends the PCM to PcmDatas. WriterFile
 * pads the samples to a multiple of 4 and appends silence before writing.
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
    /// NY3LA 模擬 Decoder
    /// </summary>
    internal class NY3LADemoDecoder : AbstractDemoDecoder
    {
        internal override IEncodingResult Demo(NY3DemoDecodeConfigure configure)
        {
            Initialization();

            var datasrc = EncodeFactory.AudioSourceSearch(configure.FilePath);
            NY3EncodingResult result = (NY3EncodingResult)VoiceEncodeManager.Encode
                                                            (datasrc != null
                                                            ? new NY3EncodingConfigure(datasrc, configure.Series, configure.Factor, QIoType.DynamicIO, configure.OptionType)
                                                            : new NY3EncodingConfigure(configure.FilePath, configure.Series, configure.Factor, QIoType.DynamicIO, configure.OptionType));

            // The decoder gets the same configure.OptionType the encoder used, so both read the
            // data under one option.
            IDecodingResult decodingResult = VoiceDecodeManager.Decode(new NY3LARawDataDecodingConfigure(result.EvData.ToArray(), configure.OptionType, configure.PlaySpeed));

            PcmDatas.AddRange(decodingResult.SampleDatas);

            return result;
        }

        /// <summary>
        /// Works on a copy of PcmDatas, so the stored samples stay unpadded; any exception while
        /// writing makes the method return false.
        /// </summary>
        internal override bool WriterFile(string filePath, int playspeed, int mute, Trim trim)
        {
            try
            {
                List<short> datas = PcmDatas.ToList();

                // Pads with zeros to the next multiple of 4, e.g. 1001 samples become 1004, before
                // the mute zeros are added.
                while (datas.Count % 4 != 0)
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
