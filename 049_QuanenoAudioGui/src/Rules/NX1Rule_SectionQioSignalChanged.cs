/*
 * When a section's QIO signal channel mode changes, this rule only clears that section's status.
 * If MultiChange is on, it also spreads the new mode across the voice section list through
 * Sections_QioSignalRule.
 */
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// Section：QIOSignal.Value Changed → NX1
    /// </summary>
    class NX1Rule_SectionQioSignalChanged : AbstractSectionRule<ChModeTypes>
    {
        protected bool Lock { get; private set; } = false;

        public NX1Rule_SectionQioSignalChanged(VoiceSectionProject project) : base(project) { }

        public override void Excuse()
        {
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);


            // Lock is held only during propagation, so a re-entrant Excuse on this instance skips
            // it.
            if (!Lock && Project.Info.MultiChange.Value)
            {
                Lock = true;

                GlobalRule.Sections_QioSignalRule(Section, Project.VoiceSection, Value);

                Lock = false;
            }
        }
    }
}
