/*
 * Reacts to the project-wide Mark switch being turned on or off by handing the whole voice section
 * list to one of two GlobalRule methods.
 */
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// Info：Mark[Enabled:bool] → NX1
    /// 開啟或關閉Mark功能
    /// </summary>
    class NX1Rule_InfMarkChanged : AbstractSectionRule<bool>
    {
        public NX1Rule_InfMarkChanged(VoiceSectionProject project) : base(project) { }

        public override void Excuse()
        {
            // The new bool Value picks the enable or disable rule, and both rules get
            // Project.Info.Mark.Enabled as their second argument.
            if (Value)
            {
                GlobalRule.Section_Mark_EnabledRule(Project.VoiceSection, Project.Info.Mark.Enabled);
            }
            else
            {
                GlobalRule.Section_Mark_DisabledRule(Project.VoiceSection, Project.Info.Mark.Enabled);
            }
        }
    }
}
