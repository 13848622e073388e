/*
 * Reacts to a change of one section's mark flag for NY5-type chips. It reapplies the split rule to
 * that section, refreshes the mark and split info, and clears the section's status. When
 * MultiChange is on, the new value is then passed to Sections_MarkRule. Lock is held during that
 * call, so if it re-enters Excuse on this same instance, the nested run skips the multi-change
 * step.
 */
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// 標記 規則 for NY5 or NY5+
    /// </summary>
    internal class IxbeZoRule_SectionMarkChanged : AbstractSectionRule<bool>
    {
        /// <summary>
        /// 是否鎖定
        /// </summary>
        protected bool Lock { get; private set; }

        /// <summary>
        /// 實例化 規則
        /// </summary>
        /// <param name="project">專案設定</param>
        public IxbeZoRule_SectionMarkChanged(VoiceSectionProject project) : base(project) { }

        /// <summary>
        /// 執行規則
        /// </summary>
        public override void Excuse()
        {
            // 修改規則
            GlobalRule.Section_SplitRule(Section, Project.Info.Chip.Value, false);

            GlobalRule.Info_MarkRule(Project.VoiceSection, Project.Info);
            GlobalRule.Info_SplitRule(Project.VoiceSection, Project.Info);
            
            // Runs before the multi-change step, so the changed section's status is cleared even
            // when nothing is passed on.
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);


            // 修改規則
            if (Lock == false && Project.Info.MultiChange.Value == true)
            {
                // 加鎖
                Lock = true;
                // 修改選取扇區
                GlobalRule.Sections_MarkRule(Section, Project.VoiceSection, Value);
                // 解鎖
                Lock = false;
            }
        }
    }
}
