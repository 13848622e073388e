/*
 * Declares what a chip family supplies: file and ROM-size configs, accepted file types, a rules
 * table built from a project, and the options built over that table.
 */
using Quaneno.Core;
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Core;
using Quaneno.Audio.Gui.Rules;

namespace Quaneno.Audio.Gui.Collection
{
    internal interface IChipFamilyConstants
    {
        IFileConfig GenerateFileConfig(string path, IRawAudioSource source);
        IFileRomSizeConfig GenerateFileRomSizeConfig(Core.Section section);
        RulesTable GenerateRulesTable(Core.VoiceSectionProject project);
        IOption GenerateOptions(Core.Section section, RulesTable ruleTable);
        FileType[] FileTypes { get; }
        void UpdateOption(Core.Section section, ChModeTypes defaultValue);

        byte ROMSizeMagnificationInByte { get; }
    }
}
