using System.Speech.AudioFormat;

using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Gui.Core;
using Section = Quaneno.Audio.Gui.Core.Section;
using Quaneno.Audio.Gui.Rules;
using Quaneno.Core;

namespace Quaneno.Audio.Gui.Collection
{
    #region TELTENIXChipFamilyConstants
    /// <summary>
    /// Chip family constants for TELTENIX: only V8L files, no separate ROM size estimate, and a
    /// one-byte ROM size unit.
    /// </summary>
    internal class TELTENIXChipFamilyConstants : AbstractChipFamilyConstants
    {
        public override FileType[] FileTypes { get { return new FileType[] { FileType.V8L }; } }

        /// <summary>
        /// A null source means the file is loaded from the path; otherwise the config is built from
        /// the given raw audio.
        /// </summary>
        public override IFileConfig GenerateFileConfig(string path, IRawAudioSource source)
        {
            if (source == null) return new TELTENIXFileConfig(path, false);
            else return new TELTENIXFileConfig(source);
        }
        public override IFileRomSizeConfig GenerateFileRomSizeConfig(Section section)
        {
            // TELTENIX has no ROM size estimate here, so callers get null for every section.
            return null;
        }
        public override IOption GenerateOptions(Section section, RulesTable ruleTable)
        {
            return new TELTENIXOption(section, ruleTable);
        }
        public override RulesTable GenerateRulesTable(VoiceSectionProject project)
        {
            return new RuleTable_TELTENIX(project);
        }
        public override byte ROMSizeMagnificationInByte { get { return 1; } }

        /// <summary>
        /// Reads the factor back from the encoded file; the section's EncodedSource must be a
        /// V8lxFile, or the cast yields null and the next line throws.
        /// </summary>
        public override void UpdateOption(Section section, ChModeTypes defaultValue)
        {
            V8lxFile file = section.EncodedSource as V8lxFile;
            section.Factor.Value = file.FileInfo.Factor;
        }
    }
    #endregion
}
