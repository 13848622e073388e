/*
 * Reapplies the chip-dependent rules after the chip family changes. The project first switches to
 * the rule table for the new family. Then the per-section rules run over the voice section list,
 * project info is rebuilt, and the NX1 factor, bit rate and bandwidth rules run. Statuses are
 * cleared last.
 */
using Quaneno.Core;
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    internal class NY4Rule_ICBodyChange : AbstractRule<ChipFamily>
    {
        public NY4Rule_ICBodyChange(VoiceSectionProject project) : base(project) {}

        public override void Excuse()
        {
            // This runs first, so the project holds the rule table for the new family before any
            // section rule below runs.
            Project.ChangeRuleTable(Value);

            GlobalRule.Section_NX1SubbandBandwidthRule(Project.VoiceSection);

            GlobalRule.Section_NX1SubbandBitRateRule(Project.VoiceSection);

            GlobalRule.Section_QIOSignalRule(Project.VoiceSection,Project.Info.Chip.Value);

            GlobalRule.Section_MarkRule(Project.VoiceSection, Project.Info.Chip.Value, false);

            GlobalRule.Section_SplitRule(Project.VoiceSection, Project.Info.Chip.Value, false);

            GlobalRule.Section_AD5Rule(Project.VoiceSection, false);

            GlobalRule.Section_PCTRule(Project.VoiceSection, false);

            GlobalRule.Section_LoopRule(Project.VoiceSection, Project.Info.Chip.Value, false);

            GlobalRule.Section_FactorRule(Project.VoiceSection, Value);

            GlobalRule.Section_OptimizerRule(Project.VoiceSection, Value);

            GlobalRule.Info_Rule(Project.VoiceSection, Value, Project.Info);

            GlobalRule.Section_NX1FactorRule(Project.VoiceSection);

            GlobalRule.Section_NX1BitRateRule(Project.VoiceSection);

            GlobalRule.Section_NX1BandwidthRule(Project.VoiceSection);

            GlobalRule.ClearStatus(Project.VoiceSection, Project.Info.Chip.Value);
        }
    }
}
