/*
 * Reacts to a change of one section's AD5 flag for NY5-type chips. It first reapplies the PCT, QIO
 * signal, mark, factor and split rules to that section only. It then runs the AD5, PCT, split and
 * mark info rules over the whole voice section list, and finally clears that section's status.
 * Because the section rules run first, any option they change on this section is already set when
 * the info rules read the list.
 */
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// AD5 規則 for NY5 or NY5+
    /// </summary>
    internal class IxbeZoRule_SectionAd5Changed : AbstractSectionRule<bool>
    {
        /// <summary>
        /// 實例化 規則
        /// </summary>
        /// <param name="project">專案設定</param>
        public IxbeZoRule_SectionAd5Changed(VoiceSectionProject project) : base(project) { }

        /// <summary>
        /// 執行規則
        /// </summary>
        public override void Excuse()
        {
            // 修改規則
            GlobalRule.Section_PCTRule(Section, false);
            GlobalRule.Section_QIOSignalRule(Section, Project.Info.Chip.Value);
            GlobalRule.Section_MarkRule(Section, Project.Info.Chip.Value, false);
            GlobalRule.Section_FactorRule(Section, Project.Info.Chip.Value);
            GlobalRule.Section_SplitRule(Section, Project.Info.Chip.Value, false);

            
            // From here the rules take Project.VoiceSection and Project.Info instead of the single
            // changed Section.
            GlobalRule.Info_AD5Rule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);
            GlobalRule.Info_PCTRule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);
            GlobalRule.Info_SplitRule(Project.VoiceSection, Project.Info);
            GlobalRule.Info_MarkRule(Project.VoiceSection, Project.Info);

            // Status is cleared only after every section and info rule has run.
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);
        }
    }
}
