/*
 * Turns each NX1 voice of a project into an image entry and writes the NX1 lines of the demo
 * program, filling in the steps the shared SPI generator leaves to each family. The base class
 * calls HasFamilyOption to choose the voices and CreateVoiceSection for every chosen one. It calls
 * the two demo methods when it writes the QCode file.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.Util;

namespace Quaneno.SpiEncoder.Core
{
    ///<summary>NX1. 建置專案類別。</summary>
    internal class NX1BinFileGenerater : SpiBinFileGenerater
    {
        internal override IEVBuilder EVBuilder => new NX1EvGenerater();

        protected override SPIBaseBinFile CreateBinFile()
            => new NX1SPIBinFile(new AssemblyProductAttribute("SPI_Encoder"), new QuanenoRiffFileInfo.QuanenoRiffFileVersion(2, 14, 250828, 0));

        /// <summary>
        /// A voice without an NX1Option is left out of both encoding and the image's voice list.
        /// </summary>
        protected override bool HasFamilyOption(Voice_Section section) => section.Options.GetOption<NX1Option>() != null;

        protected override SpiVoiceSection CreateVoiceSection(Voice_Section section)
        {
            var option = section.Options.GetOption<NX1Option>();
            // QIO is used only when the voice enables it, its channel mode is not ChMode0, and the
            // NX1 algorithm is in the supported list. The channels then run from 0 up to one below
            // the mode's numeric value, so a mode whose value is 3 gives [0, 1, 2]. Without QIO
            // the channel list is empty.
            var qio = section.QIONumber.Enabled && section.QIONumber.Value != ChModeTypes.ChMode0 && EncodeFactory.NX1_SUPPORT_QIO_ALGORITHM.Contains(option.Algorithm.Value);
            // Factor.Value indexes Factor.List to pick the factor text, and a disabled factor
            // gives an empty string. The optimizer text is kept only while the noise filter is on.
            return new NX1SpiVoiceSection
            {
                FileName = System.IO.Path.GetFileName(section.Path),
                SampleRate = section.SampleRate,
                PlaySpeed = option.PlaySpeed.Value,
                Factor = option.Factor.Enabled ? option.Factor.List[option.Factor.Value].Text : string.Empty,
                Algorithm = option.Algorithm.Value,
                Bandwidth = option.Bandwidth.Value,
                BitRate = option.BitRate.Value,
                NoiseFilter = section.NoiseFilter.Value,
                Optimizer = section.NoiseFilter.Value ? section.Optimizer.Text : string.Empty,
                HasQio = qio,
                QioUsedChannel = qio ? Enumerable.Range(0, (int)section.QIONumber.Value).ToList() : new List<int>(),
                HasLoop = section.Loop.Enabled && section.Loop.Value,
                HasMarkOnly = section.Mark.Value,
                RomSize = section.RomSize,
                Alignment = section.Alignment.Value,
                Padding = section.Padding.Value,
                PlayTime = section.PlayTime
            };
        }

        protected override IEnumerable<string> DemoOptionLines(SpiEncoderProject project)
        {
            // NX1 takes the IC body from MaskRomBody, where NY6 reads ICBody.
            var lines = new List<string> { "ICBody = " + EnumEx.GetDescription(project.Info.MaskRomBody.Value) };
            // When the project has no NX1 information options, the demo gets only the ICBody line.
            if (project.Info.Options[ChipSeries.NX1] is NX1InformationOption option)
            {
                lines.Add("High_CLK = " + OscillatorClockTypeConverter.StringConvert(option.HighClockFrequency.Value));
                lines.Add("LVR = " + OscillatorClockTypeConverter.LVRConvert(option.HighClockFrequency.Value));
                lines.Add("SPI_Access = " + SPIFlashModeTypeConverter.StringConvert(option.SPIAccessMode.Value));
                lines.Add("Voice Output = " + VoiceOutputTypesConverter.Convert(option.VoiceOutput.Value));
                // When PpGainString returns nothing, no gain line is written. The PWM, speaker and
                // interpolation lines appear only when those options are enabled.
                var ppGain = this.PpGainString(option.VoiceOutput.Value, option.PpGain.Value);
                if (!string.IsNullOrEmpty(ppGain))
                    lines.Add(ppGain);
                if (option.PWM.Enabled)
                    lines.Add("PWM Current = " + PWMTypesConverter.Convert(option.PWM.Value));
                if (option.Speaker.Enabled)
                    lines.Add("Speaker = " + SpeakerTypesConverter.Convert(option.Speaker.Value));
                if (option.Interpolation.Enabled)
                    lines.Add("Interpolation = " + this.InterpolationString(option.Interpolation.Value));
            }
            return lines;
        }

        protected override string DemoPowerOnInstruction(SpiEncoderProject project)
        {
            var option = project.Info.Options[ChipSeries.NX1] as NX1InformationOption;
            // A missing option falls back to Volume15. Unlike NY6, the NX1 power-on line has no
            // channel mode part.
            return "PowerOn:Vol=" + VolumeTypesConverter.Convert(option?.Volume.Value ?? VolumeTypes.Volume15) + ", X0=0, X1=0, " + SentencesCountInstruction + "(X3:X2), KEY1";
        }
    }
}
