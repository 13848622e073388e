/*
 * Registered as a before-change rule. Depending on Value, either the noise filter enable rule or
 * the noise filter disable rule runs across the voice section list, and it is given the project's
 * current noise filter Enabled setting.
 */
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    internal class NY4Rule_InfNoiseFilterChanged : AbstractSectionRule<bool>
    {

        public NY4Rule_InfNoiseFilterChanged(VoiceSectionProject project) : base(project){}

        public override void Excuse()
        {
            if (this.Value)
                GlobalRule.Section_NoiseFilter_EnabledRule(Project.VoiceSection, Project.Info.NoiseFilter.Enabled);
            else
                GlobalRule.Section_NoiseFilter_DisabledRule(Project.VoiceSection, Project.Info.NoiseFilter.Enabled);
        }
    }

}
