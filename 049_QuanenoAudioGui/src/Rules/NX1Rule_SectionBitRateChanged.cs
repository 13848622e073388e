/*
 * When a section's bit rate type changes, this rule clears that section's status and passes the
 * new value to NX1Rule.SubbandFactor. If MultiChange is on, it spreads the value across the voice
 * section list via Sections_BitRateRule.
 */
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// Section:BitRate.Value Changed → NX1
    /// </summary>
    class NX1Rule_SectionBitRateChanged : AbstractSectionRule<BitRateTypes>
    {
        protected bool Lock { get; private set; } = false;

        public NX1Rule_SectionBitRateChanged(VoiceSectionProject project) : base(project) { }

        public override void Excuse()
        {
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);

            NX1Rule.SubbandFactor(Section, Value);

            // Lock keeps a re-entrant call on this same instance from starting a second round of
            // propagation.
            if (!Lock && Project.Info.MultiChange.Value)
            {
                Lock = true;

                GlobalRule.Sections_BitRateRule(Section, Project.VoiceSection, Value);

                Lock = false;
            }
        }
    }
}
