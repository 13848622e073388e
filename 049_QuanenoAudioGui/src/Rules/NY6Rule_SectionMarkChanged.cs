/*
 * Reacts to a change of one section's mark flag for NY6. It reapplies the split rule to that
 * section, refreshes the mark and split info, and clears the section's status. Unlike the NY5
 * version, it never passes the value on to other sections.
 */
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// 標記 規則 for NY6
    /// </summary>
    internal class NY6Rule_SectionMarkChanged : AbstractSectionRule<bool>
    {
        /// <summary>
        /// 實例化 規則
        /// </summary>
        /// <param name="project">專案設定</param>
        public NY6Rule_SectionMarkChanged(VoiceSectionProject project) : base(project) { }

        /// <summary>
        /// 執行規則
        /// </summary>
        public override void Excuse()
        {
            // 修改規則
            GlobalRule.Section_SplitRule(Section, Project.Info.Chip.Value, false);
            GlobalRule.Info_MarkRule(Project.VoiceSection, Project.Info);
            GlobalRule.Info_SplitRule(Project.VoiceSection, Project.Info);
            
            // Runs last, after both info rules.
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);
        }

    }

}
