/*
 * Switches the project to the chosen chip family. It first swaps the rule table, then reapplies
 * the section-level rules to every section and refreshes the project Info. It then reruns the NX1
 * factor, bitrate and bandwidth rules over the section list, and finally clears the status of all
 * sections.
 */
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// IC：IC.Value[ChipFamily] → NY2
    /// 變更NY2的選擇
    /// </summary>
    class NY2Rule_ICBodyChange : AbstractRule<Quaneno.Core.ChipFamily>
    {
        public NY2Rule_ICBodyChange(VoiceSectionProject project) : base(project) { }

        public override void Excuse()
        {
            // The rule table is changed before any of the section or Info rules below run.
            Project.ChangeRuleTable(this.Value);

            GlobalRule.Section_NX1SubbandBandwidthRule(Project.VoiceSection);
            GlobalRule.Section_NX1SubbandBitRateRule(Project.VoiceSection);

            GlobalRule.Section_QIOSignalRule(Project.VoiceSection, Project.Info.Chip.Value);
            GlobalRule.Section_MarkRule(Project.VoiceSection, Project.Info.Chip.Value);
            GlobalRule.Section_SplitRule(Project.VoiceSection, Project.Info.Chip.Value);
            // The AD5 and PCT rules are given false for every section here.
            GlobalRule.Section_AD5Rule(Project.VoiceSection, false);
            GlobalRule.Section_PCTRule(Project.VoiceSection, false);
            GlobalRule.Section_LoopRule(Project.VoiceSection, Project.Info.Chip.Value);
            // The factor and optimizer rules and Info_Rule receive this.Value, the newly chosen
            // family, while the earlier calls read Project.Info.Chip.Value.
            GlobalRule.Section_FactorRule(Project.VoiceSection, this.Value);
            GlobalRule.Section_OptimizerRule(Project.VoiceSection, this.Value);
            GlobalRule.Info_Rule(Project.VoiceSection, this.Value, Project.Info);

            GlobalRule.Section_NX1FactorRule(Project.VoiceSection);
            GlobalRule.Section_NX1BitRateRule(Project.VoiceSection);
            GlobalRule.Section_NX1BandwidthRule(Project.VoiceSection);

            GlobalRule.ClearStatus(Project.VoiceSection, Project.Info.Chip.Value);
        }
    }
}
