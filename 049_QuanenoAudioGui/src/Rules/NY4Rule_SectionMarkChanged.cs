/*
 * When a section's mark flag changes, that section's split rule runs first. Then the project mark
 * and split settings are recomputed and the section status is cleared. With MultiChange on, the
 * value is also passed to Sections_MarkRule, and the Lock flag blocks a nested run of that step on
 * this instance.
 */
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    internal class NY4Rule_SectionMarkChanged : AbstractSectionRule<bool>
    {
        protected bool Lock { get; private set; }

        public NY4Rule_SectionMarkChanged(VoiceSectionProject project) : base(project) { }

        public override void Excuse()
        {
            GlobalRule.Section_SplitRule(Section, Project.Info.Chip.Value, false);

            GlobalRule.Info_MarkRule(Project.VoiceSection, Project.Info);

            GlobalRule.Info_SplitRule(Project.VoiceSection, Project.Info);

            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);

            if (!this.Lock && Project.Info.MultiChange.Value)
            {
                this.Lock = true;

                GlobalRule.Sections_MarkRule(Section, Project.VoiceSection, this.Value);

                this.Lock = false;
            }
        }
    }

}
