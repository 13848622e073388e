using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// 標記規則 for NY5 or NY5+
    /// </summary>
    internal class IxbeZoRule_InfMarkChanged : AbstractSectionRule<bool>
    {
        /// <summary>
        /// 實例化 規則
        /// </summary>
        /// <param name="project">專案設定</param>
        public IxbeZoRule_InfMarkChanged(VoiceSectionProject project) : base(project) { }

        /// <summary>
        /// 執行規則
        /// </summary>
        public override void Excuse()
        {
            // 修改規則
            if (Value)
                GlobalRule.Section_Mark_EnabledRule(Project.VoiceSection, Project.Info.Mark.Enabled);
            else
                GlobalRule.Section_Mark_DisabledRule(Project.VoiceSection, Project.Info.Mark.Enabled);
        }
    }
}
