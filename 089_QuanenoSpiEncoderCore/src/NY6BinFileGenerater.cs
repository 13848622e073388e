/*
 * Supplies the NY6 parts of the shared SPI build: which voices count as NY6, how one becomes an
 * image entry, and which option and power-on lines open the demo program. The base class drives
 * all of these, and this class keeps no state of its own.
 */
using System.Collections.Generic;
using System.Reflection;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.SpiEncoder.Core
{
    ///<summary>NY6. 建置專案類別。</summary>
    internal class NY6BinFileGenerater : SpiBinFileGenerater
    {
        internal override IEVBuilder EVBuilder => new NY6EvGenerater();

        protected override SPIBaseBinFile CreateBinFile()
            => new NY6SPIBinFile(new AssemblyProductAttribute("SPI_Encoder"), new QuanenoRiffFileInfo.QuanenoRiffFileVersion(2, 14, 250828, 0));

        protected override bool HasFamilyOption(Voice_Section section) => section.Options.GetOption<NY6Option>() != null;

        protected override SpiVoiceSection CreateVoiceSection(Voice_Section section)
        {
            var option = section.Options.GetOption<NY6Option>();
            // NY6 entries also use the sample rate as the play speed. Factor.Value has three jobs:
            // it indexes Factor.List for the text, becomes PlayMode, and is the key into the
            // Algorithm flags.
            var voiceSection = new NY6SpiVoiceSection
            {
                FileName = System.IO.Path.GetFileName(section.Path),
                SampleRate = section.SampleRate,
                PlaySpeed = section.SampleRate,
                Factor = option.Factor.Enabled ? option.Factor.List[option.Factor.Value].Text : string.Empty,
                PlayMode = option.Factor.Value,
                NoiseFilter = section.NoiseFilter.Value,
                Optimizer = section.NoiseFilter.Value ? section.Optimizer.Text : string.Empty,
                RomSize = section.RomSize,
                Alignment = section.Alignment.Value,
                Padding = section.Padding.Value,
                PlayTime = section.PlayTime
            };
            // Only a factor that the entry's Algorithm table already lists is set to true. Any
            // other value leaves the table untouched rather than adding a key.
            if (voiceSection.Algorithm.ContainsKey(option.Factor.Value))
                voiceSection.Algorithm[option.Factor.Value] = true;
            return voiceSection;
        }

        protected override IEnumerable<string> DemoOptionLines(SpiEncoderProject project)
        {
            // The voltage line is fixed text. PWM is listed only when enabled, and both option
            // lines are skipped when the project has no NY6 information options.
            var lines = new List<string> { "ICBody = " + EnumEx.GetDescription(project.Info.ICBody.Value), "Voltage = 3.0V" };
            if (project.Info.Options[ChipSeries.NY6] is NY6InformationOption option)
            {
                if (option.PWM.Enabled)
                    lines.Add("PWM Current = " + PWMTypesConverter.Convert(option.PWM.Value));
                lines.Add("Voice Output = " + VoiceOutputTypesConverter.Convert(option.VoiceOutput.Value));
            }
            return lines;
        }

        protected override string DemoPowerOnInstruction(SpiEncoderProject project)
        {
            var option = project.Info.Options[ChipSeries.NY6] as NY6InformationOption;
            // A missing option falls back to ChMode8 and Volume15.
            return "PowerOn:ChMode(" + ChModeTypesConverter.Convert(option?.ChMode.Value ?? ChModeTypes.ChMode8) + "), Vol=" + VolumeTypesConverter.Convert(option?.Volume.Value ?? VolumeTypes.Volume15) + ", X0=0, X1=0, " + SentencesCountInstruction + "(X3:X2), KEY1";
        }
    }
}
