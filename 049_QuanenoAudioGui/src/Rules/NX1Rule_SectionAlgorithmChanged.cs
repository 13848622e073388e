/*
 * When a section's encoding algorithm changes, this rule first clears that section's status. It
 * then reruns the NX1 subband, factor, bitrate and bandwidth rules, along with the per-section
 * loop, QIO signal and mark rules for the current chip. Next it refreshes the project Info's loop
 * and mark state. If MultiChange is on, it also spreads the new algorithm across the voice section
 * list through Sections_AlgorithmRule.
 */
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// Section：Algorithm.Value Changed → NX1
    /// </summary>
    class NX1Rule_SectionAlgorithmChanged : AbstractSectionRule<Quaneno.Core.VoiceEncodingAlgorithm>
    {
        /// <summary>
        /// Lock is true only while the propagation call runs. If that call re-enters Excuse on this
        /// same instance, the nested call skips propagation and does only the single-section work.
        /// </summary>
        protected bool Lock { get; private set; } = false;

        public NX1Rule_SectionAlgorithmChanged(VoiceSectionProject project) : base(project) { }

        public override void Excuse()
        {
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);

            NX1Rule.SubbandBandwidthRule(Section, true);
            NX1Rule.SubbandBitRateRule(Section);

            // The NX1 factor rule for the chip runs between the subband rules and the factor,
            // bitrate and bandwidth rules, so those later rules see the factor it sets.
            GlobalRule.Section_NX1FactorRule(Section, Project.Info.Chip.Value);

            NX1Rule.FactorRule(Section, true);
            NX1Rule.BitRateRule(Section);
            NX1Rule.BandwidthRule(Section);

            GlobalRule.Section_LoopRule(Section, Project.Info.Chip.Value);
            GlobalRule.Section_QIOSignalRule(Section, Project.Info.Chip.Value);
            GlobalRule.Section_MarkRule(Section, Project.Info.Chip.Value);

            GlobalRule.Info_LoopRule(Project.VoiceSection, Project.Info);
            GlobalRule.Info_MarkRule(Project.VoiceSection, Project.Info);

            if (!Lock && Project.Info.MultiChange.Value)
            {
                Lock = true;

                GlobalRule.Sections_AlgorithmRule(Section, Project.VoiceSection, Value);

                Lock = false;
            }
        }
    }
}
