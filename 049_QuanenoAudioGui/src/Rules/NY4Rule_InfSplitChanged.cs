/*
 * Registered as a before-change rule. Depending on Value, either the split enable rule or the
 * split disable rule runs across the voice section list, and it is given the project's current
 * split Enabled setting.
 */
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    internal class NY4Rule_InfSplitChanged : AbstractSectionRule<bool>
    {

        public NY4Rule_InfSplitChanged(VoiceSectionProject project) : base(project){}

        public override void Excuse()
        {
            if (this.Value)
                GlobalRule.Section_Split_EnabledRule(Project.VoiceSection, Project.Info.Split.Enabled);
            else
                GlobalRule.Section_Split_DisabledRule(Project.VoiceSection, Project.Info.Split.Enabled);
        }
    }

}
