/*
 * When a section's mark flag changes, this rule reruns that section's loop and split rules for the
 * chip. It then refreshes the Info mark, loop and split states from all sections and clears the
 * section's status. If MultiChange is on, it spreads the flag across the section list through
 * Sections_MarkRule.
 */
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// Section：Mark.Value Changed → NX1
    /// </summary>
    class NX1Rule_SectionMarkChanged : AbstractSectionRule<bool>
    {
        protected bool Lock { get; private set; } = false;

        public NX1Rule_SectionMarkChanged(VoiceSectionProject project) : base(project) { }

        public override void Excuse()
        {
            GlobalRule.Section_LoopRule(Section, Project.Info.Chip.Value);
            GlobalRule.Section_SplitRule(Section, Project.Info.Chip.Value);

            GlobalRule.Info_MarkRule(Project.VoiceSection, Project.Info);
            GlobalRule.Info_LoopRule(Project.VoiceSection, Project.Info);
            GlobalRule.Info_SplitRule(Project.VoiceSection, Project.Info);

            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);

            // Lock is set for the duration of the propagation call, so a nested Excuse on this
            // instance does not propagate again.
            if (!Lock && Project.Info.MultiChange.Value)
            {
                Lock = true;

                GlobalRule.Sections_MarkRule(Section, Project.VoiceSection, Value);

                Lock = false;
            }
        }
    }
}
