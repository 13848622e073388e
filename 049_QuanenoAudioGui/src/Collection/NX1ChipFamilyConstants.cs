/*
 * Supplies the NX1 chip family's file types, file and ROM size configs, options and rules table to
 * the shared chip family base. UpdateOption copies the settings stored in an encoded VNX file back
 * onto a section's NX1 option and section values.
 */
using System.Speech.AudioFormat;

using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Gui.Core;
using Section = Quaneno.Audio.Gui.Core.Section;
using Quaneno.Audio.Gui.Rules;
using Quaneno.Core;

namespace Quaneno.Audio.Gui.Collection
{
    #region NX1ChipFamilyConstants
    internal class NX1ChipFamilyConstants : AbstractChipFamilyConstants
    {
        public override FileType[] FileTypes { get { return new FileType[] { FileType.VnX }; } }

        /// <summary>
        /// Both constructors get true as their last argument, unlike TELTENIX, which passes no such
        /// flag.
        /// </summary>
        public override IFileConfig GenerateFileConfig(string path, IRawAudioSource source)
        {
            if (source == null) return new NX1FileConfig(path, false, true);
            else return new NX1FileConfig(source, true);
        }
        /// <summary>
        /// Reads algorithm and bandwidth from the section's NX1 option and the factor from
        /// NX1Factor. It returns null when Verify rejects that combination for the source sample
        /// rate.
        /// </summary>
        public override IFileRomSizeConfig GenerateFileRomSizeConfig(Section section)
        {
            // Any exception in this block, such as a failed cast of the option or of the audio
            // format, also yields null rather than reaching the caller.
            try
            {
                VoiceEncodingAlgorithm algorithm = ((NX1Option)section.Options[ChipFamily.NX1]).Algorithm.Value;
                VoiceEncodingBandwidth bandwidth = ((NX1Option)section.Options[ChipFamily.NX1]).SubbandBandwidth.Value;
                VoiceEncodingFactor factor = section.NX1Factor.Value;
                if (!NX1FileRomSizeConfig.Verify(((SpeechAudioFormatInfo)section.RawAudioSource.Format).SamplesPerSecond, algorithm, bandwidth, factor).Item1)
                    return null;
                return new NX1FileRomSizeConfig(section.RawAudioSource, algorithm, factor, section.Split.Value, true
                    , section.NoiseFilter.Value, bandwidth);
            }
            catch { return null; }
        }
        public override IOption GenerateOptions(Section section, RulesTable ruleTable)
        {
            return new NX1Option(section, ruleTable);
        }
        public override RulesTable GenerateRulesTable(VoiceSectionProject project)
        {
            return new RuleTable_NX1(project);
        }
        public override byte ROMSizeMagnificationInByte { get { return 1; } }

        public override void UpdateOption(Section section, ChModeTypes defaultValue)
        {
            // A section without an NX1Option entry is left unchanged. Past this check
            // EncodedSource must be a VnxFile, since file is dereferenced without a null check.
            NX1Option option = section.Options[ChipFamily.NX1] as NX1Option;
            if (option == null) return;
            VnxFile file = section.EncodedSource as VnxFile;
            option.Algorithm.Value = file.FileInfo.Algorithm;
            option.SubbandBandwidth.Value = file.FileInfo.Bandwidth;
            section.NX1Factor.Value = file.FileInfo.Factor;
            section.NoiseFilter.Value = file.FileInfo.NoiseFilterEq;
            section.Optimizer.Value = file.FileInfo.NoiseFilterEqValue;
            // Mark is both enabled and set from HasMarkOnly, so a file without marks leaves the
            // mark option off and disabled.
            section.Mark.Enabled = file.FileInfo.HasMarkOnly;
            section.Mark.Value = file.FileInfo.HasMarkOnly;
            UpdateQioSignalOption(section, defaultValue, file.FileInfo.HasQio, file.FileInfo.SoftwareQioChannelCount);
            section.Loop.Value = file.FileInfo.Loop;
        }
    }
    #endregion
}
