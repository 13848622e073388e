/*
 * Registered as a before-change rule. Depending on Value, either the mark enable rule or the mark
 * disable rule runs across the voice section list, and it is given the project's current mark
 * Enabled setting.
 */
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    internal class NY4Rule_InfMarkChanged : AbstractSectionRule<bool>
    {

        public NY4Rule_InfMarkChanged(VoiceSectionProject project) : base(project){}

        public override void Excuse()
        {
            if (this.Value)
                GlobalRule.Section_Mark_EnabledRule(Project.VoiceSection, Project.Info.Mark.Enabled);
            else
                GlobalRule.Section_Mark_DisabledRule(Project.VoiceSection, Project.Info.Mark.Enabled);
        }
    }

}
