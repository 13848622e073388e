/*
 * Extends the NY3 encoding configuration with the playback settings a demo run needs, taking the
 * file path and factor from the step's section. The chip series comes from
 * EncodeFactory.ConvertToChipSeries, using an encode type chosen from the series and an optional
 * NY3Option. Play speed, mute count, trim and output file name are stored for the decoder and for
 * the file writer.
 */
using Quaneno.Audio.Encode;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;
using System.Linq;

namespace Quaneno.QSpeech.Core.Demo.NY3
{
    public class NY3DemoDecodeConfigure : NY3EncodingConfigure
    {
        public int PlaySpeed { get; set; }

        public int Mute { get; set; }

        public Trim Trim { get; set; }

        public string OutFileName { get; set; }

        public NY3DemoDecodeConfigure(NY3Step step, string outFileName, ChipSeries icSeries, Trim trim = Trim.TA0, QIoType qIoType = global::Quaneno.Audio.Encode.NY3.QIoType.DynamicIO, OptionType optionType = global::Quaneno.Audio.Encode.NY3.OptionType.AddressAlignment, NY3Option option = null)
                                                                                    : base(step.Section.Value.Path.Value,
                                                                                          EncodeFactory.ConvertToChipSeries(icSeries, GenerateAudioEncodeType(icSeries, option)),
                                                                                          step.Section.Value.Factor.Value,
                                                                                          qIoType,
                                                                                          optionType)
        {
            // Takes the step-level PlaySpeed for the seven series listed here and the
            // section-level PlaySpeed for every other series, e.g. NY3AA uses the section value.
            PlaySpeed = new[] { ChipSeries.NY3CB, ChipSeries.NY3PE, ChipSeries.NY3DB, ChipSeries.NY3PD, ChipSeries.NY4AB, ChipSeries.NY4BB, ChipSeries.IxbeZo }.Any(item => item == icSeries) ? System.Convert.ToInt32(step.PlaySpeed.Value) : System.Convert.ToInt32(step.Section.Value.PlaySpeed.Value);
            this.Trim = trim;
            // Mute is a count of zero samples appended after the decoded audio.
            this.Mute = step.Section.Value.Mute.Value;
            this.OutFileName = outFileName;
        }

        /// <summary>
        /// Returns BIT5 only when the series is NY3PE, an option is given and its Oky2Select is not
        /// Enable; every other case returns BIT4.
        /// </summary>
        private static AudioEncodeType GenerateAudioEncodeType(ChipSeries series, NY3Option option)
        {
            if (series != ChipSeries.NY3PE)
                return AudioEncodeType.BIT4;

            if (option == null)
                return AudioEncodeType.BIT4;

            return option.Oky2Select.Value == SwitchType.Enable ? AudioEncodeType.BIT4 : AudioEncodeType.BIT5;
        }
    }
}
