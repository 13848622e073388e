using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// 分割規則 for NY6
    /// </summary>
    internal class NY6Rule_InfSplitChanged : AbstractSectionRule<bool>
    {
        /// <summary>
        /// 實例化 規則
        /// </summary>
        /// <param name="project">專案設定</param>
        public NY6Rule_InfSplitChanged(VoiceSectionProject project) : base(project) { }

        /// <summary>
        /// 執行規則
        /// </summary>
        public override void Excuse()
        {
            // 修改規則
            if (Value)
                GlobalRule.Section_Split_EnabledRule(Project.VoiceSection, Project.Info.Split.Enabled);
            else
                GlobalRule.Section_Split_DisabledRule(Project.VoiceSection, Project.Info.Split.Enabled);
        }
    }
}
