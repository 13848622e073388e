/*
 * Reacts to a change of one section's QIO flag for NY5-type chips. The AD5, PCT, split and factor
 * rules run first, then the QIO signal and mark rules, all on that one section. After that come
 * the four info rules over the whole list, and finally the section's status is cleared. Unlike the
 * AD5 and PCT rules, this rule applies both of those flag rules to the section.
 */
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// QIO 規則 for NY5 or NY5+
    /// </summary>
    internal class IxbeZoRule_SectionQioChanged : AbstractSectionRule<bool>
    {
        /// <summary>
        /// 實例化 規則
        /// </summary>
        /// <param name="project">專案設定</param>
        public IxbeZoRule_SectionQioChanged(VoiceSectionProject project) : base(project) { }

        /// <summary>
        /// 執行規則
        /// </summary>
        public override void Excuse()
        {
            // 修改規則
            GlobalRule.Section_AD5Rule(Section, false);
            GlobalRule.Section_PCTRule(Section, false);
            GlobalRule.Section_SplitRule(Section, Project.Info.Chip.Value, false);
            GlobalRule.Section_FactorRule(Section, Project.Info.Chip.Value);
            
            // The QIO signal rule runs after the factor rule, so it sees whatever the four calls
            // above set.
            GlobalRule.Section_QIOSignalRule(Section, Project.Info.Chip.Value);
            GlobalRule.Section_MarkRule(Section, Project.Info.Chip.Value, false);
            

            // The info rules follow the same order as in the AD5 and PCT rules.
            GlobalRule.Info_AD5Rule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);
            GlobalRule.Info_PCTRule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);
            GlobalRule.Info_SplitRule(Project.VoiceSection, Project.Info);
            GlobalRule.Info_MarkRule(Project.VoiceSection, Project.Info);

            // Clears only this section's status, using the list and the chip as context.
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);
        }
    }
}
