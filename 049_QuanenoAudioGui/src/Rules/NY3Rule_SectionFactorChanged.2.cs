/*
 * When a section's encoding factor changes, only that section's status is cleared, using the voice
 * section list and the current chip.
 */
using Quaneno.Audio.Gui.Core;
using Quaneno.Core;

namespace Quaneno.Audio.Gui.Rules
{
    internal class NY3Rule_SectionFactorChanged : AbstractSectionRule<VoiceEncodingFactor>
    {

        public NY3Rule_SectionFactorChanged(VoiceSectionProject project) : base(project){}

        public override void Excuse()
        {
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);
        }
    }
}
