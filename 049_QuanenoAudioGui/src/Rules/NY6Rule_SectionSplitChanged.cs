/*
 * Reacts to a change of one section's split flag for NY6. It reapplies the loop rule to that
 * section, refreshes the split info and clears the section's status. When MultiChange is on, the
 * value goes to Sections_SplitRule, and Lock blocks a nested pass from this same instance.
 */
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// 分割 規則 for NY6
    /// </summary>
    internal class NY6Rule_SectionSplitChanged : AbstractSectionRule<bool>
    {
        /// <summary>
        /// 是否鎖定
        /// </summary>
        protected bool Lock { get; private set; }

        /// <summary>
        /// 實例化 規則
        /// </summary>
        /// <param name="project">專案設定</param>
        public NY6Rule_SectionSplitChanged(VoiceSectionProject project) : base(project) { }

        /// <summary>
        /// 執行規則
        /// </summary>
        public override void Excuse()
        {
            // 修改規則
            GlobalRule.Section_LoopRule(Section, Project.Info.Chip.Value, false);
            GlobalRule.Info_SplitRule(Project.VoiceSection, Project.Info);
            // Clears only this section's status, and does so before any other section is changed.
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);

            // 修改規則
            if (Lock == false && Project.Info.MultiChange.Value == true)
            {
                // 加鎖
                Lock = true;
                // 修改選取扇區
                GlobalRule.Sections_SplitRule(Section, Project.VoiceSection, Value);
                // 解鎖
                Lock = false;
            }
        }

    }

}
