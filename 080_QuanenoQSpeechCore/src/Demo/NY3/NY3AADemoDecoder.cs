/*
 * Runs an NY3 encode at the fixed factor Factor70 with dynamic QIO and address alignment, decodes
 * the resulting EvData with the NY3AA raw decoder and appends the PCM samples to PcmDatas.
 * WriterFile then appends silence and writes the samples out.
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
    /// NY3AA 模擬 Decoder
    /// </summary>
    internal class NY3AADemoDecoder : AbstractDemoDecoder
    {
        internal override IEncodingResult Demo(NY3DemoDecodeConfigure configure)
        {
            Initialization();

            var datasrc = EncodeFactory.AudioSourceSearch(configure.FilePath);
            // Uses Factor70 whatever configure.Factor holds; the file path is used only when no
            // audio source is found.
            NY3EncodingResult result = (NY3EncodingResult)VoiceEncodeManager.Encode
                                                            (datasrc != null
                                                            ? new NY3EncodingConfigure(datasrc, configure.Series, Quaneno.Core.VoiceEncodingFactor.Factor70, QIoType.DynamicIO, OptionType.AddressAlignment)
                                                            : new NY3EncodingConfigure(configure.FilePath, configure.Series, Quaneno.Core.VoiceEncodingFactor.Factor70, QIoType.DynamicIO, OptionType.AddressAlignment));

            IDecodingResult decodingResult = VoiceDecodeManager.Decode(new NY3AARawDataDecodingConfigure(result.EvData.ToArray(), configure.PlaySpeed));

            PcmDatas.AddRange(decodingResult.SampleDatas);


            return result;
        }

        /// <summary>
        /// Works on a copy of PcmDatas so the stored samples are not changed; any exception while
        /// writing makes the method return false.
        /// </summary>
        internal override bool WriterFile(string filePath, int playspeed, int mute, Trim trim)
        {
            try
            {
                List<short> datas = PcmDatas.ToList();

                // Appends mute zero samples with no alignment padding, e.g. 500 samples and mute
                // 100 give 600; a mute of zero or less adds nothing.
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
