/*
 * When a section's noise filter flag changes, the project noise filter setting is recomputed, the
 * section status is cleared, and the section's optimizer rule runs again. With MultiChange on,
 * Sections_NoiseFilterRule also receives the value, and Lock blocks a nested run of that step on
 * this instance.
 */
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    internal class NY4Rule_SectionNoiseFilterChanged : AbstractSectionRule<bool>
    {
        protected bool Lock { get; private set; }

        public NY4Rule_SectionNoiseFilterChanged(VoiceSectionProject project) : base(project){}

        public override void Excuse()
        {
            GlobalRule.Info_NoiseFilterRule(Project.VoiceSection, Project.Info);

            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);

            GlobalRule.OptimizerRule(Section);

            if (!this.Lock && Project.Info.MultiChange.Value)
            {
                this.Lock = true;

                GlobalRule.Sections_NoiseFilterRule(Section, Project.VoiceSection, this.Value);
               
                this.Lock = false;
            }
        }
    }

}
