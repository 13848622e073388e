/*
 * Reacts to a change of one section's PCT flag for NY5-type chips, in the same layout as the AD5
 * rule with the roles swapped. The AD5 rule is applied to the section with false, followed by the
 * QIO signal, mark, split and factor rules. It then runs the four info rules over the whole list
 * and clears the section's status.
 */
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// PCT 規則 for NY5 or NY5+
    /// </summary>
    internal class IxbeZoRule_SectionPctChanged : AbstractSectionRule<bool>
    {
        /// <summary>
        /// 實例化 規則
        /// </summary>
        /// <param name="project">專案設定</param>
        public IxbeZoRule_SectionPctChanged(VoiceSectionProject project) : base(project) { }

        /// <summary>
        /// 執行規則
        /// </summary>
        public override void Excuse()
        {
            // 修改規則
            GlobalRule.Section_AD5Rule(Section, false);
            // The QIO signal, mark, split and factor rules take the current chip from
            // Project.Info. Mark and split also take false.
            GlobalRule.Section_QIOSignalRule(Section, Project.Info.Chip.Value);
            GlobalRule.Section_MarkRule(Section, Project.Info.Chip.Value, false);
            GlobalRule.Section_SplitRule(Section, Project.Info.Chip.Value, false);
            GlobalRule.Section_FactorRule(Section, Project.Info.Chip.Value);

            
            // The project-wide info is refreshed only after the section itself has been adjusted.
            GlobalRule.Info_AD5Rule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);
            GlobalRule.Info_PCTRule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);
            GlobalRule.Info_SplitRule(Project.VoiceSection, Project.Info);
            GlobalRule.Info_MarkRule(Project.VoiceSection, Project.Info);

            // Clearing the status comes last, after every rule has run.
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);
        }
    }
}
